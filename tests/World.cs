using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One engine world for each test: a fresh copy of the package as dataPath, an empty device folder,
/// a server folder that the device's online.cfg points at, and the console kept in log.
/// </summary>
public abstract class World : IDisposable
{
    static readonly string root = Path.Combine(Path.GetTempPath(), "hotupdate-tests-" + Environment.ProcessId);
    protected static readonly string Package = Path.Combine(root, "package");
    protected static readonly string Device = Path.Combine(root, "device");
    protected static readonly string Server = Path.Combine(root, "server");
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected World()
    {
        Player.Reset();
        if (Directory.Exists(root)) Directory.Delete(root, true);
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "assets"), "*", SearchOption.AllDirectories))
            FileHelper.SaveFile(Path.Combine(Package, "assets", Path.GetRelativePath(AppContext.BaseDirectory + "assets", file)), File.ReadAllBytes(file));
        Directory.CreateDirectory(Server);
        Application.dataPath = Package;
        Application.persistentDataPath = Device;
        FileHelper.SaveFile(Device + "/online.cfg", "{\"url\":\"file://" + Server + "\"}");
        new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").calls.Clear();
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Player.Reset();
    }

    protected static void RunFrames()
    {
        while (Player.Frame()) { }
    }
}
