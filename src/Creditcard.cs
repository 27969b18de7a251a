/*
 * Scans a text for runs of four four-digit groups, turns each hit into a candidate line, and
 * reports the candidates whose first four digits and next two digits match a fixed pair table.
 * CreditcardPatternBase first sets the shared static UserPattern.nPatternFlag. It then gathers
 * regex hits into a newline-joined buffer, loose or strict depending on nStep. Finally it splits
 * that buffer and checks each candidate against the table. Each accepted candidate goes to
 * UserPatternFunc on a single UserPattern instance, so the method's only effects are that flag and
 * those calls.
 */
using System;
using System.Text.RegularExpressions;

namespace PatternLib
{
    /// <summary>
    /// Has no fields of its own, so each call depends only on its arguments and the static
    /// UserPattern flag it sets.
    /// </summary>
    class Creditcard
    {
        #region  크레딧카드 번호 추출
        /// <summary>
        /// Takes the whole text in strFileString; nStep 0 allows any run of non-newline characters
        /// between digit groups, and any other value allows at most one. Returns nothing; results
        /// leave only through UserPatternFunc.
        /// </summary>
        public void CreditcardPatternBase(string strFileString, int nStep)
        {
            // The shared static flag is set before the UserPattern instance exists and before any
            // UserPatternFunc call, so those calls see the credit-card flag.
            UserPattern.nPatternFlag = (int)Define.FILE_PATTERN_FLAG.FLAG_CREDITCARD;
            // One instance is created per call and reused for every accepted candidate line.
            UserPattern objUserPattern = new UserPattern();
            // Flat pair table: each even index holds a four-digit key and the following odd index
            // holds a two-digit code or "XX", which accepts any code. The lookup loop reads index
            // i+1 for every even i, so the array length must stay even. Example pair: "3562","96".
            string[] arrLimit = new string[]{
"3560", "XX",
"3562", "96",
"3562", "97",
"3563", "XX",
"3563", "16",
"3563", "17",
"3565", "XX",
"3568", "00",
"3568", "01",
"3568", "02",
"3568", "03",
"3568", "20",
"3569", "00",
"3569", "01",
"3569", "02",
"3569", "10",
"3569", "11",
"3569", "12",
"3569", "14",
"3569", "15",
"3569", "16",
"3616", "XX",
"3759", "87",
"3762", "72",
"3762", "77",
"3779", "73",
"3779", "81",
"3779", "82",
"3779", "89",
"3791", "83",
"3791", "92",
"3791", "93",
"4140", "03",
"4140", "06",
"4599", "00",
"4570", "48",
"4332", "76",
"4570", "47",
"4332", "83",
"4599", "03",
"4599", "02",
"4048", "06",
"4741", "30",
"4048", "11",
"4048", "12",
"4599", "01",
"4101", "20",
"4048", "27",
"4140", "11",
"4048", "25",
"4804", "44",
"4579", "93",
"4579", "06",
"4579", "05",
"4579", "92",
"4804", "51",
"4048", "22",
"4101", "09",
"4048", "20",
"4048", "21",
"4381", "80",
"4048", "23",
"4048", "24",
"4381", "81",
"4804", "43",
"4038", "03",
"4599", "31",
"4599", "36",
"4599", "51",
"4599", "50",
"4038", "12",
"4038", "20",
"4038", "11",
"4599", "30",
"4038", "06",
"4599", "52",
"4518", "43",
"4190", "17",
"4518", "42",
"4129", "18",
"4553", "32",
"4599", "54",
"4599", "53",
"4518", "46",
"4518", "44",
"4518", "45",
"4043", "31",
"4043", "32",
"4599", "06",
"4599", "12",
"4599", "09",
"4047", "20",
"4048", "03",
"4599", "04",
"4043", "33",
"4043", "39",
"4599", "13",
"4038", "27",
"4038", "31",
"4038", "25",
"4038", "21",
"4038", "23",
"4599", "29",
"4140", "25",
"4038", "39",
"4038", "32",
"4038", "33",
"4671", "24",
"4440", "90",
"4476", "37",
"4207", "07",
"4755", "27",
"4211", "11",
"4499", "14",
"4211", "03",
"4211", "06",
"4639", "15",
"4201", "90",
"4448", "27",
"4201", "78",
"4201", "89",
"4640", "22",
"4207", "01",
"4639", "16",
"4477", "81",
"4544", "21",
"4211", "12",
"4791", "29",
"4655", "24",
"4755", "03",
"4391", "10",
"4655", "23",
"4330", "28",
"4473", "20",
"4655", "22",
"4655", "21",
"4755", "06",
"4755", "25",
"4755", "23",
"4567", "03",
"4567", "02",
"4755", "21",
"4389", "22",
"4755", "11",
"4755", "20",
"4755", "12",
"4481", "25",
"4140", "24",
"4481", "27",
"4140", "15",
"4755", "33",
"4055", "13",
"4481", "22",
"4481", "24",
"4481", "23",
"4289", "08",
"4481", "39",
"4481", "33",
"4140", "12",
"4006", "96",
"4481", "32",
"4912", "18",
"4289", "09",
"4481", "31",
"4912", "17",
"4481", "21",
"4140", "22",
"4140", "20",
"4804", "17",
"4140", "23",
"4140", "21",
"4655", "83",
"4670", "69",
"4755", "31",
"4640", "92",
"4481", "03",
"4481", "12",
"4481", "11",
"4119", "05",
"4119", "04",
"4481", "08",
"4518", "60",
"4755", "32",
"4481", "06",
"4670", "08",
"4906", "32",
"4906", "33",
"4906", "27",
"4906", "31",
"4906", "36",
"4553", "96",
"4553", "97",
"4906", "39",
"4484", "92",
"4906", "25",
"4906", "21",
"4906", "22",
"4553", "33",
"4906", "20",
"4906", "23",
"4265", "86",
"4265", "89",
"4906", "24",
"4265", "78",
"4554", "20",
"4025", "15",
"4025", "16",
"4553", "02",
"4023", "59",
"4025", "17",
"4859", "39",
"4859", "33",
"4514", "90",
"4514", "89",
"4553", "03",
"4404", "45",
"4553", "11",
"4404", "48",
"4404", "46",
"4743", "61",
"4743", "60",
"4386", "74",
"4553", "06",
"4386", "76",
"4744", "20",
"4553", "25",
"4336", "89",
"4553", "31",
"4553", "27",
"4336", "92",
"4485", "50",
"4009", "90",
"4336", "93",
"4009", "33",
"4009", "13",
"4695", "36",
"4009", "05",
"4695", "37",
"4009", "04",
"4142", "96",
"4009", "11",
"4009", "12",
"4009", "06",
"4009", "07",
"4988", "20",
"4553", "12",
"4484", "94",
"4553", "20",
"4485", "23",
"4906", "02",
"4906", "11",
"4906", "12",
"4906", "03",
"4906", "06",
"4902", "20",
"4011", "20",
"4553", "24",
"4553", "39",
"4988", "19",
"4553", "23",
"4553", "21",
"4485", "37",
"4553", "22",
"4553", "36",
"4689", "09",
"4028", "57",
"4859", "03",
"4689", "08",
"4658", "87",
"4658", "88",
"4658", "89",
"4859", "06",
"4859", "11",
"4859", "12",
"4689", "13",
"4689", "12",
"4760", "21",
"4689", "11",
"4760", "20",
"4028", "58",
"4539", "36",
"4539", "34",
"4140", "32",
"4140", "31",
"4129", "24",
"4755", "39",
"4140", "27",
"4140", "33",
"4028", "78",
"4028", "60",
"4028", "59",
"4760", "63",
"4140", "36",
"4140", "39",
"4028", "91",
"4025", "96",
"4859", "25",
"4859", "23",
"4859", "32",
"4859", "31",
"4859", "27",
"4859", "20",
"4859", "21",
"4514", "72",
"4333", "92",
"4689", "14",
"5589", "21",
"5182", "83",
"5585", "03",
"5521", "21",
"5521", "22",
"5521", "23",
"5521", "24",
"5409", "88",
"5421", "84",
"5585", "06",
"5183", "19",
"5388", "36",
"5585", "03",
"5521", "20",
"5433", "33",
"5388", "32",
"5587", "49",
"5543", "46",
"5589", "25",
"5543", "49",
"5388", "33",
"5521", "11",
"5521", "12",
"5521", "14",
"5587", "35",
"5181", "71",
"5181", "85",
"5585", "06",
"5585", "23",
"5585", "24",
"5480", "21",
"5585", "22",
"5585", "24",
"5409", "35",
"5585", "26",
"5589", "25",
"5585", "25",
"5521", "39",
"5585", "21",
"5585", "20",
"5184", "20",
"5421", "58",
"5585", "11",
"5388", "39",
"5585", "12",
"5521", "31",
"5521", "32",
"5521", "33",
"5521", "25",
"5521", "27",
"5543", "45",
"5377", "06",
"5377", "03",
"5376", "20",
"5377", "20",
"5377", "12",
"5377", "11",
"5387", "20",
"5440", "04",
"5388", "03",
"5388", "06",
"5589", "22",
"5589", "23",
"5377", "21",
"5377", "39",
"5377", "36",
"5377", "33",
"5176", "62",
"5549", "21",
"5177", "09",
"5377", "32",
"5377", "24",
"5377", "23",
"5377", "22",
"5377", "31",
"5377", "27",
"5377", "25",
"5388", "11",
"5388", "24",
"5388", "25",
"5589", "23",
"5179", "42",
"5388", "23",
"5100", "03",
"5310", "85",
"5388", "27",
"5388", "31",
"5310", "70",
"5310", "82",
"5310", "80",
"5310", "72",
"5388", "22",
"5178", "22",
"5178", "23",
"5178", "27",
"5178", "07",
"5178", "08",
"5178", "20",
"5388", "12",
"5521", "03",
"5521", "06",
"5388", "21",
"5388", "20",
"5520", "14",
"5520", "87",
"5589", "31",
"5476", "71",
"5585", "39",
"5587", "68",
"5415", "22",
"5436", "17",
"5549", "73",
"5428", "79",
"5589", "06",
"5588", "75",
"5525", "23",
"5589", "31",
"5589", "39",
"5589", "27",
"5589", "12",
"5589", "39",
"5589", "11",
"5589", "33",
"5404", "97",
"5409", "29",
"5405", "28",
"5589", "11",
"5433", "41",
"5550", "23",
"5589", "32",
"5521", "64",
"5589", "12",
"5585", "32",
"5589", "20",
"5589", "27",
"5120", "85",
"5585", "27",
"5584", "20",
"5589", "21",
"5585", "31",
"5525", "37",
"5585", "33",
"5589", "03",
"5549", "63",
"5415", "18",
"5522", "20",
"5525", "76",
"5409", "36",
"5029", "28",
"5886", "44",
"5898", "XX",
"6060", "45",
"6360", "XX",
"6361", "89",
"6210", "XX",
"6253", "XX",
"6541", "XX",
"6556", "XX",
"9000", "XX",
"9400", "10",
"9407", "01",
"9407", "02",
"9409", "51",
"9410", "XX",
"9410", "61",
"9410", "83",
"9420", "XX",
"9420", "61",
"9420", "90",
"9430", "XX",
"9436", "45",
"9440", "XX",
"9441", "16",
"9445", "41",
"9445", "42",
"9445", "47",
"9460", "XX",
"9461", "XX",
"9490", "13",
"9490", "28",
"9530", "03"
};
            // Collects candidate lines, each ended by Environment.NewLine, so the split below can
            // recover them one by one.
            string strLines = "";
            // Example: "1234 - 5678 - 9012 - 3456" matches only in this branch, because the spaced
            // separators are longer than one character; "1234-5678-9012-3456" matches in both
            // branches.
            if (nStep == 0)
            {
                // The lazy .*? takes the shortest gap to the next four digits. Because '.' skips
                // '\n' by default, a hit never spans a line break.
                MatchCollection matches = Regex.Matches(strFileString, @"\d{4}.*?\d{4}.*?\d{4}.*?\d{4}", RegexOptions.Multiline);
                MatchCollection matches_2 = Regex.Matches(strFileString, @"\d{4}.*?\d{4}.*?\d{4}.*?\d{4}");
                foreach (Match match in matches)
                {
                    // A 16-digit number with three one-character separators is 19 characters.
                    // Longer hits are rebuilt from their digit groups alone, e.g. "1234 - 5678 -
                    // 9012 - 3456" (25 characters) becomes "1234567890123456".
                    if (match.Value.Length > 19)
                    {
                        string stringCardNumbers = "";
                        // Scans the hit left to right in non-overlapping blocks of four digits; a
                        // digit run such as "12345" yields only "1234".
                        MatchCollection matchesCardNumbers = Regex.Matches(match.Value, @"\d{4}");
                        foreach (Match matchCardNumbers in matchesCardNumbers)
                        {
                            stringCardNumbers += matchCardNumbers.Value;
                        }
                        stringCardNumbers.Replace("\n", "");
                        strLines += stringCardNumbers + Environment.NewLine;
                    }
                    else
                    {
                        match.Value.Replace("\n", "");
                        // Short hits are kept with their separators; the four-digit scan later
                        // still finds the groups inside them.
                        strLines += match.Value + Environment.NewLine;
                    }
                }
                // The second pass appends its hits after those of the first pass and handles them
                // the same way.
                foreach (Match match_2 in matches_2)
                {
                    if (match_2.Value.Length > 19)
                    {
                        string stringCardNumbers = "";
                        MatchCollection matchesCardNumbers = Regex.Matches(match_2.Value, @"\d{4}");
                        foreach (Match matchCardNumbers in matchesCardNumbers)
                        {
                            stringCardNumbers += matchCardNumbers.Value;
                        }
                        stringCardNumbers.Replace("\n", "");
                        strLines += stringCardNumbers + Environment.NewLine;
                    }
                    else
                    {
                        match_2.Value.Replace("\n", "");
                        strLines += match_2.Value + Environment.NewLine;
                    }
                }
            }
            else
            {
                // Allows at most one character between groups, so "1234-5678-9012-3456" and
                // "1234567890123456" match but "1234 - 5678 - 9012 - 3456" does not.
                MatchCollection matches = Regex.Matches(strFileString, @"\d{4}.?\d{4}.?\d{4}.?\d{4}", RegexOptions.Multiline);
                MatchCollection matches_2 = Regex.Matches(strFileString, @"\d{4}.?\d{4}.?\d{4}.?\d{4}");
                foreach (Match match in matches)
                {
                    if (match.Value.Length > 19)
                    {
                        string stringCardNumbers = "";
                        MatchCollection matchesCardNumbers = Regex.Matches(match.Value, @"\d{4}");
                        foreach (Match matchCardNumbers in matchesCardNumbers)
                        {
                            stringCardNumbers += matchCardNumbers.Value;
                        }
                        stringCardNumbers.Replace("\n", "");
                        strLines += stringCardNumbers + Environment.NewLine;
                    }
                    else
                    {
                        match.Value.Replace("\n", "");
                        strLines += match.Value + Environment.NewLine;
                    }
                }
                foreach (Match match_2 in matches_2)
                {
                    if (match_2.Value.Length > 19)
                    {
                        string stringCardNumbers = "";
                        MatchCollection matchesCardNumbers = Regex.Matches(match_2.Value, @"\d{4}");
                        foreach (Match matchCardNumbers in matchesCardNumbers)
                        {
                            stringCardNumbers += matchCardNumbers.Value;
                        }
                        stringCardNumbers.Replace("\n", "");
                        strLines += stringCardNumbers + Environment.NewLine;
                    }
                    else
                    {
                        match_2.Value.Replace("\n", "");
                        strLines += match_2.Value + Environment.NewLine;
                    }
                }
            }

            // The buffer ends with a newline, so the split always yields a trailing empty entry,
            // which the empty-string check skips.
            string[] arrSeperated = new string[] { Environment.NewLine };
            string[] arrFilter = strLines.Split(arrSeperated, StringSplitOptions.None);

            foreach (string strFilter in arrFilter)
            {
                // Every non-empty entry came from a hit that starts with four digits, so at least
                // two four-digit groups exist and the Substring calls below have enough
                // characters.
                if (strFilter != "")
                {
                    string strFirstFourNumbers = "";
                    string strSecondFourNumbers = "";
                    string strFirstNumber = "";
                    int nCount = 0;
                    // Keeps only the first two four-digit groups. For "1234-5678-9012-3456" or
                    // "1234567890123456" these are "1234" and "5678".
                    MatchCollection matchesFourNumbers = Regex.Matches(strFilter, @"\d{4}");
                    foreach (Match matchCardNumbers in matchesFourNumbers)
                    {
                        if (nCount == 0) strFirstFourNumbers = matchCardNumbers.Value; else strSecondFourNumbers = matchCardNumbers.Value;
                        nCount++;
                        if (nCount == 2) break;
                    }
                    // Lines starting with any digit not listed below are never checked against the
                    // table, so the list must hold every first digit the table has.
                    strFirstNumber = strFirstFourNumbers.Substring(0, 1);
                    if (strFirstNumber == "1" || strFirstNumber == "2" || strFirstNumber == "3" || strFirstNumber == "4" || strFirstNumber == "5" || strFirstNumber == "6" || strFirstNumber == "9")
                    {
                        // Walks the table in pair order, and the first matching pair decides the
                        // result.
                        for (int i = 0; i < (arrLimit.Length); i = i + 2)
                        {
                            // Both strings are four characters long, so IndexOf succeeds only when
                            // they are equal; e.g. "4140" matches only the key "4140".
                            if (arrLimit[i].IndexOf(strFirstFourNumbers) != -1)
                            {
                                // The first two digits of the second group must equal the code,
                                // unless the code is "XX". Example: "4140-0312-..." has a second
                                // group "0312", which gives "03" and matches the pair "4140","03".
                                if ((arrLimit[i + 1].IndexOf(strSecondFourNumbers.Substring(0, 2)) != -1) || (arrLimit[i + 1] == "XX"))
                                {
                                    // Passes the candidate line as stored: digits only if it was
                                    // rebuilt, otherwise with its separators. The break limits
                                    // this to one call per candidate, even when a pair appears
                                    // more than once in the table.
                                    objUserPattern.UserPatternFunc(strFilter); break;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
