/*
 * Signs a message body as "timestamp,digest". The timestamp is the current Unix time in
 * milliseconds as decimal text. The digest is a lowercase hex HMAC-SHA256 of that text's UTF-8
 * bytes followed by the body, keyed with the UTF-8 bytes of secret. Hex output is built in the
 * shared Utils.StrBuilder.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class SignatureUtils
{
    //signature生成过程为：
    //1.取message中的纯body作为byte数组
    //2.取timeStamp(Unix时间戳毫秒单位）生成byte数组
    //3.声明一个容量为timeStamp长度+body长度的byte数组
    //4.将timeStamp数组和body数组顺序追加到容量为timeStamp长度+body长度的byte数组
    //5.对容量为timeStamp长度+body长度的byte数组进行HmacSHA256算法计算
    //6.将计算结果转换为16进制串，此时的长度应为64字节
    //7.此16进制串即为签名字符串signature
    const string secret = "YOUR_SIGNATURE_SECRET";


    public static string generateSignature(byte[] bytes)
    {
        string timeStamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        string digest = generateDigest(timeStamp, bytes);
        return join(timeStamp, digest);
    }

    private static string join(string timeStamp, string digest)
    {
        return timeStamp + "," + digest;
    }

    private static string generateDigest(string timeStamp, byte[] bytes)
    {
        byte[] timeStampBytes = Encoding.UTF8.GetBytes(timeStamp);
        // A null body signs the timestamp alone.
        int bodyLength = bytes == null ? 0 : bytes.Length;
        int combineLength = timeStampBytes.Length + bodyLength;
        byte[] combineBytes = new byte[combineLength];
        int index = 0;
        for (int i = 0; i < timeStampBytes.Length; i++)
        {
            // After this loop, index is the last timestamp slot, so the pre-increment below puts
            // body byte 0 right after it. With a 13-digit timestamp and a 3-byte body, the body
            // lands at 13, 14 and 15 of 16.
            index = i;
            combineBytes[index] = timeStampBytes[i];
        }
        for (int j = 0; j < bodyLength; j++)
        {
            index++;
            combineBytes[index] = bytes[j];
        }
        return sha256_HMAC(combineBytes);
    }

    private static string sha256_HMAC(byte[] input)
    {
        string hash;
        using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(SignatureUtils.secret)))
        {
            // The 32-byte hash becomes 64 hex characters.
            hash = SignatureUtils.ByteArrayToHexString(hmac.ComputeHash(input));
        }
        return hash;
    }

    public static string ByteArrayToHexString(byte[] ba)
    {
        // The shared builder is cleared first, so anything a caller had in it is lost. Each byte
        // gives two lowercase digits, so 0x0A becomes "0a".
        Utils.StrBuilder.Clear();
        foreach (byte b in ba)
        {
            Utils.StrBuilder.AppendFormat("{0:x2}", b);
        }
        return Utils.StrBuilder.ToString();
    }
}
