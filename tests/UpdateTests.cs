/*
 * Tests GameMain's start and self-update end to end. MakeScene builds the scene, and Program.Run
 * drives it against World's package, device and server folders, with online.cfg pointing at the
 * server folder through a file URL. ServerPackage writes an update file in the count, length,
 * path, bytes layout that the update reader expects. Outcomes are read from the console log, the
 * device files, Application.quitRequested and the type of GameMain.injector.
 */
using System.IO;
using Context;
using UnityEngine;
using Xunit;

/// <summary>The start and self-update through GameMain, as the example joins it.</summary>
public class UpdateTests : World
{
    const string Update = "updates/1.0.0.0-1.0.0.1";

    /// <summary>
    /// entries alternate a relative path and its bytes, so the count written is half their number.
    /// </summary>
    static void ServerPackage(string path, params object[] entries)
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(ms);
        writer.Write(entries.Length / 2);
        for (int i = 0; i < entries.Length; i += 2)
        {
            byte[] bytes = (byte[])entries[i + 1];
            writer.Write(bytes.Length);
            writer.Write((string)entries[i]);
            writer.Write(bytes);
        }
        FileHelper.SaveFile(Server + "/" + path, ms.ToArray());
    }

    static GameMain Start()
    {
        GameMain main = Program.MakeScene().GetComponent<GameMain>();
        Program.Run(0);
        return main;
    }

    [Theory]
    [InlineData("1.0.0.0")]
    [InlineData(null)]
    public void UpToDateOrNoAnswer_StartsTheGameFromThePackage(string serverVersion)
    {
        // With null, the server has no version.txt, and the game must still start from the
        // package.
        if (serverVersion != null) FileHelper.SaveFile(Server + "/version.txt", serverVersion);

        GameMain main = Start();

        Assert.Equal("InternalEntry", main.injector.GetType().Name);
        // The sc bundle is read through the jar URL into the package, and no prefabs folder is
        // made on the device.
        Assert.Contains("sc: jar:file://" + Package + "!/assets/prefabs/sc/sc.bundle", log.ToString());
        Assert.False(Directory.Exists(Device + "/prefabs"));
    }

    [Fact]
    public void UpdateApplied_SavesFilesAndVersion_AndStartsFromTheDeviceCopy()
    {
        FileHelper.SaveFile(Server + "/version.txt", "1.0.0.1");
        byte[] sc = File.ReadAllBytes(Package + "/assets/prefabs/sc/sc.bundle");
        // The package carries a copy of the shipped sc bundle plus one new file, so the game can
        // load sc from the device.
        ServerPackage(Update, "sc/sc.bundle", sc, "ui/new.txt", new byte[] { 7 });

        GameMain main = Start();

        // Files land under Device/prefabs and the new version is saved. sc now loads from a file
        // URL on the device, and nothing asks to quit.
        Assert.Equal(new byte[] { 7 }, File.ReadAllBytes(Device + "/prefabs/ui/new.txt"));
        Assert.Equal("1.0.0.1", File.ReadAllText(Device + "/version.txt"));
        Assert.Contains("sc: file:///" + Device + "/prefabs/sc/sc.bundle", log.ToString());
        Assert.Equal("InternalEntry", main.injector.GetType().Name);
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void PackageNewerThanDevice_WipesTheDevicePrefabs()
    {
        FileHelper.SaveFile(Device + "/version.txt", "1.0.0.1");
        FileHelper.SaveFile(Device + "/prefabs/ui/old.txt", "old");
        FileHelper.SaveFile(Package + "/assets/version.txt", "1.0.0.2");

        Start();

        Assert.False(Directory.Exists(Device + "/prefabs"));
    }

    [Theory]
    [InlineData("1.0.1.0", null, false, "更新失败，原因: 无法找到更新资源，请直接下载最新的应用")]
    [InlineData("1.0.0.40", null, false, "更新失败，原因: 无法找到更新资源，请直接下载最新的应用")]
    [InlineData("1.0.0.1", null, false, "更新失败，原因: 更新包下载失败")]
    [InlineData("1.0.0.1", "../../escaped.txt", false, "更新失败，原因: 更新包解压缩失败")]
    [InlineData("1.0.1.0", null, true, "网络异常，请检查手机网络")]
    public void Failure_ShowsTheAlert_AndItsConfirmQuits(string serverVersion, string entry, bool offline, string alert)
    {
        FileHelper.SaveFile(Server + "/version.txt", serverVersion);
        if (entry != null) ServerPackage(Update, "ui/a.txt", new byte[1], entry, new byte[1]);
        if (offline) Application.internetReachability = NetworkReachability.NotReachable;

        GameMain main = Start();

        // The alert text shows in the log under lAlter. quit is requested, no injector is set and
        // no version is saved.
        Assert.Contains("[lAlter] " + alert, log.ToString());
        Assert.True(Application.quitRequested);
        Assert.Null(main.injector);
        Assert.False(File.Exists(Device + "/version.txt"));
    }

    [Fact]
    public void UpdateVersion_ParsesFourNumbers_AndOrdersByColdThenUpdate()
    {
        UpdateVersion v = new UpdateVersion();
        Assert.True(v.Parse("2.3.4.5"));
        Assert.Equal("2.3.4.5", v.ToString());
        Assert.False(v.Parse("1.2.3"));
        Assert.False(v.Parse("1.x.3.4"));
        Assert.Equal("1.0.0.0", v.ToString());

        UpdateVersion a = new UpdateVersion(), b = new UpdateVersion();
        a.Parse("9.9.1.0");
        b.Parse("1.0.0.39");
        Assert.True(a > b);
        Assert.True(b < a);
        b.Parse("1.0.1.0");
        Assert.True(a == b);
        Assert.False(a != b);
        Assert.False(a == null);
        Assert.True(a != null);
    }

    [Fact]
    public void PathFilter_PrefersTheDeviceCopy_AndEscapesTheFileName()
    {
        Assert.Equal("jar:file://" + Package + "!/assets/prefabs/a/b.txt", Driver.GetPath("a/b.txt"));
        FileHelper.SaveFile(Device + "/prefabs/a/b.txt", "");
        Assert.Equal("file:///" + Device + "/prefabs/a/b.txt", Driver.GetConfigPath("a/b.txt"));

        // Only the part after the last '/' is escaped: a space becomes %20 and '+' becomes %2b,
        // while the folder "a b" keeps its space. A string with no '/' is escaped whole.
        Assert.Equal("http://h/a b/c%20d%2b.txt", PathFilter.UrlEncode("http://h/a b/c d+.txt"));
        Assert.Equal("a%20b", PathFilter.UrlEncode("a b"));
    }
}
