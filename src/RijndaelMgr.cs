/*
 * AES helpers, CBC with PKCS7 padding by default. Encrypt128 turns a UTF-8 string into base64
 * ciphertext, and the two Decrypt overloads reverse it from raw bytes or base64 text after
 * skipping a leading header.
 */
using System;
using System.Security.Cryptography;
using System.Text;
public class RijndaelMgr
{

    public static string Encrypt128(string msg, string keys
    , CipherMode mode = CipherMode.CBC, PaddingMode padding = PaddingMode.PKCS7)
    {
        byte[] bytMsg = System.Text.Encoding.UTF8.GetBytes(msg);
        // The key bytes must be a valid AES key length or CreateEncryptor throws; ASCII here and
        // the UTF-8 used by Decrypt give identical bytes for ASCII keys.
        byte[] bytKey = System.Text.Encoding.ASCII.GetBytes(keys);

        ICryptoTransform encryptor = null;
        using (RijndaelManaged aes = new RijndaelManaged())
        {
            aes.Mode = mode;
            aes.Padding = padding;
            aes.KeySize = 128;
            // The IV is a new 16-byte array, built the same way in both Decrypt overloads, so with
            // the same key they invert this output.
            encryptor = aes.CreateEncryptor(bytKey, new byte[16]);
        }

        byte[] encrypted_byte = encryptor.TransformFinalBlock(bytMsg, 0, bytMsg.Length);
        encryptor.Dispose();

        return Convert.ToBase64String(encrypted_byte);
    }

    public static byte[] Decrypt(byte[] inputBytes, string keys, byte[] Header, CipherMode mode = CipherMode.CBC, PaddingMode padding = PaddingMode.PKCS7)
    {
        using RijndaelManaged aes = new RijndaelManaged();
        aes.Key = Encoding.UTF8.GetBytes(keys);
        aes.IV = new byte[16];
        aes.Mode = mode;
        aes.Padding = padding;
        using var decrypt = aes.CreateDecryptor();
        //返回解密后数据
        return decrypt.TransformFinalBlock(inputBytes, Header.Length, inputBytes.Length - Header.Length);
    }

    /// <summary>
    /// AES 解密。
    /// </summary>
    /// <param name="inputStr">输入数据。</param>
    /// <param name="keys">密钥。</param>
    public static string Decrypt(string inputStr, string keys, byte[] Header, CipherMode mode = CipherMode.CBC, PaddingMode padding = PaddingMode.PKCS7)
    {
        using RijndaelManaged aes = new RijndaelManaged();
        aes.Key = Encoding.UTF8.GetBytes(keys);
        aes.IV = new byte[16];
        aes.Mode = mode;
        aes.Padding = padding;
        using var decrypt = aes.CreateDecryptor();

        // Base64 is decoded before the header is skipped, so Header.Length counts decoded bytes.
        var inputBytes = Convert.FromBase64String(inputStr);
        //返回解密后数据
        var resultBytes = decrypt.TransformFinalBlock(inputBytes, Header.Length, inputBytes.Length - Header.Length);
        return Encoding.UTF8.GetString(resultBytes);
    }
}
