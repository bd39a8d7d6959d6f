using System;
using System.Security.Cryptography;
using System.Text;

namespace Common.Cryptography
{
    /// <summary>
    /// AES-256-CBC with PKCS7 padding; the text comes out as Base64. The key is derived from the
    /// password and the salt with PBKDF2, and so is the IV unless one is given. Without a salt or
    /// IV the same text and password always give the same output.
    /// </summary>
    public class AES
    {
        private const string DefaultSalt = "Common.Cryptography.AES";
        private const int Iterations = 1000;

        public static string Encrypt(string plainText, string password, string salt = null, string iv = null)
        {
            using (Aes aes = Create(password, salt, iv))
            {
                byte[] result = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
                return Convert.ToBase64String(result);
            }
        }

        /// <summary>
        /// Throws when the text is not Base64 or was not encrypted with this password.
        /// </summary>
        public static string Decrypt(string cipherText, string password, string salt = null, string iv = null)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            using (Aes aes = Create(password, salt, iv))
            {
                return Encoding.UTF8.GetString(aes.DecryptCbc(data, aes.IV));
            }
        }

        private static Aes Create(string password, string salt, string iv)
        {
            byte[] bytes = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt ?? DefaultSalt), Iterations, HashAlgorithmName.SHA256, 48);
            Aes aes = Aes.Create();
            aes.Key = bytes.AsSpan(0, 32).ToArray();
            aes.IV = iv == null ? bytes.AsSpan(32, 16).ToArray() : MD5.HashData(Encoding.UTF8.GetBytes(iv));
            return aes;
        }
    }
}
