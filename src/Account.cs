/*
 * Scans the text for runs of digits in nine fixed group layouts and hands each hit to
 * UserPattern.UserPatternFunc, which decides whether it is recorded. A hit with more than a few
 * gap characters is rebuilt from its digit groups alone, and a shorter hit is passed on as found,
 * separators included. Before any call, the static UserPattern.nPatternFlag is set, because
 * UserPatternFunc reads it to choose the prefix for every entry it records. All layouts write into
 * one CRLF-joined buffer that is split at the end, so candidates reach UserPatternFunc in layout
 * order. A shorter layout can also fit part of a longer number's text, so one number may yield
 * several candidates; the Contains check in UserPatternFunc keeps exact repeats out of the result.
 */
using System;

namespace PatternLib
{
    class Account
    {
        /// <summary>
        /// Returns nothing. Its only effect is the UserPatternFunc calls at the end, which may
        /// append entries to PatternMain.strmatch. When nStep is 0, each gap between groups may
        /// hold any run of characters except a newline, because '.' does not match '\n' by default.
        /// For any other nStep, each gap holds at most one character.
        /// </summary>
        public void AccountPatternBase(string strFileString, int nStep)
        {
            // This must be set before the UserPatternFunc calls. The flag is static and shared, so
            // a different scanner setting it in between would change the prefix.
            UserPattern.nPatternFlag = (int)Define.FILE_PATTERN_FLAG.FLAG_ACCOUNT;

            UserPattern cUserPattern = new UserPattern();

            string strFinalText = "";

            System.Text.RegularExpressions.MatchCollection matches;
            // Layout 6-2-6, 14 digits. For example, "123456 12 654321" fits both forms, while
            // "123456 -- 12 654321" fits only the lazy step-0 form.
            if (nStep == 0)
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"\d{6}.*?\d{2}.*?\d{6}");
            }
            else
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"\d{6}.?\d{2}.?\d{6}");
            }
            foreach (System.Text.RegularExpressions.Match mat in matches)
            {
                // This loop rebuilds only matches with at least three extra characters beyond the
                // 14 digits. For example, "123456-12-654321" (16 characters) goes to the else
                // branch and is passed on with its dashes.
                if (mat.Value.Length > 16)
                {
                    string strTemp = "";

                    string strCurrent = mat.Value;

                    // The match begins with its six-digit group, so this finds it at index 0, and
                    // cutting six characters leaves the gap and the rest.
                    System.Text.RegularExpressions.Match matcheNum6 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{6}");
                    strTemp = matcheNum6.Value;
                    strCurrent = strCurrent.Substring(6, strCurrent.Length - 6);

                    // This takes the first two-digit run after the first group, which is the
                    // middle group when the gap holds no digits.
                    System.Text.RegularExpressions.Match matcheNum2 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{2}");
                    strTemp += matcheNum2.Value;

                    // The match ends in its six-digit group, so the last six characters are that
                    // group. Worked example: "123456 -- 12 -- 654321" becomes "12345612654321".
                    strTemp += strCurrent.Substring(strCurrent.Length - 6, 6);
                    strTemp.Replace("\n", "");
                    strFinalText = strFinalText + strTemp + "\r\n";

                }
                else
                {
                    mat.Value.Replace("\n", "");
                    strFinalText = strFinalText + mat.Value + "\r\n";
                }
            }

            // Layout 3-6-5, also 14 digits, so this uses the same over-16 threshold as above.
            if (nStep == 0)
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"\d{3}.*?\d{6}.*?\d{5}");
            }
            else
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"\d{3}.?\d{6}.?\d{5}");
            }

            foreach (System.Text.RegularExpressions.Match mat in matches)
            {
                // Trace: "123 - 456789 - 12345" is 19 characters. It becomes "123" + "456789" +
                // "12345" = "12345678912345".
                if (mat.Value.Length > 16)
                {
                    string strTemp = "";

                    string strCurrent = mat.Value;

                    System.Text.RegularExpressions.Match matcheNum3 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{3}");
                    strTemp = matcheNum3.Value;
                    strCurrent = strCurrent.Substring(3, strCurrent.Length - 3);


                    System.Text.RegularExpressions.Match matcheNum6 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{6}");
                    strTemp += matcheNum6.Value;

                    // The last five characters of the match are the final five-digit group.
                    strTemp += strCurrent.Substring(strCurrent.Length - 5, 5);
                    strTemp.Replace("\n", "");
                    strFinalText = strFinalText + strTemp + "\r\n";
                }
                else
                {
                    mat.Value.Replace("\n", "");
                    strFinalText = strFinalText + mat.Value + "\r\n";
                }
            }

            // Layout 3-6-2-3, 14 digits in four groups. With three gaps, rebuilding starts only
            // above 17 characters.
            if (nStep == 0)
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"\d{3}.*?\d{6}.*?\d{2}.*?\d{3}");
            }
            else
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"\d{3}.?\d{6}.?\d{2}.?\d{3}");
            }


            foreach (System.Text.RegularExpressions.Match mat in matches)
            {

                if (mat.Value.Length > 17)
                {
                    string strTemp = "";

                    string strCurrent = mat.Value;

                    System.Text.RegularExpressions.Match matcheNum3 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{3}");
                    strTemp = matcheNum3.Value;
                    // This cut goes past the first three-digit run found rather than a fixed
                    // offset. Because the match starts with that run, IndexOf is 0 here and the
                    // result equals cutting three characters.
                    strCurrent = strCurrent.Substring(strCurrent.IndexOf(matcheNum3.Value) + 3,
                        strCurrent.Length - strCurrent.IndexOf(matcheNum3.Value) - 3);

                    System.Text.RegularExpressions.Match matcheNum6 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{6}");
                    strTemp += matcheNum6.Value;
                    // This drops everything up to the end of the six-digit group, so the next
                    // search for two digits starts in the gap before the third group.
                    strCurrent = strCurrent.Substring(strCurrent.IndexOf(matcheNum6.Value) + 6,
                        strCurrent.Length - strCurrent.IndexOf(matcheNum6.Value) - 6);

                    System.Text.RegularExpressions.Match matcheNum2 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{2}");
                    strTemp += matcheNum2.Value;

                    // The final three-digit group is the last three characters of the match.
                    strTemp += strCurrent.Substring(strCurrent.Length - 3, 3);
                    strTemp.Replace("\n", "");
                    strFinalText = strFinalText + strTemp + "\r\n";
                }
                else
                {
                    mat.Value.Replace("\n", "");
                    strFinalText = strFinalText + mat.Value + "\r\n";

                }
            }

            // Layout 4-3-6, 13 digits. Matches longer than 15 characters (three or more gap
            // characters) are rebuilt.
            if (nStep == 0)
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"\d{4}.*?\d{3}.*?\d{6}");
            }
            else
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"\d{4}.?\d{3}.?\d{6}");
            }

            foreach (System.Text.RegularExpressions.Match mat in matches)
            {
                if (mat.Value.Length > 15)
                {
                    string strTemp = "";

                    string strCurrent = mat.Value;

                    System.Text.RegularExpressions.Match matcheNum4 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{4}");
                    strTemp = matcheNum4.Value;
                    // After the four leading digits are cut, the remainder starts at the first
                    // gap.
                    strCurrent = strCurrent.Substring(4, strCurrent.Length - 4);

                    System.Text.RegularExpressions.Match matcheNum3 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{3}");
                    strTemp += matcheNum3.Value;

                    strTemp += strCurrent.Substring(strCurrent.Length - 6, 6);
                    strTemp.Replace("\n", "");
                    strFinalText = strFinalText + strTemp + "\r\n";
                }
                else
                {
                    mat.Value.Replace("\n", "");
                    strFinalText = strFinalText + mat.Value + "\r\n";
                }
            }

            // Layout 4-2-6, 12 digits. Matches longer than 14 characters are rebuilt. For example,
            // "1234 -- 56 -- 789012" (20 characters) gives "123456789012".
            if (nStep == 0)
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"\d{4}.*?\d{2}.*?\d{6}");
            }
            else
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"\d{4}.?\d{2}.?\d{6}");
            }
            foreach (System.Text.RegularExpressions.Match mat in matches)
            {
                if (mat.Value.Length > 14)
                {
                    string strTemp = "";

                    string strCurrent = mat.Value;

                    System.Text.RegularExpressions.Match matcheNum4 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{4}");
                    strTemp = matcheNum4.Value;
                    strCurrent = strCurrent.Substring(4, strCurrent.Length - 4);

                    System.Text.RegularExpressions.Match matcheNum2 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{2}");
                    strTemp += matcheNum2.Value;

                    strTemp += strCurrent.Substring(strCurrent.Length - 6, 6);
                    strTemp.Replace("\n", "");
                    strFinalText = strFinalText + strTemp + "\r\n";

                }
                else
                {
                    mat.Value.Replace("\n", "");
                    strFinalText = strFinalText + mat.Value + "\r\n";
                }
            }

            // Layout 3-3-6, 12 digits, with the same over-14 threshold as the 4-2-6 layout.
            if (nStep == 0)
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"\d{3}.*?\d{3}.*?\d{6}");
            }
            else
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"\d{3}.?\d{3}.?\d{6}");
            }

            foreach (System.Text.RegularExpressions.Match mat in matches)
            {
                if (mat.Value.Length > 14)
                {
                    string strTemp = "";

                    string strCurrent = mat.Value;

                    System.Text.RegularExpressions.Match matcheNum3 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{3}");
                    strTemp = matcheNum3.Value;
                    strCurrent = strCurrent.Substring(3, strCurrent.Length - 3);

                    // This is the second three-digit group, searched for after the first three
                    // digits have been cut off.
                    System.Text.RegularExpressions.Match matcheNum3_2 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{3}");
                    strTemp += matcheNum3_2.Value;

                    strTemp += strCurrent.Substring(strCurrent.Length - 6, 6);
                    strTemp.Replace("\n", "");
                    strFinalText = strFinalText + strTemp + "\r\n";

                }
                else
                {
                    mat.Value.Replace("\n", "");
                    strFinalText = strFinalText + mat.Value + "\r\n";
                }
            }

            // Layout 3-2-6, 11 digits. Matches longer than 13 characters are rebuilt.
            if (nStep == 0)
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"\d{3}.*?\d{2}.*?\d{6}");
            }
            else
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"\d{3}.?\d{2}.?\d{6}");
            }

            foreach (System.Text.RegularExpressions.Match mat in matches)
            {
                if (mat.Value.Length > 13)
                {
                    string strTemp = "";

                    string strCurrent = mat.Value;

                    System.Text.RegularExpressions.Match matcheNum3 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{3}");
                    strTemp = matcheNum3.Value;
                    strCurrent = strCurrent.Substring(3, strCurrent.Length - 3);

                    System.Text.RegularExpressions.Match matcheNum2 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{2}");
                    strTemp += matcheNum2.Value;

                    strTemp += strCurrent.Substring(strCurrent.Length - 6, 6);
                    strTemp.Replace("\n", "");
                    strFinalText = strFinalText + strTemp + "\r\n";

                }
                else
                {
                    mat.Value.Replace("\n", "");
                    strFinalText = strFinalText + mat.Value + "\r\n";
                }
            }

            // Layout 3-2-5-1, 11 digits in four groups. It is rebuilt above 14 characters, which
            // means at least four gap characters.
            if (nStep == 0)
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"\d{3}.*?\d{2}.*?\d{5}.*?\d{1}");
            }
            else
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"\d{3}.?\d{2}.?\d{5}.?\d{1}");
            }
            foreach (System.Text.RegularExpressions.Match mat in matches)
            {
                if (mat.Value.Length > 14)
                {
                    string strTemp = "";

                    string strCurrent = mat.Value;

                    System.Text.RegularExpressions.Match matcheNum3 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{3}");
                    strTemp = matcheNum3.Value;
                    // As in the 3-6-2-3 layout, each cut moves past the group just taken, so the
                    // next Regex.Match looks only at the text after it.
                    strCurrent = strCurrent.Substring(strCurrent.IndexOf(matcheNum3.Value) + 3,
                        strCurrent.Length - strCurrent.IndexOf(matcheNum3.Value) - 3);

                    System.Text.RegularExpressions.Match matcheNum2 =
                      System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{2}");
                    strTemp += matcheNum2.Value;
                    strCurrent = strCurrent.Substring(strCurrent.IndexOf(matcheNum2.Value) + 2,
                        strCurrent.Length - strCurrent.IndexOf(matcheNum2.Value) - 2);

                    System.Text.RegularExpressions.Match matcheNum5 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{5}");
                    strTemp += matcheNum5.Value;

                    // The single trailing digit is the last character of the match.
                    strTemp += strCurrent.Substring(strCurrent.Length - 1, 1);
                    strTemp.Replace("\n", "");
                    strFinalText = strFinalText + strTemp + "\r\n";

                }
                else
                {
                    mat.Value.Replace("\n", "");
                    strFinalText = strFinalText + mat.Value + "\r\n";
                }
            }

            // Layout 2-2-6, 10 digits, the shortest layout. Matches longer than 12 characters are
            // rebuilt.
            if (nStep == 0)
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"\d{2}.*?\d{2}.*?\d{6}");
            }
            else
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"\d{2}.?\d{2}.?\d{6}");
            }

            foreach (System.Text.RegularExpressions.Match mat in matches)
            {

                // Trace: "12 - 34 - 567890" is 16 characters. It becomes "12" + "34" + "567890" =
                // "1234567890".
                if (mat.Value.Length > 12)
                {
                    string strTemp = "";

                    string strCurrent = mat.Value;

                    System.Text.RegularExpressions.Match matcheNum2 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{2}");
                    strTemp = matcheNum2.Value;
                    strCurrent = strCurrent.Substring(2, strCurrent.Length - 2);

                    System.Text.RegularExpressions.Match matcheNum2_2 =
                       System.Text.RegularExpressions.Regex.Match(strCurrent, @"\d{2}");
                    strTemp += matcheNum2_2.Value;

                    strTemp += strCurrent.Substring(strCurrent.Length - 6, 6);
                    strTemp.Replace("\n", "");
                    strFinalText = strFinalText + strTemp + "\r\n";

                }
                else
                {
                    mat.Value.Replace("\n", "");
                    strFinalText = strFinalText + mat.Value + "\r\n";
                }
            }

            string[] delimiter = { "\r\n" };
            string[] strResult;
            // Every candidate was appended with a trailing CRLF, so the last element of the split
            // is empty. That element, and any other empty one, is skipped below.
            strResult = strFinalText.Split(delimiter, StringSplitOptions.None);
            foreach (string strModify in strResult)
            {
                if (strModify != "")
                {
                    // Unlike the other scanners, no length or prefix test happens here. Every
                    // non-empty candidate is offered to the user patterns.
                    cUserPattern.UserPatternFunc(strModify);
                }
            }
        }
    }
}
