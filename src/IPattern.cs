/*
 * The Guid fixes this interface's identity for COM interop; callers scan a file through
 * PatternMainFunc.
 */
using System;
using System.Runtime.InteropServices;

namespace PatternLib
{
    // PatternLib has own guid
    [Guid("459CB3BD-F311-493D-9503-7679DD276153")]
    public interface IPattern
    {
        IntPtr PatternMainFunc(string strFilePath, string strPattern, int nStep);
        bool PatternInit();
        bool PatternEnd();
    }
}
