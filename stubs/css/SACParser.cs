// Stands in for the Steady State CSS parser (com.steadystate.css.parser.SACParser, a CSS2 parser behind the SAC API):
// reads style sheets, declaration blocks and property values and reports them to a SAC DocumentHandler. Rules that
// do not parse are skipped as CSS 2.1 says (a bad declaration up to its ';', a bad selector or at-rule with its block)
// and the rest of the sheet is read on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using org.w3c.css.sac;
using F = org.w3c.css.sac.LexicalUnit_Fields;

namespace com.steadystate.css.parser
{
	/// <summary>A lexical error (the parser itself reports errors as CSSException).</summary>
	public class TokenMgrError : Exception
	{
	}

	public class SACParser : Parser
	{
		private enum T { Ident, Function, AtKeyword, Hash, Str, Number, Percentage, Dimension, Url, Delim, WS, Colon, Semi, Comma, LBrace, RBrace, LBracket, RBracket, LParen, RParen, EOF }

		private sealed class Tok
		{
			public T type; public string text; public float num; public bool isInt;
			public override string ToString() => type + ":" + text;
		}

		private DocumentHandler handler;
		private List<Tok> toks;
		private int pos;

		public DocumentHandler DocumentHandler { set { handler = value; } }
		public bool Debug { get; set; }

		public void parseStyleSheet(InputSource source)
		{
			Read(source);
			handler.startDocument(source);
			while (true)
			{
				SkipWS();
				if (Peek.type == T.EOF) break;
				if (Peek.type == T.AtKeyword) AtRule(true);
				else RuleSet();
			}
			handler.endDocument(source);
		}

		/// <summary>Declarations, with or without the braces around them.</summary>
		public void parseStyleDeclaration(InputSource source)
		{
			Read(source);
			SkipWS();
			bool braced = Peek.type == T.LBrace;
			if (braced) pos++;
			Declarations(braced);
		}

		public LexicalUnit parsePropertyValue(InputSource source)
		{
			Read(source);
			SkipWS();
			LexicalUnit value = Expr();
			SkipWS();
			if (Peek.type != T.EOF) throw Error("unexpected " + Peek.text);
			return value;
		}

		// ---- rules ----

		private void RuleSet()
		{
			int start = pos;
			SelectorList selectors;
			try
			{
				selectors = Selectors();
			}
			catch (CSSException e)
			{
				Report(e);
				pos = start;
				SkipStatement();
				return;
			}
			pos++; // '{'
			handler.startSelector(selectors);
			Declarations(true);
			handler.endSelector(selectors);
		}

		private void AtRule(bool topLevel)
		{
			string name = Next().text.ToLowerInvariant();
			SkipWS();
			int start = pos;
			try
			{
				if (name == "import" && topLevel)
				{
					Tok t = Next();
					if (t.type != T.Str && t.type != T.Url) throw Error("@import without a url");
					SACMediaList media = MediaList(T.Semi);
					pos++;
					handler.importStyle(t.text, media, null);
					return;
				}
				if (name == "media" && topLevel)
				{
					SACMediaList media = MediaList(T.LBrace);
					pos++;
					handler.startMedia(media);
					while (true)
					{
						SkipWS();
						if (Peek.type == T.EOF) break;
						if (Peek.type == T.RBrace) { pos++; break; }
						if (Peek.type == T.AtKeyword) AtRule(false);
						else RuleSet();
					}
					handler.endMedia(media);
					return;
				}
				if (name == "page")
				{
					string pageName = null, pseudo = null;
					if (Peek.type == T.Ident) pageName = Next().text;
					if (Peek.type == T.Colon) { pos++; pseudo = Expect(T.Ident).text; }
					SkipWS();
					Expect(T.LBrace);
					handler.startPage(pageName, pseudo);
					Declarations(true);
					handler.endPage(pageName, pseudo);
					return;
				}
				if (name == "font-face")
				{
					Expect(T.LBrace);
					handler.startFontFace();
					Declarations(true);
					handler.endFontFace();
					return;
				}
			}
			catch (CSSException e)
			{
				Report(e);
			}
			pos = start;
			SkipStatement();
			handler.ignorableAtRule("@" + name); // @charset, @namespace and the rules the parser does not know
		}

		private SACMediaList MediaList(T end)
		{
			var media = new List<string>();
			while (true)
			{
				SkipWS();
				if (Peek.type == end) break;
				media.Add(Expect(T.Ident).text);
				SkipWS();
				if (Peek.type == T.Comma) pos++;
				else if (Peek.type != end) throw Error("bad media list");
			}
			return new SACMediaList(media);
		}

		/// <summary>Declarations up to the closing '}' (or the end); each bad declaration is dropped alone.</summary>
		private void Declarations(bool braced)
		{
			while (true)
			{
				SkipWS();
				Tok t = Peek;
				if (t.type == T.EOF) return;
				if (t.type == T.RBrace) { pos++; if (braced) return; continue; }
				if (t.type == T.Semi) { pos++; continue; }
				int start = pos;
				try
				{
					string name = Expect(T.Ident).text;
					SkipWS();
					Expect(T.Colon);
					SkipWS();
					LexicalUnit value = Expr();
					bool important = false;
					SkipWS();
					if (Peek.type == T.Delim && Peek.text == "!")
					{
						pos++;
						SkipWS();
						if (!"important".Equals(Expect(T.Ident).text, StringComparison.OrdinalIgnoreCase)) throw Error("! without important");
						important = true;
						SkipWS();
					}
					if (Peek.type != T.Semi && Peek.type != T.RBrace && Peek.type != T.EOF) throw Error("unexpected " + Peek.text);
					handler.property(name, value, important);
				}
				catch (CSSException e)
				{
					Report(e);
					pos = start;
					SkipDeclaration();
				}
			}
		}

		// ---- selectors ----

		private SelectorList Selectors()
		{
			var list = new List<Selector>();
			while (true)
			{
				SkipWS();
				list.Add(ComplexSelector());
				if (Peek.type == T.Comma) { pos++; continue; }
				if (Peek.type == T.LBrace) return new SelectorList(list);
				throw Error("unexpected " + Peek.text + " in selector");
			}
		}

		private Selector ComplexSelector()
		{
			Selector sel = Simple();
			while (true)
			{
				bool ws = SkipWS();
				Tok t = Peek;
				if (t.type == T.Comma || t.type == T.LBrace) return sel;
				if (t.type == T.Delim && (t.text == ">" || t.text == "+"))
				{
					pos++;
					SkipWS();
					SimpleSelector next = Simple();
					sel = t.text == ">" ? new DescendantSelector(sel, next, true) : (Selector)new SiblingSelector(sel, next);
				}
				else if (ws) sel = new DescendantSelector(sel, Simple(), false);
				else throw Error("unexpected " + t.text + " in selector");
			}
		}

		private SimpleSelector Simple()
		{
			SimpleSelector element = null;
			if (Peek.type == T.Ident) element = new ElementSelector(Next().text);
			else if (Peek.type == T.Delim && Peek.text == "*") { pos++; element = new ElementSelector(null); }
			Condition cond = null;
			while (true)
			{
				Condition c;
				Tok t = Peek;
				if (t.type == T.Hash) { pos++; c = new AttributeCondition(5, null, t.text); }
				else if (t.type == T.Delim && t.text == ".") { pos++; c = new AttributeCondition(9, null, Expect(T.Ident).text); }
				else if (t.type == T.Colon)
				{
					pos++;
					if (Peek.type == T.Colon) pos++;
					c = new AttributeCondition(10, null, Expect(T.Ident).text);
				}
				else if (t.type == T.LBracket) { pos++; c = Attribute(); }
				else break;
				cond = cond == null ? c : new CombinatorCondition(cond, c);
			}
			if (element == null && cond == null) throw Error("selector expected at " + Peek.text);
			element ??= new ElementSelector(null);
			return cond == null ? element : new ConditionalSelector(element, cond);
		}

		private Condition Attribute()
		{
			SkipWS();
			string name = Expect(T.Ident).text;
			SkipWS();
			int type = 4;
			string value = null;
			if (Peek.type == T.Delim && (Peek.text == "=" || Peek.text == "~" || Peek.text == "|"))
			{
				string op = Next().text;
				if (op != "=") { if (Peek.type != T.Delim || Peek.text != "=") throw Error("bad attribute operator"); pos++; type = op == "~" ? 7 : 8; }
				SkipWS();
				Tok v = Next();
				if (v.type != T.Ident && v.type != T.Str) throw Error("bad attribute value");
				value = v.text;
				SkipWS();
			}
			Expect(T.RBracket);
			return new AttributeCondition(type, name, value);
		}

		// ---- values ----

		private LexicalUnit Expr()
		{
			LexicalUnit first = Term(), last = first;
			while (true)
			{
				int save = pos;
				SkipWS();
				Tok t = Peek;
				LexicalUnit u;
				if (t.type == T.Comma) { pos++; SkipWS(); u = new LexicalUnit(F.SAC_OPERATOR_COMMA, 0, null, null); }
				else if (t.type == T.Delim && t.text == "/") { pos++; SkipWS(); u = new LexicalUnit(F.SAC_OPERATOR_SLASH, 0, null, null); }
				else if (StartsTerm(t)) u = null;
				else { pos = save; return first; }
				if (u != null) { last.NextLexicalUnit = u; last = u; }
				u = Term();
				last.NextLexicalUnit = u;
				last = u;
			}
		}

		private static bool StartsTerm(Tok t) =>
			t.type == T.Ident || t.type == T.Function || t.type == T.Hash || t.type == T.Str || t.type == T.Number
			|| t.type == T.Percentage || t.type == T.Dimension || t.type == T.Url;

		private LexicalUnit Term()
		{
			Tok t = Next();
			switch (t.type)
			{
				case T.Number: return new LexicalUnit(t.isInt ? F.SAC_INTEGER : F.SAC_REAL, t.num, null, "");
				case T.Percentage: return new LexicalUnit(F.SAC_PERCENTAGE, t.num, null, "%");
				case T.Dimension: return new LexicalUnit(Unit(t.text), t.num, null, t.text);
				case T.Ident: return new LexicalUnit(F.SAC_IDENT, 0, t.text, null);
				case T.Str: return new LexicalUnit(F.SAC_STRING_VALUE, 0, t.text, null);
				case T.Url: return new LexicalUnit(F.SAC_URI, 0, t.text, null);
				case T.Hash: return HexColor(t.text);
				case T.Function:
					SkipWS();
					LexicalUnit args = Peek.type == T.RParen ? null : Expr();
					SkipWS();
					Expect(T.RParen);
					if (t.text.Equals("rgb", StringComparison.OrdinalIgnoreCase)) return RgbColor(args);
					return new LexicalUnit(F.SAC_FUNCTION, 0, t.text, null) { Parameters = args };
			}
			throw Error("value expected at " + t.text);
		}

		private static short Unit(string unit)
		{
			switch (unit.ToLowerInvariant())
			{
				case "px": return F.SAC_PIXEL;
				case "em": return F.SAC_EM;
				case "ex": return F.SAC_EX;
				case "in": return F.SAC_INCH;
				case "cm": return F.SAC_CENTIMETER;
				case "mm": return F.SAC_MILLIMETER;
				case "pt": return F.SAC_POINT;
				case "pc": return F.SAC_PICA;
				default: return F.SAC_DIMENSION;
			}
		}

		/// <summary>#rgb / #rrggbb as an rgb() colour: r, g and b integers separated by commas.</summary>
		private LexicalUnit HexColor(string hex)
		{
			if ((hex.Length != 3 && hex.Length != 6) || !int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int v))
				throw Error("not a colour: #" + hex);
			if (hex.Length == 3) v = ((v >> 8) * 17) << 16 | (((v >> 4) & 15) * 17) << 8 | (v & 15) * 17;
			return Rgb(v >> 16, (v >> 8) & 255, v & 255);
		}

		/// <summary>rgb(r, g, b) of numbers or percentages, as the same colour of integers 0-255; anything else is an error
		/// (the declaration is dropped).</summary>
		private LexicalUnit RgbColor(LexicalUnit args)
		{
			var v = new int[3];
			for (int i = 0; i < 3; i++)
			{
				if (args == null || (args.LexicalUnitType != F.SAC_INTEGER && args.LexicalUnitType != F.SAC_REAL && args.LexicalUnitType != F.SAC_PERCENTAGE))
					throw Error("rgb() takes three numbers");
				double x = args.LexicalUnitType == F.SAC_PERCENTAGE ? args.FloatValue * 255.0 / 100 : args.FloatValue;
				v[i] = (int)Math.Round(Math.Clamp(x, 0, 255), MidpointRounding.AwayFromZero);
				args = args.NextLexicalUnit;
				if (i < 2)
				{
					if (args == null || args.LexicalUnitType != F.SAC_OPERATOR_COMMA) throw Error("rgb() takes three numbers");
					args = args.NextLexicalUnit;
				}
			}
			if (args != null) throw Error("rgb() takes three numbers");
			return Rgb(v[0], v[1], v[2]);
		}

		private static LexicalUnit Rgb(int red, int green, int blue)
		{
			LexicalUnit r = Int(red), g = Int(green), b = Int(blue);
			r.NextLexicalUnit = Comma(g);
			g.NextLexicalUnit = Comma(b);
			return new LexicalUnit(F.SAC_RGBCOLOR, 0, null, null) { Parameters = r };
		}

		private static LexicalUnit Int(int v) => new LexicalUnit(F.SAC_INTEGER, v, null, "");
		private static LexicalUnit Comma(LexicalUnit next) => new LexicalUnit(F.SAC_OPERATOR_COMMA, 0, null, null) { NextLexicalUnit = next };

		// ---- token helpers and error recovery ----

		private Tok Peek => toks[pos];
		private Tok Next() => toks[pos].type == T.EOF ? toks[pos] : toks[pos++];

		private Tok Expect(T type)
		{
			if (Peek.type != type) throw Error(type + " expected at " + (Peek.text ?? Peek.type.ToString()));
			return Next();
		}

		private bool SkipWS()
		{
			bool any = false;
			while (Peek.type == T.WS) { pos++; any = true; }
			return any;
		}

		/// <summary>Skips a rule: up to a ';' outside blocks, or to the end of its block. Returns where it stopped.</summary>
		private int SkipStatement()
		{
			while (true)
			{
				Tok t = Next();
				if (t.type == T.EOF || t.type == T.Semi) return pos;
				if (t.type == T.LBrace) { SkipBlock(T.RBrace); return pos; }
				if (t.type == T.RBrace) return pos; // a stray '}' ends the bad rule
				if (t.type == T.LParen || t.type == T.Function) SkipBlock(T.RParen);
				else if (t.type == T.LBracket) SkipBlock(T.RBracket);
			}
		}

		/// <summary>Skips a declaration: up to its ';' or to the '}' that closes the block (left for the caller).</summary>
		private void SkipDeclaration()
		{
			while (true)
			{
				Tok t = Peek;
				if (t.type == T.EOF || t.type == T.RBrace) return;
				pos++;
				if (t.type == T.Semi) return;
				if (t.type == T.LBrace) SkipBlock(T.RBrace);
				else if (t.type == T.LParen || t.type == T.Function) SkipBlock(T.RParen);
				else if (t.type == T.LBracket) SkipBlock(T.RBracket);
			}
		}

		private void SkipBlock(T close)
		{
			while (true)
			{
				Tok t = Next();
				if (t.type == T.EOF || t.type == close) return;
				if (t.type == T.LBrace) SkipBlock(T.RBrace);
				else if (t.type == T.LParen || t.type == T.Function) SkipBlock(T.RParen);
				else if (t.type == T.LBracket) SkipBlock(T.RBracket);
			}
		}

		/// <summary>
		/// Errors here are plain CSSException objects that carry only a message. The Steady State
		/// parser raises CSSParseException, which also gives the URI, line and column of the fault.
		/// </summary>
		private CSSException Error(string message) => new CSSException(message);

		/// <summary>
		/// A bad rule or declaration is written to standard error only when Debug is set, and is
		/// otherwise dropped without trace. A SAC parser hands such errors to the ErrorHandler
		/// given to setErrorHandler, which this stub cannot receive.
		/// </summary>
		private void Report(CSSException e)
		{
			if (Debug) Console.Error.WriteLine("CSS: " + e.Message + ", skipped");
		}

		// ---- tokenizer (CSS 2.1 tokens; comments and <!-- --> dropped) ----

		private void Read(InputSource source)
		{
			string s = source.CharacterStream.ReadToEnd();
			toks = new List<Tok>();
			pos = 0;
			int i = 0, n = s.Length;
			while (i < n)
			{
				char c = s[i];
				var t = new Tok();
				if (c == '/' && i + 1 < n && s[i + 1] == '*')
				{
					int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
					i = e < 0 ? n : e + 2;
					continue;
				}
				if (char.IsWhiteSpace(c))
				{
					while (i < n && char.IsWhiteSpace(s[i])) i++;
					t.type = T.WS; t.text = " ";
				}
				else if (string.CompareOrdinal(s, i, "<!--", 0, 4) == 0) { i += 4; continue; }
				else if (string.CompareOrdinal(s, i, "-->", 0, 3) == 0) { i += 3; continue; }
				else if (c == '"' || c == '\'') { t.type = T.Str; t.text = ReadString(s, ref i); }
				else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1]))
					|| ((c == '-' || c == '+') && i + 1 < n && (char.IsDigit(s[i + 1]) || (s[i + 1] == '.' && i + 2 < n && char.IsDigit(s[i + 2])))))
				{
					int st = i;
					if (c == '-' || c == '+') i++;
					while (i < n && char.IsDigit(s[i])) i++;
					t.isInt = true;
					if (i + 1 < n && s[i] == '.' && char.IsDigit(s[i + 1]))
					{
						t.isInt = false;
						i++;
						while (i < n && char.IsDigit(s[i])) i++;
					}
					t.num = float.Parse(s.Substring(st, i - st), CultureInfo.InvariantCulture);
					if (i < n && s[i] == '%') { i++; t.type = T.Percentage; t.text = s.Substring(st, i - 1 - st); }
					else if (i < n && IsNameStart(s, i)) { t.type = T.Dimension; t.text = ReadName(s, ref i); }
					else { t.type = T.Number; t.text = s.Substring(st, i - st); }
				}
				else if (c == '#' && i + 1 < n && IsNameChar(s[i + 1])) { i++; t.type = T.Hash; t.text = ReadName(s, ref i); }
				else if (c == '@' && i + 1 < n && IsNameStart(s, i + 1)) { i++; t.type = T.AtKeyword; t.text = ReadName(s, ref i); }
				else if (IsNameStart(s, i))
				{
					t.text = ReadName(s, ref i);
					if (i < n && s[i] == '(')
					{
						i++;
						if (t.text.Equals("url", StringComparison.OrdinalIgnoreCase)) { t.type = T.Url; t.text = ReadUrl(s, ref i); }
						else t.type = T.Function;
					}
					else t.type = T.Ident;
				}
				else
				{
					i++;
					t.text = c.ToString();
					t.type = c switch
					{
						':' => T.Colon, ';' => T.Semi, ',' => T.Comma, '{' => T.LBrace, '}' => T.RBrace,
						'[' => T.LBracket, ']' => T.RBracket, '(' => T.LParen, ')' => T.RParen, _ => T.Delim
					};
				}
				toks.Add(t);
			}
			toks.Add(new Tok { type = T.EOF, text = "end of input" });
		}

		private static bool IsNameChar(char c) => char.IsLetterOrDigit(c) || c == '-' || c == '_' || c == '\\' || c > 127;

		private static bool IsNameStart(string s, int i)
		{
			char c = s[i];
			if (c == '-' && i + 1 < s.Length) c = s[i + 1];
			return char.IsLetter(c) || c == '_' || c == '\\' || c > 127;
		}

		private static string ReadName(string s, ref int i)
		{
			var sb = new StringBuilder();
			while (i < s.Length && IsNameChar(s[i]))
			{
				if (s[i] == '\\' && i + 1 < s.Length) i++;
				sb.Append(s[i++]);
			}
			return sb.ToString();
		}

		/// <summary>A quoted string; an unclosed one ends at the line end.</summary>
		private static string ReadString(string s, ref int i)
		{
			char q = s[i++];
			var sb = new StringBuilder();
			while (i < s.Length && s[i] != q && s[i] != '\n')
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					i++;
					if (s[i] == '\n') { i++; continue; }
				}
				sb.Append(s[i++]);
			}
			if (i < s.Length && s[i] == q) i++;
			return sb.ToString();
		}

		private static string ReadUrl(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
			string url;
			if (i < s.Length && (s[i] == '"' || s[i] == '\'')) url = ReadString(s, ref i);
			else
			{
				int st = i;
				while (i < s.Length && s[i] != ')') i++;
				url = s.Substring(st, i - st).Trim();
			}
			while (i < s.Length && s[i] != ')') i++;
			if (i < s.Length) i++;
			return url;
		}
	}
}
