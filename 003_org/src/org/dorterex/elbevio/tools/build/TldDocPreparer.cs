/*
 * Reads a text file line by line as UTF-8, applies four fixed substring replacements to each line,
 * trims it, and writes it to an output file. Main takes the input and output paths from the
 * command line and passes them to PrepareFile, which calls replaceString once per substitution.
 * File-not-found and other IO errors are printed to standard error instead of being thrown.
 */
using System;
using System.IO;
using System.Text;
using org.dorterex.elbevio;
using z=org.dorterex.elbevio.Localizer;
namespace org.dorterex.elbevio.tools.build
{
	
	public class TldDocPreparer
	{

        public TldDocPreparer()
        {
        }
		[STAThread]
		public static void  Main(System.String[] args)
		{
			// With fewer than two arguments, it prints a message from z.gb and exits with status 1
			// before any file is opened.
			if (args.Length < 2)
			{
				System.Console.WriteLine(z.gb(507461810));
				System.Environment.Exit(1);
			}
			PrepareFile(args[0], args[1]);
		}
		
		private static void  PrepareFile(System.String inputPath, System.String outputPath)
		{
			try
			{
				FileInfo file = new FileInfo(outputPath);
				// FileMode.Create truncates an existing output file.
				FileStream output = new FileStream(file.FullName, FileMode.Create);
				StreamWriter sw = new StreamWriter(output);
				StreamReader reader = new StreamReader(inputPath);
				if (reader != null)
				{
					StreamReader isr = new StreamReader(reader.BaseStream, Encoding.UTF8);
					while (isr.Peek() != - 1)
					{
						System.String temp = isr.ReadLine();
						temp = replaceString(temp, z.gb(507461800), z.gb(507461975));
						temp = replaceString(temp, z.gb(507461954), z.gb(507461966));
						temp = replaceString(temp, z.gb(507462012), z.gb(507461995));
						temp = replaceString(temp, z.gb(507461910), z.gb(507461890));
						// Trimming removes each line's leading and trailing whitespace after the
						// replacements.
						sw.WriteLine(temp.Trim());
					}
				}
				reader.Close();
				sw.Close();
			}
			catch (System.IO.FileNotFoundException e)
			{
				SupportClass.WriteStackTrace(e, Console.Error);
			}
			catch (System.IO.IOException e)
			{
				SupportClass.WriteStackTrace(e, Console.Error);
			}
		}
		/// <summary>
		/// A null pattern or key returns the pattern unchanged, and a null value counts as empty.
		/// </summary>
		public static System.String replaceString(System.String patern, System.String key, System.String value_Renamed)
		{
			if (patern == null)
			{
				return patern;
			}
			if (key == null)
			{
				return patern;
			}
			if (value_Renamed == null)
			{
				value_Renamed = System.String.Empty;
			}
			
			int index = patern.IndexOf(key);
			while (index != - 1)
			{
				patern = patern.Substring(0, (index) - (0)) + value_Renamed + patern.Substring(index + key.Length);
				// Jumping past the inserted value keeps replacement text from matching again: "aa"
				// with key "a" and value "ba" gives "baba".
				index += value_Renamed.Length;
				index = patern.IndexOf(key, index);
			}
			return patern;
		}
	}
}
