using System;
using System.Collections;
using org.dorterex.elbevio;
using org.dorterex.html;
using org.dorterex.html.parser;
using org.dorterex.html.parser.tokens;
namespace org.dorterex.html.doc
{
	public class PD4HtmlNormalizer : HtmlConstants
	{
		public PD4HtmlNormalizer()
		{
		}
		
		/// <summary>
		/// Single pass over the flat element list, keeping a stack of the open start tags. Bad
		/// elements are cleared in place and missing html/body/end tags are inserted. Every
		/// insertion at or before j must advance both j and length, or elements get skipped or
		/// processed twice. htmlOpen means the open &lt;html&gt; was synthesized rather than read
		/// from the document.
		/// </summary>
		public static Elements normalizeDocument(FlatDocument flatDoc, bool debug)
		{
			
			JStack tagStack = new JStack();
			bool headTagOpen = false;
			bool bodyTagOpen = false;
			bool bodyOpen = false;
			bool htmlOpen = false;
			Elements elements = flatDoc.Elements;
			int length = elements.Count;
			int j = 0;

            
			for (; j < length; j++)
			{
				HtmlElement el = (HtmlElement)elements[j];
				if (el == null)
				{
					continue;
				}
				
				// With nothing open, only start tags and text can begin the document.
				if (tagStack.Count == 0 && !(el is Tag) && !(el is Content))
				{
					// nothing to close any tag
					elements.clear(j);
					continue;
				}
				
				
				Tag parentTag = tagStack.Count > 0 ? (Tag) SupportClass.VectorLastElement((System.Collections.ArrayList) tagStack) : null;
				if (el is Section)
				{
					continue;
				} // sections already normalized
				

				
				if (el is Tag)
				{
					Tag tag = (Tag) el;
					HtmlTag hTag = tag.tag;
					
					// inserting header or footer should close all tags
					if (hTag == PAGE_FOOTER || hTag == PAGE_HEADER)
					{
						if (!bodyOpen && !htmlOpen)
						{
							// only if we are not in the head section
							int inc = leftAt(j, hTag, tagStack, elements);
							if (inc > 0)
							{
								length += inc;
								continue;
							}
						}
					}
					
					// A real <html> after a synthesized one throws away everything before it and
					// starts again.
					if (htmlOpen && hTag == HTML)
					{
						// start from the beginning
						tagStack = new JStack();
						for (int k = 0; k < j; k++)
							elements.clear(k);
						
						tagStack.Push(tag);
						htmlOpen = false;
						headTagOpen = false;
						bodyTagOpen = false;
						bodyOpen = false;
					}
					else if (htmlOpen && hTag == HEAD)
					{
						// start from the beginning
						tagStack = new JStack();
						
						for (int k = 0; k < j; k++)
							elements.clear(k);
						
						Tag htmlTag = new Tag(HTML, null);
						elements.insert(j, htmlTag);
						tagStack.Push(htmlTag);
						length++;
						j++;
						
						tagStack.Push(tag);
						
						htmlOpen = false;
						headTagOpen = true;
						bodyTagOpen = false;
						bodyOpen = false;
					}
					// Starting the normalization
					else if (!headTagOpen && !bodyOpen && (tagStack.Count == 0) && (hTag == HTML))
					{
						tagStack.Push(tag);
					}
					// if "html" is missing
					else
					{
						if (tagStack.Count == 0 && hTag != HTML)
						{
							Tag htmlTag = new Tag(HTML, null);
							elements.insert(j, htmlTag);
							tagStack.Push(htmlTag); // stack was empty
							length++;j++;
							htmlOpen = true;
						}
						parentTag = tagStack.Count > 0 ? (Tag) SupportClass.VectorLastElement((System.Collections.ArrayList) tagStack) : null;

						if (hTag == BODY)
						{
							if (headTagOpen)
							{
								// An open head must be closed before body starts.
								int inc = closeTagsTill(j, HEAD, tagStack, elements);
								length += inc;
								j += inc;
								parentTag = (Tag) SupportClass.VectorLastElement((System.Collections.ArrayList) tagStack);
							}
							bodyTagOpen = true;
							// htd4, remove body open
							if (parentTag.tag != HTML)
							{
								elements.clear(j);
								continue;
							}
							else
							{
								bodyOpen = true;
								headTagOpen = false;
								tagStack.Push(tag);
							}
						}
						else if (hTag == HEAD)
						{
							if (parentTag.tag != HTML || bodyTagOpen)
							{
								tagStack.Push(tag);
							}
							else
							{
								bodyOpen = false;
								headTagOpen = true;
								tagStack.Push(tag);
							}
						}
						
						// "head" section
						else if (headTagOpen && !hTag.HeadElement)
						{
							elements.clear(j);
						}
						
						else
						{
							// A body-level tag outside head and body gets a synthesized <body>
							// first.
							if (!headTagOpen && !bodyOpen && parentTag != null)
							{
								Tag bodyTag = new Tag(BODY.ToString(), null);
								elements.insert(j, bodyTag);
								tagStack.Push(bodyTag);
								length++;j++;
								bodyOpen = true;
								bodyTagOpen = true;
							}
							parentTag = (Tag) SupportClass.VectorLastElement((System.Collections.ArrayList) tagStack);
	
							if (hTag == P || hTag == BLOCKQUOTE)
							{
								// add support to check table and list stacks
								if (isInTagStack(tagStack, P))
								{
									int inc = closeTagsTill(j, P, tagStack, elements);
									length += inc;
									j += inc;
								}
							}

							// "hard" HTML validation
							// parent tag and tag are same - error in the document
							if (!isValidHtml(parentTag.tag, hTag))
							{
								
								// p - table missing </p>
								if (parentTag.tag == hTag)
								{
									// so we miss an end tag last opeded tag should not be closed
									EndTag endTag = new EndTag(hTag);
									elements.insert(j, endTag);
									length++;
									j++;
									tagStack.Pop();
								}
								
								// a -p </p> html bug
								else if (isInTagStack(tagStack, hTag))
								{
									// insert missing tags to fix the hole
									int inc = closeTagsTill(j, hTag, tagStack, elements);
									length += inc;
									j += inc;
								}
								else
								{
									// clear the element
									elements.clear(j);
									continue;
								}
							}
							
							if (tagStack.Count > 0) // the repairs above may have closed it (all of it for a stray <html>)
								parentTag = (Tag) SupportClass.VectorLastElement((System.Collections.ArrayList) tagStack);
							// Empty tags get their end tag at once and are never pushed.
							if (tag.empty || hTag.Empty)
							{
								EndTag end = new EndTag(hTag);
								elements.insert(j + 1, end);
								length++;
								j++;
							}
							
							else if (parentTag.tag.TextContainer)
							{
								// ignore incorrect open tag in a textContainer
								elements.clear(j);
							}
							else
							{
								tagStack.Push(tag);
							}
						}
					}
				}

                else if (el is EndTag)
				{
					EndTag endTag = (EndTag) el;
					HtmlTag hTag = endTag.tag;
					
					// protect from a fake, unnecessary, </html> tag
					if (hTag == HTML)
					{
						// append other tags
						int inc = closeTagsTill(j, HEAD, tagStack, elements);
						length += inc;
						j += inc;
						clear(j, elements);
					}
					
					if (parentTag.tag == hTag)
					{
						tagStack.Pop();
					}
					// Opened tag and closed tags are different
					else
					{
						
						// ignore unexpected close tags
						// closed prior to open
						if (!isValidHtmlEnd(parentTag.tag, hTag))
						{
							elements.clear(j);
							continue;
						}
						// close tags till target tag is found
						else
						{
							int inc = 0;
							if (hTag.isBlock())
							{
								// The inserted end tags already close the target, so the original
								// end tag is dropped.
								inc = closeTagsTill(j, hTag, tagStack, elements);
								length += inc;
								j += inc;
								// better clear bad tag then let normalizator to messup the doc
								elements.clear(j);
							}
							else if (hTag.ParagraphElement)
							{
								inc = closeAndReopenTagsTill(j, hTag, tagStack, elements);
								length += inc;
								j += inc;
								if(inc == 0) {
									elements.clear(j);
								}
							}
							else if (hTag == TD || hTag == TH || hTag == TR || hTag == HEAD || hTag == BODY || hTag == HTML || hTag == TABLE || hTag == SELECT || hTag == SELECT || hTag == AREA || hTag == DL || hTag == OL || hTag == UL || hTag == DIR || hTag == H1 || hTag == H2 || hTag == H3 || hTag == H4 || hTag == H5 || hTag == H6 || hTag == MENU)
							{
								// insert missing tags to fix the hole
								inc = closeTagsTill(j, hTag, tagStack, elements);
								length += inc;
								j += inc;
								// better clear bad tag then let normalizator to messup the doc
								elements.clear(j);
							}
							else
							{
								inc = trickyClose(j, hTag, tagStack, elements);
								length += inc;
								j += inc;
								continue;
							}
						}
					}
					
					if (hTag == HEAD)
					{
						// A12 - ok - v.2
						headTagOpen = false;
						bodyTagOpen = true;
					}
					// ajusted for unexpected </body> tag closing the table
					// should be a proofed
					// A12 - ok
					else if (hTag == BODY)
					{
						// After </body> the remaining tags are closed right behind it, the rest of
						// the list is cleared and the pass ends.
						int inc = closeTagsTill(j + 1, HTML, tagStack, elements);
						length += inc;
						j += inc;
						// normalization is finished
						// any other tags are ignored
						clear(j + 1, elements);
						break;
					}
				}
				
				
				else if (el is Content)
				{
					// no body tag. Work-arround needed
					if (!headTagOpen && !bodyOpen)
					{
						// Only non-blank text outside head and body forces a synthesized body.
						String cont = ((Content) el).text;
						
						bool blankS = true;
						for (int k = 0; k < cont.Length; k++)
						{
							if (!SupportClass.IsWhiteSpace(cont[k]))
								blankS = false;
						}
						
						if (!blankS)
						{
							if (tagStack.Count == 0)
							{
								// redundand html tag
								Tag htmlTag = new Tag(HTML, null);
								elements.insert(j, htmlTag);
								tagStack.Push(htmlTag); // stack was empty
								length++;j++;
							}
							
							// no body. body required
							Tag bodyTag = new Tag(BODY.ToString(), null);
							elements.insert(j, bodyTag);
							tagStack.Push(bodyTag);
							length++;j++;
							bodyOpen = true;
							htmlOpen = true;
							bodyTagOpen = true;
							parentTag = bodyTag;
						}
					}
					
					if (parentTag != null && parentTag.tag.Empty)
					{
						// a[0].b.c.d[1]d[2]d[3] - case (no invalid </a> seems to appear if</p></div> affected)
						elements.clear(j);
					}
					// wrong tag here - out of context
					else if (parentTag != null && !isValidHtml(parentTag.tag, CONTENT))
					{
						elements.clear(j);
						
					}
					// content not allowed in head section
					else if (headTagOpen && !parentTag.tag.HeadElement)
					{
						elements.clear(j);
					}
				}
			}
			
			// finish unclosed tags
			closeTagsTill(j, HTML, tagStack, elements);
			
			// check for empty paragraphs and if document contains real content
			bool emptyDocument = true;
			HtmlElement blockStart = null;
			int blockStartInd = - 1;
			int blockContent = 0;
			// Second pass. blockContent counts start tags and non-blank text since the last <p> or
			// <blockquote>. A matching end tag with nothing in between turns both tags into
			// EMPTYBLOCK and keeps the attributes.
			for (int k = 0; k < elements.Count; k++)
			{
				HtmlElement el = (HtmlElement) elements[k];
				if (el == null)
				{
					continue;
				}
				emptyDocument = false;
				
				if (el is Tag)
				{
					if (((Tag) el).tag == P || ((Tag) el).tag == BLOCKQUOTE)
					{
						blockStart = el;
						blockStartInd = k;
						blockContent = 0;
						continue;
					}
					blockContent++;
				}
				
				if (blockStart == null)
				{
					continue;
				}
				
				if (el is EndTag)
				{
					Tag startTag = (Tag) blockStart;
					if ((startTag.tag == P || startTag.tag == BLOCKQUOTE) && blockContent == 0 && startTag.tag == ((EndTag) el).tag)
					{
						// replace the empty paragraph with an empty block
						elements[blockStartInd] = new Tag(EMPTYBLOCK, startTag.attributeList);
						el = new EndTag(EMPTYBLOCK);
						elements[k] = el;
						blockStart = null;
					}
				}
				
				if (el is Content)
				{
					String text = ((Content) el).text;
					for (int m = 0; m < text.Length; m++)
					{
						if (!SupportClass.IsWhiteSpace(text[m]))
						{
							blockContent++;
							break;
						}
					}
				}
			}
			
			// no content at all - create an empty document
			if (emptyDocument)
			{
				Tag htmlRoot = new Tag(HTML, null);
				elements.insert(0, htmlRoot);
				tagStack.Push(htmlRoot);
				Tag bodyRoot = new Tag(BODY.ToString(), null);
				elements.insert(1, bodyRoot);
				tagStack.Push(bodyRoot);
				closeTagsTill(2, HTML, tagStack, elements);
			}
			
			// Elements normalized
			return elements;
		}
		
		
		
		// sinchronize sections
		// left only tags from the leftmost to content block
		private static int leftAt(int ind, HtmlTag hTag, JStack stackHead, Elements elements)
		{
			// Moves a page header or footer block, from ind through its own end tag, to just after
			// the first <body>. If there is no <body>, it goes after </head>, and failing that
			// after <html>. It returns 0 and changes nothing if either end is missing. The moved
			// block lands after ind, so the main loop meets it again once body is open.
			int targetInd = - 1;
			int bodyInd = - 1;
			int htmlInd = - 1;
			int headEndInd = - 1;
			
			for (int k = ind; k < elements.Count; k++)
			{
				HtmlElement el = (HtmlElement) elements[k];
				if (el is Tag)
				{
					Tag tag = (Tag) el;
					HtmlTag currentTag = tag.tag;
					
					if (bodyInd < 0 && currentTag == BODY)
					{
						bodyInd = k;
					}
					else if (htmlInd < 0 && currentTag == HTML)
					{
						htmlInd = k;
					}
				}
				else if (el is EndTag)
				{
					EndTag endTag = (EndTag) el;
					HtmlTag endHT = endTag.tag;
					if (headEndInd < 0 && endHT == HEAD)
					{
						headEndInd = k;
					}
					if (targetInd < 0 && hTag == endHT)
					{
						targetInd = k;
					}
				}
				
				if (targetInd > 0 && bodyInd > 0)
					break;
			}
			
			if (bodyInd < 0 && headEndInd > 0)
			{
				bodyInd = headEndInd;
			}
			
			if (bodyInd < 0 && htmlInd > 0)
			{
				bodyInd = htmlInd;
			}
			
			if (bodyInd < 0 || targetInd < 0)
			{
				return 0;
			}
			
			int c = targetInd - ind + 1;
			
			ArrayList v = new ArrayList(c);
			for (int k = ind; k <= targetInd; k++)
			{
				v.Add(elements[k]);
				elements.clear(k);
			}
			
			elements.InsertRange(bodyInd + 1, v);

            return v.Count;
		}
		
		
		/// <summary>
		/// Searches from the top down, with DD and DT matching each other. A TD, TR or TABLE entry
		/// stops the search unless TR or TABLE is the tag sought. Example: P with the stack [body,
		/// p, table, tr, td] returns false.
		/// </summary>
		private static bool isInTagStack(JStack tagStack, HtmlTag tag)
		{
			
			for (int j = tagStack.Count - 1; j >= 0; j--)
			{
				Tag tagAtTop = (Tag) tagStack[j];
				if (tagAtTop.tag == tag)
				{
					// stack will be synced at the end
					return true;
				}
				else if (tagAtTop.tag == DD && tag == DT || tagAtTop.tag == DT && tag == DD)
				{
					// find tag in list (part of normalization)
					return true;
				}
				else if (tag != TR && tag != TABLE && (tagAtTop.tag == TD || tagAtTop.tag == TR || tagAtTop.tag == TABLE))
				{
					// back off from normalizing a table
					break;
				}
			}
			
			return false;
		}
		
		
		// attempt to implement TagSoup
		
		/// <param name="hTag">will be closed
		/// </param>
		/// <param name="ind">of the unexpected close tag in the elements collection
		/// </param>
		public static int trickyClose(int ind, HtmlTag hTag, JStack stack, Elements elements)
		{
			
			// finding the tag to close
			int len = stack.Count - 1;
			
			for (; len >= 0; len--)
			{
				
				Tag t = (Tag) stack[len];
				if (t.tag == hTag)
				{
					// found the target tag
					break;
				}
				// not found - sanity web pages
				else if (t.tag==TD || t.tag==TH)
				{
					// do not search outside table cell
					len = - 1;
					break;
				}
			}
			
			if (len < 0)
			{
				// tag even not found. remove it
				elements.clear(ind);
				return 0;
			}
			
			int targetInd = len;
			
			Tag targetTag = new Tag((Tag) stack[len]);
			EndTag targetEndTag = new EndTag(hTag);
			
			// inserting missing tags
			int inc = 0;
			len++;

			// re-open all tags that need to be closed
			for (; len < stack.Count; len++)
			{
				Tag removed = (Tag) stack[len];
				// checking deep lock of unexpectedly closed tags by the <strong><em></strong></em> type bugs
		        // skip lost values
				int elInd = elements.IndexOf(removed);
				// Tags whose start is missing from the list, or sits at index 0, get no
				// close-and-reopen pair.
				if (elInd < 1)
				{
					continue;
				}

				elements.insert(elInd, targetEndTag);
				elements.insert(elInd + 2, targetTag);
				inc += 2;
			}
			
			// removing target tag from close
			stack.RemoveAt(targetInd);
			
			return inc;
		}
		
		
		/// <summary>
		/// Pops every open tag down to and including the first match, with DD and DT counted as the
		/// same tag. It inserts their end tags innermost first at ind, ind+1, and so on. Example:
		/// with the stack [html, body, div, b] and the target div, it inserts
		/// "&lt;/b&gt;&lt;/div&gt;" and returns 2. With no match it returns 0 and leaves the stack
		/// alone. Callers add the result to both length and j so j stays on the element being
		/// handled.
		/// </summary>
		public static int closeTagsTill(int ind, HtmlTag hTag, JStack stack, Elements elements)
		{
			
			// finding the tag to close
			int count = 0;
			int len = stack.Count - 1;

			for (; len >= 0; len--)
			{
				
				Tag t = (Tag) stack[len];
				count++;
				
				if (t.tag == hTag || t.tag == DD && hTag == DT || t.tag == DT && hTag == DD)
				{
					// found the target tag
					break;
				}
			}
			
			if (len < 0)
			{
				return 0;
			}
			
			// inserting missing tags
			for (int j = 0; j < count; j++)
			{
				
				Tag tag = (Tag) stack.Pop();
				EndTag end = new EndTag(tag.tag);
				
				if (ind + j >= elements.Count)
				{
					elements.Add(end);
				}
				else
				{
					elements.insert(ind + j, end);
				}
			}
			return count;
		}


        /// <summary>
        /// Used for paragraph-level end tags. It closes the tags above the target and the target
        /// itself, then reopens copies of the tags above it. Example: with the stack [body, b, i]
        /// and "&lt;/b&gt;" at ind, "&lt;/i&gt;" is inserted at ind, the original "&lt;/b&gt;"
        /// shifts to ind+1 and a new "&lt;i&gt;" lands at ind+2. That gives
        /// "&lt;/i&gt;&lt;/b&gt;&lt;i&gt;" and returns 2. If a cell is reached first, or there is
        /// no match, it returns 0 without touching the stack or the list.
        /// </summary>
        public static int closeAndReopenTagsTill(int ind, HtmlTag hTag, JStack stack, Elements elements)
        {

	        // finding the tag to close
	        int count = 0;
	        int len = stack.Count - 1;

	        for(; len >= 0; len--){

		        Tag t = (Tag) stack[len];
		        count++;

		        if(t.tag==hTag){
			        // found the target tag
			        break;
		        }
		        else if(t.tag == TD || t.tag == TH){
			        // do not close outside the cell
			        return 0;
		        }
	        }

	        if(len < 0){
		        return 0;
	        }


	        // keep the removed tags for restore
	        // list in reverse order
	        ArrayList removed = new ArrayList();
            for (int j = 0; j < count - 1; j++)
            {

                Tag tag = (Tag)stack.Pop();
                // generating blank replica of the newset tag
                Tag newTag = new Tag(tag);
                removed.Add(newTag);
                EndTag end = new EndTag(tag.tag);
                if (ind + j >= elements.Count)
                {
                    elements.Add(end);
                }
                else
                {
                    elements.insert(ind + j, end);
                }
            }

            // remove the last tag - should not be restored
            stack.Pop();

            // restoring in the oposite order to follow FIFO
            for (int j = removed.Count - 1; j >= 0; j--)
            {

                Tag tag = (Tag)removed[j];
                // Reopened tags go after that original end tag, outermost first, so they nest as
                // they did before.
                int pos = ind + count + (removed.Count - 1 - j);
                if (pos >= elements.Count)
                {
                    elements.Add(tag);
                }
                else
                {
                    elements.insert(pos, tag);
                }
                // restoted this tag
                stack.Push(tag);
            }

            // calculated at the correct position
            return (count - 1) * 2;
        }


        private static void clear(int a, Elements elements)
		{
			for (int j = elements.Count - 1; j >= a; j--)
			{
				elements.clear(j);
			}
		}
		
		// checks if both tags can be in the same parent tag
		private static bool isValidHtml(HtmlTag parentTag, HtmlTag hTag)
		{
			
			// <map> must have <area> as child element
			if (parentTag == MAP)
			{
				// Parent and child rules for maps, tables, lists, definition lists, rows and
				// selects. Any pair not listed is allowed. CONTENT may be passed as the child to
				// test whether text is allowed.
				if (hTag == AREA)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			
			// <area> must have <map> as parent element
			if (hTag == AREA)
			{
				if (parentTag == MAP)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			
			if (parentTag == TABLE)
			{
				if (hTag == TR || hTag == CAPTION || hTag == TBODY || hTag == PAGE_BREAK)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			
			else if (hTag == TR || hTag == CAPTION)
			{
				// can be children of table
				if (parentTag == TABLE || parentTag == TBODY)
				{
					return true; // common case
				}
				else
				{
					return false;
				}
			}
			
			else if (hTag == LI)
			{
				// unordered list should have li as a child
				if (parentTag == UL || parentTag == OL || parentTag == DIR || parentTag == MENU)
				{
					return true; // common case
				}
				else
				{
					return false;
				}
			}
			
			else if (parentTag == UL || parentTag == OL || parentTag == DIR || parentTag == MENU)
			{
				// is a parent element of
				// li
				if (hTag == LI || hTag == CONTENT)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			
			else if (parentTag == DL)
			{
				if (hTag == DD || hTag == DT)
				{
					return true; // common case
				}
				else
				{
					return false;
				}
			}
			
			else if (hTag == DD || hTag == DT)
			{
				// list should have some sort of dt element
				if (parentTag == DL)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			
			else if (parentTag == TR)
			{
				// tr should have td or th elements only
				if (hTag == TD || hTag == TH)
				{
					return true; // common case
				}
				else
				{
					return false;
				}
			}
			
			else if (hTag == TD || hTag == TH)
			{
				// td or th should have tr element
				if (parentTag == TR)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			
			else if (parentTag == SELECT)
			{
				if (hTag == OPTION)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			
			else if (hTag == OPTION)
			{
				if (parentTag == SELECT)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			
			// most tags are inline - whatever
			return true;
		}
		
		// at least one table tag exists - otherwise use normal rules
		private static bool isValidHtmlEnd(HtmlTag stackTag, HtmlTag current)
		{
			// </table> is accepted over an open TR or TD. </tr> and </td> are rejected directly
			// under TABLE.
			if (current == TABLE)
			{
				if (stackTag == TR || stackTag == TD)
				{
					return true; // table can close without tr or td opened
				}
			}
			if (stackTag == TABLE)
			{
				if (current == TR || current == TD)
				{
					return false; // wrong table closing tag
				}
			}
			return isValidHtml(stackTag, current);
		}
		
		/// <summary>
		/// Checks that every end tag matches the innermost open tag and that nothing stays open.
		/// </summary>
		private static bool validate(SupportClass.ListCollectionSupport e, bool debug)
		{
			int length = e.Count;
			JStack stack = new JStack();
			for (int j = 0; j < length; j++)
			{
				HtmlElement el = (HtmlElement) e.Get(j);
				
				if (el == null)
					continue;
				if (el is Tag)
				{
					stack.Push(el);
				}
				else if (el is EndTag)
				{
					EndTag endTag = (EndTag) el;
					Tag tag = (Tag) stack.Pop();
					if (tag.tag != endTag.tag)
					{
						printDebug("<" + endTag.tag + ">" + " is closed before " + "<" + tag.tag + ">", debug);
						return false;
					}
				}
			}
			if (stack.Count > 0)
			{
				printDebug("found opened but not closed tags", debug);
				return false;
			}
			return true;
		}
		
		private static void printDebug(System.String msg, bool debug)
		{
			if (debug)
			{
				System.Console.Out.WriteLine(msg);
			}
		}
	}
}
