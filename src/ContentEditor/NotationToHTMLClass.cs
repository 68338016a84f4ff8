using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Localization;

namespace ContentEditor
{
    public static class NotationToHTMLClass
    {

        public static int questionSetNo;
        private const string QUESTION_DIVIDER = "<br/><hr/><br/> ";
        private const string COLON_SEPARATOR = ":";
        public const string PARENT_DIV_TAG1 = "<div>";
        private const string PARENT_DIV_END_TAG = "</div>";
        private const string XML_START_TAG = "<xml>";
        private const string XML_END_TAG = "</xml>";
        private const string TAB_SPACER = "\t";
        private const string DOUBLE_TAB_SPACER = "\t \t";
        private const string NEW_LINE_STRING = "\n";
        private const string CDATA_START = "<![CDATA[";
        private const string CDATA_END = "]]>";
        private const string NUMBER_SEPARATOR = ",";
        private const string INVALID_ANSWER_MESSAGE = "Invalid answer in line ";

        private static string specialTagPattern = StringTable.CachedText248();
        private static Font defaultFont = new Font(StringTable.CachedText138(), 12f, FontStyle.Regular);

        // The tags defined in these dictionaries are replaced to the right hand side value
        #region Tags

        // Replacement Tag Dictionaries:
        // Left side is searched 
        // Right side is replaced
        // N symbol connects two unicodes
        // L symbol means one line

        #region Word Special Char Replacer
        public static Dictionary<string, string> replaceTag = new Dictionary<string, string>();
        public static Dictionary<string, string> replaceWeirdTag = new Dictionary<string, string>();
        #endregion Word Special Char Replacer

        #region Style
        public static Dictionary<string, string[]> styleTag = new Dictionary<string, string[]>(); // Text with note in the middle part is 2nd element of string[2]
        #endregion Style

        #region Special Style
        /// <summary>
        /// Special tag [**blah blah blah blah**] -> <foo>*blah blah blah blah*</foo>
        /// </summary>
        public static Dictionary<string, string[]> specialTag = new Dictionary<string, string[]>();
        #endregion Special Style

        #region Table
        public static Dictionary<string, string[]> tableTag = new Dictionary<string, string[]>();
        #endregion Table

        #region Specific Char
        public static Dictionary<string, string> specificChar = new Dictionary<string, string>();
        #endregion Specific Char

        public static readonly string REPLACE_TAG_SEPARATOR = StringTable.CachedText80();
        public static readonly string STYLE_TAG_SEPARATOR = StringTable.CachedText80();
        public static readonly string SPECIAL_TAG_SEPARATOR = StringTable.CachedText80();
        public static readonly string TABLE_TAG_SEPARATOR = StringTable.CachedText80();

        public static readonly string WEIRD_CHAR_SEPARATOR = StringTable.CachedText233();

        #region TAGS FOR FILE CONVERSION CONSTANTS
        public static readonly string SUBJ_TAG = StringTable.lwq(); // Subject, Year, No. of Question FIRST LINE
        public static readonly string YEAR_TAG = StringTable.nhp();

        public static readonly string NO_QUE_TAG = StringTable.mpc(); // MSE tags
        public static readonly string NO_GRP_TAG = StringTable.mpd(); // MSE tags

        public static readonly string QUE_SET_TAG = StringTable.nhq(); // Question, Set
        public static readonly string QUE_TAG = StringTable.mpn(); // the SAME as INSTRUCTION (MSE) tag
        public static readonly string OPT_TAG = StringTable.mpk(); // Option
        public static readonly string ANS_TAG = StringTable.mpo(); // Answer
        public static readonly string SOL_TAG = StringTable.mpp(); // Solution
        public static readonly string GRP_TAG = StringTable.mpt(); // Group
        public static readonly string MRK_TAG = StringTable.mpr(); // Marking Scheme
        public static readonly string userQueTag = StringTable.nhr();
        public static readonly string userOptTag = StringTable.nhs();
        public static readonly string userAnsTag = StringTable.nht();
        public static readonly string userSolTag = StringTable.nhu();
        public static readonly string userMrkTag = StringTable.nhv();
        public static readonly string userInsTag = StringTable.nhw();
        public static readonly string insertInstrTag = StringTable.nhx();
        public static string DEFAULT_MARK = StringTable.nbr();
        public static string ENGLISH_MARK = StringTable.ltj();
        #endregion TAGS FOR FILE CONVERSION CONSTANTS
        public static string curOutputPath = StringTable.CachedText54();
        #endregion Tags

        // Regex expression for identifying media files
        private static Regex mediaTagRegex = new Regex(StringTable.nhy()); // Always match once

        #region MEDIA PATH AUTO CHANGER
        private static string[] imgExtn = { StringTable.CachedText141(), StringTable.mkc(), StringTable.CachedText142(), StringTable.CachedText143() };
        private static string[] vdoExtn = { StringTable.mke(), StringTable.mkf() };
        private static string[] audExtn = { StringTable.mkd(), StringTable.nhz() };
        private static string imgRepl = StringTable.nia();
        private static string vdoRepl = StringTable.nib();
        private static string audRepl = StringTable.nic();

        private static Dictionary<string, string[]> mediaTag = new Dictionary<string, string[]>();
        #endregion MEDIA PATH AUTO CHANGER

        public static string FontFamily = StringTable.nex();
        public static int FontSize = 17;
        public static string ContainerElement = StringTable.nid();

        // Combine two strings from one string and stores into two dictionaries
        // index[i] used as a key for the dictionary
        // if length of the dictionary element[i] = 2, we add the note
        
        /// <summary>
        /// Read and store tag contents from outside
        /// </summary>
        /// <param name="replaceTagContent"></param>
        /// <param name="styleTagContent"></param>
        /// <param name="specialTagContent"></param>
        /// <param name="tableTagContent"></param>
        /// <param name="weirdTagContent"></param>
        public static void Initialize(string replaceTagContent, string styleTagContent, string specialTagContent, string tableTagContent, string weirdTagContent)
        {

            mediaTag = new Dictionary<string, string[]>();
            mediaTag[imgRepl] = imgExtn;
            mediaTag[vdoRepl] = vdoExtn;
            mediaTag[audRepl] = audExtn;

            replaceTag = MakeReplaceDictFromContent(replaceTagContent, REPLACE_TAG_SEPARATOR);

            replaceWeirdTag = MakeReplaceDictFromContent(weirdTagContent, WEIRD_CHAR_SEPARATOR);

            foreach (string weirdChr in replaceWeirdTag.Keys)
            {
                // Add throws ArgumentException when a key from the weird-character table already
                // exists in replaceTag, so the two tables must not share a key.
                replaceTag.Add(weirdChr, replaceWeirdTag[weirdChr]);
            }

            // Replace Style Tag Contents, split object eg.Style[Way to Aim] = {<div style="Allow-Space: yes">, </div>}
            foreach (string replaceLine in styleTagContent.Split(new string[] { StringTable.ngq(), StringTable.CachedText148() }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Only the first character of the separator is used to split. A line with fewer
                // than three fields throws IndexOutOfRangeException, and a repeated key overwrites
                // the earlier entry.
                string[] splitStyle = replaceLine.Split(STYLE_TAG_SEPARATOR[0]);
                string[] strOfArr = new string[] { splitStyle[1].Trim(), splitStyle[2].Trim() };
                styleTag[splitStyle[0].Trim()] = strOfArr;
            }

            // Replace Special Style content
            foreach (string specialLine in specialTagContent.Split(new string[] { StringTable.ngq(), StringTable.CachedText148() }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] splitSpecial = specialLine.Split(SPECIAL_TAG_SEPARATOR[0]);
                string[] strOfArr = new string[] { splitSpecial[1].Trim(), splitSpecial[2].Trim(), splitSpecial[3].Trim() };
                specialTag[splitSpecial[0].Trim()] = strOfArr;
            }

            // Replace Table Tags
            foreach (string tableLine in tableTagContent.Split(new string[] { StringTable.ngq(), StringTable.CachedText148() }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] splitTable = tableLine.Split(TABLE_TAG_SEPARATOR[0]);
                // Every table line must have at least eleven fields. Index 0 is the key and
                // indices 1 to 10 become the ten-element array that AddTable reads by position.
                string[] strOfArr = new string[] { splitTable[1].Trim(), splitTable[2].Trim(), splitTable[3].Trim(), splitTable[4].Trim(), splitTable[5].Trim(), splitTable[6].Trim(), splitTable[7].Trim(), splitTable[8].Trim(), splitTable[9].Trim(), splitTable[10].Trim() };
                tableTag[splitTable[0].Trim()] = strOfArr;
            }
        }

        // Split each line into two sents by using sep to the left and right of the sent
        public static Dictionary<string, string> MakeReplaceDictFromContent(string content, string sep)
        {

            Dictionary<string, string> replaceDict = new Dictionary<string, string>();
            foreach (string replaceLine in content.Split(new String[] { StringTable.ngq(), StringTable.CachedText148() }, StringSplitOptions.RemoveEmptyEntries)) // Splits the string by \r and \n and removes empty enteries
            {
                string[] splitReplacer = replaceLine.Split(sep[0]);
                // Each line needs at least two fields. The value is only TrimStart-ed, so trailing
                // spaces stay part of the replacement, and a repeated key keeps the last value.
                replaceDict[splitReplacer[0].Trim()] = splitReplacer[1].TrimStart();
            }

            return replaceDict;
        }

        /// <summary>
        /// Converts text to HTML text
        /// </summary>
        /// <param name="str">Text to convert</param>
        /// <param name="fontFamily">Font Family of text to be used</param>
        /// <param name="fontSize">Font Size of text to be used</param>
        /// <returns></returns>
        public static string ConvertToHTML(string str, string fontFamily = "cambria", int fontSize = 17, string tag = "div")
        {
            // Adding Tags
            var htmlText = AddTableTag(AddSpecialTag(AddMediaTag(AddStyleTag(AddReplaceTag(str)))));

            htmlText = StringTable.CachedText263() + tag + StringTable.ngr() + fontFamily + StringTable.ngs() + fontSize.ToString() + StringTable.ngt() + htmlText + StringTable.ngu() + tag + StringTable.CachedText261();

            return htmlText;
        }

        public static string ConvertToHTML(string content, bool addContainer)
        {
            var htmlText = AddTableTag(AddSpecialTag(AddMediaTag(AddStyleTag(AddReplaceTag(content)))));
            if (addContainer)
            {
                htmlText = StringTable.CachedText263() + ContainerElement + StringTable.ngr() + FontFamily + StringTable.ngs() + FontSize.ToString() + StringTable.ngt() + htmlText + StringTable.ngu() + ContainerElement + StringTable.CachedText261();
            }
            return htmlText;
        }

        // CHANGING MEDIA FUNCTIONS !!! 
        #region CHANGING MEDIA PATH FUNCTIONS

        // Match found based on the regex found above
        // if key.contains(extension of group 1) = file extn is present in the group 1 of matched item, replace with the key (Dictionary item 1, 2, 3)

        /// <summary>
        /// Replaces Image src with proper path functions by locating image path from .tag files
        /// </summary>
        /// <param name="str">String to Convert</param>
        /// <returns></returns>
        public static string AddMediaTag(string str)
        {
            // The lambda keeps the match text unchanged when its extension is in no list.
            return mediaTagRegex.Replace(str,
                                         m =>
                                         {
                                             string mediaFile = m.Groups[1].Value;
                                             // The extension is lower-cased before lookup, so
                                             // extension lists must hold lower-case entries to
                                             // match.
                                             string extn = Path.GetExtension(mediaFile).ToLower();

                                             foreach (string k in mediaTag.Keys)
                                             {
                                                 if (mediaTag[k].Contains(extn))
                                                 {
                                                     // The dictionary key itself is the format string,
                                                     // and the file name is substituted into {0}.
                                                     return string.Format(k, mediaFile);
                                                 }
                                             }
                                             return m.Value;
                                         }
                                         );
        }
        #endregion

        #region TAG ADDER FUNCTIONS
        /// <summary>
        /// Converts Unicode style String to legible string
        /// </summary>
        /// <param name="text">Text with unicoded written as "U 434"</param>
        /// <returns></returns>
        public static String ReplaceUnicode(string text) // If print > 256
        {
            string strout = StringTable.CachedText54();
            string strinp = text;
            for (int i = 0; i < strinp.Length; ++i)
            {
                char ch = strinp[i];
                // A surrogate pair is read as one code point, and the index then skips the
                // second half of the pair; a lone surrogate is taken as its own value.
                int intUnicode = ch;
                if (char.IsSurrogatePair(strinp, i))
                {
                    intUnicode = char.ConvertToUtf32(strinp, i);
                    ++i;
                }
                if (intUnicode == 32)
                {
                    // Put Space
                    strout += ch.ToString(); // Space
                }

                else if (intUnicode > 256) // Below 256 is already readable
                {
                    strout += string.Format(StringTable.ngv(), intUnicode); // Format of " U xxxx"
                }

                else
                {
                    strout += ch.ToString();
                }
            }

            return strout;
        }

        /// <summary>
        /// Converts Legible unicode text to unicode art-text
        /// </summary>
        /// <param name="str">Unicode Text to convert, eg - "«", "ε</param>
        /// <returns></returns>
        public static string TagToSymbol(string str)
        {
            // Keys are replaced in dictionary order, so a key that is a substring of another can
            // consume its text first.
            string strdup = str.Clone().ToString();

            // Replacement Tags - U XXX
            foreach (string replaceSymbol in replaceTag.Keys.ToArray()) // To prevent exception caused by adding new items to the dictionary
            {
                string replacer = replaceTag[replaceSymbol];
                // Only values starting with this marker are converted. After both markers are
                // removed, the rest must parse as an integer code point, or Convert throws
                // FormatException.
                if (replacer.StartsWith(StringTable.ngw()))
                {
                    // Convert to unicode
                    string unicodeSymbol = char.ConvertFromUtf32(Convert.ToInt32(replacer.Replace(StringTable.ngw(), StringTable.CachedText54()).Replace(StringTable.ngx(), StringTable.CachedText54())));
                    strdup = strdup.Replace(replaceSymbol, unicodeSymbol);
                }
            }
            return strdup;
        }

        /// <summary>
        /// Converts Unicode legible text to html text
        /// </summary>
        /// <param name="str">String Text to Convert</param>
        /// <returns></returns>
        public static string AddReplaceTag(string str)
        {
            string strdup = str.Clone().ToString();

            // Replacement Tags - U XXX
            foreach (string replaceSymbol in replaceTag.Keys.ToArray()) // To prevent exception caused by adding new items to the dictionary
            {
                strdup = strdup.Replace(replaceSymbol, replaceTag[replaceSymbol]);
            }

            return strdup;
        }

        /// <summary>
        /// Convert Style Tag text to HTML text
        /// </summary>
        /// <param name="str">Text to convert</param>
        /// <returns></returns>
        public static string AddStyleTag(string str)
        {
            string strdup = str.Clone().ToString();

            // Style Tags - \XX[]
            foreach (string replaceSymbol in styleTag.Keys.ToArray()) // To prevent exception caused by adding new items to the dictionary
            {
                string[] styleArr = styleTag[replaceSymbol];

                #region ApplyTag1
                bool isRepeat = true; // Run at least once

                int styleCount = 0; // To track on every loop what is start and end tag
                int tagIndex = 0;
                int tagStartIndex = 0;
                int tagEndIndex = 0;
                int lenSym = replaceSymbol.Length;

                while (isRepeat)
                {
                    // Occurrences are taken in pairs: the first of a pair opens and the next one
                    // closes, with styleCount toggling between 0 and 1. An unpaired last
                    // occurrence is left in the text unchanged.
                    int styleIndex = strdup.IndexOf(replaceSymbol, tagIndex);
                    if (styleIndex < 0)
                    {
                        break;
                    }
                    else
                    {
                        if (styleCount == 0)
                        {
                            tagStartIndex = styleIndex + lenSym;
                            tagIndex = tagStartIndex;
                        }
                        else
                        {
                            // For example, with symbol "\b" (length 2) and text "x\bab\by", the
                            // first hit is at 1, so tagStartIndex = 3. The second hit is at 5, so
                            // tagEndIndex = 4 and len = 2, which takes "ab". prevStr is "x" and
                            // nextStr starts at 4 + 2 + 1 = 7, giving "y". The result is "x" +
                            // open tag + "ab" + close tag + "y".
                            tagEndIndex = styleIndex - 1;
                            int len = tagEndIndex - tagStartIndex + 1;

                            string subStyleTag = StringTable.CachedText54();
                            // An empty pair such as "\b\b" gives len 0 and is removed entirely,
                            // with no tags emitted.
                            if (len > 0)
                            {
                                if (styleArr[0].IndexOf(StringTable.ngy()) < 0)
                                {
                                    subStyleTag = styleArr[0] + strdup.Substring(tagIndex, len) + styleArr[1];
                                }
                                else
                                {
                                    // When the opening tag contains this marker, the content is
                                    // prefixed with curOutputPath. AddTagToThisFile sets that
                                    // path, so this must run after it for media-style tags.
                                    subStyleTag = styleArr[0] + curOutputPath + strdup.Substring(tagIndex, len) + styleArr[1];
                                }

                            }


                            int prevLen = tagStartIndex - lenSym;
                            string prevStr = StringTable.CachedText54();
                            if (prevLen > 0)
                            {
                                prevStr = strdup.Substring(0, prevLen);
                            }

                            int nextlen = strdup.Length - (tagEndIndex + lenSym + 1);
                            string nextStr = StringTable.CachedText54();
                            if (nextlen > 0)
                            {
                                nextStr = strdup.Substring(tagEndIndex + lenSym + 1, nextlen);
                            }

                            // Replace the original replaceSymbol with start and end
                            strdup = prevStr + subStyleTag + nextStr;

                            // The search resumes from the old position inside the rebuilt string,
                            // so text produced by the replacement is searched again for the same
                            // symbol.
                            tagIndex = styleIndex;
                        }

                        styleCount++;
                        styleCount %= 2;

                        // This stops the loop when the resume position runs past the shortened
                        // string. IndexOf with a start equal to Length returns -1, but a start
                        // greater than Length would throw.
                        if (tagIndex >= strdup.Length)
                        {
                            break;
                        }
                    }
                }
                #endregion ApplyTag1
            }

            return strdup;
        }

        /// <summary>
        /// Converts Special Tags into HTML Tags
        /// </summary>
        /// <param name="str">Text to Convert to HTML</param>
        /// <returns></returns>
        public static string AddSpecialTag(string str)
        {
            string strdup = str.Clone().ToString();

            // Special Style Tags - \**[]
            foreach (string replaceSymbol in specialTag.Keys.ToArray()) // To prevent exception caused by adding new items to the dictionary
            {
                bool isRepeat = true;

                int lenSym = replaceSymbol.Length;
                // The last character of the key is dropped and the remainder is escaped so it can
                // be used as a regex prefix in front of specialTagPattern.
                string subStr = replaceSymbol.Substring(0, lenSym - 1).Replace(StringTable.ngz(), StringTable.nha()); // "\\**[" -> "\*\*\[" // Removing the [ and escaping with \

                string styleTagStart = specialTag[replaceSymbol][1];
                string styleTagEnd = specialTag[replaceSymbol][2];

                #region ApplyTag2
                while (isRepeat)
                {

                    isRepeat = false;
                    // This searches and rewrites str, not strdup, so each key's results feed into
                    // the next key. strdup is only copied from str after each key.
                    Match regexMatch = Regex.Match(str, subStr + specialTagPattern);
                    if (regexMatch.Success)
                    {
                        isRepeat = true;
                        string ss = regexMatch.Value; // Returns the matched value that matches the regex * .+? *\\*\\*\[.*?]* *

                        int len = ss.Length;

                        // The key prefix (lenSym characters) is dropped from the front of the
                        // match and one character is dropped from the end, leaving only the
                        // enclosed text.
                        string t = ss.Substring(lenSym, len - lenSym - 1); // Substrings the specific length (index refers to actual location while processing - lenSym -1 / exact length - lenSym -1)

                        // string.Replace rewrites every identical copy of the match at once. The
                        // loop then repeats until the pattern no longer matches.
                        str = str.Replace(ss, styleTagStart + t + styleTagEnd);
                    }
                }
                #endregion ApplyTag2

                strdup = str;
            }
            return strdup;
        }

        /// <summary>
        /// This works backwards from subSearchFrom. It finds the nearest earlier specialKey, pairs
        /// it with the next closing tag (specialTag[key][0]) that has no stop tag in between, wraps
        /// the enclosed text with elements 1 and 2, and then recurses further left. It returns str
        /// unchanged when nothing is left to pair.
        /// </summary>
        private static string SpecialStyle(string str, string specialKey, int subSearchFrom)
        {
            int lenAct = str.Length;
            int lenSpecial = specialKey.Length;
            string stopTag = StringTable.lve();
            string searchTagMore = specialTag[specialKey][0];
            int lenMore = searchTagMore.Length;

            if (subSearchFrom <= 0)
                return str;

            // 1. Search for subsearchfrom to backwards non-inclusive
            int searchFromOne = str.LastIndexOf(specialKey, subSearchFrom - 1, subSearchFrom);
            if (searchFromOne < 0)
                return str;

            // 2. Checking if the search result is inside boundary
            int searchFromOneLen = searchFromOne + lenSpecial;
            if (searchFromOneLen >= lenAct)
                return str;

            // 3. finding the index of searchFromOneLen
            int indMore = ContainSymbolAtIndex(str, stopTag, searchTagMore, searchFromOneLen);
            // indMore is second found tag || indMore = -1 if the match is incorrect

            // 4. indMore exist, else searchTagMore
            if (indMore < 0)
            {
                // When there is no valid closing tag for this opener, the search continues with
                // the opener before it, leaving this one untouched.
                return SpecialStyle(str, specialKey, searchFromOne);
            }

            // 5. Add tags at found indexes
            int lenFound = indMore + lenMore;

            // Modifications
            string s1 = StringTable.CachedText54();
            string s2 = StringTable.CachedText54();
            string s3 = StringTable.CachedText54();

            if (searchFromOne > 0)
            {
                s1 = str.Substring(0, searchFromOne);
            }

            if ((indMore - searchFromOneLen) > 0)
            {
                s3 = str.Substring(searchFromOneLen, indMore - searchFromOneLen);
            }

            if (lenFound < lenAct)
            {
                s2 = str.Substring(lenFound);
            }

            str = s1 + specialTag[specialKey][1] + s3 + specialTag[specialKey][2] + s2;

            // Recursion continues from the opener just handled. Text to its left is unchanged, so
            // indices there stay valid after the rewrite.
            return SpecialStyle(str, specialKey, searchFromOne);
        }

        // First searches for the second tag then checks that the first tag is not inside the boundary
        private static int ContainSymbolAtIndex(string str, string first, string second, int start)
        {
            int result = -1;

            bool b = true;
            int searchSpecialFrom = start;
            int searchMoreFrom = start;

            while (b)
            {
                searchMoreFrom = str.IndexOf(second, searchMoreFrom);
                if (searchMoreFrom < 0)
                    break;

                // The count limits the search for first to the gap before the candidate second. A
                // negative gap would throw ArgumentOutOfRangeException.
                searchSpecialFrom = str.IndexOf(first, searchSpecialFrom, searchMoreFrom - searchSpecialFrom);

                // If First Not Found and Second is Found, match found
                if (searchSpecialFrom < 0 && searchMoreFrom >= 0)
                {
                    result = searchMoreFrom;
                    break;
                }

                searchSpecialFrom += first.Length;
                searchMoreFrom += second.Length;
            }

            return result;
        }

        /// <summary>
        /// Convert Table Tag in [[T][C][C][R][C][C]...]]
        /// </summary>
        /// <param name="str">Tagged text to convert to HTML</param>
        /// <returns></returns>
        public static string AddTableTag(string str)
        {
            string strdup = str.Clone().ToString();

            // Table Tags - [[T][R][R][C][R]...[C][C][C][T]]
            foreach (string replaceSymbol in tableTag.Keys.ToArray()) // To prevent exception caused by adding new items to the dictionary
            {
                strdup = AddTableTag(strdup, replaceSymbol);
            }
            return strdup;
        }

        /// <summary>
        /// This replaces every startSym...endSym block in str with table markup, working on the
        /// innermost block first when another start symbol appears before the end symbol.
        /// </summary>
        static string AddTableTag(string str, string startSym)
        {
            string[] tagList = tableTag.Keys.ToArray();
            string strdup = str.Clone().ToString();
            string endSym = tableTag[startSym][0];

            int lenTableStart = startSym.Length;
            int lenTableEnd = endSym.Length;

            bool b = true;

            while (b)
            {
                int searchChar = strdup.Length;
                int searchTableStart = strdup.IndexOf(startSym, 0);

                if (searchTableStart < 0) // No match found, return string
                    break;

                int searchTableEnd = strdup.IndexOf(endSym, searchTableStart);
                if (searchTableEnd < 0) // No match found, return string
                    break;

                // Nested Table - Work
                // Makes sure that this is the first tag that is processed so that inner tag is processed first

                int nestedTagIndex = -1;

                // Starting with Start tag
                if (searchTableStart + lenTableStart < searchChar)
                {

                    // Every pass looks up the same startSym, so the nearest later startSym is
                    // found regardless of the other keys in tagList.
                    foreach (string symbol in tagList)
                    {
                        int ind = strdup.IndexOf(startSym, searchTableStart + lenTableStart);
                        if (ind >= 0 && nestedTagIndex < 0)
                        {
                            nestedTagIndex = ind;
                        }
                        else if (ind >= 0 && nestedTagIndex >= 0 && ind < nestedTagIndex)
                        {
                            nestedTagIndex = ind;
                        }
                    }
                }

                // A nested start found before the current end means the rest of the string is
                // converted first. Only then is this outer block matched again against the
                // rewritten text.
                if (nestedTagIndex > 0 && nestedTagIndex < searchTableEnd)
                {
                    // 2 string - 1. Add Strings before the tag first, 2.Add the remaining string that includes inner tags
                    string prevNested = strdup.Substring(0, searchTableStart + lenTableStart);
                    string nextNested = strdup.Substring(searchTableStart + lenTableStart);
                    // This recurses through all table keys, not only startSym, on the text after
                    // the outer opener.
                    strdup = prevNested + AddTableTag(nextNested);
                }
                else
                {
                    // Work Only
                    int tableLen = searchTableEnd - (searchTableStart + lenTableStart);
                    string workStr = strdup.Substring(searchTableStart + lenTableStart, tableLen);

                    string prevStr = StringTable.CachedText54();
                    string nextStr = StringTable.CachedText54();
                    if (searchTableStart > 0)
                    {
                        prevStr = strdup.Substring(0, searchTableStart);
                    }

                    if (searchChar - (searchTableEnd + lenTableEnd) > 0)
                    {
                        nextStr = strdup.Substring(searchTableEnd + lenTableEnd, searchChar - (searchTableEnd + lenTableEnd));
                    }

                    strdup = prevStr + AddTable(workStr, startSym) + nextStr;

                }

            }

            return strdup;
        }

        /// <summary>
        /// The arrTag layout is [0] table end, [1] row open, [2] row close, [3] column separator
        /// (first character only), [4] table open, [5] row open markup, [6] cell open, [9] cell
        /// close, [8] row close markup, [7] table close markup.
        /// </summary>
        static string AddTable(string str, string sym)
        {
            string strdup = StringTable.CachedText54();

            // Adding Columns - [[R][C][C][C]....[C]]

            string[] arrTag = tableTag[sym];

            string startTag = arrTag[1];
            int lenNjo = startTag.Length;
            int lenNjc = arrTag[2].Length;
            strdup += arrTag[4];

            bool b = true;

            int searchTable = 0;
            int columnCount = 0;
            while (b)
            {
                int curCol = str.IndexOf(arrTag[1], searchTable);
                int rowend = 0;
                if (curCol < 0)
                {
                    b = false;
                    break;
                }

                rowend = str.IndexOf(arrTag[2], curCol + lenNjo);
                if (rowend < 0)
                {
                    b = false;
                    break;
                }

                // This skips a row opener immediately followed by the closer by moving the search
                // one character forward.
                if (curCol + lenNjo == rowend)
                {
                    ++searchTable;
                    continue;
                }

                // Checking delimiters and finding columns in a row
                int len = rowend - (curCol + lenNjo);
                // A row with zero-length content is skipped by the check above.
                if (len >= 1)
                {
                    string[] cols = str.Substring(curCol + lenNjo, len).Split(arrTag[3][0]);
                    // Split always returns at least one element, so this check always passes once
                    // len is at least 1.
                    if (cols.Count() != 0) // If columns is more than 0
                    {
                        strdup += arrTag[5];
                        foreach (string c in cols)
                        {
                            strdup += arrTag[6] + c + arrTag[9];
                        }
                        strdup += arrTag[8];
                        // This counts rows, not columns. A block with no rows produces an empty
                        // string, removing the block from the output.
                        columnCount++;

                        searchTable = rowend + lenNjc;
                    }
                }


            }

            if (columnCount == 0) // Error, do not add to string return empty string
            {
                strdup = StringTable.CachedText54();
            }
            else
            {
                strdup += arrTag[7];
            }

            return strdup;
        }

        #endregion TAG ADDER FUNCTIONS

        //FUNCTIONS TO CONVERT A TXT INTO HTML

        public enum Indicators
        {
            NEW_LINE,
            NEW_LINE_AND_SPACE,
            SPECIFIC_CHAR
        }

        //
        // Converts MSE/ESE/LBA input files into HTML
        // MSE/ESE/LBA input files are sequentially shuffled and XML tagged. 
        //
        public static string AddTagToThisFile(string sourceFile, string outputFile, Indicators type, bool encrypt, bool compress = true)
        {
            string htmlString = StringTable.CachedText54(); // If error occured, empty string is returned
            string strN = StringTable.CachedText54();
            string strH = StringTable.CachedText54();
            string encStr = StringTable.CachedText54();
            // Converting to string to remove Indicators
            if (!compress)
            {
                strN = StringTable.CachedText148();
                strH = StringTable.nhb();
                encStr = StringTable.nhc();
            }

            // The trailing separator is added because later code concatenates file names directly
            // onto curOutputPath.
            curOutputPath = Path.GetDirectoryName(outputFile) + StringTable.CachedText93(); // Add trailing slashes - Output File Name may or may not have trailing slashes

            string[] outFile;

            if (type.Equals(Indicators.NEW_LINE))
            {
                outFile = AddTagTextOneLine(sourceFile, encrypt, strN, strH, encStr);
            }
            else
            {
                outFile = AddTagHTRsOneLine(sourceFile, encrypt, strN, strH, encStr);
            }
            // outFile[1] is the status flag. The error value means outFile[0] holds a message to
            // return, not content to write.
            if (outFile[1].Equals(StringTable.CachedText169()))
            {
                htmlString = outFile[0];
            }
            else
            {
                StreamWriter sw = new StreamWriter(new FileStream(outputFile, FileMode.Create, FileAccess.Write));
                sw.WriteLine(outFile[0]);
                sw.Close();
            }

            return htmlString;
        }

        // FOR NEW_LINE MSE/LBA 
        /// <summary>
        /// Add XML tags to MSE/LBA one line files
        /// </summary>
        /// <param name="sourceFile">Source file path</param>
        /// <param name="encrypt">Encrypt the file after XML is applied to text</param>
        /// <param name="strN">Newline string - empty if compressed</param>
        /// <param name="strH">Spacer string - empty if compressed</param>
        /// <param name="encStr">Encrypt string - empty if compressed</param>
        /// <returns></returns>
        private static string[] AddTagTextOneLine(string sourceFile, bool encrypt, string strN, string strH, string encStr)
        {
            string[] strOut = new string[2];
            string subj = StringTable.CachedText54();
            string year = StringTable.CachedText54();

            StreamReader sr = new StreamReader(new FileStream(sourceFile, FileMode.Open, FileAccess.Read));

            bool run = true;
            int addRecordTagCount = 0;
            string txt = StringTable.CachedText54();

            int count = 0;
            int noOfQue = 0;

            while (run)
            {
                string str = sr.ReadLine(); // Read all lines
                // count includes blank lines and header lines, so reported line numbers match the
                // physical file.
                count++;

                if (str == null)
                    break;

                str = str.Trim(); // Trim it

                // Not an empty string after removing leading and trailing spaces
                if (!str.Equals(StringTable.CachedText54()))
                {
                    //First line reading step
                    if (str.Length >= SUBJ_TAG.Length && str.IndexOf(SUBJ_TAG + StringTable.CachedText285()) >= 0)
                    {
                        // Only the text between the first and second separator is kept. A value
                        // containing the separator is cut short.
                        subj = str.Split(StringTable.CachedText285()[0])[1];
                    }
                    else if (str.Length >= YEAR_TAG.Length && str.IndexOf(YEAR_TAG + StringTable.CachedText285()) >= 0)
                    {
                        year = str.Split(StringTable.CachedText285()[0])[1];
                    }
                    else
                    {
                        string strHTR = str; // String before html text replacement, string after html text replacement
                        string tagName = StringTable.CachedText54();

                        // Statements identifying corresponding tags
                        if (addRecordTagCount == 0) // question tag
                        {
                            noOfQue++;
                            tagName = QUE_TAG;
                            txt += strN + StringTable.CachedText263() + QUE_SET_TAG + StringTable.CachedText261();
                        }
                        else if (addRecordTagCount == questionSetNo - 1) // answer tag
                        {
                            if (!CheckNumber(str))
                            {
                                sr.Close();
                                // Processing stops at the first invalid answer, and the message
                                // carries the physical line number.
                                strOut[0] = StringTable.nhd() + count.ToString();
                                strOut[1] = StringTable.CachedText169();
                                return strOut;
                            }

                            tagName = ANS_TAG;
                        }
                        else
                        {
                            tagName = OPT_TAG;
                        }

                        // ApplyStyle and ApplyReplace has been applied earlier without newline
                        if (addRecordTagCount < questionSetNo - 1)
                        {
                            strHTR = AddStyleTag(AddReplaceTag(strHTR)); // Style tag then replace tags? - Change in priority here
                            strHTR = AddTableTag(AddSpecialTag(strHTR));
                            strHTR = StringTable.nhe() + strHTR + StringTable.nhf();
                        }

                        txt += strN + StringTable.CachedText263() + tagName + StringTable.CachedText261() + strHTR + StringTable.ngu() + tagName + StringTable.CachedText261();


                        // Adding sol and mark tags for the last cycle
                        if (addRecordTagCount == questionSetNo - 1)
                        {
                            // The group tag holds count, the physical line number of the answer
                            // line.
                            txt += strN + StringTable.CachedText263() + GRP_TAG + StringTable.CachedText261() + count.ToString() + StringTable.ngu() + GRP_TAG + StringTable.CachedText261();
                            txt += strN + StringTable.CachedText263() + SOL_TAG + StringTable.nhg() + SOL_TAG + StringTable.CachedText261();
                            txt += strN + StringTable.CachedText263() + MRK_TAG + StringTable.CachedText261() + DEFAULT_MARK + StringTable.ngu() + MRK_TAG + StringTable.CachedText261();
                            txt += strH + StringTable.ngu() + QUE_SET_TAG + StringTable.CachedText261();
                        }


                        addRecordTagCount++;
                        // After the answer slot the counter wraps to 0, so the next record starts
                        // a new question set.
                        addRecordTagCount %= questionSetNo;
                    }
                }


            }
            string cssString = strH + StringTable.CachedText263() + SUBJ_TAG + StringTable.CachedText261() + subj + StringTable.ngu() + SUBJ_TAG + StringTable.CachedText261();

            // No. of Questions, no qµestion group is included
            cssString += strH + StringTable.CachedText263() + YEAR_TAG + StringTable.CachedText261() + year + StringTable.ngu() + YEAR_TAG + StringTable.CachedText261();
            cssString += strH + StringTable.CachedText263() + NO_QUE_TAG + StringTable.CachedText261() + noOfQue.ToString() + StringTable.ngu() + NO_QUE_TAG + StringTable.CachedText261();
            // In this format every question is its own group, so the group count equals the
            // question count.
            cssString += strH + StringTable.CachedText263() + NO_GRP_TAG + StringTable.CachedText261() + noOfQue.ToString() + StringTable.ngu() + NO_GRP_TAG + StringTable.CachedText261();
            txt = StringTable.nhh() + cssString + txt + strN + StringTable.nhi();

            sr.Close();
            strOut[0] = txt;
            strOut[1] = StringTable.ltj();
            return strOut;
        }

        // FOR NEW_LINE_AND_SPACE MSE/LBA 
        /// <summary>
        /// Add XML tags to MSE/LBA Multi-line files
        /// </summary>
        /// <param name="sourceFile">Source file path</param>
        /// <param name="encrypt">Encrypt the file after XML is applied to text</param>
        /// <param name="strN">Newline string - empty if compressed</param>
        /// <param name="strH">Spacer string - empty if compressed</param>
        /// <param name="encStr">Encrypt string - empty if compressed</param>
        /// <returns></returns>
        private static string[] AddTagHTRsOneLine(string sourceFile, bool encrypt, string strN, string strH, string encStr)
        {
            string[] strOut = new string[2];

            string subj = StringTable.CachedText54();
            string year = StringTable.CachedText54();
            string insertText = StringTable.CachedText54();

            string txt = StringTable.CachedText54();

            bool insertAtStart = false;

            int lenIns = insertInstrTag.Length;

            Dictionary<string, string> keyTags = new Dictionary<string, string>();

            keyTags[userQueTag] = QUE_TAG;
            keyTags[userOptTag] = OPT_TAG;
            keyTags[userAnsTag] = ANS_TAG;
            keyTags[userSolTag] = SOL_TAG;
            keyTags[userMrkTag] = MRK_TAG;
            keyTags[userInsTag] = userInsTag;


            StreamReader sr = new StreamReader(new FileStream(sourceFile, FileMode.Open, FileAccess.Read));


            bool run = true;

            // Prev Tag - replaces current tag when a new tag is found, also in the else region where data is read
            string prevTag = StringTable.CachedText54();

            // Works with the above string in else region to keep track of the text associated with a previous tag
            string htrString = StringTable.CachedText54();

            int count = 0;
            int numQues = 0;
            // This local variable hides the static questionSetNo field, which this method never
            // reads or changes. It counts question sets seen so far.
            int questionSetNo = 0; // No of questions in a set

            bool solTagAdded = false;
            bool markTagAdded = false;
            bool insertMarkAdd = false; // Inserting Mark between the Instructions

            /*
             * Example of keytag
                QUE - QUE
                OPT - OPT,
                ANS - ANS,
                SOL - SOL,
                MRK - MRK
             */

             // Not HTR tags - grp - Question Group
            string[] htrTags = { ANS_TAG, MRK_TAG, GRP_TAG };

            try {
                while (run)
                {
                    string str = sr.ReadLine();

                    count++;

                    // At end of file the last open section is flushed and the final question set
                    // is closed. This always happens, even when no tag line was read.
                    if (str == null)
                    {
                        //Last process, add last tag here
                        if (!prevTag.Equals(StringTable.CachedText54()) && !prevTag.Equals(keyTags[userInsTag]))
                        {
                            htrString = htrString.Trim();

                            if (prevTag == keyTags[userMrkTag])
                            {
                                markTagAdded = true;
                            }

                            if (prevTag == keyTags[userSolTag])
                            {
                                solTagAdded = true;
                            }

                            if (htrTags.Contains(prevTag))
                            {
                                if (!CheckNumber(htrString))
                                {
                                    sr.Close();
                                    strOut[0] = StringTable.nhd() + count.ToString();
                                    strOut[1] = StringTable.CachedText169();
                                    return strOut;
                                }
                                txt += strN + StringTable.CachedText263() + prevTag + StringTable.CachedText261() + htrString + StringTable.ngu() + prevTag + StringTable.CachedText261();
                            }
                            else
                            {
                                string htrAdd = AddStyleTag(AddReplaceTag(htrString));
                                htrAdd = AddTableTag(AddSpecialTag(htrAdd));
                                txt += strN + StringTable.CachedText263() + prevTag + StringTable.nhj() + htrAdd + StringTable.nhk() + prevTag + StringTable.CachedText261();
                            }
                        }

                        if (!solTagAdded)
                            txt += strN + StringTable.CachedText263() + SOL_TAG + StringTable.nhg() + SOL_TAG + StringTable.CachedText261();

                        if (!markTagAdded)
                        {
                            string mk = DEFAULT_MARK;
                            // The subject is compared in lower case, so header capitalisation does
                            // not affect which default mark is used.
                            if (subj.ToLower().Equals(StringTable.nhl())) // English has "A"
                            {
                                mk = ENGLISH_MARK;
                            }
                            txt += strN + StringTable.CachedText263() + MRK_TAG + StringTable.CachedText261() + mk + StringTable.ngu() + MRK_TAG + StringTable.CachedText261();
                        }

                        // With only one set, the group count does not grow here, so NO_GRP_TAG
                        // counts sets beyond the first.
                        if (!insertMarkAdd && questionSetNo > 1)
                        {
                            numQues++;
                        }

                        txt += strN + StringTable.CachedText263() + GRP_TAG + StringTable.CachedText261() + numQues.ToString() + StringTable.ngu() + GRP_TAG + StringTable.CachedText261();

                        txt += strH + StringTable.ngu() + QUE_SET_TAG + StringTable.CachedText261();

                        break;
                    }

                    str = str.Trim();

                    if (!str.Equals(StringTable.CachedText54()))
                    {
                        //First line reading step
                        if (str.Length >= SUBJ_TAG.Length && str.IndexOf(SUBJ_TAG + StringTable.CachedText285()) >= 0)
                        {
                            subj = str.Split(StringTable.CachedText285()[0])[1].Trim();
                        }
                        else if (str.Length >= YEAR_TAG.Length && str.IndexOf(YEAR_TAG + StringTable.CachedText285()) >= 0)
                        {
                            year = str.Split(StringTable.CachedText285()[0])[1].Trim();
                        }
                        else if (keyTags.ContainsKey(str))
                        {
                            // Insertion step
                            if (userInsTag.Equals(str))
                            {
                                // An instruction block starts. Its lines collect in insertText,
                                // which is later inlined into any content line that starts with
                                // insertInstrTag.
                                insertAtStart = true;
                                insertText = StringTable.CachedText54(); // Empty insert text to add text directly into the <no_ins_q></no_ins_q>
                            }

                            if (!prevTag.Equals(StringTable.CachedText54()) && !prevTag.Equals(keyTags[userInsTag]))
                            {
                                htrString = htrString.Trim();

                                // If tags are added, bool values are prevented to be changed
                                if (prevTag == keyTags[userMrkTag])
                                {
                                    markTagAdded = true;
                                }

                                if (prevTag == keyTags[userSolTag])
                                {
                                    solTagAdded = true;
                                }

                                if (htrTags.Contains(prevTag))
                                {
                                    if (!CheckNumber(htrString))
                                    {
                                        sr.Close();
                                        strOut[0] = StringTable.nhd() + count.ToString();
                                        strOut[1] = StringTable.CachedText169();
                                        return strOut;
                                    }
                                    txt += strN + StringTable.CachedText263() + prevTag + StringTable.CachedText261() + htrString + StringTable.ngu() + prevTag + StringTable.CachedText261();
                                }
                                else
                                {
                                    string htradd = AddStyleTag(AddReplaceTag(htrString));
                                    htradd = AddTableTag(AddSpecialTag(htradd));
                                    txt += strN + StringTable.CachedText263() + prevTag + StringTable.nhj() + htradd + StringTable.nhk() + prevTag + StringTable.CachedText261();
                                }
                            }

                            // Content lines seen before the first tag line are ignored, because
                            // prevTag is still empty.
                            prevTag = keyTags[str];
                            htrString = StringTable.CachedText54(); // Insert empty string after tag has been started/finished

                            // A new question tag closes the previous set, adding defaults for any
                            // solution or mark it lacked, then opens a new set. The first question
                            // only opens a set.
                            if (questionSetNo != 0 && prevTag.Equals(QUE_TAG)) // Close the tag and continue
                            {
                                if (!solTagAdded)
                                    txt += strN + StringTable.CachedText263() + SOL_TAG + StringTable.nhg() + SOL_TAG + StringTable.CachedText261();
                                if (!markTagAdded)
                                {
                                    string mk = DEFAULT_MARK;
                                    if (subj.ToLower().Equals(StringTable.nhl())) // English has "A"
                                    {
                                        mk = ENGLISH_MARK;
                                    }
                                    txt += strN + StringTable.CachedText263() + MRK_TAG + StringTable.CachedText261() + mk + StringTable.ngu() + MRK_TAG + StringTable.CachedText261();
                                }

                                if (!insertMarkAdd && questionSetNo > 1)
                                {
                                    numQues++;
                                }

                                txt += strN + StringTable.CachedText263() + GRP_TAG + StringTable.CachedText261() + numQues.ToString() + StringTable.ngu() + GRP_TAG + StringTable.CachedText261();

                                txt += strH + StringTable.ngu() + QUE_SET_TAG + StringTable.CachedText261();
                                solTagAdded = false;
                                markTagAdded = false;
                                questionSetNo++;
                                insertMarkAdd = false;

                                txt += strH + StringTable.CachedText263() + QUE_SET_TAG + StringTable.CachedText261();
                                // An instruction block between sets bumps the group count once it
                                // is past the second set, and the flag is always cleared here.
                                if (insertAtStart && questionSetNo > 2)
                                {
                                    numQues++; // Count of number of questions in a set
                                    insertAtStart = false;
                                }
                                else if (insertAtStart)
                                {
                                    insertAtStart = false;
                                }
                            }
                            else if (prevTag.Equals(QUE_TAG))
                            {
                                txt += strH + StringTable.CachedText263() + QUE_SET_TAG + StringTable.CachedText261();
                                questionSetNo++; // Count of number of questions in a set
                                numQues++;
                            }
                        }
                        else if (!prevTag.Equals(StringTable.CachedText54())) // Accumulate text for trimming leading and trailing in the end
                        {
                            if (prevTag.Equals(keyTags[userInsTag])) // ins tag
                            {
                                insertText = insertText + str + StringTable.CachedText71(); // Data accumulater for insert if while extracting, it remains unused
                            }
                            else if (str.Length >= lenIns && str.Substring(0, lenIns).Equals(insertInstrTag))
                            {
                                htrString = htrString + insertText + StringTable.nhm() + str.Substring(lenIns) + StringTable.CachedText71(); // Data accumulator
                                if (prevTag.Equals(QUE_TAG))
                                {
                                    // This is recorded only for question text. It stops the group
                                    // count from growing when the set closes.
                                    insertMarkAdd = true; // if marks added by inserting, the corresponding count is not to be added in MRK
                                }
                            }
                            else
                            {
                                htrString = htrString + str + StringTable.CachedText71(); // Data accumulator
                            }
                        }

                    }
                }

                string tempTxt = strH + StringTable.CachedText263() + SUBJ_TAG + StringTable.CachedText261() + subj + StringTable.ngu() + SUBJ_TAG + StringTable.CachedText261();

                // No. of Questions, no qµestion group is included
                tempTxt += strH + StringTable.CachedText263() + YEAR_TAG + StringTable.CachedText261() + year + StringTable.ngu() + YEAR_TAG + StringTable.CachedText261();
                tempTxt += strH + StringTable.CachedText263() + NO_QUE_TAG + StringTable.CachedText261() + questionSetNo.ToString() + StringTable.ngu() + NO_QUE_TAG + StringTable.CachedText261();
                tempTxt += strH + StringTable.CachedText263() + NO_GRP_TAG + StringTable.CachedText261() + numQues.ToString() + StringTable.ngu() + NO_GRP_TAG + StringTable.CachedText261();
                txt = StringTable.nhh() + tempTxt + txt + strN + StringTable.nhi();

                sr.Close();
                strOut[0] = txt;
                strOut[1] = StringTable.ltj();
                return strOut;
            }
            catch
            {
                sr.Close();
                strOut[0] = StringTable.nhn() + count.ToString() + StringTable.nho();
                strOut[1] = StringTable.CachedText169();
                return strOut;
            }
        }

        /// <summary>
        /// Every field between separators must parse with Convert.ToInt32. An empty field, such as
        /// one from an empty string or a trailing separator, makes it return false. Surrounding
        /// whitespace is accepted.
        /// </summary>
        private static bool CheckNumber(string str)
        {
            string[] numbers = str.Split(StringTable.CachedText80()[0]);
            foreach (string number in numbers)
            {
                try
                {
                    Convert.ToInt32(number);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }
    }
}
