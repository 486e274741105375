/*
 * Pins the behavior of Crypto's character XOR, its AES string helpers, its CryptoJS-compatible
 * output and its shared DES provider, checked through round trips and direct decryption.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ApiSup.Models;
using Xunit;

namespace Backend.Tests
{
    public class CryptoTests
    {
        [Fact]
        public void XorUsesTheDigitSumKeyAndIsItsOwnInverse()
        {
            Assert.Equal("plain", new Crypto(0).Xor("plain"));

            // 33 + 1 + 2 = 36
            var crypto = new Crypto(12);
            Assert.Equal(((char)('a' ^ 36)).ToString(), crypto.Xor("a"));
            // XOR with a fixed key undoes itself, since (c ^ k) ^ k == c.
            Assert.Equal("some text", crypto.Xor(crypto.Xor("some text")));
        }

        [Fact]
        public void AesRoundTripsAndRefusesEmptyInput()
        {
            var cipher = Crypto.EncryptStringAes("secret value");

            // The same plaintext encrypts to a different cipher on each call, so only decrypting
            // it back shows it is right.
            Assert.NotEqual(cipher, Crypto.EncryptStringAes("secret value"));
            Assert.Equal("secret value", Crypto.DecryptStringAes(cipher));
            // Input that does not decrypt gives an empty string. Blank or whitespace-only input
            // throws ArgumentNullException.
            Assert.Equal(string.Empty, Crypto.DecryptStringAes("bm90IGEgY2lwaGVy"));
            Assert.Throws<ArgumentNullException>(() => Crypto.EncryptStringAes(" "));
            Assert.Throws<ArgumentNullException>(() => Crypto.DecryptStringAes(""));
        }

        [Fact]
        public void CryptoJsFormatIsCbcWithThePassphraseAsKeyAndIv()
        {
            var bytes = Convert.FromBase64String(Crypto.EncryptStringAES_CryptoJS_Formated("hello"));
            var passPhrase = Encoding.UTF8.GetBytes("<AES-PASSPHRASE>");

            // Decrypting with RijndaelManaged's defaults (CBC, PKCS7 padding) proves the format.
            // The passphrase bytes also serve as the IV, so they must be exactly 16 bytes, the
            // default block size.
            using (var aes = new RijndaelManaged { Key = passPhrase, IV = passPhrase })
            {
                var plain = aes.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length);
                Assert.Equal("hello", Encoding.UTF8.GetString(plain));
            }
        }

        [Fact]
        public void DesProviderRoundTrips()
        {
            var des = Crypto.DesCryptoServiceProvider;
            var data = Encoding.ASCII.GetBytes("des data");
            var cipher = des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);

            // A second read of the property must decrypt the first one's output, so both reads
            // carry the same key and IV.
            Assert.Equal(data, Crypto.DesCryptoServiceProvider.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
        }
    }
}
