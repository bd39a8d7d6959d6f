/*
 * Computes MD5 digests of UTF-8 text as 32 lowercase hex characters and checks a given hash
 * against them. One MD5 instance is created on first use and shared by all calls.
 */
using UnityEngine;
using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

public class IAPMD5
{
    static MD5 MD5Hash = null;
    public IAPMD5()
    {
        
    }

    public static void InitMD5()
    {
        if (MD5Hash != null)
        {
            return;
        }
        // Create a new instance of MD5   
        MD5Hash = MD5.Create();
    }

    // Verify a hash against a string.
    public static bool VerifyMD5Hash(string input, string hash)
    {
        // get MD5
        string hashOfInput = GetMD5Hash(input);

        // Create a StringComparer an comare the hashes.
        StringComparer comparer = StringComparer.OrdinalIgnoreCase;

        // The ordinal comparison ignores case, so an uppercase hex hash of the same input also
        // matches.
        if (0 == comparer.Compare(hashOfInput, hash))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Each of the 16 digest bytes becomes two hex digits, for example 0x0A as "0a".
    /// </summary>
    public static string GetMD5Hash(string inputString)
    {
        // Creates the shared instance on demand, so callers never need to call InitMD5 first.
        InitMD5();
        // Convert the input string to a byte array and compute the hash.
        byte[] data = MD5Hash.ComputeHash(Encoding.UTF8.GetBytes(inputString));

        // Create a new Stringbuilder to collect the bytes
        // and create a string.
        StringBuilder sBuilder = new StringBuilder();

        // Loop through each byte of the hashed data   
        // and format each one as a hexadecimal string.   
        for (int i = 0; i < data.Length; i++)
            sBuilder.Append(data[i].ToString("x2"));

        // Return the hexadecimal string.   
        return sBuilder.ToString();
    }
}
