using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ApiSup.Models
{
    /// <summary>
    /// Holds a one-byte XOR key per instance, plus static AES and DES helpers that do not use that
    /// key.
    /// </summary>
    public class Crypto
    {
        private const string SharedSecret = "SHARED_SECRET_PLACEHOLDER";

        public static readonly byte[] Salt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

        public static byte[] SharedSecretBArr => Encoding.ASCII.GetBytes(SharedSecret);

        private readonly byte _key;

        /// <summary>
        /// The key is 33 plus the sum of the decimal digits of key. For example, 1234 gives 33 + 1
        /// + 2 + 3 + 4 = 43. For positive input the result stays at most 33 + 9 * 10 = 123, so it
        /// fits in a byte and stays below 128.
        /// </summary>
        public Crypto(int key)
        {
            // A zero key leaves _key at 0, which makes Xor return ASCII text unchanged.
            if (key == 0)
            {
                _key = 0;
                return;
            }

            _key = 33; // 2 + 31

            // The loop stops before the most significant digit, which the line after it adds.
            while (key / 10 != 0)
            {
                _key += (byte)(key % 10);
                key /= 10;
            }

            _key += (byte)key;
        }

        /// <summary>
        /// Applying Xor twice with the same key restores the text. This only holds for ASCII input
        /// with _key below 128: GetBytes turns other characters into '?', and the ASCII decoder
        /// turns bytes of 128 or more into '?'.
        /// </summary>
        public String Xor(string text)
        {
            var arr = Encoding.ASCII.GetBytes(text);

            for (int x = 0; x < arr.Length; x++)
                arr[x] ^= _key;

            return Encoding.ASCII.GetString(arr);
        }

        /// <summary>
        /// Each access builds a fresh instance, so GetBytes always starts from the beginning of the
        /// derived stream. That is what lets encrypt and decrypt arrive at the same key.
        /// </summary>
        public static Rfc2898DeriveBytes RfcKey => new Rfc2898DeriveBytes(SharedSecret, Salt);

        /// <summary>
        /// RijndaelManaged defaults to a 256-bit key, so this takes 32 derived bytes.
        /// </summary>
        public static byte[] RfcKeyBytes(Rfc2898DeriveBytes key, RijndaelManaged alg) => key.GetBytes(alg.KeySize / 8);

        /// <summary>
        /// Each access returns a new provider. DES only accepts an 8-byte key and an 8-byte IV.
        /// </summary>
        public static DESCryptoServiceProvider DesCryptoServiceProvider =>
            new DESCryptoServiceProvider
            {
                Key = Encoding.ASCII.GetBytes("<DESKEY>"),
                IV = Encoding.ASCII.GetBytes("<DES_IV>")
            };

        /// <summary>
        /// The output is base64 of a 4-byte IV length, then the IV, then the ciphertext. The IV is
        /// the one the provider generates, so it differs on every call. Whitespace-only input
        /// throws just as null does.
        /// </summary>
        public static String EncryptStringAes(string plainText)
        {
            if (String.IsNullOrWhiteSpace(plainText))
                throw new ArgumentNullException("plainText");

            string outStr; // Encrypted string to return
            RijndaelManaged aesAlg = null; // RijndaelManaged object used to encrypt the data.

            try
            {
                // Generate the key from a shared secret and initialization vector
                var key = RfcKey;

                // Create a RijndaelManaged object with the specified key and IV.
                aesAlg = new RijndaelManaged();
                // Only the key is set. The IV keeps the random value generated by the provider,
                // and it is written out in front of the ciphertext.
                aesAlg.Key = RfcKeyBytes(key, aesAlg);

                // Create an encryptor to perform the stream transform.
                var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for encryption.
                using (var msEncrypt = new MemoryStream())
                {
                    // prepend the IV
                    msEncrypt.Write(BitConverter.GetBytes(aesAlg.IV.Length), 0, sizeof(int));
                    // ReadByteArray expects exactly this length prefix followed by the bytes, in
                    // the same BitConverter byte order.
                    msEncrypt.Write(aesAlg.IV, 0, aesAlg.IV.Length);

                    using (var csEncrypt =
                        new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        // Disposing the writer also disposes the CryptoStream, which writes the
                        // final padded block. That is why ToArray is called only after these using
                        // blocks close.
                        using (var swEncrypt = new StreamWriter(csEncrypt))
                        {
                            //Write all data to the stream.
                            swEncrypt.Write(plainText);
                        }
                    }

                    outStr = Convert.ToBase64String(msEncrypt.ToArray());
                }
            }
            finally
            {
                // Clear the RijndaelManaged object.
                aesAlg?.Clear();
            }

            // Return the encrypted bytes from the memory stream.
            return outStr;
        }

        /// <summary>
        /// Every failure inside the try returns an empty string, including bad base64, a wrong key
        /// and bad padding. Null or whitespace input still throws, because that check sits outside
        /// the try.
        /// </summary>
        public static String DecryptStringAes(string cipherText)
        {
            if (String.IsNullOrWhiteSpace(cipherText))
                throw new ArgumentNullException("cipherText");

            RijndaelManaged aesAlg = null; // RijndaelManaged object used to decrypt the data.

            string plaintext;

            try
            {
                // generate the key from the shared secret and the salt
                var key = RfcKey;

                // Create the streams used for decryption                
                var bytes = Convert.FromBase64String(cipherText);

                using (MemoryStream msDecrypt = new MemoryStream(bytes))
                {
                    // Create a RijndaelManaged object
                    // with the specified key and IV.
                    aesAlg = new RijndaelManaged();
                    // The key must come from the same secret and salt as in EncryptStringAes, or
                    // the padding check fails.
                    aesAlg.Key = RfcKeyBytes(key, aesAlg);
                    // Get the initialization vector from the encrypted stream
                    aesAlg.IV = ReadByteArray(msDecrypt);

                    // Create a decrytor to perform the stream transform.
                    var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                    // The CryptoStream reads msDecrypt from the position just after the IV prefix.
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (var srDecrypt = new StreamReader(csDecrypt))
                        {
                            // Read the decrypted bytes from the decrypting stream
                            // and place them in a string.
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
            finally
            {
                // Clear the RijndaelManaged object.
                aesAlg?.Clear();
            }

            return plaintext;
        }

        /// <summary>
        /// Needs a seekable stream. A length that is negative or larger than the remaining bytes is
        /// rejected before any buffer is allocated.
        /// </summary>
        private static byte[] ReadByteArray(Stream s)
        {
            var rawLength = new byte[sizeof(int)];


            if (s.Read(rawLength, 0, rawLength.Length) != rawLength.Length)
            {
                throw new SystemException("Stream did not contain properly formatted byte array");
            }

            var length = BitConverter.ToInt32(rawLength, 0);
            if (length < 0 || length > s.Length - s.Position)
                throw new SystemException("Stream did not contain properly formatted byte array");

            var buffer = new byte[length];

            if (s.Read(buffer, 0, buffer.Length) != buffer.Length)
                throw new SystemException("Did not read byte array properly");

            return buffer;
        }


        /// <summary>
        /// Key and IV are both the UTF-8 bytes of one passphrase, so the same text always produces
        /// the same output. No IV or salt is prepended; the result is bare base64 ciphertext.
        /// </summary>
        public static String EncryptStringAES_CryptoJS_Formated(string text)
        {
            var passPhrase = "<AES-PASSPHRASE>";
            var key = Encoding.UTF8.GetBytes(passPhrase); // byte array must be 16 bytes
            var iv = Encoding.UTF8.GetBytes(passPhrase); // byte array must be 16 bytes


            return Convert.ToBase64String(EncryptStringToBytes(text, key, iv));
        }


        static byte[] EncryptStringToBytes(string plainText, byte[] Key, byte[] IV)
        {
            // Check arguments.
            if (plainText == null || plainText.Length <= 0)
                throw new ArgumentNullException("plainText");
            if (Key == null || Key.Length == 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length == 0)
                throw new ArgumentNullException("Key");
            byte[] encrypted;
            // Create a RijndaelManaged object
            // with the specified key and IV.
            using (RijndaelManaged rijAlg = new RijndaelManaged())
            {
                rijAlg.Mode = CipherMode.CBC;
                rijAlg.Padding = PaddingMode.PKCS7;
                // FeedbackSize only applies to feedback modes such as CFB, so it does not affect
                // CBC.
                rijAlg.FeedbackSize = 128;

                rijAlg.Key = Key;
                rijAlg.IV = IV;

                // Create an encryptor to perform the stream transform.
                var encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);

                // Create the streams used for encryption.
                using (var msEncrypt = new MemoryStream())
                {
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            //Write all data to the stream.
                            swEncrypt.Write(plainText);
                        }
                        // By this point the writer's disposal has already closed csEncrypt, so the
                        // final block is in msEncrypt.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }

            // Return the encrypted bytes from the memory stream.
            return encrypted;
        }
    }
}
