/*
 * Finds three letter-and-digit shapes: two letters and seven digits, one letter and eight digits,
 * and a letter, a digit and seven digits. Each shape gathers candidates in its own CRLF-joined
 * buffer and goes through its own filter before reaching UserPattern.UserPatternFunc. The first
 * and third shapes pass when their first two characters equal a table entry, ignoring case. The
 * second shape passes only when it starts with an uppercase M or S, with one extra table test
 * described at its loop. The letter classes are ASCII only, and with nStep 0 each gap may hold any
 * run of characters within a line.
 */
using System;

namespace PatternLib
{
    class Passport
    {
        public void PassportPatternBase(string strFileString, int nStep)
        {
            // This is set first because UserPatternFunc reads the shared static to pick the prefix
            // for each entry it records.
            UserPattern.nPatternFlag = (int)Define.FILE_PATTERN_FLAG.FLAG_PASSPORT;
            UserPattern cUserPattern = new UserPattern();

            // These are the two-character codes that the first and third shapes must start with.
            // The comparisons below ignore case.
            string[] strPassportType = {
                                 "AE","GK","MU","TJ",
                                 "AF","GM","MZ","TM",
                                 "AG","GN","NA","TN",
                                 "AN","GP","ND","TP",
                                 "AQ","GR","NG","TR",
                                 "AR","GS","NI","TU",
                                 "AU","GU","NJ","TZ",
                                 "AV","GV","NP","UA",
                                 "AY","GW","NR","UK",
                                 "BA","GW","NW","UL",
                                 "BB","GY","NY","UN",
                                 "BG","GZ","NZ","UR",
                                 "BL","HC","OC","US",
                                 "BN","HD","OM","UZ",
                                 "BO","HG","OS","VC",
                                 "BR","HI","PA","VE",
                                 "BS","HK","PD","VL",
                                 "BT","HL","PG","VT",
                                 "BU","HO","PH","VZ",
                                 "CA","HU","PM","YG",
                                 "CB","IC","PN","YO",
                                 "CD","ID","PO","YP",
                                 "CG","IR","PU","YS",
                                 "CH","IS","QD","ZB",
                                 "CL","IT","QT",
                                 "CN","IV","RA",
                                 "CO","JA","RF",
                                 "CP","JB","RM",
                                 "CS","JG","SA",
                                 "CZ","JJ","SB",
                                 "DG","JN","SC",
                                 "DJ","JO","SD",
                                 "DK","JR","SE",
                                 "DM","JU","SF",
                                 "EP","KA","SG",
                                 "EQ","KJ","SH",
                                 "ER","KN","SJ",
                                 "ES","KO","SK",
                                 "ET","KR","SL",
                                 "FJ","KU","SM",
                                 "FK","KY","SN",
                                 "FN","KZ","SO",
                                 "FR","LA","SP",
                                 "FU","LB","SQ",
                                 "GA","LP","SR",
                                 "GB","LS","SS",
                                 "GD","MA","ST",
                                 "GE","MG","SW",
                                 "GG","MN","SY",
                                 "GH","MO","SZ",
                                 "GJ","MP","TH",
                                 "M0","M1","M2","M3","M4","M5","M6","M7","M8","M9",
                                 "S0","S1","S2","S3","S4","S5","S6","S7","S8","S9",
                                 "D0","D1","D2","D3"
                                 };

            string strFinalText1Type = "";
            string strFinalText2Type = "";
            string strFinalText3Type = "";

            System.Text.RegularExpressions.MatchCollection matches;
            System.Text.RegularExpressions.MatchCollection matches2;
            System.Text.RegularExpressions.MatchCollection matches3;


            if (nStep == 0)
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"[a-zA-Z]{2}.*?\d{7}");
                matches2 = System.Text.RegularExpressions.Regex.Matches(strFileString, @"[a-zA-Z]{1}.*?\d{8}");
                // A gapless text such as "M12345678" fits both the one-letter shape and this
                // letter-digit shape, so it lands in two buffers.
                matches3 = System.Text.RegularExpressions.Regex.Matches(strFileString, @"[a-zA-Z]{1}[0-9]{1}.*?\d{7}");
            }
            else
            {
                matches = System.Text.RegularExpressions.Regex.Matches(strFileString, @"[a-zA-Z]{2}.?\d{7}");
                matches2 = System.Text.RegularExpressions.Regex.Matches(strFileString, @"[a-zA-Z]{1}.?\d{8}");
                matches3 = System.Text.RegularExpressions.Regex.Matches(strFileString, @"[a-zA-Z]{1}[0-9]{1}.?\d{7}");
            }

            foreach (System.Text.RegularExpressions.Match mat in matches)
            {
                // Nine characters is the gapless form and ten allows one separator; both are kept
                // as found. Longer matches become the first two plus the last seven characters.
                if (mat.Value.Length > 10)
                {
                    string strTemp = mat.Value.Substring(0, 2) + mat.Value.Substring(mat.Value.Length - 7, 7);
                    strTemp.Replace("\n", "");
                    strFinalText1Type = strFinalText1Type + strTemp + "\r\n";
                }
                else
                {
                    mat.Value.Replace("\n", "");
                    strFinalText1Type = strFinalText1Type + mat.Value + "\r\n";
                }
            }

            foreach (System.Text.RegularExpressions.Match mat in matches2)
            {
                if (mat.Value.Length > 10)
                {
                    // This shape is rebuilt from its single letter plus the last eight characters,
                    // which are the eight-digit group.
                    string strTemp = mat.Value.Substring(0, 1) + mat.Value.Substring(mat.Value.Length - 8, 8);
                    strTemp.Replace("\n", "");
                    strFinalText2Type = strFinalText2Type + strTemp + "\r\n";
                }
                else
                {
                    mat.Value.Replace("\n", "");
                    strFinalText2Type = strFinalText2Type + mat.Value + "\r\n";
                }
            }

            foreach (System.Text.RegularExpressions.Match mat in matches3)
            {
                if (mat.Value.Length > 10)
                {
                    // The first two characters here are a letter and a digit, for example "M1".
                    // They are checked against the table entries such as "M0" to "M9".
                    string strTemp = mat.Value.Substring(0, 2) + mat.Value.Substring(mat.Value.Length - 7, 7);
                    strTemp.Replace("\n", "");
                    strFinalText3Type = strFinalText3Type + strTemp + "\r\n";
                }
                else
                {
                    mat.Value.Replace("\n", "");
                    strFinalText3Type = strFinalText3Type + mat.Value + "\r\n";
                }
            }


            string[] strResult1;
            string[] strResult2;
            string[] strResult3;
            string[] delimiter = { "\r\n" };

            strResult1 = strFinalText1Type.Split(delimiter, StringSplitOptions.None);
            strResult2 = strFinalText2Type.Split(delimiter, StringSplitOptions.None);
            strResult3 = strFinalText3Type.Split(delimiter, StringSplitOptions.None);
             
            foreach (string str1 in strResult1)
            {
                // The length test drops the trailing empty element of the split and any short
                // matches.
                if (str1.Length >= 9)
                { 
                    string sPassportType = str1.Substring(0, 2);
                    int TypeResult = -1;
                    for (int k = 0; k < strPassportType.Length; k++)
                    {
                        // With ignoreCase set to true, "kr" matches "KR". The loop stops after the
                        // first match so that each entry is passed on once.
                        TypeResult = String.Compare(sPassportType, strPassportType[k], true);
                        if (TypeResult == 0)
                        {
                            cUserPattern.UserPatternFunc(str1);
                            break;
                        }
                    }
                }
            }


            foreach (string str2 in strResult2)
            {
                if (str2.Length >= 9)
                {
                    string sPassportType;
                    // This comparison is case-sensitive, so an entry starting with lowercase "m"
                    // or "s" is not passed on by this loop.
                    if ((str2.Substring(0, 1) == "M") || (str2.Substring(0, 1) == "S"))
                    {
                        // A 9-character entry that the letter-digit shape also holds is reported
                        // here only when its first two characters are not in the table. Others,
                        // rebuilt from a longer gap or with one separator, are passed on without
                        // that test.
                        if (str2.Length == 9 && Array.IndexOf(strResult3, str2) != -1)
                        {
                            // Example: "M51234567" is also in the third buffer, and "M5" is in the
                            // table, so it is skipped here. The third loop reports it instead.
                            sPassportType = str2.Substring(0, 2);
                            int TypeResult = -1;
                            int kCnt = 0;
                            for (kCnt = 0; kCnt < strPassportType.Length; kCnt++)
                            {
                                TypeResult = String.Compare(sPassportType, strPassportType[kCnt], true);
                                if (TypeResult == 0)
                                {
                                    break;
                                }
                            }

                            // kCnt reaches the table length only when the loop ran through every
                            // entry without a break, that is, when no entry matched.
                            if (kCnt == strPassportType.Length)
                            {
                                cUserPattern.UserPatternFunc(str2);
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            cUserPattern.UserPatternFunc(str2);
                        }
                    }
                }
            }
             
            // Letter-digit entries are judged by their two leading characters alone. Gapless texts
            // such as "S31234567" reach UserPatternFunc both here and from the second loop when
            // they pass both filters, and the Contains check there keeps the second copy out.
            foreach (string str3 in strResult3)
            {
                if (str3.Length >= 9)
                {
                    string sPassportType = str3.Substring(0, 2);
                    int TypeResult = -1;
                    for (int k = 0; k < strPassportType.Length; k++)
                    {
                        TypeResult = String.Compare(sPassportType, strPassportType[k], true);
                        if (TypeResult == 0)
                        {
                            cUserPattern.UserPatternFunc(str3);
                            break;
                        }
                    }
                }
            }
            
        }
    }
}
