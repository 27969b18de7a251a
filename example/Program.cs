using System;
using System.Runtime.InteropServices;
using PatternLib;

// Does a COM client's part: creates the class through its interface, starts the Office
// converter, scans one file and frees the returned BSTR.
if (args.Length < 2)
{
    Console.Error.WriteLine("usage: Example <file> <pattern> [step]");
    return 1;
}

IPattern pattern = new PatternMain();
pattern.PatternInit();
IntPtr bstr = pattern.PatternMainFunc(args[0], args[1], args.Length > 2 ? int.Parse(args[2]) : 1);
Console.WriteLine(Marshal.PtrToStringBSTR(bstr));
Marshal.FreeBSTR(bstr);
pattern.PatternEnd();
return 0;
