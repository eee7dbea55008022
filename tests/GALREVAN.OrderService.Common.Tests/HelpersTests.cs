/*
 * Checks Helpers against a bare HTTP context, published HMAC vectors and the Viettel code tables.
 * The IP fact changes RemoteIpAddress on one DefaultHttpContext between asserts. The HMAC facts
 * compare exact output strings and how non-ASCII data is encoded. The Viettel facts check messages
 * and the known-code check, then read Helpers.cs itself so that the check's case labels must match
 * the message switch's.
 */
using Microsoft.AspNetCore.Http;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xunit;

namespace GALREVAN.OrderService.Common.Tests
{
    public class HelpersTests
    {
        private const string Key = "Jefe";
        private const string Data = "what do ya want for nothing?";
        private const string Generic = "Lỗi không xác định";

        [Fact]
        public void GetIpAddress_GivesIPv4TextOrFallback()
        {
            var context = new DefaultHttpContext();
            Assert.Equal("127.0.1.1", Helpers.GetIpAddress(context));

            context.Connection.RemoteIpAddress = IPAddress.Parse("203.0.113.7");
            Assert.Equal("203.0.113.7", Helpers.GetIpAddress(context));

            context.Connection.RemoteIpAddress = IPAddress.Parse("::ffff:203.0.113.7");
            // An IPv4-mapped IPv6 address comes back as plain dotted IPv4 text.
            Assert.Equal("203.0.113.7", Helpers.GetIpAddress(context));
        }

        [Fact]
        public void Hmac_MatchesPublishedVectors()
        {
            // RFC 2202 and RFC 4231, test case 2.
            Assert.Equal("7/zfauXrL6LSdBbV8YTfnCWafHk%3d", Helpers.HmacSha1(Key, Data));
            // SHA-1 output is compared as Base64 with its padding percent-encoded, while SHA-256
            // and SHA-512 are compared as lowercase hex.
            Assert.Equal("5bdcc146bf60754e6a042426089575c75a003f089d2739839dec58b964ec3843", Helpers.HmacSha256(Key, Data));
            Assert.Equal("164b7a7bfcf819e2e395fbe73b56e0a387bd64222e831fd610270cd7ea2505549758bf75c05a994a6d034f65f8f0e6fdcaeab1a34d4a6b4b636e070a38bce737", Helpers.HmacSha512(Key, Data));
        }

        [Fact]
        public void Hmac_Sha1ReadsNonAsciiAsQuestionMarkButUtf8DoesNot()
        {
            // Equal SHA-1 results mean é is encoded as the same byte as ?, while the other two
            // hashes see different bytes.
            Assert.Equal(Helpers.HmacSha1(Key, "?"), Helpers.HmacSha1(Key, "é"));
            Assert.NotEqual(Helpers.HmacSha256(Key, "?"), Helpers.HmacSha256(Key, "é"));
            Assert.NotEqual(Helpers.HmacSha512(Key, "?"), Helpers.HmacSha512(Key, "é"));
        }

        [Fact]
        public void Viettel_KnownCodesHaveTheirMessagesAndOthersTheGenericOne()
        {
            Assert.Equal("Giao dịch thành công", Helpers.TransformViettelErrorCode("00"));
            Assert.Equal("Khách hàng hủy thanh toán", Helpers.TransformViettelErrorCode("V06"));
            Assert.Equal("CTT bảo trì", Helpers.TransformViettelErrorCode("S_MAINTAIN"));
            // Matching is case-sensitive, so lowercase v06 falls to the generic message, as null
            // does.
            Assert.Equal(Generic, Helpers.TransformViettelErrorCode("v06"));
            Assert.Equal(Generic, Helpers.TransformViettelErrorCode(null!));

            Assert.True(Helpers.VerifyViettelErrorCodeExact("99"));
            Assert.False(Helpers.VerifyViettelErrorCodeExact("v06"));
            Assert.False(Helpers.VerifyViettelErrorCodeExact(null!));
        }

        [Fact]
        public void Viettel_CheckKnowsEveryCodeTheMessageSwitchNames()
        {
            var source = File.ReadAllText(HelpersSource());
            // Everything before the check's signature counts as the message switch, so the switch
            // must come first in the file; a missing signature makes IndexOf return -1 and
            // Substring throw.
            var check = source.IndexOf("bool VerifyViettelErrorCodeExact(");
            var switchCodes = CaseLabels(source.Substring(0, check));
            var checkCodes = CaseLabels(source.Substring(check));

            Assert.Contains("99", switchCodes);
            // Both label lists are sorted, so this requires the same codes with the same repeats,
            // in any source order.
            Assert.Equal(switchCodes, checkCodes);
            Assert.All(switchCodes, code => Assert.True(Helpers.VerifyViettelErrorCodeExact(code), code));
        }

        private static string[] CaseLabels(string text) =>
            Regex.Matches(text, "case \"([^\"]*)\":").Select(m => m.Groups[1].Value).OrderBy(c => c, System.StringComparer.Ordinal).ToArray();

        /// <summary>
        /// CallerFilePath gives this file's compile-time path, so the source tree must still exist
        /// where the tests run.
        /// </summary>
        private static string HelpersSource([CallerFilePath] string here = "") =>
            Path.Combine(Path.GetDirectoryName(here)!, "..", "..", "src", "Helpers.cs");
    }
}
