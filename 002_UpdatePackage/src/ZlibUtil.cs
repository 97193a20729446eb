/*
 * Compresses and expands byte arrays with zlib by writing them through a ZOutputStream into a
 * MemoryStream and copying out whatever the memory stream then holds.
 */
using System.IO;
using zlib;

public class ZlibUtil
{

    /// <summary>

    /// zlib压缩

    /// </summary>

    /// <param name="bytes"></param>

    /// <returns></returns>

    public static byte[] Compress(byte[] bytes)
    {

        using (MemoryStream memoryStream = new MemoryStream())
        {

            // Level 9 asks for the strongest compression; finish writes the closing data of the
            // stream before the bytes are copied out.
            ZOutputStream outZStream = new ZOutputStream(memoryStream, 9);

            outZStream.Write(bytes, 0, bytes.Length);

            outZStream.finish();

            outZStream.Flush();

            memoryStream.Position = 0;

            byte[] buffer = new byte[memoryStream.Length];

            memoryStream.Read(buffer, 0, buffer.Length);

            return buffer;

        }

    }

    /// <summary>

    /// zlib解压

    /// </summary>

    /// <param name="bytes"></param>

    /// <returns></returns>

    public static byte[] DeCompress(byte[] bytes)
    {

        using (MemoryStream memoryStream = new MemoryStream())
        {

            // Built without a level, the ZOutputStream inflates whatever is written to it, so the
            // memory stream receives the expanded bytes.
            ZOutputStream outZStream = new ZOutputStream(memoryStream);

            outZStream.Write(bytes, 0, bytes.Length);

            outZStream.Flush();

            memoryStream.Position = 0;

            byte[] buffer = new byte[memoryStream.Length];

            memoryStream.Read(buffer, 0, buffer.Length);

            return buffer;

        }

    }

}
