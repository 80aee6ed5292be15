using System;
using System.Security.Cryptography;
using System.Text;
using JsonFx.Json;

/// <summary>
/// Hashes, signatures and the device-bound cipher of saves and wealth. Runs in static initializers,
/// so nothing here may depend on The.
/// </summary>
public static class Encryption
{
    private static byte[] Bytes(string s)
    {
        return Encoding.UTF8.GetBytes(s ?? string.Empty);
    }

    /// <summary>
    /// SHA-1: 20 bytes.
    /// </summary>
    public static byte[] Hash(string s)
    {
        return SHA1.HashData(Bytes(s));
    }

    public static byte[] Md5(string s)
    {
        return MD5.HashData(Bytes(s));
    }

    /// <summary>
    /// The same on every run and device; may be negative.
    /// </summary>
    public static int HashInt(string s)
    {
        return BitConverter.ToInt32(Md5(s), 0);
    }

    /// <summary>
    /// The save hash: lower-case hex of the MD5.
    /// </summary>
    public static string HashString(string s)
    {
        return Convert.ToHexString(Md5(s)).ToLowerInvariant();
    }

    public static string Serialize(object o)
    {
        return JsonWriter.Serialize(o);
    }

    private static Aes Cipher()
    {
        Aes aes = Aes.Create();
        aes.Key = GlobalSetup.AiRandom();
        aes.IV = GlobalSetup.iv;
        return aes;
    }

    /// <summary>
    /// AES-128 with the device-derived key and iv, as Base64.
    /// </summary>
    public static string Encrypt(string plain)
    {
        using (Aes aes = Cipher())
        {
            byte[] bytes = Bytes(plain);
            return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
        }
    }

    public static string AutoDecryptJson(byte[] data)
    {
        return data == null ? null : AutoDecryptJson(Encoding.UTF8.GetString(data));
    }

    /// <summary>
    /// Accepts plain JSON, Base64 of plain JSON, or Encrypt output; null for anything else.
    /// </summary>
    public static string AutoDecryptJson(string data)
    {
        if (string.IsNullOrEmpty(data) || IsDecrypted(data))
        {
            return string.IsNullOrEmpty(data) ? null : data;
        }
        byte[] bytes;
        try
        {
            bytes = Convert.FromBase64String(data.Trim());
        }
        catch (FormatException)
        {
            return null;
        }
        string text = Decrypt(bytes);
        if (text == null || !IsDecrypted(text))
        {
            text = Encoding.UTF8.GetString(bytes);
        }
        return IsDecrypted(text) ? text : null;
    }

    private static string Decrypt(byte[] bytes)
    {
        try
        {
            using (Aes aes = Cipher())
            {
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static bool IsDecrypted(string s)
    {
        return s.TrimStart().StartsWith("{");
    }
}
