// Stands in for the W3C "Simple API for CSS" (org.w3c.css.sac, the Java interfaces the engine's CSS code is written
// against): only the members that CssParser, CssRuntime, CssUtil and Declaration use. The parser behind it is
// com.steadystate.css.parser.SACParser (SACParser.cs). Type numbers are those of SAC 1.3.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace org.w3c.css.sac
{
	public class CSSException : Exception
	{
		public CSSException(string message) : base(message) { }
	}

	public class InputSource
	{
		public InputSource(TextReader characterStream) { CharacterStream = characterStream; }
		public TextReader CharacterStream { get; set; }
		public string URI { get; set; }
	}

	/// <summary>Receives the rules of a style sheet as the parser reads them (SAC's comment and namespaceDeclaration
	/// events are not sent: the parser drops comments and reports @namespace as an ignorable at-rule).</summary>
	public interface DocumentHandler
	{
		void startDocument(InputSource source);
		void endDocument(InputSource source);
		void ignorableAtRule(string atRule);
		void importStyle(string uri, SACMediaList media, string defaultNamespaceURI);
		void startMedia(SACMediaList media);
		void endMedia(SACMediaList media);
		void startPage(string name, string pseudoPage);
		void endPage(string name, string pseudoPage);
		void startFontFace();
		void endFontFace();
		void startSelector(SelectorList selectors);
		void endSelector(SelectorList selectors);
		void property(string name, LexicalUnit value, bool important);
	}

	public interface Parser
	{
		DocumentHandler DocumentHandler { set; }
		void parseStyleSheet(InputSource source);
		void parseStyleDeclaration(InputSource source);
		LexicalUnit parsePropertyValue(InputSource source);
	}

	public class SACMediaList
	{
		private readonly List<string> media;
		public SACMediaList(List<string> media) { this.media = media; }
		public int Length => media.Count;
		public string item(int index) => media[index];
		public override string ToString() => string.Join(", ", media);
	}

	public class SelectorList
	{
		private readonly List<Selector> selectors;
		public SelectorList(List<Selector> selectors) { this.selectors = selectors; }
		public int Length => selectors.Count;
		public Selector item(int index) => selectors[index];
		public override string ToString() => string.Join(", ", selectors);
	}

	// Selectors (SAC selector types: 0 conditional, 4 element, 10 descendant, 11 child, 12 direct adjacent)
	public abstract class Selector
	{
		public abstract int SelectorType { get; }
	}

	public abstract class SimpleSelector : Selector { }

	/// <summary>An element name; LocalName is null for '*'.</summary>
	public class ElementSelector : SimpleSelector
	{
		public ElementSelector(string localName) { LocalName = localName; }
		public string LocalName { get; }
		public override int SelectorType => 4;
		public override string ToString() => LocalName ?? "*";
	}

	public class ConditionalSelector : SimpleSelector
	{
		public ConditionalSelector(SimpleSelector simpleSelector, Condition condition) { SimpleSelector = simpleSelector; Condition = condition; }
		public SimpleSelector SimpleSelector { get; }
		public Condition Condition { get; }
		public override int SelectorType => 0;
		public override string ToString() => SimpleSelector.ToString() + Condition;
	}

	/// <summary>"ancestor simple" (type 10) or "parent > simple" (type 11).</summary>
	public class DescendantSelector : Selector
	{
		private readonly bool child;
		public DescendantSelector(Selector ancestor, SimpleSelector simpleSelector, bool child)
		{
			AncestorSelector = ancestor; SimpleSelector = simpleSelector; this.child = child;
		}
		public Selector AncestorSelector { get; }
		public SimpleSelector SimpleSelector { get; }
		public override int SelectorType => child ? 11 : 10;
		public override string ToString() => AncestorSelector + (child ? " > " : " ") + SimpleSelector;
	}

	/// <summary>"previous + sibling" (type 12).</summary>
	public class SiblingSelector : Selector
	{
		private readonly SimpleSelector sibling;
		public SiblingSelector(Selector selector, SimpleSelector sibling) { Selector = selector; this.sibling = sibling; }
		public Selector Selector { get; }
		public SimpleSelector getSiblingSelector() => sibling;
		public override int SelectorType => 12;
		public override string ToString() => Selector + " + " + sibling;
	}

	// Conditions (SAC condition types: 0 and, 4 attribute, 5 id, 7 one-of attribute, 8 begin-hyphen attribute,
	// 9 class, 10 pseudo class)
	public abstract class Condition
	{
		public abstract int ConditionType { get; }
	}

	public class CombinatorCondition : Condition
	{
		public CombinatorCondition(Condition first, Condition second) { FirstCondition = first; SecondCondition = second; }
		public Condition FirstCondition { get; }
		public Condition SecondCondition { get; }
		public override int ConditionType => 0;
		public override string ToString() => FirstCondition.ToString() + SecondCondition;
	}

	/// <summary>[name], [name=value], [name~=value], [name|=value], #id, .class and :pseudo-class.</summary>
	public class AttributeCondition : Condition
	{
		private readonly int type;
		public AttributeCondition(int type, string localName, string value) { this.type = type; LocalName = localName; Value = value; }
		public string LocalName { get; }
		public string Value { get; }
		public override int ConditionType => type;
		public override string ToString()
		{
			switch (type)
			{
				case 5: return "#" + Value;
				case 9: return "." + Value;
				case 10: return ":" + Value;
				default: return "[" + LocalName + (Value == null ? "" : (type == 7 ? "~=" : type == 8 ? "|=" : "=") + "\"" + Value + "\"") + "]";
			}
		}
	}

	public static class LexicalUnit_Fields
	{
		public const short SAC_OPERATOR_COMMA = 0;
		public const short SAC_OPERATOR_SLASH = 4;
		public const short SAC_INTEGER = 13;
		public const short SAC_REAL = 14;
		public const short SAC_EM = 15;
		public const short SAC_EX = 16;
		public const short SAC_PIXEL = 17;
		public const short SAC_INCH = 18;
		public const short SAC_CENTIMETER = 19;
		public const short SAC_MILLIMETER = 20;
		public const short SAC_POINT = 21;
		public const short SAC_PICA = 22;
		public const short SAC_PERCENTAGE = 23;
		public const short SAC_URI = 24;
		public const short SAC_RGBCOLOR = 27;
		public const short SAC_IDENT = 35;
		public const short SAC_STRING_VALUE = 36;
		public const short SAC_FUNCTION = 41;
		public const short SAC_DIMENSION = 42;
	}

	/// <summary>One term of a property value; the terms of a value are chained by NextLexicalUnit, the arguments of
	/// a function (rgb(), ...) hang on Parameters.</summary>
	public class LexicalUnit
	{
		public LexicalUnit(short type, float number, string text, string unit)
		{
			LexicalUnitType = type; FloatValue = number; this.text = text; this.unit = unit;
		}
		private readonly string text;  // ident, string, url, function name
		private readonly string unit;  // dimension unit as written
		public short LexicalUnitType { get; }
		public float FloatValue { get; }
		public int IntegerValue => (int)FloatValue;
		/// <summary>The text of an ident, string or url; null for numbers, operators and colours.</summary>
		public string StringValue => LexicalUnitType == LexicalUnit_Fields.SAC_FUNCTION ? null : text;
		public LexicalUnit Parameters { get; set; }
		public LexicalUnit NextLexicalUnit { get; set; }

		public override string ToString()
		{
			switch (LexicalUnitType)
			{
				case LexicalUnit_Fields.SAC_OPERATOR_COMMA: return ",";
				case LexicalUnit_Fields.SAC_OPERATOR_SLASH: return "/";
				case LexicalUnit_Fields.SAC_IDENT: return text;
				case LexicalUnit_Fields.SAC_STRING_VALUE: return "\"" + text + "\"";
				case LexicalUnit_Fields.SAC_URI: return "url(" + text + ")";
				case LexicalUnit_Fields.SAC_RGBCOLOR: return "rgb(" + Chain(Parameters) + ")";
				case LexicalUnit_Fields.SAC_FUNCTION: return text + "(" + Chain(Parameters) + ")";
				default: return FloatValue.ToString(CultureInfo.InvariantCulture) + unit;
			}
		}

		private static string Chain(LexicalUnit u)
		{
			var sb = new StringBuilder();
			for (; u != null; u = u.NextLexicalUnit)
			{
				if (sb.Length > 0 && u.LexicalUnitType != LexicalUnit_Fields.SAC_OPERATOR_COMMA) sb.Append(' ');
				sb.Append(u);
			}
			return sb.ToString();
		}
	}
}
