using System;
using System.Security.Cryptography;

namespace Common.Cryptography
{
    /// <summary>
    /// Text encryption for saves, maps and tables. Deterministic: the same text and password
    /// always give the same output, so the output can serve as a PlayerPrefs key.
    /// </summary>
    public class CypherHelper
    {
        public static string Encrypt(string text, string password)
        {
            return AES.Encrypt(text, password);
        }

        /// <summary>
        /// Text that holds no ciphertext for this password comes back unchanged, so plain data
        /// files load too.
        /// </summary>
        public static string Decrypt(string text, string password)
        {
            try
            {
                return AES.Decrypt(text.Trim(), password);
            }
            catch (FormatException)
            {
                return text;
            }
            catch (CryptographicException)
            {
                return text;
            }
        }
    }
}
