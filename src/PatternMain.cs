/*
 * Serves as the entry point behind IPattern and returns every result as a BSTR. PatternMainFunc
 * decodes the percent-escaped request and splits it on ",," into one or more requests. The first
 * digit of each request selects the pattern group and the rest goes to strUser. It then runs
 * PatternFile.FileRead once per request on the same file while strmatch collects matches. Errors
 * come back as "-1" to "-4". PatternInit and PatternEnd start and stop the office converter around
 * scans.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;


namespace PatternLib
{
    [Guid("AFB1DE29-784C-4AF0-824F-4BF415DF5488")]
    public class PatternMain : IPattern
    {
        /// <summary>
        /// Reset to "" before each scan and returned as the result, with one trailing "\r\n"
        /// removed.
        /// </summary>
        public static string strmatch = null;
        public static string strUser = null;
        /// <summary>
        /// The pattern group digit of the current request, read by FileRead's switch.
        /// </summary>
        public static int nGflag = 0;
        /// <summary>
        /// One buffer of FILE_READ_SIZE characters shared by every FileRead call.
        /// </summary>
        public static char[] FileReadBuf = new char[Define.FILE_READ_SIZE];

        /// <summary>
        /// The returned pointer is a BSTR from Marshal.StringToBSTR, which the caller must free. An
        /// empty path or pattern gives an empty string, not an error code.
        /// </summary>
        public IntPtr PatternMainFunc(String strFilePath, String strPattern, int nStep)
        {

            try
            {
                if (strFilePath == "" || strPattern == "")
                {
                    return Marshal.StringToBSTR("");
                }

                String strDecoded = "";
                String strTemp = "";

                char chDecoded;
                char[] strList = strPattern.ToCharArray();

                for (int i = 0; i < strList.Length; i++)
                {
                    strTemp = "";
                    // The pattern may carry %uXXXX escapes. Each one is turned into the character
                    // it codes, and the loop then skips the five characters after '%'. A '%' with
                    // fewer than five characters after it is kept as it stands.
                    if (i + 5 < strList.Length &&
                        ((strList[i] == '%' && strList[i + 1] == 'u') ||
                        (strList[i] == '%' && strList[i + 1] == 'U')))
                    {
                        strTemp += strList[i];
                        strTemp += strList[i + 1];
                        strTemp += strList[i + 2];
                        strTemp += strList[i + 3];
                        strTemp += strList[i + 4];
                        strTemp += strList[i + 5];

                        strTemp = strTemp.Replace("%u", "");
                        strTemp = strTemp.Replace("%U", "");

                        // Example: "%u00E9" leaves "00E9", which is 0xE9 in base 16 and becomes
                        // 'é'. Non-hex digits throw FormatException, which becomes "-1".
                        chDecoded = (char)Convert.ToInt16(strTemp, 16);
                        // A decoded '%' goes on as "%25", so the %XX pass below does not decode
                        // it again.
                        strDecoded += chDecoded == '%' ? "%25" : chDecoded.ToString();

                        i = i + 5;

                    }
                    else
                    {
                        strDecoded += strList[i];
                    }
                }

                // This decodes %XX escapes, including the "%25" kept above, so "%u0025" ends up as
                // a single '%'.
                strDecoded = Uri.UnescapeDataString(strDecoded);


                //단건검사
                if (strDecoded.Contains(",,") == false)
                {

                    if (strDecoded == "")
                    {
                        return Marshal.StringToBSTR("");
                    }

                    strmatch = "";

                    // The first character must be a digit, otherwise Convert throws and the result
                    // is "-1". Example: "3abc" sets nGflag to 3 and strUser to "abc".
                    nGflag = Convert.ToInt32(strDecoded.Substring(0, 1));
                    strUser = strDecoded.Substring(1, strDecoded.Length - 1);

                    //파일 초기화 작업
                    PatternFile pfile = new PatternFile();

                    if (pfile.File_Init() == false)
                    {
                        return Marshal.StringToBSTR("-4");
                    }

                    int nRetValue = pfile.FileRead(strFilePath, nGflag, nStep);

                    // File_Init failing gives "-4", ERROR_NOTFILE gives "-2" and ERROR_CONVERT
                    // gives "-3". Any other code falls through to the collected result.
                    if (nRetValue == (int)Define.RETURN_ERROR.ERROR_NOTFILE)
                    {
                        pfile.File_End();
                        return Marshal.StringToBSTR("-2");
                    }
                    else if (nRetValue == (int)Define.RETURN_ERROR.ERROR_CONVERT)
                    {
                        pfile.File_End();
                        return Marshal.StringToBSTR("-3");
                    }
                    pfile.File_End();
                }
                else //다건검사
                {

                    strmatch = "";

                    string[] delimiter = { ",," };
                    // With StringSplitOptions.None, empty entries are kept. "1a,,2b,," gives "1a",
                    // "2b" and "". The loop below stops at the first empty entry, so "1a,,,,2b"
                    // scans only "1a".
                    string[] strRequests = strDecoded.Split(delimiter, StringSplitOptions.None);

                    // A single library load serves every request, and strmatch keeps collecting
                    // across all of them.
                    PatternFile pfile = new PatternFile();

                    if (pfile.File_Init() == false)
                    {
                        return Marshal.StringToBSTR("-4");
                    }

                    foreach (string strRequest in strRequests)
                    {
                        if (strRequest == "")
                        {
                            break;
                        }
                        nGflag = Convert.ToInt32(strRequest.Substring(0, 1));
                        strUser = strRequest.Substring(1, strRequest.Length - 1);

                        int nRetValue = pfile.FileRead(strFilePath, nGflag, nStep);

                        if (nRetValue == (int)Define.RETURN_ERROR.ERROR_NOTFILE)
                        {
                            pfile.File_End();
                            return Marshal.StringToBSTR("-2");
                        }
                        else if (nRetValue == (int)Define.RETURN_ERROR.ERROR_CONVERT)
                        {
                            pfile.File_End();
                            return Marshal.StringToBSTR("-3");
                        }

                    }
                    pfile.File_End();

                }


                if (strmatch.Length != 0 && strmatch.Substring(strmatch.Length - 2, 2) == "\r\n")
                {
                    strmatch = strmatch.Substring(0, strmatch.Length - 2);
                }
                return Marshal.StringToBSTR(strmatch);

            }
            catch (Exception)
            {
                return Marshal.StringToBSTR("-1");
            }
            finally
            {
                // Runs on every return. It removes a converted text file when FileRead threw after
                // a successful conversion and so never reached its own delete.
                if (PatternFile.textDelete == 1)
                {
                    File.Delete(PatternFile.strTempFilePath);
                }
            }

        }


        /// <summary>
        /// Uses a new PatternFile that is then discarded, and returns false when OFFICE_Func01
        /// reports failure.
        /// </summary>
        public Boolean PatternInit()
        {
            PatternFile pfile = new PatternFile();

            if (pfile.Office_Init() == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false when OFFICE_Func02 reports failure.
        /// </summary>
        public Boolean PatternEnd()
        {
            PatternFile pfile = new PatternFile();

            if (pfile.Office_End() == false)
            {
                return false;
            }

            return true;
        }


    }

}
