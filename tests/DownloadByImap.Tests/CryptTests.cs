/*
 * Checks Crypt's password-based string encryption, hex conversion and compression handling. The
 * tests encrypt text, turn the bytes into hex with ByteArray2Hex, and decrypt the hex back. They
 * also check that a wrong password throws and how Hex2ByteArray treats odd-length and empty input.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using SyvoFen.Data;
using Xunit;

namespace DownloadByImap.Tests
{
    public class CryptTests
    {
        // "secret" encrypted with the password "pass", without compression.
        private const string Secret = "1DA524EF55E579BE55B1239139398CBAFE97A2AA335CD6AD2557D10997849BFF6A341D6E5753C11D7E48293901F55F86";

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ExplicitOverloadsRoundTrip(bool compress)
        {
            // Both compression modes must round-trip mixed Japanese text and digits when the same
            // password, encoding and flag are given on both sides.
            string hex = Crypt.ByteArray2Hex(Crypt.EncryptString("添付ファイル 2024", "pass", Encoding.UTF8, compress));
            Assert.Equal("添付ファイル 2024", Crypt.DecryptString(hex, "pass", Encoding.UTF8, compress));
        }

        [Fact]
        public void ChoosingOverloadsCompressLongTextAndRoundTrip()
        {
            // Fifty repeats of one sentence compress well, so the two-argument overload must pick
            // compression and give fewer bytes than the forced uncompressed form; its decryption
            // must detect the compression without being told.
            string text = String.Concat(Enumerable.Repeat("添付ファイルを一括でダウンロードします。", 50));
            byte[] bytes = Crypt.EncryptString(text, "pass");
            Assert.True(bytes.Length < Crypt.EncryptString(text, "pass", false).Length);
            Assert.Equal(text, Crypt.DecryptString(Crypt.ByteArray2Hex(bytes), "pass"));
            // Compressed short text, whose undecompressed bytes read as more characters than it has.
            text = "添付ファイルを一括でダウンロードします。保存名はルールに従って付けられます。";
            Assert.Equal(text, Crypt.DecryptString(Crypt.ByteArray2Hex(Crypt.EncryptString(text, "pass")), "pass"));
        }

        [Fact]
        public void WrongPasswordFails()
        {
            // The fixed ciphertext decrypts to a known value with the right password, and the
            // wrong one must throw rather than return garbage text.
            Assert.Equal("secret", Crypt.DecryptString(Secret, "pass", false));
            Assert.Throws<CryptographicException>(() => Crypt.DecryptString(Secret, "wrong", false));
        }

        [Fact]
        public void Hex2ByteArrayPadsOddLengthAndRefusesEmpty()
        {
            // An odd-length string is read as if it had a leading zero: "ABC" becomes "0ABC",
            // which gives 0x0A and 0xBC.
            Assert.Equal(new byte[] { 0x0A, 0xBC }, Crypt.Hex2ByteArray("ABC"));
            Assert.Throws<ArgumentNullException>(() => Crypt.Hex2ByteArray(""));
        }
    }
}
