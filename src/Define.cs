/*
 * Holds shared constants for the pattern scanners. These are the line separator used to join and
 * split candidate numbers, the file chunk sizes, the kind digits, the return codes and the
 * file-type codes. The remaining enums and SECTION_MAP_READ carry the numeric values of Win32 file
 * and file-mapping parameters, with uint underlying types matching those parameters. Nothing here
 * holds state: every member is a compile-time constant or an enum.
 */
using System;

namespace PatternLib
{
    public class Define
    {
        /// <summary>
        /// OtherJumin joins candidates with a literal "\r\n" and splits them on separ, so the two
        /// must stay equal or the candidates would not come apart.
        /// </summary>
        public const string separ = "\r\n";
        public const string separ2 = ",";
        public const string separ4 = ",,";

        /// <summary>
        /// Characters FileRead reads at once.
        /// </summary>
        public const int FILE_READ_SIZE = 4096;

        /// <summary>
        /// The tail carried into the next chunk, one short of the 19 characters of a separated card
        /// number, so a number cut by a chunk boundary is still found whole.
        /// </summary>
        public enum FILE_TRANSFER_CHAR
        {
            TRANSFER_SIZE = 18
        }

        /// <summary>
        /// The kind digit of a request. Each one but FLAG_ALL is the number its scanner writes into
        /// UserPattern.nPatternFlag.
        /// </summary>
        public enum FILE_PATTERN_FLAG
        {
            FLAG_ALL = 0,
            FLAG_JUMIN = 1,
            FLAG_PASSPORT = 2,
            FLAG_OTHERJUMIN = 3,
            FLAG_DRIVE = 4,
            FLAG_CREDITCARD = 5,
            FLAG_ACCOUNT = 6
        }

        /// <summary>
        /// Codes count up from ERROR_NORMAL = 0, so ERROR_NOTFILE is 1, ERROR_CONVERT 2 and
        /// ERROR_NOSUPPORT 3, and inserting a member renumbers every one after it.
        /// </summary>
        public enum RETURN_ERROR
        {
            ERROR_NORMAL = 0,
            ERROR_NOTFILE,
            ERROR_CONVERT,
            ERROR_NOSUPPORT
        }

        public const int TEXTFILE = 0x00000000;

        /// <summary>
        /// In these codes the second byte names the family (1 DOC, 2 PPT, 3 XLS, 4 HWP), and the
        /// low byte is 01 for the older format and 02 for the X format.
        /// </summary>
        public const int DOCFILE = 0x00000101;
        /// <summary>
        /// ENCDOCFILE, ENCPPTFILE, ENCXLSFILE and ENCHWPFILE each equal their plain code plus
        /// 0x00010000, e.g. XLSFILE 0x00000301 | 0x00010000 = 0x00010301.
        /// </summary>
        public const int ENCDOCFILE = 0x00010101;
        public const int ENCDOCXFILE = 0x01010101;
        public const int DOCXFILE = 0x00000102;

        public const int PPTFILE = 0x00000201;
        public const int ENCPPTFILE = 0x00010201;
        public const int PPTXFILE = 0x00000202;

        public const int XLSFILE = 0x00000301;
        public const int ENCXLSFILE = 0x00010301;
        public const int XLSXFILE = 0x00000302;

        public const int PDFFILE = 0x00000003;

        public const int HWPFILE = 0x00000401;
        public const int ENCHWPFILE = 0x00010401;

        /// <summary>
        /// Same value as the Win32 SECTION_MAP_READ access right for mapping a view of a
        /// file-mapping object.
        /// </summary>
        public const uint SECTION_MAP_READ = 0x0004;

        [Flags]
        public enum DesiredAccess : uint
        {
            GENERIC_READ = 0x80000000,
            GENERIC_WRITE = 0x40000000
        }

        [Flags]
        public enum ShareMode : uint
        {
            FILE_SHARE_NONE = 0x00000,
            FILE_SHARE_READ = 0x00001,
            FILE_SHARE_WRITE = 0x00002,
            FILE_SHARE_DELETE = 0x00004
        }

        public enum CreationDisposition : uint
        {
            CREATE_NEW = 0x00000001,
            CREATE_ALWAYS = 0x00000002,
            OPEN_EXISTING = 0x00000003,
            OPEN_ALWAYS = 0x00000004,
            TRUNCATE_EXSTING = 0x00000005
        }

        /// <summary>
        /// Page protections and section attributes share one mask, e.g. PageReadonly |
        /// SectionCommit = 0x08000002.
        /// </summary>
        [Flags]
        public enum FileMapProtection : uint
        {
            PageReadonly = 0x02,
            PageReadWrite = 0x04,
            PageWriteCopy = 0x08,
            PageExecuteRead = 0x20,
            PageExecuteReadWrite = 0x40,
            SectionCommit = 0x8000000,
            SectionImage = 0x1000000,
            SectionNoCache = 0x10000000,
            SectionReserve = 0x4000000
        }

        [Flags]
        public enum FlagsAndAttributes : uint
        {
            FILE_ATTRIBUTES_ARCHIVE = 0x00000020,
            FILE_ATTRIBUTE_HIDDEN = 0x00000002,
            FILE_ATTRIBUTE_NORMAL = 0x00000080,
            FILE_ATTRIBUTE_OFFLINE = 0x00001000,
            FILE_ATTRIBUTE_READONLY = 0x00000001,
            FILE_ATTRIBUTE_SYSTEM = 0x00000004,
            FILE_ATTRIBUTE_TEMPORARY = 0x00000100,

            FILE_FLAG_WRITE_THROUGH = 0x80000000,
            FILE_FLAG_OVERLAPPED = 0x40000000,
            FILE_FLAG_NO_BUFFERING = 0x20000000,
            FILE_FLAG_RANDOM_ACCESS = 0x10000000,
            FILE_FLAG_SEQUENTIAL_SCAN = 0x08000000,
            FILE_FLAG_DELETE_ON = 0x04000000,
            FILE_FLAG_POSIX_SEMANTICS = 0x01000000,
            FILE_FLAG_OPEN_REPARSE_POINT = 0x00200000,
            FILE_FLAG_OPEN_NO_CALL = 0x00100000
        }
    }
}
