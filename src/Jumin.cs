/*
 * Finds 13-digit candidates split 6 and 7, and passes each one to UserPattern.UserPatternFunc that
 * clears three tests in turn: a month of 1 to 12 and a day of 1 to 31 in the first six digits, a
 * first digit of the seven-digit group in {0,1,2,3,4,9}, and a weighted check digit. Candidates
 * are gathered in one CRLF-joined buffer and then checked entry by entry. Entries of 14 or more
 * characters keep their separators in the middle and are read by position from both ends. Entries
 * of exactly 13 characters are all digits and are read by index.
 */
using System;

namespace PatternLib
{
    class Jumin
    {
        public void JuminPatternBase(string strFileString, int nStep)
        {

            // This is set first because UserPatternFunc reads the shared static to choose the
            // prefix for each recorded entry.
            UserPattern.nPatternFlag = (int)Define.FILE_PATTERN_FLAG.FLAG_JUMIN;
            
            UserPattern cUserPattern = new UserPattern(); 

            string strFinalText = "";
            // Two scans: a lazy scan allowing any gap within a line, used for step 0 alone, and one
            // allowing at most one separator. With step 0 a candidate can therefore be added twice.
            // [0-9] rather than \d, since Convert.ToInt32 below takes ASCII digits only.
            System.Text.RegularExpressions.MatchCollection matches = 
                System.Text.RegularExpressions.Regex.Matches
                (strFileString, @"[0-9]{6}.*?[0-9]{7}");

            System.Text.RegularExpressions.MatchCollection matches2 =
                System.Text.RegularExpressions.Regex.Matches
                (strFileString, @"[0-9]{6}.?[0-9]{7}");

            string strTemp;
            if (nStep == 0)
            {
                foreach (System.Text.RegularExpressions.Match mat in matches)
                {
                    // A 13-character match has no gap and a 14-character match has one separator;
                    // both are added unchanged. Longer matches are rebuilt from the first six and
                    // last seven characters.
                    if (mat.Length > 14)
                    {
                        strTemp = mat.Value.Substring(0, 6) + mat.Value.Substring(mat.Value.Length - 7, 7);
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

            // These one-separator matches are added for every step. With step 0 they add no new
            // shapes, only repeats.
            foreach (System.Text.RegularExpressions.Match mat in matches2)
            {
                mat.Value.Replace("\n", "");
                strFinalText = strFinalText + mat.Value + "\r\n";
            }

            string[] strResult;
            string[] delimiter = { "\r\n" };
            strResult = strFinalText.Split(delimiter, StringSplitOptions.None);
            foreach (string str in strResult)
            {  
                // For example, "900101-1234567" is 14 characters: the digits sit at positions 0 to
                // 5 and at the last seven positions.
                if (str.Length >= 14)
                {
                    
                    string[] SepArr;
                    SepArr = new string[str.Length];
                    for (int i = 0; i < str.Length; i++)
                    { SepArr[i] = str.Substring(i, 1); }

                    int[] SepArrInt;
                    SepArrInt = new int[str.Length];
                    for (int ti = 0; ti < str.Length; ti++)
                    {
                        // Only the digit positions at both ends are converted, because
                        // Convert.ToInt32 throws on a separator. The middle slots stay 0 and are
                        // never read.
                        if (ti < 6 || ti >= (str.Length - 7))
                        {
                            SepArrInt[ti] = Convert.ToInt32(SepArr[ti]);
                        }
                    }

                    int nYear = Convert.ToInt32(str.Substring(0, 2));
                    int nMonth = Convert.ToInt32(str.Substring(2, 2));
                    int nDay = Convert.ToInt32(str.Substring(4, 2));

                    // Two digits always give a year from 0 to 99, so the month and day bounds are
                    // what actually filter here. The day test does not depend on the month, so a
                    // value such as 0231 passes.
                    if (nYear < 0 || nYear > 99 || nMonth < 1 || nMonth > 12 || nDay < 1 || nDay > 31)
                    { continue; }

                    // This is the first digit of the seven-digit group, counted from the end so
                    // that the separator width does not matter.
                    int nSex = SepArrInt[SepArrInt.Length - 7];
                    if ((nSex == 0) || (nSex == 1) || (nSex == 2) || (nSex == 3) || (nSex == 4)
                        || (nSex == 9))
                    {
                        // The check digit is (11 - S % 11) % 10, where S weights the first twelve
                        // digits by 2,3,4,5,6,7,8,9,2,3,4,5. Worked example for "900101-123456x":
                        // S = 124 and 124 % 11 = 3, so x must be 8. When S % 11 is 0 the expected
                        // digit is 1, and when it is 1 the expected digit is 0.
                        if (SepArrInt[str.Length - 1] != (( 11 - ( ( SepArrInt[0] * 2 +
                            SepArrInt[1] * 3 +
                            SepArrInt[2] * 4 +
                            SepArrInt[3] * 5 +
                            SepArrInt[4] * 6 +
                            SepArrInt[5] * 7 +
                            SepArrInt[ SepArrInt.Length - 7 ] * 8 +
                            SepArrInt[ SepArrInt.Length - 6 ] * 9 +
                            SepArrInt[ SepArrInt.Length - 5 ] * 2 +
                            SepArrInt[ SepArrInt.Length - 4 ] * 3 +
                            SepArrInt[ SepArrInt.Length - 3 ] * 4 +
                            SepArrInt[ SepArrInt.Length - 2 ] * 5)  % 11)) % 10))
                        {
                            continue; 
                        }

                        cUserPattern.UserPatternFunc(str);
                    }

                }
               
                else if (str.Length == 13)
                {
                    // A 13-character entry comes only from a gapless match or a step-0 rebuild, so
                    // every character is a digit. That is why all thirteen positions are converted
                    // below.
                    string[] SepArr;
                    SepArr = new string[13];
                    for (int i = 0; i < 13; i++)
                    { SepArr[i] = str.Substring(i, 1); }

                    int[] SepArrInt;
                    SepArrInt = new int[13];
                    for (int ti = 0; ti < 13; ti++)
                    {
                        SepArrInt[ti] = Convert.ToInt32(SepArr[ti]);
                    }
                     
                    int nYear = Convert.ToInt32(str.Substring(0, 2));
                    int nMonth = Convert.ToInt32(str.Substring(2, 2));
                    int nDay = Convert.ToInt32(str.Substring(4, 2));

                    if (nYear < 0 || nYear > 99 || nMonth < 1 || nMonth > 12 || nDay < 1 || nDay > 31)
                    { continue; }

                    
                    // Index 6 is the first digit of the seven-digit group because there is no
                    // separator.
                    int nSex = SepArrInt[6];  
                    if ((nSex == 0) || (nSex == 1) || (nSex == 2) || (nSex == 3) || (nSex == 4)
                        || (nSex == 9))
                    {
                        // This is the same weighted formula as above, here with fixed indexes 0 to
                        // 11. The candidate is accepted when the result equals the last digit.
                        if (SepArrInt[12] == (( 11 - ( ( SepArrInt[0] * 2 +
                            SepArrInt[1] * 3 +
                            SepArrInt[2] * 4 +
                            SepArrInt[3] * 5 +
                            SepArrInt[4] * 6 +
                            SepArrInt[5] * 7 +
                            SepArrInt[6] * 8 +
                            SepArrInt[7] * 9 +
                            SepArrInt[8] * 2 +
                            SepArrInt[9] * 3 +
                            SepArrInt[10] * 4 +
                            SepArrInt[11] * 5)  % 11)) % 10))
                        {
                            cUserPattern.UserPatternFunc(str);
                        }
                        else
                        {
                            continue;
                        }
                    }

                    
                }
            }
        }
    }
}
