using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts strings with DES for SecurePlayerPrefs. The key is derived from the password with a
/// random IV as salt; the result is the IV followed by the cipher text, in Base64.
/// </summary>
public class DESEncryption
{
    private const int Iterations = 1000;

    public string Encrypt(string plainText, string password)
    {
        using (DES des = DES.Create())
        {
            des.GenerateIV();
            byte[] key = Rfc2898DeriveBytes.Pbkdf2(password, des.IV, Iterations, HashAlgorithmName.SHA1, 8);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                memoryStream.Write(des.IV, 0, des.IV.Length);
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, des.CreateEncryptor(key, des.IV), CryptoStreamMode.Write))
                {
                    byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
                    cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                }
                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }
    }

    /// <summary>
    /// False, with an empty result, when the text is not Base64, too short, or was encrypted with
    /// another password.
    /// </summary>
    public bool TryDecrypt(string cipherText, string password, out string plainText)
    {
        plainText = string.Empty;
        try
        {
            byte[] data = Convert.FromBase64String(cipherText);
            using (DES des = DES.Create())
            {
                byte[] iv = new byte[des.BlockSize / 8];
                if (data.Length <= iv.Length)
                    return false;
                Array.Copy(data, iv, iv.Length);
                byte[] key = Rfc2898DeriveBytes.Pbkdf2(password, iv, Iterations, HashAlgorithmName.SHA1, 8);
                byte[] plain = des.CreateDecryptor(key, iv).TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                plainText = Encoding.UTF8.GetString(plain);
                return true;
            }
        }
        catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException)
        {
            return false;
        }
    }
}
