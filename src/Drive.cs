/*
 * Finds text that begins with one of sixteen listed region names followed by digit groups of 2, 6
 * and 2, and hands each candidate to UserPattern.UserPatternFunc under the drive flag. With nStep
 * 0, each gap may hold any run of characters within a line; otherwise it holds at most one
 * character. A hit with enough gap characters is rebuilt as the name plus its ten digits, and a
 * shorter hit is passed on as found. Candidates go through a CRLF-joined buffer. Only entries of
 * at least 12 characters whose first two characters occur in a listed name reach UserPatternFunc.
 */
using System;

namespace PatternLib
{
    class Drive
    {
        public void DrivePatternBase(string strFileString, int nStep)
        {

            // UserPatternFunc reads this shared static to choose the prefix, so it is set before
            // any candidate is passed on.
            UserPattern.nPatternFlag = (int)Define.FILE_PATTERN_FLAG.FLAG_DRIVE;
             
            UserPattern cUserPattern = new UserPattern();

            // Every name is two characters long, so Substring(0, 2) on a match takes the whole
            // name. The names are joined with '|' into the regex alternation.
            string[] strCity = {
                                    "서울",
                                    "부산",
                                    "대구",
                                    "인천",
                                    "광주",
                                    "대전",
                                    "울산",
                                    "경기",
                                    "강원",
                                    "충북",
                                    "충남",
                                    "전북",
                                    "전남",
                                    "경북",
                                    "경남",
                                    "제주"
                                   };

            string strFinalText = ""; 

            // A match starts at a region name, so other Hangul words before it on the line are not
            // taken for the region.
            if (nStep == 0)
            {
                System.Text.RegularExpressions.MatchCollection matches = 
                    System.Text.RegularExpressions.Regex.Matches(strFileString, "(" + String.Join("|", strCity) + @").*?\d{2}.*?\d{6}.*?\d{2}");
              
            
                foreach (System.Text.RegularExpressions.Match mat in matches)
                {
                    // A match of 12 characters has no gaps. Only matches longer than 15 characters
                    // (four or more gap characters) are rebuilt; the rest keep their separators.
                    if (mat.Value.Length > 15)
                    {
                        string strTemp = mat.Value.Substring(0, 2);
                        // The name holds no digits, so the first two-digit run is the group right
                        // after the name.
                        System.Text.RegularExpressions.Match matcheNum2 =
                                System.Text.RegularExpressions.Regex.Match(mat.Value, @"\d{2}");
                        strTemp += matcheNum2.Value;
                        System.Text.RegularExpressions.Match matcheNum6 =
                                System.Text.RegularExpressions.Regex.Match(mat.Value, @"\d{6}");
                        strTemp += matcheNum6.Value;
                        // The final two-digit group is the last two characters of the match.
                        strTemp += mat.Value.Substring(mat.Value.Length - 2, 2);
                        strTemp.Replace("\n", "");
                        strFinalText = strFinalText + strTemp + "\r\n";
                    }
                    else
                    {
                        mat.Value.Replace("\n", "");
                        strFinalText = strFinalText + mat.Value + "\r\n";
                    }
                }
            }
            else 
            {
                // This is the same scan with at most one character per gap. The else branch below
                // covers the matches of 15 characters or fewer, up to three separators.
                System.Text.RegularExpressions.MatchCollection matches2 =
                    System.Text.RegularExpressions.Regex.Matches(strFileString, "(" + String.Join("|", strCity) + @").?\d{2}.?\d{6}.?\d{2}");
                 
                foreach (System.Text.RegularExpressions.Match mat in matches2)
                {
                    if (mat.Value.Length > 15)
                    {
                        string strTemp = mat.Value.Substring(0, 2);
                        System.Text.RegularExpressions.Match matcheNum2 =
                                System.Text.RegularExpressions.Regex.Match(mat.Value, @"\d{2}");
                        strTemp += matcheNum2.Value;
                        System.Text.RegularExpressions.Match matcheNum6 =
                                System.Text.RegularExpressions.Regex.Match(mat.Value, @"\d{6}");
                        strTemp += matcheNum6.Value;
                        strTemp += mat.Value.Substring(mat.Value.Length - 2, 2);
                        strTemp.Replace("\n", "");
                        strFinalText = strFinalText + strTemp + "\r\n";
                    }
                    else
                    {
                        mat.Value.Replace("\n", "");
                        strFinalText = strFinalText + mat.Value + "\r\n";
                    }
                }
             
            }

            string[] strResult;
            string[] delimiter = { "\r\n" };
                                     
            strResult = strFinalText.Split(delimiter, StringSplitOptions.None); 
            foreach (string str in strResult)
            {  
                // Twelve characters is the name plus ten digits with no separators, the shortest
                // possible entry. The trailing empty split element is dropped by this test.
                if (str.Length >= 12)
                {
                    string sCity = str.Substring(0, 2); 
                    int nIndex = -1;
                    for (int k = 0; k < strCity.Length; k++)
                    {
                        // IndexOf returns the position of the two leading characters inside a
                        // name. The entry is passed on at the first name that contains them, and
                        // the loop then stops.
                        nIndex = strCity[k].IndexOf(sCity);
                        if (nIndex != -1)
                        {
                            cUserPattern.UserPatternFunc(str);
                            break;
                        }
                    }
                }
            }
        }
    }
}
