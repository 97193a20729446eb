// Plain stand-in for the game's update server, on 127.0.0.1: a file under the folder is served as it
// is; a folder updates/<from>-<to> is served as an update package in the format that
// UpdateResController.SavePkg reads (Int32 count; then for each file Int32 length, its path relative
// to that folder as a BinaryWriter string, its bytes); anything else is 404.
using System;
using System.IO;
using System.Net;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: dotnet run --project stubs/UpdateServer -- <folder> <port>");
            return 2;
        }
        string root = Path.GetFullPath(args[0]);
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + args[1] + "/");
        listener.Start();
        Console.WriteLine("serving " + root + " on http://127.0.0.1:" + args[1]);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string path = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/')));
            byte[] body = null;
            if (path.StartsWith(root) && File.Exists(path))
                body = File.ReadAllBytes(path);
            else if (path.StartsWith(Path.Combine(root, "updates") + "/") && Directory.Exists(path))
                body = Pack(path);
            context.Response.StatusCode = body == null ? 404 : 200;
            Console.WriteLine(context.Request.Url.AbsolutePath + " " + context.Response.StatusCode);
            if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    static byte[] Pack(string folder)
    {
        string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
        MemoryStream ms = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(ms);
        writer.Write(files.Length);
        foreach (string file in files)
        {
            byte[] bytes = File.ReadAllBytes(file);
            writer.Write(bytes.Length);
            writer.Write(Path.GetRelativePath(folder, file).Replace('\\', '/'));
            writer.Write(bytes);
        }
        writer.Flush();
        return ms.ToArray();
    }
}
