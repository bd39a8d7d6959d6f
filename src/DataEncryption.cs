/*
 * Static helpers for symmetric encryption with Rijndael. Encrypt and Decrypt use the shared
 * SecretKey with ECB mode and PKCS7 padding and exchange Base64 text. The AESEncrypt and
 * AESDecrypt methods pad by hand instead: the data is followed by zero bytes and one final byte
 * counting them, so the total is a multiple of 16, and decryption reads that byte back to strip
 * them. Their string overloads use SecretKey and Base64, while the others take a key string and
 * raw bytes. Init replaces SecretKey for all later calls.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.IO;


public class DataEncryption
{
    /// <summary>
    /// Its UTF-8 bytes become the key, so it must encode to 16, 24 or 32 bytes or setting Key
    /// throws.
    /// </summary>
    public static string SecretKey = "YOUR_SECRET_KEY_PLACEHOLDER";
    /// <summary>
    /// Applied as KeySize in the string AES methods before the key bytes are assigned.
    /// </summary>
    public static int SecretKeySize = 256;
    /// <summary>
    /// IV shared by every AESEncrypt and AESDecrypt call; encryption and decryption must use the
    /// same one.
    /// </summary>
    private static byte[] _iv = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    /// <summary>
    /// Affects every later call that reads SecretKey, including Encrypt, Decrypt and the string AES
    /// methods.
    /// </summary>
    public static void Init(string secretKey)
    {
        SecretKey = secretKey;
    }

    /// <summary>
    /// PKCS7 always adds 1 to 16 bytes, so a 5-byte string gives 16 bytes of ciphertext and a
    /// 16-byte one gives 32, both returned as Base64.
    /// </summary>
    public static string Encrypt(string toEncrypt)
    {
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes(SecretKey);
        byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    public static string EncryptPassword(string toEncrypt, string keyForPassword = "qqqqqqqqqqqqqqqqqqqqqqqqqqqqqqqq")
    {
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes(SecretKey);
        byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }
    /// <summary>
    /// Throws on text that is not Base64, and on padding that does not check out, as when a
    /// different key was used.
    /// </summary>
    public static string Decrypt(string toDecrypt)
    {
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes(SecretKey);
        byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
        return UTF8Encoding.UTF8.GetString(resultArray);
    }

    //加密  
    //输入：字符串，加密秘钥  
    public static byte[] AESEncrypt(string plainText, string strKey)
    {
        SymmetricAlgorithm aes = Rijndael.Create();
        // Padding is done by hand below, so the buffer given to the encryptor is already a
        // multiple of 16 bytes.
        aes.Padding = PaddingMode.None;
        byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);

        // One byte is reserved for the fill count, then the total is padded to a block multiple.
        // For example, 20 bytes gives (20+1)%16 = 5, so fill is 11 and the total is 32; 15 bytes
        // gives 0, so fill is 0 and the total is 16; an empty string gives fill 15 and a total of
        // 16.
        int blockBytesNeedToFill = (plainBytes.Length + 1) % 16;
        int realBlockNeedToFill = 0;
        if (blockBytesNeedToFill != 0)
        {
            realBlockNeedToFill = 16 - blockBytesNeedToFill;
        }
        //计算所需空间  
        int newStreamPlaceholderLength = plainBytes.Length + 1 + realBlockNeedToFill;
        byte[] newStreamPlaceholder = new byte[newStreamPlaceholderLength];
        Buffer.BlockCopy(plainBytes, 0, newStreamPlaceholder, 0, plainBytes.Length);
        // The last byte records how many zero bytes come before it, always 0 to 15, so AESDecrypt
        // can strip them.
        newStreamPlaceholder[newStreamPlaceholder.Length - 1] = Convert.ToByte(realBlockNeedToFill);

        aes.Key = Encoding.UTF8.GetBytes(strKey);
        aes.IV = _iv;

        MemoryStream _Memory = new MemoryStream();
        CryptoStream _Encrypt = new CryptoStream(_Memory, aes.CreateEncryptor(), CryptoStreamMode.Write);

        _Encrypt.Write(newStreamPlaceholder, 0, newStreamPlaceholder.Length);
        _Encrypt.FlushFinalBlock();

        byte[] cipherBytes = _Memory.ToArray();

        _Encrypt.Close();
        _Memory.Close();

        return cipherBytes;
    }

    //加密  
    //输入：字节流，加密秘钥  
    public static byte[] AESEncrypt(byte[] inputByteArray, string strKey)
    {
        // Same layout as the string overload, so either output decrypts with AESDecrypt(byte[],
        // string).
        SymmetricAlgorithm aes = Rijndael.Create();
        aes.Padding = PaddingMode.None;

        int blockBytesNeedToFill = (inputByteArray.Length + 1) % 16;
        int realBlockNeedToFill = 0;
        if (blockBytesNeedToFill != 0)
        {
            realBlockNeedToFill = 16 - blockBytesNeedToFill;
        }
        //计算所需空间  
        int newStreamPlaceholderLength = inputByteArray.Length + 1 + realBlockNeedToFill;
        byte[] newStreamPlaceholder = new byte[newStreamPlaceholderLength];
        Buffer.BlockCopy(inputByteArray, 0, newStreamPlaceholder, 0, inputByteArray.Length);
        newStreamPlaceholder[newStreamPlaceholder.Length - 1] = Convert.ToByte(realBlockNeedToFill);

        aes.Key = Encoding.UTF8.GetBytes(strKey);
        aes.IV = _iv;

        MemoryStream _Memory = new MemoryStream();
        CryptoStream _Encrypt = new CryptoStream(_Memory, aes.CreateEncryptor(),
            CryptoStreamMode.Write);

        _Encrypt.Write(newStreamPlaceholder, 0, newStreamPlaceholder.Length);
        _Encrypt.FlushFinalBlock();

        byte[] cipherBytes = _Memory.ToArray();

        _Encrypt.Close();
        _Memory.Close();

        return cipherBytes;
    }  

    //解密  
    //输入: 字节流，解密秘钥  
    //输出: 字节流  
    public static byte[] AESDecrypt(byte[] cipherText, string strKey)
    {
        SymmetricAlgorithm aes = Rijndael.Create();
        aes.Key = Encoding.UTF8.GetBytes(strKey);
        aes.IV = _iv;
        aes.Padding = PaddingMode.None;

        byte[] fromEncrypt = new byte[cipherText.Length];

        //读取密文  
        MemoryStream _Memory = new MemoryStream(cipherText);
        CryptoStream _Decrypt = new CryptoStream(_Memory, aes.CreateDecryptor(), CryptoStreamMode.Read);
        _Decrypt.Read(fromEncrypt, 0, fromEncrypt.Length);

        // The fill count is read from the last decrypted byte; for 32 bytes ending in 11,
        // plainBytes gets 32-1-11 = 20 bytes. Empty input gives an empty result.
        int realBlockFill = fromEncrypt.Length > 0 ? Convert.ToInt32(fromEncrypt[fromEncrypt.Length - 1]) : 0;
        byte[] plainBytes = new byte[Math.Max(0, fromEncrypt.Length - 1 - realBlockFill)];
        Buffer.BlockCopy(fromEncrypt, 0, plainBytes, 0, plainBytes.Length);
        _Decrypt.Close();
        _Memory.Close();
        return plainBytes;
    }


	#region	AES加密

    // AES加密  
    //输入：字符串  
    //输出：字符串  
    public static string AESEncrypt(string plainText)
    {
        // Uses SecretKey rather than a key argument and returns Base64, so only AESDecrypt(string)
        // reverses it.
        SymmetricAlgorithm aes = Rijndael.Create();
        aes.KeySize = SecretKeySize;
        aes.Padding = PaddingMode.None;
        byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);

        int blockBytesNeedToFill = (plainBytes.Length + 1) % 16;
        int realBlockNeedToFill = 0;
        if (blockBytesNeedToFill != 0)
        {
            realBlockNeedToFill = 16 - blockBytesNeedToFill;
        }
        //计算所需空间  
        int newStreamPlaceholderLength = plainBytes.Length + 1 + realBlockNeedToFill;
        byte[] newStreamPlaceholder = new byte[newStreamPlaceholderLength];
        Buffer.BlockCopy(plainBytes, 0, newStreamPlaceholder, 0, plainBytes.Length);
        newStreamPlaceholder[newStreamPlaceholder.Length - 1] = Convert.ToByte(realBlockNeedToFill);

        aes.Key = Encoding.UTF8.GetBytes(SecretKey);

        aes.IV = _iv;

        MemoryStream _Memory = new MemoryStream();
        CryptoStream _Encrypt = new CryptoStream(_Memory, aes.CreateEncryptor(), CryptoStreamMode.Write);
        _Encrypt.Write(newStreamPlaceholder, 0, newStreamPlaceholder.Length);
        _Encrypt.FlushFinalBlock();

        byte[] cipherBytes = _Memory.ToArray();

        _Encrypt.Close();
        _Memory.Close();

        return Convert.ToBase64String(cipherBytes);
    }
    // AES解密  
    //输入：字符串  
    //输出：字符串  
    public static string AESDecrypt(string cipher)
    {
        byte[] input = Convert.FromBase64String(cipher);
        SymmetricAlgorithm aes = Rijndael.Create();
        aes.KeySize = SecretKeySize;

        aes.Key = Encoding.UTF8.GetBytes(SecretKey);
        aes.IV = _iv;
        aes.Padding = PaddingMode.None;

        byte[] fromEncrypt = new byte[input.Length];

        //读取密文  
        MemoryStream _Memory = new MemoryStream(input);
        CryptoStream _Decrypt = new CryptoStream(_Memory, aes.CreateDecryptor(), CryptoStreamMode.Read);
        _Decrypt.Read(fromEncrypt, 0, fromEncrypt.Length);

        // Empty input leaves no last byte, so this index is out of range and throws.
        int realBlockFill = Convert.ToInt32(fromEncrypt[fromEncrypt.Length - 1]);
        byte[] plainBytes = new byte[fromEncrypt.Length - 1 - realBlockFill];
        Buffer.BlockCopy(fromEncrypt, 0, plainBytes, 0, plainBytes.Length);

        _Decrypt.Close();
        _Memory.Close();
        return Encoding.UTF8.GetString(plainBytes);
    }
	#endregion
}
