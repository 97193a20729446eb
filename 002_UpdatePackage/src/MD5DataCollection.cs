/*
 * A dictionary of MD5Data keyed by key. Init fills it from manifest text. It can be written back
 * in one pass by Save, or line by line through OpenStream, Write and CloseStream, which share the
 * writer field and must be called in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// MD5数据的集合，并维护
/// </summary>
public class MD5DataCollection : Dictionary<string, MD5Data>
{
    StreamWriter writer = null;

    public MD5DataCollection()
        : base()
    {

    }

    public MD5DataCollection(string content)
        : base()
    {
        Init(content);
    }

    public void Init(string content)
    {
        // Clears first, so calling Init again replaces the contents instead of merging.
        base.Clear();
        if (string.IsNullOrEmpty(content))
            return;
        // CRLF is normalised to LF. Blank or malformed lines fail TryParse and are skipped.
        content = content.Replace("\r\n", "\n");
        string[] lines = content.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            MD5Data data = MD5Data.TryParse(lines[i]);
            if (data != null)
            {
                try
                {
                    // Dictionary.Add throws on an existing key, so the first entry for a key wins
                    // and later ones are only logged.
                    Add(data.key, data);
                }
                catch (Exception)
                {
                    DebugUtil.LogWarning(data.key + "  duplicate!");
                }
            }
        }
    }

    /// <summary>
    /// 保存image的md5，一次性覆盖内容保存
    /// </summary>
    public bool Save(string path)
    {
        StreamWriter stream = null;
        try
        {
            // Overwrites any existing file. Lines follow the dictionary's enumeration order.
            stream = new StreamWriter(path);
            foreach (MD5Data md5 in Values)
            {
                stream.WriteLine(md5.ToString());
            }
            return true;
        }
        catch (Exception exp)
        {
            DebugUtil.LogWarning("save md5 file err: " + exp);
            return false;
        }
        finally
        {
            if (stream != null)
            {
                stream.Flush();
                stream.Close();
            }
        }
    }

    public void OpenStream(string path)
    {
        try
        {
            // On failure writer keeps its previous value, which is null if no stream was ever
            // opened, so Write then does nothing.
            writer = new StreamWriter(path);
        }
        catch (Exception exp)
        {
            DebugUtil.LogWarning("save md5 file err: " + exp);
        }
    }

    public void Write(string line)
    {
        if (writer != null)
        {
            writer.WriteLine(line);
        }
    }

    public void CloseStream()
    {
        if (writer != null)
        {
            writer.Flush();
            writer.Close();
            // Clearing it turns later Write calls into no-ops until OpenStream runs again.
            writer = null;
        }
    }
}
