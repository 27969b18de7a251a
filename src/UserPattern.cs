/*
 * Compiles the user's pattern list from PatternMain.strUser into anchored regexes, one per
 * comma-separated alternative, and tests a candidate against each one. Each alternative the
 * candidate fully matches records it in PatternMain.strmatch as a prefix digit followed by the
 * text and CRLF, unless strmatch already contains that text. The prefix digit comes from the
 * static nPatternFlag, which each scanner sets before calling, so the flag and the calls must not
 * interleave between scanners. In the pattern, '+' stands for one optional character and '*' for
 * any run. A double quote takes the next two characters with it as a unit, which lets a comma or
 * wildcard be written literally.
 */
using System;
using System.Text.RegularExpressions; 

namespace PatternLib
{
    class UserPattern
    {
        /// <summary>
        /// This is shared by every instance and set by each scanner before it calls
        /// UserPatternFunc. Its value decides the prefix digit of recorded entries.
        /// </summary>
        public static int nPatternFlag;

        public void UserPatternFunc(string strBaseText)
        {
            string strUser = PatternMain.strUser;
            // Backslashes are escaped first. Otherwise the backslashes added for '?', '{' and the
            // rest would themselves be doubled.
            strUser = strUser.Replace("\\", "\\\\");
            strUser = strUser.Replace("?", "\\?");
           
            strUser = strUser.Replace("{", "\\{");
            strUser = strUser.Replace("}", "\\}");
            strUser = strUser.Replace("[", "\\[");
            strUser = strUser.Replace("]", "\\]");
            strUser = strUser.Replace(".", "\\.");
            strUser = strUser.Replace("|", "\\|");
            strUser = strUser.Replace("^", "\\^");
           
            
            string strRegExp ="";
            string strPatternText="";
            string strCuttingWord="";

            strPatternText = strUser;

            string strCriteria = "";
            // There is no default case, so a flag value not listed here records entries with an
            // empty prefix.
            switch (nPatternFlag)
            {
                case (int)Define.FILE_PATTERN_FLAG.FLAG_JUMIN:
                    strCriteria = "1";
                    break;
                case (int)Define.FILE_PATTERN_FLAG.FLAG_PASSPORT:
                    strCriteria = "2";
                    break;
                case (int)Define.FILE_PATTERN_FLAG.FLAG_OTHERJUMIN:
                    strCriteria = "3";
                    break;
                case (int)Define.FILE_PATTERN_FLAG.FLAG_DRIVE:
                    strCriteria = "4";
                    break;
                case (int)Define.FILE_PATTERN_FLAG.FLAG_CREDITCARD:
                    strCriteria = "5";
                    break;
                case (int)Define.FILE_PATTERN_FLAG.FLAG_ACCOUNT:
                    strCriteria = "6";
                    break;
                 
            }

            // This consumes the pattern one character at a time, or three at a time for a quote.
            // It needs a non-empty strUser, because Substring(0, 1) on an empty string throws.
            do
            {
                strCuttingWord = strPatternText.Substring(0, 1); 
                   
                if (strCuttingWord =="\"")
                {
                    // This takes the quote and the two characters after it, for example "," with
                    // its quotes, so a quoted comma is not read as a separator. The remaining text
                    // must have at least three characters here, or Substring throws.
                    strRegExp =strRegExp+ strPatternText.Substring(0, 3);
                    
                    if (strPatternText.Length ==3)
                    {
                        strPatternText = "";
                    }
                    else
                    { 
                        strPatternText =strPatternText.Substring(3, strPatternText.Length - 3); 
                    }
                                 
                }
                else if (strCuttingWord == ",")
                {
                    // These steps turn a triple quote into a quote and a quoted comma into a
                    // literal comma, then turn '+' into ".?" and '*' into ".*". The last two steps
                    // restore quoted wildcards, which by now read ".*" or ".?" inside quotes, to
                    // the literal \* and \+. Example: 12+34 becomes ^12.?34$, which matches "1234"
                    // and "12-34".
                    strRegExp = strRegExp.Replace("\"\"\"", "\"");
                    strRegExp = strRegExp.Replace("\",\"", ",");
                    strRegExp = strRegExp.Replace("+", ".?");
                    strRegExp = strRegExp.Replace("*", ".*");
                    strRegExp = strRegExp.Replace("\".*\"", "\\*");
                    strRegExp = strRegExp.Replace("\".?\"", "\\+");
                    // The anchors make the whole candidate fit the pattern, not just a part of it.
                    strRegExp = "^" + strRegExp + "$";
                       
                    // Hits found before a comma get the same type prefix. The Contains check stops
                    // the same text being added twice.
                    if (System.Text.RegularExpressions.Regex.IsMatch(strBaseText, strRegExp)&&
                        !(PatternMain.strmatch.Contains( strBaseText)))
                    {
                        strBaseText = strBaseText.Replace("\n", "");
                        PatternMain.strmatch = PatternMain.strmatch + strCriteria + strBaseText + "\r\n";
                    }


                    // This clears the buffer so the next alternative starts empty. The comma
                    // itself is dropped by the cut below.
                    strRegExp = "";
                    if (strPatternText.Length == 1)
                    {
                        strPatternText = "";
                    }
                    else
                    {
                        strPatternText = strPatternText.Substring(1, strPatternText.Length - 1);
                    }
                }
                else
                {
                    strRegExp =strRegExp+ strCuttingWord; 

                    if (strPatternText.Length ==1)
                    {
                        strPatternText = "";
                    }
                    else
                    {
                        strPatternText = strPatternText.Substring(1, strPatternText.Length - 1);
                    }
                }
            } while (strPatternText != "");

            // This compiles the last alternative, or the whole pattern when it has no comma. A
            // trailing comma leaves this regex as "^$", which no non-empty candidate matches.
            strRegExp = strRegExp.Replace("\"\"\"", "\"");
            strRegExp = strRegExp.Replace("\",\"", ",");
            strRegExp = strRegExp.Replace("+", ".?");
            strRegExp = strRegExp.Replace("*", ".*");
            strRegExp = strRegExp.Replace("\".*\"", "\\*");
            strRegExp = strRegExp.Replace("\".?\"", "\\+");
            strRegExp = "^" + strRegExp + "$";

            // Contains is a substring test, so a candidate that already appears inside any earlier
            // recorded entry is also skipped.
            if (System.Text.RegularExpressions.Regex.IsMatch(strBaseText, strRegExp)&& 
                 !(PatternMain.strmatch.Contains(strBaseText)))
            {
                strBaseText = strBaseText.Replace("\n", "");
                PatternMain.strmatch = PatternMain.strmatch + strCriteria + strBaseText + "\r\n";
            }
          
            
            strRegExp = "";
        }
    }
}
