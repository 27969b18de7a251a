using System;
using System.Text.RegularExpressions;

namespace PatternLib
{
    /// <summary>
    /// Takes 13-digit candidates from the text and keeps those whose seventh digit is 5 to 8 and
    /// whose check digit is valid. Each one kept is passed to UserPattern.
    /// </summary>
    class OtherJumin
    {
        public void OtherJuminPatternBase(string strFileString, int nStep)
        {
            UserPattern.nPatternFlag = (int)Define.FILE_PATTERN_FLAG.FLAG_OTHERJUMIN;
            UserPattern cUserPattern = new UserPattern(); // UserPattern 객체 생성

            string strTmp = "";
            // The lazy .*? takes the shortest gap, so "123456 ab 1234567" gives one match. The dot
            // never crosses \n, so a number split over two lines is not found here.
            // [0-9] rather than \d, since Convert.ToInt32 below takes ASCII digits only.
            MatchCollection matches1 = Regex.Matches(strFileString, @"[0-9]{6}.*?[0-9]{7}", RegexOptions.None); //6자리수 가운데 아무거나 0개 이상 7자리수 표현
            // matches1 is used for step 0 alone, and then a number can also be in it, so it may be
            // checked twice. UserPatternFunc reports it once.
            MatchCollection matches2 = Regex.Matches(strFileString, @"[0-9]{6}.?[0-9]{7}"); //6자리수 가운데 아무거나 0~1개 7자리수 표현

            if (nStep == 0)
            {
                foreach (Match match in matches1)
                {
                    // A match longer than 14 is cut to its first six and last seven digits. A match
                    // of 13 or 14 is kept whole, and 14 means one character sits between the digit
                    // groups.
                    if (match.Length > 14)
                    {
                        string tmpValue = match.Value.Substring(0, 6) + match.Value.Substring(match.Value.Length - 7, 7);
                        tmpValue.Replace("\n", "");
                        strTmp = strTmp + tmpValue + "\r\n";

                    }
                    else
                    {
                        match.Value.Replace("\n", "");
                        strTmp = strTmp + match.Value + "\r\n";
                    }
                }
            }

            foreach (Match match in matches2)
            {
                match.Value.Replace("\n", "");
                strTmp = strTmp + match.Value + "\r\n";
            }

            string[] strParse;
            // The trailing "\r\n" leaves an empty last entry, which fails both length tests and is
            // skipped.
            strParse = strTmp.Split(new string[] { Define.separ }, StringSplitOptions.None);

            foreach (string strJumin in strParse)
            {
                //주민번호 속성을 가질 경우
                if (strJumin.Length >= 14)
                {
                    string[] tmpArray = new string[strJumin.Length];
                    for (int i = 0; i < strJumin.Length; i++)
                        tmpArray[i] = strJumin.Substring(i, 1);

                    //배열생성
                    int[] intArray = new int[strJumin.Length];
                    for (int i = 0; i < strJumin.Length; i++)
                    {
                        // Only the first six and last seven characters are digits. The middle
                        // positions stay 0 and are never read.
                        if ((i < 6) || (i >= strJumin.Length - 7))
                            intArray[i] = Convert.ToInt32(tmpArray[i]);
                    }
                    // The day is only bounded to 1..31, not by month, and any two-digit year
                    // passes.
                    int nYear = Convert.ToInt32(strJumin.Substring(0, 2));
                    int nMonth = Convert.ToInt32(strJumin.Substring(2, 2));
                    int nDay = Convert.ToInt32(strJumin.Substring(4, 2));

                    //생년월일 체크
                    if (nYear >= 0 && nYear <= 99 && //년
                        nMonth >= 1 && nMonth <= 12 && //월
                        nDay >= 1 && nDay <= 31) //일
                    {
                        //전체 자리수의 14개 7번째 이상일 경우 (성별 체크)
                        int nSex = intArray[intArray.Length - 7];
                        // The seventh digit of the number is read from the end, so any middle
                        // character is skipped.
                        if (nSex == 5 || nSex == 6 || nSex == 7 || nSex == 8)
                        {
                            // Weights are 2..9 then 2..5 over the first twelve digits. For
                            // 900101512345 the sum is 133, 133 % 11 = 1 and 11 - 1 = 10, so % 10
                            // gives a check digit of 0.
                            int nTemp = (11 - (intArray[0] * 2 + intArray[1] * 3 + intArray[2] * 4 + intArray[3] * 5 + intArray[4] * 6 + intArray[5] * 7
                                             + intArray[intArray.Length - 7] * 8 + intArray[intArray.Length - 6] * 9 + intArray[intArray.Length - 5] * 2 + intArray[intArray.Length - 4] * 3
                                             + intArray[intArray.Length - 3] * 4 + intArray[intArray.Length - 2] * 5) % 11) % 10;

                            // The reporter gets strJumin as matched, including any middle
                            // character.
                            if (intArray[intArray.Length - 1] == nTemp)
                            {
                                // 개인정보로 판단되면 UserPattern 클래스에 넘겨주어 최종 UserPattern에서 탐지시킴
                                cUserPattern.UserPatternFunc(strJumin);
                            }
                        }
                    }
                }
                else if (strJumin.Length == 13)
                {
                    // Exactly 13 characters means there is no separator, so every position is a
                    // digit and index 6 is the seventh digit.
                    string[] tmpArray = new string[13];
                    for (int i = 0; i < 13; i++)
                        tmpArray[i] = strJumin.Substring(i, 1);

                    //배열생성
                    int[] intArray = new int[13];
                    for (int i = 0; i < 13; i++)
                    {
                        intArray[i] = Convert.ToInt32(tmpArray[i]);
                    }
                    int nYear = Convert.ToInt32(strJumin.Substring(0, 2));
                    int nMonth = Convert.ToInt32(strJumin.Substring(2, 2));
                    int nDay = Convert.ToInt32(strJumin.Substring(4, 2));

                    //생년월일 체크
                    if (nYear >= 0 && nYear <= 99 && //년
                        nMonth >= 1 && nMonth <= 12 && //월
                        nDay >= 1 && nDay <= 31) //일
                    {
                        int nSex = intArray[6];
                        if (nSex == 5 || nSex == 6 || nSex == 7 || nSex == 8)
                        {
                            int nTemp = (11 - (intArray[0] * 2 + intArray[1] * 3 + intArray[2] * 4 + intArray[3] * 5 + intArray[4] * 6 + intArray[5] * 7 + intArray[6] * 8 
                                                + intArray[7] * 9 + intArray[8] * 2 + intArray[9] * 3 + intArray[10] * 4 + intArray[11] * 5) % 11) % 10;
                            if (intArray[12] == nTemp)
                            {
                                cUserPattern.UserPatternFunc(strJumin);
                            }
                        }
                    }
                }
            }
        }
    }
}
