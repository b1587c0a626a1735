/*
 * Wraps a Steady State SAC parser, created once in the constructor, and turns its callbacks into
 * Declaration objects. Each parse method installs a fresh StyleHandler as the shared parser's
 * DocumentHandler, so one CssParser runs one parse at a time. The handler keeps @import paths as
 * ImportDirectives, skips rules inside @media blocks naming none of three accepted media, and
 * passes each property, with a lowercased name and the scaleFactor, to CssUtil.addProperty.
 */
using System.Collections;
using System.IO;
using org.w3c.css.sac;
using z=org.dorterex.elbevio.Localizer;
namespace org.dorterex.html.doc.css
{
	/// <summary>
	/// SAC parser wrapper implementation.
	/// Currently uses Steady State CSS parser implementation.
	/// </summary>
	public partial class CssParser
	{

		public class ImportDirective
		{
			public string path;
			public ImportDirective(string path)
			{
				this.path = path;
			}
		}

		internal sealed partial class StyleHandler : DocumentHandler
		{
			private readonly CssParser owner;
			/// <summary>
			/// Declaration receiving properties; null between rules, so properties arriving outside
			/// a selector are dropped.
			/// </summary>
			private Declaration current;
			private ArrayList rules;
			private bool mediaAccepted = true;

			/// <summary>
			/// Declaration mode: properties go straight into b, and endDocument appends it to
			/// rules.
			/// </summary>
			public StyleHandler(CssParser a, Declaration b) :
				base()
			{
				owner = a;
				this.rules = new ArrayList();
				current = b;
			}

			public StyleHandler(CssParser a) :
				base()
			{
				owner = a;
				rules = new ArrayList();
			}

			// the rules read (Declarations and ImportDirectives), as parseStyleSheet returns them
			internal ArrayList __nd70a6688c973d9321966a33b()
			{
				return rules;
			}


			public void startDocument(InputSource a)
			{
			}

			/// <summary>
			/// In stylesheet mode current is null after each endSelector, so this adds only the
			/// declaration-mode target or a rule left open.
			/// </summary>
			public void endDocument(InputSource a)
			{
				if (current != null)
				{
					rules.Add(current);
				}
			}

			public void comment(string a)
			{
			}

			public void ignorableAtRule(string a)
			{
			}

			public void namespaceDeclaration(string a, string b)
			{
			}

			public void importStyle(string a, SACMediaList b, string c)
			{
				rules.Add(new ImportDirective(a));
			}

			public void startMedia(SACMediaList a)
			{
				// Starts rejected, so an empty media list skips every rule in the block.
				mediaAccepted = false;
				for (int i = 0; i < a.Length; i++)
				{
					if (z.gb(507499924).ToUpper().Equals(a.item(i).ToUpper()) || z.gb(507499907).ToUpper().Equals(a.item(i).ToUpper()) || z.gb(507499917).ToUpper().Equals(a.item(i).ToUpper()))
					{
						mediaAccepted = true;
						break;
					}
				}
			}

			public void endMedia(SACMediaList a)
			{
				mediaAccepted = true;
			}

			public void startPage(string a, string b)
			{
			}

			public void endPage(string a, string b)
			{
			}

			public void startFontFace()
			{
			}

			public void endFontFace()
			{
			}

			public void startSelector(SelectorList a)
			{
				// startSelector and endSelector test the same flag, so a skipped rule is neither
				// created nor added.
				if (!mediaAccepted)
				{
				 return;
				}
				current = new Declaration(a);
			}

			public void endSelector(SelectorList a)
			{
				if (!mediaAccepted)
				{
				 return;
				}
				rules.Add(current);
				current = null;
			}

			public void property(string a, LexicalUnit b, bool c)
			{
				if (!mediaAccepted)
				{
				 return;
				}
				if (current != null)
				{
					CssUtil.addProperty(a.ToLower(), b, c, current, owner.scaleFactor);
				}
			}
		}

		public const string PARSER = "com.steadystate.css.parser.SACParser";

		private bool debug = false;

		public virtual ArrayList parseStyleSheet(InputSource source)
		{
			StyleHandler cha = new StyleHandler(this);
			parser.DocumentHandler = cha;
			parser.parseStyleSheet(source);
			return cha.__nd70a6688c973d9321966a33b();
		}

		public virtual Declaration parseStyleDeclaration(InputSource source)
		{
			Declaration o = new Declaration((SelectorList)null);
			StyleHandler cha = new StyleHandler(this, o);
			parser.DocumentHandler = cha;
			parser.parseStyleDeclaration(source);
			return o;
		}

		public virtual LexicalUnit parsePropertyValue(string source)
		{
			InputSource
			host = new InputSource(new StringReader(source));
			return parser.parsePropertyValue(host);
		}

		private Parser parser;

		/// <summary>
		/// Passed unchanged to every CssUtil.addProperty call; -1 holds only until the constructor
		/// assigns it.
		/// </summary>
		private double scaleFactor = -1;

		public CssParser(double scaleFactor)
		{
			this.scaleFactor = scaleFactor;
			try
			{
				parser = new com.steadystate.css.parser.SACParser();
				((com.steadystate.css.parser.SACParser) parser).Debug = Debug;
			}
			catch (System.Exception ex)
			{
				// On failure the message goes to standard error and parser stays null, which is
				// why the Debug setter checks it.
				System.Console.Error.WriteLine(ex.Message);
			}
		}

		public bool Debug
		{
		 get
		 {
		   return debug;
		 }
		 set
		 {
			debug = value;
			if (null != parser)
			{
				((com.steadystate.css.parser.SACParser) parser).Debug = debug;
			}
		 }
		}
	}

}
