/*
 * Static string helpers: an MD5 hex digest and Base64 of UTF-8 text, plus regex checks for
 * passwords, emails and phone numbers.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

public class MixGoUtils
{
    public static string GetMD5(string myString)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] fromData = System.Text.Encoding.UTF8.GetBytes(myString);
        byte[] targetData = md5.ComputeHash(fromData);
        string byte2String = null;
        for (int i = 0; i < targetData.Length; i++)
        {
            // Each byte becomes two lowercase hex digits, so the 16-byte digest gives 32
            // characters.
            byte2String += targetData[i].ToString("x2");
        }
        return byte2String;
    }

    public static string Base64Enc(string myString)
    {
        // UTF-8 on every platform, as the receivers decode it.
        byte[] bytes = Encoding.UTF8.GetBytes(myString);
        string encodeStr = Convert.ToBase64String(bytes);
        return encodeStr;
    }

    public static bool IsValidUserName(string name)
    {
        return true;
    }

    public static bool IsValidPassword(string name)
    {
        // Six to fifteen characters with no space anywhere: "abc123" passes, while "abc 123" fails
        // on the lookahead.
        return  Regex.IsMatch(name, "^(?!.* ).{6,15}$");
    }

    public static bool IsValidEmailAddress(string email)
    {
        return Regex.IsMatch(email, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
    }

    public static bool IsValidPhoneNumber(string phone)
    {
        // Exactly eleven digits with 1 first: "10000000000" passes, and a ten-digit number fails.
        return Regex.IsMatch(phone,"^1[0-9]{10}$");
    }

    public static void DebugLog(string msg)
    {

    }
}
