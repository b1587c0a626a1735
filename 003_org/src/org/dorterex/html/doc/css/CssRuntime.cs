/*
 * Computes CSS property tables for HTML elements from a built-in default sheet, style sheets
 * (following their imports) and inline style text. A static constructor parses the default sheet
 * once into a shared list, and each instance merges it into its own declaration list before its
 * first sheet. parseStyle feeds parsed rules through the parse2hashMap overloads, which keep one
 * merged declaration per selector text. getStyle then scores every stored selector with
 * checkSelector and checkCondition, merges the matches from lowest to highest score, adds inline
 * style last, and caches the resulting table under a key built from the element's inputs and
 * matched selectors.
 */
namespace org.dorterex.html.doc.css {
	using System;
	using System.Collections;
	using System.Drawing;
	using System.IO;
	using System.Text;
	using org.w3c.css.sac;
	using org.dorterex.cache;
	using org.dorterex.elbevio;
	using z=org.dorterex.elbevio.Localizer;
	public class CssRuntime:HtmlConstants	{
		
		/// <summary>
		/// Set once the default declarations have been merged into cssElements, so parseStyle
		/// merges them only on its first call.
		/// </summary>
		private bool initialized = false;
		private CssParser cssParser;
		//alreadyParsed style sheet href list to prevent recursive imports
		private System.Collections.ArrayList alreadyParsed;
		/// <summary>
		/// Merged declarations of this runtime, holding at most one entry per selector text
		/// compared case-insensitively, since entries are added only when getDeclaration finds no
		/// match.
		/// </summary>
		private System.Collections.ArrayList cssElements;
		private ResourceCache dataRetriever;
		private bool debug;
		private bool skipDefaults;
		//contains well formed CSS style sheet:
		private static System.Collections.ArrayList defaultCss;
		private static readonly System.Text.StringBuilder defCss;
		/// <summary>
		/// Results of getStyle keyed by the string built there; entries are never removed, so the
		/// same table object is returned for repeated identical requests.
		/// </summary>
		private System.Collections.Hashtable cachedStyles;
		
		/// <summary>
		/// Passed to the parser and to every Declaration created or merged here.
		/// </summary>
		private double scaleFactor = - 1.0d; //here just to solve initialisation ambiguity only
		
		/// <summary>
		/// Base constructor: sets up empty lists and cache and a parser using the scale factor, but
		/// does not merge the default sheet.
		/// </summary>
		public CssRuntime(ResourceCache dataCache, double scaleFactor):base()
		{
			createCacheHash();
			cssElements = new ArrayList();
			alreadyParsed = new ArrayList();
			dataRetriever = dataCache;
			this.scaleFactor = scaleFactor;
			cssParser = new CssParser(scaleFactor);
			cssParser.Debug = debug;
		}
		
		/// <summary>
		/// Merges the default declarations right away; a parse failure is reported only when debug
		/// is on and leaves the runtime usable.
		/// </summary>
		public CssRuntime(ResourceCache dataCache, bool debugOn, double scaleFactor):this(dataCache, scaleFactor)
		{
			debug = debugOn;
			try
			{
				parseDefaultStyle();
			}
			catch (CSSException e)
			{
				if (debugOn)
				{
					SupportClass.WriteStackTrace(e, Console.Error);
				}
			}
			if (cssParser != null)
			{
				cssParser.Debug = debugOn;
			}
		}
		
		
		public CssRuntime(ResourceCache dataCache, ArrayList alreadyParsed, bool debugOn, double scaleFactor):this(dataCache, debugOn, scaleFactor)
		{
		}
		
		/// <summary>
		/// Used for nested and default-sheet parsing: the caller's alreadyParsed list is shared
		/// rather than copied, so import cycle detection spans every nested runtime.
		/// </summary>
		public CssRuntime(ResourceCache dataCache, ArrayList alreadyParsed, bool debugOn, bool skipDefaults, double scaleFactor):this(dataCache, scaleFactor)
		{
			debug = debugOn;
			this.alreadyParsed = alreadyParsed;
			this.skipDefaults = skipDefaults;
			if (cssParser != null)
			{
				cssParser.Debug = debugOn;
			}
		}
		
		/// <summary>
		/// Builds the default sheet text from the appended fragments and parses it once for the
		/// whole type.
		/// </summary>
		static CssRuntime()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			defCss = sb.Append(z.gb(507499949)).Append(z.gb(507500125)).Append(z.gb(507500110)).Append(z.gb(507500132)).Append(z.gb(507500053)).Append(z.gb(507500042)).Append(z.gb(507500091)).Append(z.gb(507500241)).Append(z.gb(507500226)).Append(z.gb(507500238)).Append(z.gb(507500184)).Append(z.gb(507500198)).Append(z.gb(507500401)).Append(z.gb(507500337)).Append(z.gb(507500533)).Append(z.gb(507500423)).Append(z.gb(507498580)).Append(z.gb(507498594)).Append(z.gb(507498557)).Append(z.gb(507498748)).Append(z.gb(507498657)).Append(z.gb(507498848)).Append(z.gb(507498787)).Append(z.gb(507498980)).Append(z.gb(507498921)).Append(z.gb(507500053)).Append(z.gb(507499119)).Append(z.gb(507499009)).Append(z.gb(507499054)).Append(z.gb(507499259)).Append(z.gb(507499192)).Append(z.gb(507499385)).Append(z.gb(507499276)).Append(z.gb(507499488)).Append(z.gb(507499432)).Append(z.gb(507501617)).Append(z.gb(507501785)).Append(z.gb(507501792)).Append(z.gb(507501716)).Append(z.gb(507501732)).Append(z.gb(507501914)).Append(z.gb(507501932)).Append(z.gb(507502064)).Append(z.gb(507501982)).Append(z.gb(507501997)).Append(z.gb(507502201)).Append(z.gb(507502086)).Append(z.gb(507502297)).Append(z.gb(507502224)).Append(z.gb(507502252)).Append(z.gb(507502400)).Append(z.gb(507502447)).Append(z.gb(507502347)).Append(z.gb(507502532)).Append(z.gb(507502490)).Append(z.gb(507502504)).Append(z.gb(507500647)).Append(z.gb(507500600)).Append(z.gb(507500751)).Append(z.gb(507500678)).Append(z.gb(507500873)).Append(z.gb(507500814)).Append(z.gb(507501285)).Append(z.gb(507501385)).Append(z.gb(507501534)).Append(z.gb(507501440)).Append(z.gb(507503704)).Append(z.gb(507503821)).Append(z.gb(507503748)).Append(z.gb(507503893)).Append(z.gb(507504097)).Append(z.gb(507504215)).Append(z.gb(507504227)).Append(z.gb(507504142)).Append(z.gb(507504349)).Append(z.gb(507504360)).Append(z.gb(507504311)).Append(z.gb(507504450)).Append(z.gb(507504400)).Append(z.gb(507504425)).Append(z.gb(507504543));
			try
			{
				// skipDefaults is true here because defaultCss is still being built while this
				// constructor runs, so parseStyle must not try to merge it.
				CssRuntime defCssParser = new CssRuntime(new ResourceCache(null, null, null, null, null, null, null, null, null, null, false, false), new ArrayList(), false, true, - 1.0d);
				defCssParser.parseStyle(defCss.ToString(), new System.Uri(z.gb(507502681)), false);
				// Failures on either path are written to standard error and leave defaultCss
				// unset.
				defaultCss = defCssParser.ParsedCss;
			}
			catch (CSSException e)
			{
				Console.Error.WriteLine(defCss.ToString());
				SupportClass.WriteStackTrace(e, Console.Error);
			}
			catch (System.UriFormatException e)
			{
				SupportClass.WriteStackTrace(e, Console.Error);
			}
			
		}
		
		private void  createCacheHash()
		{
			cachedStyles = new System.Collections.Hashtable();
		}
		
		public virtual ArrayList ParsedCss
		{
			
			get
			{
				return cssElements;
			}
			
		}
		
		public virtual CssParser CssParser
		{
			
			get
			{
				return cssParser;
			}
			
		}
		
		/// <summary>
		/// Parses sheet text and merges its rules into cssElements; imports are parsed by nested
		/// runtimes whose results are merged in as they are met, so their rules join the list at
		/// the import's position.
		/// </summary>
		public virtual void  parseStyle(System.String css, System.Uri documentLocation, bool isCSSdoc)
		{
			if (isCSSdoc)
			{
				// Only whole CSS documents are tracked, so a sheet reached again through a chain
				// of imports returns before parsing.
				if (alreadyParsed.Contains(documentLocation.ToString()))
				{
					//stack overflow prevention
					log(z.gb(507502665) + documentLocation.ToString());
					return ;
				}
				alreadyParsed.Add(documentLocation.ToString());
			}
			css = clearBOM(css); //BOM causes exceptions
			InputSource source = new InputSource(new System.IO.StringReader(css));
			source.URI = documentLocation.ToString();
			try
			{
				// Defaults are merged before the sheet's own rules, so sheet rules for the same
				// selector are added on top of them.
				if (!skipDefaults)
					parseDefaultStyle();
				
				// A null sheet ends the call with nothing merged.
				System.Collections.ArrayList sheet = this.cssParser.parseStyleSheet(source);
				if (sheet == null)
				{
					return ;
				}
				System.Collections.IEnumerator it = sheet.GetEnumerator();
				while (it.MoveNext())
				{
					System.Object decl = it.Current;
					if (decl is CssParser.ImportDirective)
					{
						try
						{
							System.String url = ((CssParser.ImportDirective) decl).path;
							//resolve relative import path:
							System.Uri importURL = new System.Uri(documentLocation, url);
							log(z.gb(507502696) + importURL.ToString());
							byte[] s = dataRetriever.getObject(importURL.ToString());
							// The nested runtime shares alreadyParsed and the data cache; if the
							// resource cache returns no bytes the import is skipped without error.
							CssRuntime cr = new CssRuntime(dataRetriever, alreadyParsed, debug, false, scaleFactor);
							if (s != null)
							{
								cr.parseStyle(new String(SupportClass.ToCharArray(s)), importURL, true);
								ArrayList decls = cr.ParsedCss;
								parse2hashMap(decls);
							}
							log(z.gb(507502616) + importURL.ToString());
						}
						catch (System.UriFormatException e)
						{
							if (debug)
							{
								SupportClass.WriteStackTrace(e, Console.Error);
							}
						}
					}
					else
					{
						parse2hashMap((Declaration) decl);
					}
				}
			}
			catch (System.IO.IOException e)
			{
				// An I/O or CSS parse error ends the sheet early; rules merged before the error
				// stay in cssElements.
				if (debug)
				{
					SupportClass.WriteStackTrace(e, Console.Error);
				}
			}
			catch (CSSException e)
			{
				if (debug)
				{
					log(css);
					SupportClass.WriteStackTrace(e, Console.Error);
				}
			}
		}
		
        /// <summary>
        /// Merges each declaration of another runtime's list in order.
        /// </summary>
        private void parse2hashMap(ArrayList decls) {
            System.Collections.IEnumerator it = decls.GetEnumerator();
            while (it.MoveNext())
            {
                Declaration decl = (Declaration) it.Current;
                parse2hashMap(decl);
            }
        }
		
		/// <summary>
		/// Runs at most once per instance because of the initialized flag.
		/// </summary>
		private void  parseDefaultStyle()
		{
			if (initialized == false)
			{
				parse2hashMap(defaultCss);
				initialized = true;
			}
		}

        /// <summary>
        /// A rule with a selector group such as "h1, h2" is split so each selector gets its own
        /// merged entry; a rule with neither a list nor a single selector is ignored.
        /// </summary>
        private void parse2hashMap(Declaration newDecl)
        {
            SelectorList sl = newDecl.selectors;
            if (sl != null)
            {
                for (int i = 0, count = sl.Length; i < count; i++)
                {
                    Selector s = (Selector)sl.item(i);
                    parse2hashMap(newDecl, s);
                }
            }
            else if (newDecl.selector != null)
            {
                parse2hashMap(newDecl, newDecl.selector);
            }
        }

        /// <summary>
        /// Merges into the existing entry for the same selector text, or stores a new copy bound to
        /// this single selector.
        /// </summary>
        private void parse2hashMap(Declaration newDecl, Selector s) {
            //lowercase selector
            Declaration currentDecl = getDeclaration(s);
            // Existing entry found: its properties are extended by the new rule.
            if (currentDecl != null) {
                currentDecl.addProperties(newDecl, scaleFactor);
            } else {
                Declaration decl = new Declaration(s, newDecl, scaleFactor);
                cssElements.Add(decl);
            }
        }

        /// <summary>
        /// Linear scan comparing lowercased selector text, so "DIV.x" and "div.x" share one entry.
        /// </summary>
        private Declaration getDeclaration(Selector sel) {
            String selString = sel.ToString().ToLower();
            System.Collections.IEnumerator it = cssElements.GetEnumerator();
            while (it.MoveNext()) {
                Declaration decl = (Declaration)it.Current;
                if (decl.selector.ToString().ToLower().Equals(selString)) {
                    return decl;
                }
            }
            return null;
        }

        /// <summary>
        /// Strips a leading marker only when nothing but whitespace precedes it; otherwise the text
        /// is returned unchanged.
        /// </summary>
        private String clearBOM(String css) {
            int idx = 0;
            if ((idx = css.IndexOf(z.gb(507502641))) >= 0) {
                for (int i = 0; i < idx; i++) {
                    if (!SupportClass.IsWhiteSpace(css[i])) {
                        return css;
                    }
                }
                // Drops everything before the marker plus four characters from its start, then
                // cuts the text at the first closing fragment if one exists.
                css = css.Substring(idx + 4);
                if ((idx = css.IndexOf(z.gb(507502650))) >= 0) {
                    css = css.Substring(0, idx);
                }
            }
            return css;
        }
		
		public virtual System.Collections.Hashtable getProperties(HtmlTag tag, JStack parents, System.Collections.Hashtable parentStyle)
		{
			return null;
		}
		
		/// <summary>
		/// Parses inline style text by wrapping it in fixed fragments; a CSS parse error yields
		/// null silently, while an I/O error is also written to standard error.
		/// </summary>
		public virtual Declaration parseLocalCss(System.String localStyle)
		{
			InputSource source = new InputSource(new System.IO.StringReader(z.gb(507502630) + localStyle + z.gb(507502638)));
			Declaration localDecl = null;
			try
			{
				localDecl = cssParser.parseStyleDeclaration(source);
			}
			catch (CSSException)
			{
			}
			catch (System.IO.IOException e)
			{
				Console.Error.WriteLine(z.gb(507502806) + localStyle + z.gb(507502795));
				SupportClass.WriteStackTrace(e, Console.Error);
			}
			return localDecl;
		}
		
		
		/// <summary>
		/// Finds every stored declaration whose selector matches the element, merges them in
		/// ascending score order so the highest-scored declaration is merged last, then merges the
		/// inline style on top.
		/// </summary>
		public virtual Hashtable getStyle(HtmlTag tag, System.String className, System.String id, JStack elements, System.Collections.Hashtable htmlAttributes, System.String localStyle)
		{
			ArrayList matchValues = new ArrayList();
			ArrayList matchedDecls = new ArrayList();
			// Attribute text for the cache key: array values are listed element by element, other
			// values as name=value pairs.
			StringBuilder attrs = new StringBuilder(); attrs.Append('[');
			System.Collections.IEnumerator it = htmlAttributes.Keys.GetEnumerator();
			while (it.MoveNext())
			{
				Object vals = htmlAttributes[it.Current];
				if (vals is System.Array)
				{
					System.Array arr = (System.Array) vals;
					attrs.Append(it.Current);
					attrs.Append(z.gb(507502835));
					for (int i = 0; i < arr.Length; i++)
					{
						attrs.Append(arr.GetValue(i));
						attrs.Append(',');
					}
					attrs.Append(']');
				}
				else
				{
					attrs.Append(it.Current);
					attrs.Append('=');
					attrs.Append(vals);
					attrs.Append(',');
				}
			}
			attrs.Append(']');
			// The cache key starts with tag, class, id, attributes and inline style; matched
			// selector texts are appended below, so differing matches yield differing keys.
			System.String cachebuf = tag + z.gb(507502842) + className + z.gb(507502842) + id + z.gb(507502842) + attrs + z.gb(507502842) + localStyle;
			// With no class name the loop below runs once with a null class; otherwise it runs
			// once per space-separated class token.
			System.String[] tokens = new System.String[]{null};
			if (className != null)
			{
				ArrayList classNameToks = new ArrayList();
				//"element.class1 class2" should also match against "class1" ..
				SupportClass.Tokenizer stok = new SupportClass.Tokenizer(className, z.gb(507478452));
				while (stok.HasMoreTokens())
				{
					System.String tok = stok.NextToken();
					if (tok == null || tok.Length == 0)
						continue ;
					classNameToks.Add(tok);
				}
				// A declaration can be matched, and inserted, once for each class token it
				// matches.
				tokens = (System.String[]) classNameToks.ToArray(typeof(System.String));
			}
			it = cssElements.GetEnumerator();
			while (it.MoveNext())
			{
				Declaration tstDecl = (Declaration) it.Current;
				int match = 0;
				for (int t = 0; t < tokens.Length; t++)
				{
					if ((match = checkSelector(tstDecl.selector, tag.ToString(), tokens[t], id, htmlAttributes, elements, elements.Count)) > 0)
					{
						// Counts stored scores not greater than the new one, so equal scores keep
						// declaration order; e.g. with scores [1, 10, 10], a new 10 goes to
						// position 3 and a new 1 to position 1.
						int lesserIdx = match;
						int idx = 0;
						//order ascending from most lesser to most general, regardless of file order
						for (System.Collections.IEnumerator it2 = matchValues.GetEnumerator(); it2.MoveNext(); )
						{
							int dbq = ((((System.Int32) it2.Current)));
							if (dbq <= lesserIdx)
							{
								idx++;
							}
							else
							{
								break;
							}
						}
						cachebuf = cachebuf + z.gb(507502820) + tstDecl.selector;
						matchValues.Insert(idx, match);
						matchedDecls.Insert(idx, tstDecl);
					}
				}
			}
			// Matching always runs; the cache saves only the merge work below.
			Hashtable cached = (Hashtable) cachedStyles[cachebuf];
			if (cached != null)
			{
				return cached;
			}
			// The first match is copied into a fresh selector-less declaration so stored entries
			// are not modified by later merges.
			Declaration decl = null;
			it = matchedDecls.GetEnumerator();
			while (it.MoveNext())
			{
				Declaration curr = (Declaration) it.Current;
				if (decl == null)
				{
					decl = new Declaration((Selector) null, curr, scaleFactor);
				}
				else
				{
					decl.addProperties(curr, scaleFactor);
				}
			}
			// Inline style is merged after every sheet rule.
			if (localStyle != null)
			{
				Declaration loc_decl = parseLocalCss(localStyle);
				if (decl == null)
				{
					decl = new Declaration((Selector) null, loc_decl, scaleFactor);
				}
				else
				{
					decl.addProperties(loc_decl, scaleFactor);
				}
			}
			// With no matches and no inline style, the caller's own attribute table is returned
			// and may be modified and cached below.
			Hashtable retMap = (decl != null)?decl.getPropertiesMap(htmlAttributes):htmlAttributes;
			// For TABLE tags, when the first fixed key holds the fixed value (compared
			// case-insensitively) and the second fixed key has no entry, that key is set to 0.
			if (tag == TABLE)
			{
				System.Object borderWidth = retMap[z.gb(507502830)];
				if (borderWidth != null && z.gb(507502724).ToUpper().Equals(borderWidth.ToString().ToUpper()) && retMap[z.gb(507502773)] == null)
				{
					SupportClass.PutElement(retMap, z.gb(507502773), 0);
				}
			}
			SupportClass.PutElement(cachedStyles, cachebuf, retMap);
			return retMap;
		}
		
		//return a value according to its selector priority
		public virtual int checkSelector(Selector sel, System.String tagName, System.String className, System.String id, System.Collections.Hashtable attrs, JStack elements, int stackDepth)
		{
			// Scores add up per part: element names 1, class, attribute and pseudo-class
			// conditions 10, ids 100; 0 means no match. E.g. "div p.note" on a p with class note
			// inside a div scores 1 + 10 + 1 = 12.
			switch (sel.SelectorType)
			{
				
				case 0: //conditional selector
				{
					ConditionalSelector condSelector = (ConditionalSelector) sel;
					
					Selector selector = condSelector.SimpleSelector;
					int match = checkSelector(selector, tagName, className, id, attrs, elements, stackDepth);
					// The simple part must match before its condition is checked.
					if (match == 0)
						return 0;
					
					Condition cond = condSelector.Condition;
					switch (cond.ConditionType)
					{
						
						// Both sub-conditions go through checkCondition, which scores only class
						// and id conditions, so any other sub-condition makes the whole selector
						// fail.
						case 0: //and condition
						{
							CombinatorCondition combCond = (CombinatorCondition) cond;
							int val = checkCondition(combCond.FirstCondition, className, id);
							if (val == 0)
								return 0;
							match += val;
							val = checkCondition(combCond.SecondCondition, className, id);
							if (val == 0)
								return 0;
							match += val;
							return match;
						}
						
						case 4: //attribute condition
						{
							org.w3c.css.sac.AttributeCondition attrCond = (org.w3c.css.sac.AttributeCondition) cond;
							System.String attrName = attrCond.LocalName;
							System.String value_Renamed = null;
							// Attribute names match case-insensitively; if several keys match, the
							// last one enumerated supplies the value.
							for (System.Collections.IEnumerator it = new SupportClass.SetSupport(attrs.Keys).GetEnumerator(); it.MoveNext(); )
							{
								System.String name_Renamed = (System.String) it.Current;
								if (name_Renamed.ToUpper().Equals(attrName.ToUpper()))
								{
									value_Renamed = attrs[name_Renamed] == null ? null : System.Convert.ToString(attrs[name_Renamed], System.Globalization.CultureInfo.InvariantCulture);
								}
							}
							if (value_Renamed == null)
							{
								return 0;
							}
							// Without a value the condition tests only that the attribute is
							// present; with one, the values must be equal ignoring case.
							System.String valueToMatch = attrCond.Value;
							if (valueToMatch != null)
							{
								if (value_Renamed.ToUpper().Equals(valueToMatch.ToUpper()))
								{
									return match + 10;
								}
							}
							else
							{
								return match + 10;
							}
							break;
						}
							
						// A class or id condition that fails falls through to the final break and
						// scores 0.
						case 9: //class condition
						case 5: //id condition
						{
							int val = checkCondition(cond, className, id);
							if (val != 0)
							{
								return match + val;
							}
							break;
						}
							
						// Two pseudo-classes are recognised; any other value scores 0.
						case 10: //pseudo class condition
						{
							if (stackDepth < 1)
								//less then root is a good condition for nothing
								break;
							org.w3c.css.sac.AttributeCondition attrCond = (org.w3c.css.sac.AttributeCondition) cond;
							// Matches only if every child of the element at stackDepth - 1 visited
							// before the top stack element is content without visible content; a
							// child of any other kind means no match.
							if (z.gb(507502759).ToUpper().Equals(attrCond.Value.ToUpper()))
							{
								Element prnt = (Element) elements[stackDepth - 1];
								Element lastChild = (Element) elements.Peek();
								if (prnt is BranchElement)
								{
									BranchElement bitm = (BranchElement) prnt;
									for (int i = 0; i < bitm.ChildCount; i++)
									{
										Element e = bitm.getChildAt(i);
										if (e == lastChild)
											break;
										if (e is ContentElement)
										{
											if (((ContentElement) e).hasVisibleContent())
											{
												return 0;
											}
										}
										else
										{
											//non-ContentElement found before ending the iteration, no hit:
											return 0;
										}
									}
									return match + 10;
								}
								return 0;
							}
							else if (z.gb(507502937).ToUpper().Equals(attrCond.Value.ToUpper()))
							{
								// Matches only if the top stack element is a block whose children
								// are all content elements without visible content, including a
								// block with no children.
								Element last = (Element) elements.Peek();
								if (last is BlockElement)
								{
									BlockElement bitm = (BlockElement) last;
									for (int i = 0; i < bitm.ChildCount; i++)
									{
										Element e = bitm.getChildAt(i);
										if (e is ContentElement)
										{
											if (((ContentElement) e).hasVisibleContent())
											{
												return 0;
											}
										}
										else
										{
											//non-ContentElement found before ending the iteration, no hit:
											return 0;
										}
									}
									return match + 10;
								}
								return 0;
							}
							break;
						}
					
					}
					break;
				}
				
				// An element selector without a name matches any tag with score 1; named ones
				// compare case-insensitively.
				case 4: //element selector
				{
					org.w3c.css.sac.ElementSelector parent = (org.w3c.css.sac.ElementSelector) sel;
					// simple check for element first
					if (parent.LocalName == null)
					{
						return 1;
					}
					System.String toLower = parent.LocalName.ToLower();
					if (toLower.Equals(tagName.ToLower())) // HtmlTag names are upper case
					{
						return 1;
					}
					else
					{
						return 0;
					}
					}
				
				// Adds the score of the nearest ancestor, scanning down the stack from stackDepth
				// - 1, that matches the ancestor part; no matching ancestor means no match.
				case 10: //descendant selector
				{
					DescendantSelector descSel = (DescendantSelector) sel;
					org.w3c.css.sac.SimpleSelector simpleSel = descSel.SimpleSelector;
					if (elements.Count == 0)
					{
						return 0;
					}
					int a = checkSelector(simpleSel, tagName, className, id, attrs, elements, stackDepth);
					if (a == 0)
					{
						return 0;
					}
					Selector descendantSel = descSel.AncestorSelector;
					bool hit = false;
					for (int i = stackDepth - 1; i >= 0; i--)
					{
						Element elem = (Element) elements[i];
						int val = checkSelector(descendantSel, elem.Tag.ToString(), elem.getCssClass(), elem.getID(), attrs, elements, i);
						if (val > 0)
						{
							a += val;
							hit = true;
							break;
						}
					}
					if (!hit)
						return 0;
					return a;
					}
				
				// Like the descendant case, but only the element directly below stackDepth is
				// tested.
				case 11: //child selector
				{
					DescendantSelector descSel = (DescendantSelector) sel;
					org.w3c.css.sac.SimpleSelector simpleSel = descSel.SimpleSelector;
					if (elements.Count == 0)
					{
						return 0;
					}
					int a = checkSelector(simpleSel, tagName, className, id, attrs, elements, stackDepth);
					if (a == 0)
					{
						return 0;
					}
					Selector parentSel = descSel.AncestorSelector;
					int val = 0;
					// At the root there is no parent to test, so the selector fails.
					if (stackDepth < 1)
					{
						return 0;
					}
					Element elem = (Element) elements[stackDepth - 1];
					val = checkSelector(parentSel, elem.Tag.ToString(), elem.getCssClass(), elem.getID(), attrs, elements, stackDepth - 1);
					if (val > 0)
					{
						a += val;
					}
					else
					{
						return 0;
					}
					return a;
					}
				
				// The sibling part is tested against the element returned by
				// getPreviousTagElementFrom on the top stack element at its last child index; it
				// must be a BranchElement with at least one child.
				case 12: //direct adjacent selector
				{
					SiblingSelector childSel = (SiblingSelector) sel;
					org.w3c.css.sac.SimpleSelector simpleSel = childSel.getSiblingSelector();
					if (elements.Count == 0)
					{
						return 0;
					}
					int a = checkSelector(simpleSel, tagName, className, id, attrs, elements, stackDepth);
					if (a == 0)
					{
						return 0;
					}
					Selector parentSel = childSel.Selector;
					Element prnt = (Element) elements.Peek();
					int n = prnt.ChildCount;
					if (n < 1)
						return 0;
					if (!(prnt is BranchElement))
						return 0;
					prnt = ((BranchElement) prnt).getPreviousTagElementFrom(n - 1);
					if (prnt == null)
						return 0;
					System.String parentID = prnt.getID();
					int val = checkSelector(parentSel, prnt.Tag.ToString(), prnt.getCssClass(), parentID, attrs, elements, stackDepth);
					if (val > 0)
					{
						a += val;
					}
					else
					{
						return 0;
					}
					return a;
					}
				}
			return 0;
		}
		
		/// <summary>
		/// Scores a single class (10) or id (100) condition, ignoring case; other condition types
		/// and null class or id score 0.
		/// </summary>
		private int checkCondition(org.w3c.css.sac.Condition cond, System.String className, System.String id)
		{
			switch (cond.ConditionType)
			{
				//class condition
				case 9: 
				{
					if (className != null)
					{
						org.w3c.css.sac.AttributeCondition attrCond = (org.w3c.css.sac.AttributeCondition) cond;
						System.String value_Renamed = attrCond.Value;
						if (className.ToUpper().Equals(value_Renamed.ToUpper()))
						{
							return 10;
						}
						// A multi-class attribute such as "a b" matches a class condition for
						// either "a" or "b".
						if (className.IndexOf(' ') >= 0)
						{
							//equals-rules with (value class1 class2) in elementstyle className
							SupportClass.Tokenizer stok = new SupportClass.Tokenizer(className, z.gb(507478452));
							while (stok.HasMoreTokens())
							{
								System.String tok = stok.NextToken();
								if (tok == null || tok.Length == 0)
									continue ;
								if (tok.ToUpper().Equals(value_Renamed.ToUpper()))
								{
									return 10;
								}
							}
						}
					}
					break;
				}
				
				//id condition
				case 5: 
					if (id != null)
					{
						if (id.ToUpper().Equals(((org.w3c.css.sac.AttributeCondition) cond).Value.ToUpper()))
						{
							return 100;
						}
					}
					break;
			}
			return 0;
		}
		
		/// <summary>
		/// Writes to standard output only when debug is on.
		/// </summary>
		private void  log(System.String s)
		{
			if (debug)
			{
				Console.Out.WriteLine(s);
			}
		}
		
		/// <summary>
		/// Exact, case-sensitive lookup in the text style key list.
		/// </summary>
		public static bool isTextStyle(System.String tagName)
		{
			for (int j = 0; j < CssConstants.TEXT_STYLE_KEYS.Length; j++)
			{
				if (CssConstants.TEXT_STYLE_KEYS[j].Equals(tagName))
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Scales integer sizes by a fixed factor and records whether the size depends on the font.
		/// </summary>
		public class SizeConverter
		{
			private double factor;
			private bool fontDependent;
			
			public SizeConverter(double factor, bool fontDependent)
			{
				this.factor = factor;
				this.fontDependent = fontDependent;
			}
			
			public virtual double Factor
			{
				
				get
				{
					return factor;
				}
				
			}
			public virtual bool FontDependent
			{
				
				get
				{
					return fontDependent;
				}
				
			}
			/// <summary>
			/// Multiplies and rounds half up by adding 0.5 before truncating; e.g. factor 1.5 and 7
			/// give 10.5 + 0.5 = 11.
			/// </summary>
			public virtual int convert(int in_Renamed)
			{
				// A factor above 100000 has 100000 subtracted first, e.g. 100002 with 3 gives 2 *
				// 3 + 0.5, truncated to 6.
				if (factor > 100000)
				{
					return (int) (((factor - 100000) * (int) in_Renamed) + 0.5);
				}
				return (int) (factor * (int) in_Renamed + 0.5);
			}
			
			public override System.String ToString()
			{
				return z.gb(507499959) + factor + z.gb(507499941);
			}
		}
	}
}
