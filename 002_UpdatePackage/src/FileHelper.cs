/*
 * Blocking file helpers. LoadFile reads a path or URL through WWW and returns its text, or null
 * after logging the error. Both SaveFile overloads first create the target's directory, then write
 * text or bytes, and on failure return false with a warning. SaveJsonConfig serializes an object
 * with JsonFx and writes the result through the text SaveFile.
 */
using System;
using System.IO;
using UnityEngine;
using JsonFx.Serialization;

public class FileHelper
{
    public static string LoadFile(string path)
    {
        using (WWW www = new WWW(path))
        {
            // Busy-waits on the calling thread, so the method returns only once the request is
            // done.
            do { } while (!www.isDone);
            if (string.IsNullOrEmpty(www.error))
                return www.text;
            DebugUtil.Log(string.Format("Path: {0} LoadFile Error {1}", path, www.error));
            return null;
        }
    }

    public static bool SaveFile(string path, string content)
    {
        StreamWriter writer = null;
        try
        {
            string name = System.IO.Path.GetDirectoryName(path);
            if (!System.IO.Directory.Exists(name))
                System.IO.Directory.CreateDirectory(name);
            // Passing false overwrites an existing file instead of appending to it.
            writer = new StreamWriter(path, false);
            writer.Write(content);
            return true;
        }
        catch (Exception exp)
        {
            DebugUtil.LogWarning(exp + "\npath >>>> " + path + "  content >>>> " + content);
            return false;
        }
        finally
        {
            // Flush and Close run on both paths. writer stays null when opening the file threw, so
            // there is nothing to close.
            if (writer != null)
            {
                writer.Flush();
                writer.Close();
            }
        }
    }

    public static bool SaveFile(string path, byte[] content)
    {
        try
        {
            string name = System.IO.Path.GetDirectoryName(path);
            if (!System.IO.Directory.Exists(name))
                System.IO.Directory.CreateDirectory(name);
            File.WriteAllBytes(path, content);
            return true;
        }
        catch (Exception exp)
        {
            DebugUtil.LogWarning(exp + "\npath >>>> " + path + "  content >>>> " + content);
            return false;
        }
    }

    public static void SaveJsonConfig<T>(string path, T t)
    {
        try
        {
            string content = JsonWriter.Serialize(t);
            // SaveFile's bool result is dropped, so a failed write only shows up as SaveFile's own
            // warning.
            SaveFile(path, content);
        }
        catch (System.Exception exp)
        {
            DebugUtil.LogWarning(exp);
        }
    }
}
