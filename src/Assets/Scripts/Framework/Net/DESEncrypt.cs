/*
 * Encrypts and decrypts request text with DES in CBC mode with PKCS7 padding, taking UTF-8 text
 * and producing Base64. The public pairs differ only in which fixed key they pass to the private
 * Encrypt and Decrypt. Data must therefore be decrypted with the same pair that encrypted it.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 请求数据加解密：DES-CBC，PKCS7 填充，key = IV，结果为 Base64
/// </summary>
public static class DESEncrypt
{
    // 主接口（BaseURL）的密钥
    private const string Key = "stonesk1";
    // GangSDK 好友接口的密钥
    private const string GangsdkKey = "gangsdk1";

    public static string Encrypt(string str)
    {
        return Encrypt(str, Key);
    }

    public static string Decrypt(string str)
    {
        return Decrypt(str, Key);
    }

    public static string GangsdkEncrypt(string str)
    {
        return Encrypt(str, GangsdkKey);
    }

    public static string GangsdkDecrypt(string str)
    {
        return Decrypt(str, GangsdkKey);
    }

    private static string Encrypt(string str, string key)
    {
        using (DES des = CreateDES(key))
        using (MemoryStream ms = new MemoryStream())
        {
            // The CryptoStream is disposed before ToArray so its final padded block is written.
            // Example: 5 UTF-8 bytes pad to 8 and give 12 Base64 characters, while 16 bytes gain a
            // full 8-byte padding block and give 32.
            using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
            {
                byte[] data = Encoding.UTF8.GetBytes(str);
                cs.Write(data, 0, data.Length);
            }
            return Convert.ToBase64String(ms.ToArray());
        }
    }

    private static string Decrypt(string str, string key)
    {
        using (DES des = CreateDES(key))
        using (MemoryStream ms = new MemoryStream())
        {
            using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
            {
                // Text that is not valid Base64 throws here, and ciphertext made with another key
                // usually fails with a padding error when the stream closes.
                byte[] data = Convert.FromBase64String(str);
                cs.Write(data, 0, data.Length);
            }
            return Encoding.UTF8.GetString(ms.ToArray());
        }
    }

    private static DES CreateDES(string key)
    {
        DES des = DES.Create();
        des.Mode = CipherMode.CBC;
        des.Padding = PaddingMode.PKCS7;
        // DES takes exactly 8 key bytes, so each key constant must be 8 ASCII characters or this
        // assignment throws.
        des.Key = Encoding.ASCII.GetBytes(key);
        des.IV = Encoding.ASCII.GetBytes(key);
        return des;
    }
}
