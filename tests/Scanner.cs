using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text;
using PatternLib;
using Xunit;

// PatternMain keeps its results in static fields, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PatternLib.Tests
{
    /// <summary>
    /// Does a COM client's part for the tests, and writes the files they scan.
    /// </summary>
    static class Scanner
    {
        static readonly string Folder = Directory.CreateTempSubdirectory("PatternLibTests").FullName;

        public static string Scan(string path, string pattern, int step = 1)
        {
            IPattern main = new PatternMain();
            IntPtr bstr = main.PatternMainFunc(path, pattern, step);
            string result = Marshal.PtrToStringBSTR(bstr);
            Marshal.FreeBSTR(bstr);
            return result;
        }

        /// <summary>The hits one a line, or none for "".</summary>
        public static string[] Hits(string path, string pattern, int step = 1)
        {
            string result = Scan(path, pattern, step);
            return result == "" ? new string[0] : result.Split("\r\n");
        }

        public static string NewPath(string extension)
        {
            return Path.Combine(Folder, Guid.NewGuid().ToString("N") + extension);
        }

        public static string WriteText(params string[] lines)
        {
            string path = NewPath(".txt");
            File.WriteAllText(path, string.Join("\n", lines) + "\n");
            return path;
        }

        /// <summary>Writes a ZIP archive holding the given entries, name then content.</summary>
        public static string WriteZip(string extension, params string[] entries)
        {
            string path = NewPath(extension);
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                for (int i = 0; i < entries.Length; i += 2)
                {
                    using (StreamWriter writer = new StreamWriter(zip.CreateEntry(entries[i]).Open()))
                    {
                        writer.Write(entries[i + 1]);
                    }
                }
            }
            return path;
        }
    }
}
