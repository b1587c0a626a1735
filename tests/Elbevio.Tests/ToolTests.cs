/*
 * Runs two build tools on files in a temporary directory that Dispose deletes. VersionSplitter
 * copies a source tree for a named edition, and TldDocPreparer rewrites a tag library descriptor.
 * Each test writes input lines, calls the tool's Main with an argument array and compares the
 * output lines exactly.
 */
using System;
using System.IO;
using org.dorterex.elbevio.tools.build;
using Xunit;

namespace Elbevio.Tests
{
    public class ToolTests : IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("elbevio-tools-").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void VersionSplitterCommentsTheDemoBlockOnlyForTheEditionThatAsksForIt()
        {
            var src = Path.Combine(_dir, "src", "org");
            Directory.CreateDirectory(src);
            File.WriteAllLines(Path.Combine(src, "Foo.cs"), new[]
            {
                "// build 385",
                "    //start_demo_mode",
                "    Watermark();",
                "    //end_demo_mode",
                "    Render();",
            });
            var source = Path.Combine(_dir, "src");

            // the trial edition first: the tool keeps the tags of the last edition in static fields
            VersionSplitter.Main(new[] { "proftrial", source, Path.Combine(_dir, "trial"), "391" });
            // The trailing slash on the source path must still put the output at org/Foo.cs under
            // the target.
            VersionSplitter.Main(new[] { "prof", source + "/", Path.Combine(_dir, "prof"), "391" });

            // In both copies the build number becomes the last argument, 391. The trial edition
            // keeps the demo block as written.
            Assert.Equal(new[] { "// build 391", "    //start_demo_mode", "    Watermark();", "    //end_demo_mode", "    Render();" },
                File.ReadAllLines(Path.Combine(_dir, "trial", "org", "Foo.cs")));
            // The prof edition turns each line of the block, tags included, into a bare //.
            Assert.Equal(new[] { "// build 391", "//", "//", "//", "    Render();" },
                File.ReadAllLines(Path.Combine(_dir, "prof", "org", "Foo.cs")));
        }

        [Fact]
        public void TldDocPreparerAppliesItsReplacementsToEachLine()
        {
            var input = Path.Combine(_dir, "in.tld");
            var output = Path.Combine(_dir, "out.tld");
            File.WriteAllLines(input, new[]
            {
                "<tag>",
                "    <description>Converts <b>C++</b> größe</description>",
                "    <info>A <i>page</i></info>",
                "</tag>",
            });

            TldDocPreparer.Main(new[] { input, output });

            // Indentation is dropped and element bodies are wrapped in CDATA, so inline markup and
            // non-ASCII text come through unchanged.
            Assert.Equal(new[]
            {
                "<tag>",
                "<description><![CDATA[Converts <b>C++</b> größe]]></description>",
                "<info><![CDATA[A <i>page</i>]]></info>",
                "</tag>",
            }, File.ReadAllLines(output));
        }
    }
}
