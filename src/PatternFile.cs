/*
 * Converts a document to plain text and passes that text, chunk by chunk, to the pattern classes
 * chosen by PatternMain.nGflag. File_Init loads the HWP converter export and sets the PDF
 * configuration path, and File_End frees that library. Office_Init hands the office converter a
 * class path, and Office_End stops it. FileRead asks CheckFileType for the format, converts HWP,
 * office and PDF documents into a temporary text file beside the source, reads text files in
 * place, and then deletes any temporary file. The temporary path and its delete flag are static so
 * that PatternMain's finally block can remove a file left behind when FileRead throws.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace PatternLib
{
    class PatternFile
    {
        /// <summary>
        /// Stdcall signature of the HwpConv export, which takes the input path, the output path and
        /// a third argument, each as Encoding.Default bytes.
        /// </summary>
        [UnmanagedFunctionPointerAttribute(CallingConvention.StdCall)]
        private delegate Int32 _pHwpConv(Byte[] inputpath, Byte[] outputpath, Byte[] jalrotec);
        /// <summary>
        /// Set only by File_Init. If it is still null, calling it in FileRead throws
        /// NullReferenceException, which that branch's catch turns into ERROR_CONVERT.
        /// </summary>
        private _pHwpConv pHwpConv;

        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPStr)]string lpLibFileName);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr hModule, [MarshalAs(UnmanagedType.LPStr)]string lpProcName);

        [DllImport("kernel32.dll")]
        private static extern Boolean FreeLibrary(IntPtr hModule);

        [DllImport("kernel32.dll")]
        private static extern IntPtr CreateFile(string lpFileName, Define.DesiredAccess dwDesiredAccess, Define.ShareMode dwShareMode, IntPtr lpSecurityAttributes, Define.CreationDisposition dwCreationDisposition, Define.FlagsAndAttributes dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll")]
        private static extern Boolean CloseHandle(IntPtr hHandle);

        /// <summary>
        /// Module handle from LoadLibrary, released by File_End.
        /// </summary>
        IntPtr hLib;
        /// <summary>
        /// Configuration path that FileRead passes as the third argument of PDFLIB_Func02, built in
        /// File_Init from the ProgramFiles environment variable.
        /// </summary>
        private String pdfpath = null;
        String strHomeDrive;
        /// <summary>
        /// The text file that FileRead reads. It is reset to "" at the start of each FileRead and
        /// is static so PatternMain can reach it.
        /// </summary>
        public static string strTempFilePath = null;
        /// <summary>
        /// 1 while strTempFilePath names a converted file that must be deleted, 0 otherwise,
        /// including for a TEXTFILE read in place.
        /// </summary>
        public static int textDelete = 0;

        /// <summary>
        /// Returns false only when LoadLibrary fails. A missing export is not reported here.
        /// </summary>
        public Boolean File_Init()
        {
            // Both the library and the "HwpConv" export must resolve before FileRead handles an
            // HWPFILE, because that branch calls through this delegate.
            hLib = LoadLibrary("HancomToText.dll");
            if (hLib == IntPtr.Zero)
            {
                return false;
            }

            IntPtr procHwpConv = GetProcAddress(hLib, "HwpConv");
            // Marshal.GetDelegateForFunctionPointer throws on IntPtr.Zero, so a library without
            // the export makes this method throw, and PatternMain's catch turns that into "-1".
            pHwpConv = (_pHwpConv)Marshal.GetDelegateForFunctionPointer(procHwpConv, typeof(_pHwpConv));

            pdfpath = Environment.GetEnvironmentVariable("ProgramFiles") + "\\mivono\\uPrivacy\\pdf\\xpdfrc";

            return true;
        }

        [DllImport("OfficeTool.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern Boolean OFFICE_Func01(Byte[] classpath);

        [DllImport("OfficeTool.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern Boolean OFFICE_Func02();

        [DllImport("OfficeTool.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern int OFFICE_Func03(Byte[] inputpath, Byte[] outputpath);

        [DllImport("PDFLib.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern Boolean PDFLIB_Func02(Byte[] sFilePath, Byte[] dFilePath, Byte[] configFilePath);

        [DllImport("DecodeLib.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 CheckFileType(IntPtr hFile);

        /// <summary>
        /// Returns the result of OFFICE_Func01, which receives a semicolon-separated class path
        /// made of a lib folder and several jar files on the HOMEDRIVE drive, encoded with
        /// Encoding.Default.
        /// </summary>
        public Boolean Office_Init()
        {
            strHomeDrive = Environment.GetEnvironmentVariable("HOMEDRIVE");

            //자바코드 사용하기
            string classpath = strHomeDrive + "\\mivono\\lib;" + strHomeDrive + "\\mivono\\lib\\p1.jar;" + strHomeDrive + "\\mivono\\lib\\p2.jar;" + strHomeDrive + "\\mivono\\lib\\p3.jar;" + strHomeDrive + "\\mivono\\lib\\p4.jar;" + strHomeDrive + "\\mivono\\lib\\x.jar;" + strHomeDrive + "\\mivono\\lib\\d.jar";
            Byte[] by_classpath = Encoding.Default.GetBytes(classpath);

            Boolean bRet = OFFICE_Func01(by_classpath);

            if (bRet == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// After this the module is unloaded, so pHwpConv, which points into it, must not be called
        /// again.
        /// </summary>
        public void File_End()
        {
            FreeLibrary(hLib);
        }

        /// <summary>
        /// Returns whatever OFFICE_Func02 reports.
        /// </summary>
        public Boolean Office_End()
        {
            Boolean bRet = OFFICE_Func02();

            if (bRet == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The temporary text file beside the document: "<path>.txt", or a new unique name when a
        /// file of that name is already there, so that no file of the user's is overwritten and
        /// deleted.
        /// </summary>
        private static string TextFilePath(string strFilePath)
        {
            string strPath = strFilePath + ".txt";
            // Example: "a.hwp" gives "a.hwp.txt", but if "a.hwp.txt" already exists the result is
            // "a.hwp.<32 hex digits>.txt".
            return File.Exists(strPath) ? strFilePath + "." + Guid.NewGuid().ToString("N") + ".txt" : strPath;
        }

        /// <summary>
        /// Returns a Define.RETURN_ERROR code. Matches are not returned here; the pattern classes
        /// receive each chunk together with nStep.
        /// </summary>
        public int FileRead(string strFilePath, int nFileFlag, int nStep)
        {
            // Clearing both values first means that a conversion failing in this call cannot make
            // PatternMain's finally block delete a file left from an earlier call.
            textDelete = 0;
            strTempFilePath = "";

            if (File.Exists(strFilePath) == false)
            {
                return (int)Define.RETURN_ERROR.ERROR_NOTFILE;
            }

            // The handle is used only so that CheckFileType can inspect the content, and it is
            // closed before any converter opens the file by path.
            IntPtr filehandle = CreateFile(strFilePath, Define.DesiredAccess.GENERIC_READ, Define.ShareMode.FILE_SHARE_READ, IntPtr.Zero, Define.CreationDisposition.OPEN_EXISTING, Define.FlagsAndAttributes.FILE_ATTRIBUTE_READONLY, IntPtr.Zero);
            uint chktype = CheckFileType(filehandle);
            CloseHandle(filehandle);

            // In each converter branch, textDelete becomes 1 only after the converter has returned
            // without failing. After a failure it stays 0, so nothing is deleted.
            if (chktype == Define.HWPFILE)
            {
                try
                {
                    // The text is written next to the source, so the source folder must be writable.
                    strTempFilePath = TextFilePath(strFilePath);

                    Byte[] by_inputpath = Encoding.Default.GetBytes(strFilePath);
                    Byte[] by_outputpath = Encoding.Default.GetBytes(strTempFilePath);
                    Byte[] by_pwd = Encoding.Default.GetBytes("jalrotec");

                    pHwpConv(by_inputpath, by_outputpath, by_pwd);

                    textDelete = 1;
                }
                catch (Exception)
                {
                    return (int)Define.RETURN_ERROR.ERROR_CONVERT;
                }
            }
            else if (chktype == Define.DOCFILE || chktype == Define.DOCXFILE || chktype == Define.PPTFILE || chktype == Define.PPTXFILE || chktype == Define.XLSFILE || chktype == Define.XLSXFILE)
            {
                strTempFilePath = TextFilePath(strFilePath);

                Byte[] by_inputpath = Encoding.Default.GetBytes(strFilePath);
                Byte[] by_outputpath = Encoding.Default.GetBytes(strTempFilePath);

                int nValue = OFFICE_Func03(by_inputpath, by_outputpath);


                // Any nonzero result from OFFICE_Func03 counts as a failed conversion.
                if (nValue != 0x0000)
                {
                    return (int)Define.RETURN_ERROR.ERROR_CONVERT;
                }

                textDelete = 1;

            }
            else if (chktype == Define.PDFFILE)
            {
                strTempFilePath = TextFilePath(strFilePath);

                Byte[] by_inputpath = Encoding.Default.GetBytes(strFilePath);
                Byte[] by_outputpath = Encoding.Default.GetBytes(strTempFilePath);
                Byte[] by_pdfpath = Encoding.Default.GetBytes(pdfpath);

                if (PDFLIB_Func02(by_inputpath, by_outputpath, by_pdfpath) == false)
                {
                    return (int)Define.RETURN_ERROR.ERROR_CONVERT;
                }

                textDelete = 1;

            }
            else if (chktype == Define.TEXTFILE)
            {
                // A TEXTFILE is read in place, and textDelete stays 0 so the source file is never
                // deleted.
                strTempFilePath = strFilePath;
            }
            else
            {
                // PatternMain does not treat ERROR_NOSUPPORT as an error, so an unsupported file
                // yields an empty result rather than an error code.
                return (int)Define.RETURN_ERROR.ERROR_NOSUPPORT;
            }


            // With detectEncodingFromByteOrderMarks set to true, a byte order mark overrides
            // Encoding.Default.
            using (StreamReader sr = new StreamReader(strTempFilePath, System.Text.Encoding.Default, true))
            {
                String strLineBuf;
                // Holds the last TRANSFER_SIZE characters of the previous chunk, which are put in
                // front of the next chunk so that a pattern crossing a chunk boundary is seen
                // whole. With TRANSFER_SIZE T and FILE_READ_SIZE N, the second and later chunks
                // are up to T+N characters long.
                String strTransferChar = "";

                int loop = 0;
                int nReadLen;
                do
                {
                    // FileReadBuf is a single static array owned by PatternMain and reused by
                    // every read.
                    Array.Clear(PatternMain.FileReadBuf, 0, PatternMain.FileReadBuf.Length);
                    // StreamReader.Read fills the requested count unless the stream ends, so a
                    // short read marks the last chunk and ends the do-while.
                    nReadLen = sr.Read(PatternMain.FileReadBuf, 0, Define.FILE_READ_SIZE);
                    strLineBuf = new string(PatternMain.FileReadBuf, 0, nReadLen);

                    if (loop > 0)
                    {
                        strLineBuf = strTransferChar + strLineBuf;
                    }

                    if (strLineBuf.Length >= (int)Define.FILE_TRANSFER_CHAR.TRANSFER_SIZE)
                    {
                        strTransferChar = strLineBuf.Substring(strLineBuf.Length - (int)Define.FILE_TRANSFER_CHAR.TRANSFER_SIZE, (int)Define.FILE_TRANSFER_CHAR.TRANSFER_SIZE);
                    }

                    // A zero-length file gives an empty first chunk with no carry, which ends the
                    // loop before any pattern class runs.
                    if (strLineBuf == "")
                    {
                        break;
                    }

                    //각 이미지 파일별 패턴매칭
                    switch (PatternMain.nGflag)
                    {
                        case (int)Define.FILE_PATTERN_FLAG.FLAG_ALL:
                            {
                                Jumin jumin = new Jumin();
                                jumin.JuminPatternBase(strLineBuf, nStep);

                                OtherJumin oJumin = new OtherJumin();
                                oJumin.OtherJuminPatternBase(strLineBuf, nStep);

                                Passport passport = new Passport();
                                passport.PassportPatternBase(strLineBuf, nStep);

                                Drive drive = new Drive();
                                drive.DrivePatternBase(strLineBuf, nStep);

                                Account account = new Account();
                                account.AccountPatternBase(strLineBuf, nStep);

                                Creditcard creditcard = new Creditcard();
                                creditcard.CreditcardPatternBase(strLineBuf, nStep);


                                break;
                            }
                        case (int)Define.FILE_PATTERN_FLAG.FLAG_JUMIN:
                            {
                                Jumin jumin = new Jumin();
                                jumin.JuminPatternBase(strLineBuf, nStep);

                                break;
                            }
                        case (int)Define.FILE_PATTERN_FLAG.FLAG_OTHERJUMIN:
                            {
                                OtherJumin oJumin = new OtherJumin();
                                oJumin.OtherJuminPatternBase(strLineBuf, nStep);

                                break;
                            }
                        case (int)Define.FILE_PATTERN_FLAG.FLAG_PASSPORT:
                            {
                                Passport passport = new Passport();
                                passport.PassportPatternBase(strLineBuf, nStep);

                                break;
                            }
                        case (int)Define.FILE_PATTERN_FLAG.FLAG_DRIVE:
                            {
                                Drive drive = new Drive();
                                drive.DrivePatternBase(strLineBuf, nStep);

                                break;
                            }
                        case (int)Define.FILE_PATTERN_FLAG.FLAG_ACCOUNT:
                            {
                                Account account = new Account();
                                account.AccountPatternBase(strLineBuf, nStep);

                                break;
                            }
                        case (int)Define.FILE_PATTERN_FLAG.FLAG_CREDITCARD:
                            {
                                Creditcard creditcard = new Creditcard();
                                creditcard.CreditcardPatternBase(strLineBuf, nStep);
                                break;
                            }

                    }

                    loop++;
                } while (nReadLen >= Define.FILE_READ_SIZE);

                sr.Close();
            }

            // Deleting here and resetting the flag leaves nothing for PatternMain's finally block.
            // If reading throws, the flag stays 1 and that block deletes the file instead.
            if (textDelete == 1)
            {
                textDelete = 0;
                File.Delete(strTempFilePath);
            }

            return (int)Define.RETURN_ERROR.ERROR_NORMAL;
        }
    }
}
