/*
 * Copies a source tree to a destination tree line by line, replacing each "385" with a given
 * version and blanking tagged blocks to "//" lines. Main parses arguments and picks the tag pairs
 * for an edition, storing them in static fields. buildFileList collects the files recursively, and
 * process rewrites each file using those fields. The fields must be set before any file is
 * processed.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;

namespace org.dorterex.elbevio.tools.build
{
    /// <summary>
    /// Copies the sources of a product edition and replaces tagged blocks with comment lines.
    /// Arguments: [-verbose] edition sourceDir destinationDir version
    /// Example:
    /// VersionSplitter prof C:\sources\src C:\build\prof\src 391
    /// </summary>
    public class VersionSplitter
    {
        /// <summary>
        /// Begin/end tag pairs, one pair per pass. A pair takes effect in process only when both of
        /// its strings are non-null.
        /// </summary>
        private static string pass1b = null;
        private static string pass1e = null;
        private static string pass2b = null;
        private static string pass2e = null;
        private static string pass3b = null;
        private static string pass3e = null;
        private static bool verbose = false;

        [STAThreadAttribute()]
        public static void Main(String[] args)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); // Windows-1252 (below) needs the code-page provider on .NET
            if (args.Length < 4)
            {
                Console.Out.WriteLine("not enough args");
                Environment.Exit(1);
            }
            // With -verbose the four real arguments sit one slot later, so they are shifted down
            // into args[0..3]. Any further arguments are ignored.
            if ("-verbose".Equals(args[0]))
            {
                if (args.Length < 5)
                {
                    Console.Out.WriteLine("not enough args");
                    Environment.Exit(1);
                }
                verbose = true;
                args[0] = args[1];
                args[1] = args[2];
                args[2] = args[3];
                args[3] = args[4];
            }
            // Edition names are compared in lower case, so "PROF" acts like "prof". Names not
            // listed here, and also "proftrial" and "stddemo", set no tags, so their files only
            // get the version replacement.
            if ("prof".Equals(args[0].ToLower()))
            {
                VersionSplitter.pass1b = "start_demo_mode";
                VersionSplitter.pass1e = "end_demo_mode";
            }
            else if ("std".Equals(args[0].ToLower()))
            {
                VersionSplitter.pass2b = "start_demo_mode";
                VersionSplitter.pass2e = "end_demo_mode";
            }
            else if ("pdfa".Equals(args[0].ToLower()))
            {
                VersionSplitter.pass1b = "start_demo_mode";
                VersionSplitter.pass1e = "end_demo_mode";
            }
            else
            {
                if ("proftrial".Equals(args[0].ToLower()))
                {
                }
                else if ("stddemo".Equals(args[0].ToLower()))
                {
                }
                else if ("prof13".Equals(args[0].ToLower()))
                {
                    // prof13 sets two pairs, so both incompatible13 blocks and demo-mode blocks
                    // are blanked.
                    VersionSplitter.pass1b = "begin_incompatible13";
                    VersionSplitter.pass1e = "end_incompatible13";
                    VersionSplitter.pass2b = "start_demo_mode";
                    VersionSplitter.pass2e = "end_demo_mode";
                }
                else if ("prof13demo".Equals(args[0].ToLower()))
                {
                    VersionSplitter.pass1b = "begin_incompatible13";
                    VersionSplitter.pass1e = "end_incompatible13";
                }
            }
            DirectoryInfo dst = new DirectoryInfo(args[2]);
            // The directory is created only when no file or directory of that name exists yet.
            if (!File.Exists(dst.FullName) && !Directory.Exists(dst.FullName))
            {
                Directory.CreateDirectory(dst.FullName);
                Console.Out.WriteLine("directory " + args[2] + " created.");
            }

            DirectoryInfo src = new DirectoryInfo(args[1]);
            ArrayList src_files = buildFileList(src);

            Console.WriteLine("Files found = " + src_files.Count);
            IEnumerator files = src_files.GetEnumerator();

            int count = 0;
            while (files.MoveNext())
            {
                FileInfo file = (FileInfo)files.Current;
                // The part of the path after the source root becomes the relative path under the
                // destination, so the tree layout is kept.
                if (file.FullName.StartsWith(src.FullName))
                {
                    String destFilePath = Path.Join(dst.FullName, file.FullName.Substring(src.FullName.Length));
                    FileInfo destFile = new FileInfo(destFilePath);
                    // Creates any missing subdirectories before process opens the output file.
                    Directory.CreateDirectory(destFile.Directory.FullName);
                    if (verbose)
                    {
                        System.Console.Out.WriteLine(destFilePath);
                    }
                    process(file.FullName, destFile.FullName, args[3]);
                    // Gives the copy the source's last write time. This runs after process has
                    // written the file, and it also runs when process caught an IO error.
                    long t = file.LastWriteTime.Ticks;
                    destFile.LastWriteTime = new System.DateTime(t);
                    count++;
                }
            }
            System.Console.Out.WriteLine("copied/preprocessed " + count + " file(s).");
        }

        /// <summary>
        /// Collects files depth-first, taking a directory's own files before recursing into its
        /// subdirectories.
        /// </summary>
        private static ArrayList buildFileList(DirectoryInfo src)
        {
            ArrayList aList = new ArrayList();
            FileInfo[] files = src.GetFiles();
            DirectoryInfo[] dirs = src.GetDirectories();

            for (int i = 0; i < files.Length; i++)
            {
                aList.Add(files[i]);
            }

            for (int i = 0; i < dirs.Length; i++)
            {
                // These are plain suffix tests on the full path, so any directory whose name ends
                // in "CVS" is also skipped.
                if (dirs[i].FullName.EndsWith("CVS")) continue;
                if (dirs[i].FullName.EndsWith("..")) continue;
                if (dirs[i].FullName.EndsWith(".")) continue;
                ArrayList lst = buildFileList(dirs[i]);
                aList.AddRange(lst);
            }
            return aList;
        }

        /// <summary>
        /// read text file
        /// if a line contains a start tag, all lines up to the matching end tag are written as comments
        /// </summary>
        /// <param name="path1"></param>
        /// <param name="path2"></param>
        /// <param name="version"></param>
        private static void process(String path1, String path2, String version)
        {
            try
            {
                FileInfo outFile = new FileInfo(path2);
                FileStream os = new FileStream(outFile.FullName, System.IO.FileMode.Create);
                StreamWriter writer = new StreamWriter(os, Encoding.GetEncoding("Windows-1252"));

                using (System.IO.StreamReader reader = new System.IO.StreamReader(path1))
                {
                    if (reader != null)
                    {
                        // Reads the input as Windows-1252 without detecting a byte order mark. The
                        // output uses the same encoding, so the bytes round-trip.
                        using (TextReader textReader = new StreamReader(reader.BaseStream, Encoding.GetEncoding("Windows-1252"), false))
                        {
                            // demomode is a nesting depth shared by all passes. An end tag from
                            // any pass can close a block opened by another pass.
                            int demomode = 0;
                            while (textReader.Peek() >= 0)
                            {
                                string line = textReader.ReadLine();
                                // The version is replaced before the tags are checked, on every
                                // line, including lines that will be blanked.
                                line = replaceString(line, "385", version);
                                if ((VersionSplitter.pass1b != null) && (VersionSplitter.pass1e != null))
                                {
                                    // The start tag is tested before the end tag, so a line
                                    // containing both counts as a start. An end tag seen while
                                    // demomode is 0 is not treated as a tag, and its line is
                                    // written through.
                                    if (line.IndexOf(VersionSplitter.pass1b) >= 0) { writer.WriteLine("//"); demomode++; continue; }
                                    if ((demomode > 0) && (line.IndexOf(VersionSplitter.pass1e) >= 0)) { writer.WriteLine("//"); demomode--; continue; }
                                }
                                if ((VersionSplitter.pass2b != null) && (VersionSplitter.pass2e != null))
                                {
                                    if (line.IndexOf(VersionSplitter.pass2b) >= 0) { writer.WriteLine("//"); demomode++; continue; }
                                    if ((demomode > 0) && (line.IndexOf(VersionSplitter.pass2e) >= 0)) { writer.WriteLine("//"); demomode--; continue; }
                                }
                                if ((VersionSplitter.pass3b != null) && (VersionSplitter.pass3e != null))
                                {
                                    if (line.IndexOf(VersionSplitter.pass3b) >= 0) { writer.WriteLine("//"); demomode++; continue; }
                                    if ((demomode > 0) && (line.IndexOf(VersionSplitter.pass3e) >= 0)) { writer.WriteLine("//"); demomode--; continue; }
                                }
                                // Tag lines and lines inside a block each become "//", so the
                                // output has the same line count as the input. For example, with
                                // prof the lines "a", "start_demo_mode", "b", "end_demo_mode", "c"
                                // become "a", "//", "//", "//", "c".
                                if (demomode > 0) writer.WriteLine("//");
                                else writer.WriteLine(line);
                            }
                        }
                    }
                }
                writer.Close();
            }
            catch (FileNotFoundException e)
            {
                // Errors are printed and swallowed, so Main goes on with the next file.
                VersionSplitter.WriteStackTrace(e, Console.Error);
            }
            catch (System.IO.IOException e)
            {
                VersionSplitter.WriteStackTrace(e, Console.Error);
            }
        }

        /// <summary>
        /// Replaces every occurrence of key, scanning left to right. Returns the pattern unchanged
        /// when it or the key is null, and treats a null value as empty. Example: "v385.385" with
        /// key "385" and value "391" gives "v391.391".
        /// </summary>
        public static string replaceString(string patern, string key, string value)
        {
            if (patern == null) return patern;
            if (key == null) return patern;
            if (value == null) value = "";
            int n = patern.IndexOf(key);
            while (n != -1)
            {
                patern = patern.Substring(0, n) + value + patern.Substring(n + key.Length);
                // The search resumes after the inserted value, so a value that itself contains the
                // key is not replaced again.
                n = patern.IndexOf(key, n + value.Length);
            }
            return patern;
        }

        /// <summary>
        /// Writes the exception message on one line, then the stack trace without a trailing
        /// newline, and flushes so the output appears immediately.
        /// </summary>
        public static void WriteStackTrace(System.Exception throwable, TextWriter stream)
        {
            stream.WriteLine(throwable.Message);
            stream.Write(throwable.StackTrace);
            stream.Flush();
        }
    }
}
