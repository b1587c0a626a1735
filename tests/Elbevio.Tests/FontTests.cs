using System.Collections;
using System.Drawing;
using org.dorterex.cache;
using org.dorterex.font;
using Xunit;

namespace Elbevio.Tests
{
    public class FontTests
    {
        /// <summary>A TTF folder (useTTF) maps each style to its own file, and the subset to embed parses again.</summary>
        [Fact]
        public void TtfFolderMapsStylesToTheirFilesAndEmbedsAWellFormedSubset()
        {
            const string dir = "/usr/share/fonts/truetype/dejavu";
            // The same TTF folder is given both to the resource cache and to FontCache.configure.
            var cache = new ResourceCache(null, null, null, null, null, dir, null, null, null, null, false, false);
            FontCache.configure(dir, cache, false);

            var regular = new PD4FontMetrics(new[] { "DejaVu Sans" }, FontStyle.Regular, 12, dir, true, null);
            var bold = new PD4FontMetrics(new[] { "DejaVu Sans" }, FontStyle.Bold, 12, dir, true, null);
            // The folder has a bold file of its own, so bold needs no emulation.
            Assert.False(bold.EmulateBold);
            // Each style loads its own TrueType.
            Assert.NotSame(regular.Tt, bold.Tt);
            Assert.True(regular.getStringWidth("W") > regular.getStringWidth("i"));
            Assert.True(bold.getStringWidth("Wi") > regular.getStringWidth("Wi"));

            const string text = "Čeština ß";
            Hashtable used = bold.Tt.setUsedChars(text);
            var subset = new TrueType(bold.Tt.getOptimizedFontBytes(used), "subset");
            // The text has nine characters, all different, with the space included.
            Assert.Equal(9, used.Count); // every character has its glyph
            // Equal hex glyph codes show that the subset keeps the original glyph numbering.
            Assert.Equal(bold.Tt.convertToHex(text), subset.convertToHex(text));
            Assert.Equal(bold.Tt.getWidth(text), subset.getWidth(text));
        }

        /// <summary>Image output measures with the system font; a trailing space counts, as the text that follows needs it.</summary>
        [Fact]
        public void BitmapMetricsCountTrailingSpaces()
        {
            // No font folder here, so measuring goes through the system font.
            var metrics = new PD4FontMetrics(new[] { "Helvetica" }, FontStyle.Regular, 16, false, SupportClass.Context);

            // The + 2 keeps rounding noise at 16 pixels from passing for the width of the space.
            Assert.True(metrics.getStringWidth("some ") > metrics.getStringWidth("some") + 2);
        }
    }
}
