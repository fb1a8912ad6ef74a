/*
 * Stores strings in PlayerPrefs under the MD5 hex digest of the caller's key, with values
 * encrypted by DESEncryption using the given password. Reads hash the key the same way and decrypt
 * the stored value.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

using Object = UnityEngine.Object;

public static class SecurePlayerPrefs
{
    public static void SetString(string key, string value, string password)
    {
        var crypter = new DESEncryption();
        var secretKey = GenerateMD5(key);
        var encryptedString = crypter.Encrypt(value, password);
        UnityEngine.PlayerPrefs.SetString(secretKey, encryptedString);
    }

    public static string GetString(string key, string password)
    {
        var secretkey = GenerateMD5(key);

        if (UnityEngine.PlayerPrefs.HasKey(secretkey))
        {
            var crypter = new DESEncryption();

            var encrypted = UnityEngine.PlayerPrefs.GetString(secretkey);
            string decrypted;

            crypter.TryDecrypt(encrypted, password, out decrypted);
            return decrypted;
        }

        // A missing key yields an empty string; the three-argument overload returns defaultValue
        // instead.
        return string.Empty;

    }

    public static string GetString(string key, string defaultValue, string password)
    {
        if (HasKey(key))
        {
            return GetString(key, password);
        }
        return defaultValue;
    }

    public static bool HasKey(string key)
    {
        var secretKey = GenerateMD5(key);
        return UnityEngine.PlayerPrefs.HasKey(secretKey);
    }

    private static string GenerateMD5(string text)
    {
        MD5 md5 = MD5.Create();
        byte[] textDataBytes = Encoding.UTF8.GetBytes(text);
        byte[] hash = md5.ComputeHash(textDataBytes);

        StringBuilder hashedString = new StringBuilder();

        for (int i = 0; i < hash.Length; i++)
        {
            // "X2" writes each of the 16 digest bytes as two uppercase hex digits, giving a
            // 32-character key, for example "9E" for a byte of 158.
            hashedString.Append(hash[i].ToString("X2"));
        }

        return hashedString.ToString();
    }
}
