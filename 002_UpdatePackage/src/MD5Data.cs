/*
 * Holds one manifest line of the form key,md5,path. TryParse accepts only exactly three
 * comma-separated fields, and ToString writes the same form back. createMd5 returns the lowercase
 * hex MD5 of a string's UTF-8 bytes.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// MD5数据基本结构
/// </summary>
public class MD5Data
{
    public static MD5Data TryParse(string data)
    {
        string[] arr = data.Split(',');
        if (arr.Length != 3)
            return null;
        return new MD5Data() { key = arr[0], md5 = arr[1], path = arr[2] };
    }

    public static string createMd5(string checkString)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] src = Encoding.UTF8.GetBytes(checkString);
        byte[] buf = md5.ComputeHash(src);
        string md5result = "";
        string istr = "";
        foreach (byte b in buf)
        {
            istr = Convert.ToString(b, 16);
            // Single-digit values are zero-padded, so byte 0x0a gives "0a".
            if (istr.Length > 1)
                md5result += istr;
            else
                md5result += "0" + istr;
        }
        return md5result;
    }

    public string key = null;
    public string md5 = null;
    public string path = null;

    public override string ToString()
    {
        return key + "," + md5 + "," + path;
    }
}
