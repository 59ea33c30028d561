/*
 * Hashes a UTF-8 string with MD5 and returns the 16-byte digest as 32 hex characters, the form
 * saved for the auto-login password.
 */
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5 摘要（密码），小写十六进制
/// </summary>
public static class MD5Encrypt
{
    public static string Encrypt(string str)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
            StringBuilder sb = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                // "x2" pads each byte to two lowercase digits, e.g. byte 10 becomes "0a", keeping
                // the output at a fixed 32 characters.
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
