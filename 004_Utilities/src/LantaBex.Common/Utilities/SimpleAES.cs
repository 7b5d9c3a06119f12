/*
 * Encrypts text to Base64 and back with AES, using the key and vector given at construction; each
 * call builds and disposes its own Aes transform.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace LantaBex.Common.Utilities
{
    /// <summary>
    /// AES (CBC, PKCS7) over UTF-8 text, the cipher text as Base64: how DBConfig.json holds the DB password.
    /// </summary>
    public class SimpleAES
    {
        private readonly byte[] key;
        private readonly byte[] vector;

        /// <summary>
        /// The arrays are kept by reference; key must be 16, 24 or 32 bytes and vector 16, or
        /// creating a transform throws.
        /// </summary>
        public SimpleAES(byte[] key, byte[] vector)
        {
            this.key = key;
            this.vector = vector;
        }

        public string EncryptString(string plainText)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(key, vector))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        public string DecryptString(string encryptedText)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(key, vector))
            {
                // Bad Base64 throws FormatException; a wrong key or damaged text usually throws
                // CryptographicException when the padding is checked.
                byte[] bytes = Convert.FromBase64String(encryptedText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }
    }
}
