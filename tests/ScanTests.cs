/*
 * Scans text files through PatternMainFunc and checks which lines come back as hits for each kind
 * digit, one to six, or zero for all. The tests also pin the filters, escapes, step gaps and error
 * answers. A request is a kind digit and a filter, and several requests are joined by ",,".
 */
using System;
using System.IO;
using PatternLib;
using Xunit;
using static PatternLib.Tests.Scanner;

namespace PatternLib.Tests
{
    public class ScanTests
    {
        [Fact]
        public void ResidentNumbersNeedDateSeventhDigitAndCheckDigit()
        {
            // The first number passes its check digit. Weights 2-9 then 2-5 on the first twelve
            // digits sum to 124, 124 mod 11 is 3, and 11 - 3 = 8. The others fail the check digit,
            // have month 13, or have a foreign seventh digit.
            string path = WriteText("900101-1234568", "8505052345674", "900101-1234567", "901301-1234561",
                "900101-5123450");

            Assert.Equal(new[] { "1900101-1234568", "18505052345674" }, Hits(path, "1*"));
            // Step 1 allows one character between the groups, step 0 any gap.
            string spaced = WriteText("900101 - 1234568");
            Assert.Equal("", Scan(spaced, "1*", 1));
            // At step 0 the hit drops the gap and hyphen entirely.
            Assert.Equal(new[] { "19001011234568" }, Hits(spaced, "1*", 0));
        }

        [Fact]
        public void ForeignNumbersNeedSeventhDigitFiveToEightAndCheckDigit()
        {
            // A foreign seventh digit with a valid check digit passes; a bad check digit or a
            // resident number does not.
            string path = WriteText("900101-5123450", "9001015123465", "900101-5123451", "900101-1234568");

            Assert.Equal(new[] { "3900101-5123450", "39001015123465" }, Hits(path, "3*"));
            Assert.Equal("", Scan(WriteText("900101 - 5123450"), "3*", 1));
        }

        [Fact]
        public void PassportNumbersNeedATablePrefix()
        {
            string path = WriteText("JR1234567", "AB1234567", "M12345678", "S-12345678");

            // Assert.Equal compares order, so S-12345678 is expected before M12345678 even though
            // it comes later in the file. AB is not an accepted prefix.
            Assert.Equal(new[] { "2JR1234567", "2S-12345678", "2M12345678" }, Hits(path, "2*"));
            Assert.Equal(new[] { "2M87654321" }, Hits(WriteText("M - 87654321"), "2*", 0));
        }

        [Fact]
        public void DriverLicenceNumbersNeedAKnownRegion()
        {
            string path = WriteText("서울-12-345678-90", "평양-12-345678-90");

            Assert.Equal(new[] { "4서울-12-345678-90" }, Hits(path, "4*"));
            // Other Hangul words before the region name are not taken for it.
            Assert.Equal(new[] { "4서울 12-345678-90" }, Hits(WriteText("운전면허 서울 12-345678-90"), "4*", 0));
        }

        [Fact]
        public void CardNumbersNeedAnIssuerPrefix()
        {
            // 4579-1112 is rejected although 4579-9312 passes, so the issuer check reaches past
            // the first four digits.
            string path = WriteText("4579-9312-3456-7890", "1234-5678-9012-3456", "6253 1234 5678 9012",
                "4579-1112-3456-7890");

            Assert.Equal(new[] { "54579-9312-3456-7890", "56253 1234 5678 9012" }, Hits(path, "5*"));
        }

        [Fact]
        public void AccountNumbersAreFound()
        {
            string path = WriteText("123456-12-123456");

            Assert.Equal(new[] { "6123456-12-123456" }, Hits(path, "6*"));
        }

        [Fact]
        public void KindZeroFindsEveryKind()
        {
            string path = WriteText("900101-1234568", "JR1234567", "900101-5123450", "서울-12-345678-90",
                "4579-9312-3456-7890", "123456-12-123456");

            string[] hits = Hits(path, "0*");

            // The order across kinds is not fixed, so each hit is checked by Contains.
            foreach (string hit in new[] { "1900101-1234568", "2JR1234567", "3900101-5123450", "4서울-12-345678-90",
                "54579-9312-3456-7890", "6123456-12-123456" })
            {
                Assert.Contains(hit, hits);
            }
        }

        [Fact]
        public void SeveralRequestsInOneCall()
        {
            string path = WriteText("900101-1234568", "4579-9312-3456-7890", "서울-12-345678-90");

            // Requests are separated by ",,", so "1*,,,,5*" holds an empty request between 1* and
            // 5*, and 5* is never reached.
            Assert.Equal(new[] { "1900101-1234568", "54579-9312-3456-7890" }, Hits(path, "1*,,5*"));
            // An empty request ends the list.
            Assert.Equal(new[] { "1900101-1234568" }, Hits(path, "1*,,,,5*"));
        }

        [Fact]
        public void TheCallersFilterKeepsOnlyTheHitsItDescribes()
        {
            string path = WriteText("900101-1234568", "850505-2345674", "020304-3123457");

            Assert.Equal(new[] { "1900101-1234568" }, Hits(path, "1900101*"));
            // A single comma separates alternatives within one request; 850505* carries no kind
            // digit yet still selects a kind-1 hit.
            Assert.Equal(new[] { "1900101-1234568", "1850505-2345674" }, Hits(path, "1900101*,850505*"));
            // Here + is expected to stand for exactly one character, the 0 in 850505.
            Assert.Equal(new[] { "1850505-2345674" }, Hits(path, "18505+5-2345674"));
            // Characters with a meaning in regular expressions are taken as they are.
            Assert.Equal("", Scan(path, "1[*"));
            Assert.Equal("", Scan(path, "1900101?1234568"));
        }

        [Fact]
        public void EscapedPatternsAreDecoded()
        {
            string path = WriteText("서울-12-345678-90", "부산-12-345678-91", "900101-1234568");

            Assert.Equal(new[] { "4서울-12-345678-90" }, Hits(path, "4%uC11C%uC6B8*"));
            // %2A is expected to become a literal star that acts as the wildcard.
            Assert.Equal(new[] { "1900101-1234568" }, Hits(path, "1900101%2A"));
        }

        [Fact]
        public void StepZeroJoinsGroupsFarApartOnOneLine()
        {
            string path = WriteText("card 4579 then 9312 and 3456 last 7890");

            Assert.Equal(new[] { "54579931234567890" }, Hits(path, "5*", 0));
            Assert.Equal("", Scan(path, "5*", 1));
        }

        [Fact]
        public void NumberAcrossAChunkBoundaryIsFound()
        {
            // With ASCII text, 900101- fills the last seven characters of the first read and the
            // rest starts the next one.
            string path = WriteText(new string('x', Define.FILE_READ_SIZE - 7) + "900101-1234568");

            Assert.Equal(new[] { "1900101-1234568" }, Hits(path, "1*"));
        }

        [Fact]
        public void ErrorsGetTheirAnswers()
        {
            string path = WriteText("900101-1234568");

            // An empty path or pattern answers "", a missing file -2, and an unknown kind -1. A
            // plain ZIP is not searched inside.
            Assert.Equal("", Scan("", "1*"));
            Assert.Equal("", Scan(path, ""));
            Assert.Equal("-2", Scan(path + ".missing", "1*"));
            Assert.Equal("-1", Scan(path, "x*"));
            Assert.Equal("", Scan(WriteZip(".zip", "notes.txt", "900101-1234568"), "1*"));
        }
    }
}
