/*
 * Builds small HWP, DOCX and PDF files on disk and checks that PatternMainFunc finds the same two
 * numbers in each, answering one kind-prefixed hit a line. HWP and PDF are scanned directly. DOCX
 * needs PatternInit before the scan and PatternEnd after it, or the answer is "-3". Each test also
 * checks that no text file is left beside the document.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using OpenMcdf;
using PatternLib;
using Xunit;
using static PatternLib.Tests.Scanner;

namespace PatternLib.Tests
{
    public class DocumentTests
    {
        /// <summary>
        /// The raw numbers written into each document; Found is what the "1*,,5*" request should
        /// return, each prefixed with its kind digit.
        /// </summary>
        static readonly string[] Numbers = { "900101-1234568", "4579-9312-3456-7890" };
        static readonly string[] Found = { "1900101-1234568", "54579-9312-3456-7890" };

        /// <summary>One HWP record: tag in bits 0-9, size in bits 20-31 or, from 0xFFF on, after it.</summary>
        static void WriteRecord(BinaryWriter writer, int tag, byte[] data)
        {
            // A 28-byte record with tag 67 gives the header 67 | 28 << 20; the size field is
            // clamped to 0xFFF so it never spills past bit 31.
            writer.Write((uint)tag | (uint)Math.Min(data.Length, 0xFFF) << 20);
            // The paragraph of 2100 spaces plus a 19-character number is 8 + 2100 + 19 + 1 = 2128
            // UTF-16 units, or 4256 bytes, so it takes this branch.
            if (data.Length >= 0xFFF)
            {
                writer.Write(data.Length);
            }
            writer.Write(data);
        }

        /// <summary>An HWP 5.0 document whose compressed Section0 holds the text of each paragraph.</summary>
        static string WriteHwp(params string[] paragraphs)
        {
            MemoryStream records = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(records, Encoding.Unicode, true))
            {
                foreach (string paragraph in paragraphs)
                {
                    // Each paragraph gets a 22-byte record of zeros ahead of its tag-67 text
                    // record; the text record ends in "\r".
                    WriteRecord(writer, 66, new byte[22]);
                    // A section-definition control takes eight units before the text.
                    WriteRecord(writer, 67, Encoding.Unicode.GetBytes("\u0002\0\0\0\0\0\0\u0002" + paragraph + "\r"));
                }
            }
            byte[] header = new byte[256];
            Encoding.ASCII.GetBytes("HWP Document File").CopyTo(header, 0);
            // Byte 35 gives major version 5, and byte 36 sets the flag for compressed sections,
            // which is why Section0 is written through DeflateStream below.
            header[35] = 5;
            header[36] = 1;

            string path = NewPath(".hwp");
            using (RootStorage root = RootStorage.Create(path))
            {
                using (CfbStream stream = root.CreateStream("FileHeader"))
                {
                    stream.Write(header);
                }
                using (CfbStream stream = root.CreateStorage("BodyText").CreateStream("Section0"))
                using (DeflateStream deflate = new DeflateStream(stream, CompressionLevel.Optimal))
                {
                    // DeflateStream writes raw deflate with no zlib header, and the stream must be
                    // disposed before the storage so the last block is flushed.
                    deflate.Write(records.ToArray());
                }
            }
            return path;
        }

        static string WriteDocx(params string[] paragraphs)
        {
            return WriteZip(".docx",
                "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
                    + "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>"
                    + "<Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>",
                "_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                    + "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>",
                "word/document.xml", "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\">"
                    + "<w:body><w:p><w:r><w:t>" + string.Join("</w:t></w:r></w:p><w:p><w:r><w:t>", paragraphs)
                    + "</w:t></w:r></w:p></w:body></w:document>");
        }

        /// <summary>A one-page PDF that shows lines of text in Helvetica.</summary>
        static string WritePdf(params string[] lines)
        {
            // Sets 12-point F1 with 14-point leading, starts at 72,720, and shows each line with
            // T* between them. The parentheses of a string literal are not escaped, so lines must
            // not contain them.
            string content = "BT /F1 12 Tf 14 TL 72 720 Td (" + string.Join(") Tj T* (", lines) + ") Tj ET";
            string[] objects = {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" };
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            // The "0 6" section covers object 0, the free list head, plus the five objects below.
            StringBuilder xref = new StringBuilder("xref\n0 6\n0000000000 65535 f \n");
            for (int i = 0; i < objects.Length; i++)
            {
                // The offset is taken before the object is appended, so it points at that object's
                // "n 0 obj" line.
                xref.Append(pdf.Length.ToString("D10") + " 00000 n \n");
                pdf.Append(i + 1 + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            // The xref table starts here, and this offset goes after startxref.
            int start = pdf.Length;
            pdf.Append(xref).Append("trailer\n<< /Size 6 /Root 1 0 R >>\nstartxref\n" + start + "\n%%EOF\n");

            string path = NewPath(".pdf");
            File.WriteAllText(path, pdf.ToString(), Encoding.ASCII);
            return path;
        }

        [Fact]
        public void HwpDocumentIsScanned()
        {
            // The third paragraph is long enough to force the extended record size, so both size
            // forms are read.
            string path = WriteHwp("name", Numbers[0], new string(' ', 2100) + Numbers[1]);

            Assert.Equal(Found, Hits(path, "1*,,5*"));
            Assert.False(File.Exists(path + ".txt"));
        }

        [Fact]
        public void OfficeDocumentIsScannedBetweenInitAndEnd()
        {
            string path = WriteDocx(Numbers);
            IPattern main = new PatternMain();

            // Office conversion works only between PatternInit and PatternEnd; the hits are
            // collected in between.
            Assert.True(main.PatternInit());
            string[] hits = Hits(path, "1*,,5*");
            Assert.True(main.PatternEnd());

            Assert.Equal(Found, hits);
            Assert.False(File.Exists(path + ".txt"));
        }

        [Fact]
        public void FailedOfficeConversionAnswersMinusThree()
        {
            IPattern main = new PatternMain();
            // A ZIP with only a non-XML document.xml, so conversion fails after Init.
            string damaged = WriteZip(".docx", "word/document.xml", "not a document");

            // Scanning a good DOCX without PatternInit also answers "-3".
            Assert.Equal("-3", Scan(WriteDocx(Numbers), "1*"));
            Assert.True(main.PatternInit());
            Assert.Equal("-3", Scan(damaged, "1*"));
            Assert.True(main.PatternEnd());
            Assert.False(File.Exists(damaged + ".txt"));
        }

        [Fact]
        public void PdfDocumentIsScanned()
        {
            string path = WritePdf(Numbers);

            Assert.Equal(Found, Hits(path, "1*,,5*"));
            Assert.False(File.Exists(path + ".txt"));
            // A file of the user's with the temporary text's name stays as it is.
            File.WriteAllText(path + ".txt", "notes");
            Assert.Equal(Found, Hits(path, "1*,,5*"));
            Assert.Equal("notes", File.ReadAllText(path + ".txt"));
            // Afterwards the folder holds only the PDF and that text file under this name.
            Assert.Equal(2, Directory.GetFiles(Path.GetDirectoryName(path), Path.GetFileName(path) + "*").Length);
        }
    }
}
