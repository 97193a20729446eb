using System;
using UnityEngine;

/// <summary>
/// 本地路径管理器，以后再里面添加自定义逻辑判断路径返回优先级
/// game/prefabs
/// </summary>
public class PathFilter
{
    public const string HEADER = "file:///";
    public const string PREFABS = "/prefabs/";
    public const string UPDATES = "/updates/";
    public const string VERSION = "/version.txt";
    public const string ONLINE_CFG = "/online.cfg";
    public const string LOGO = "ui/view/LogoView.assetbundle";
    public const string LOADING = "ui/view/LoadingView.assetbundle";
    public const string LOGO_ATLAS = "ui/atlas/LogoView.assetbundle";
    public const string LOADING_ATLAS = "ui/atlas/LoginViewAtlas.assetbundle";

    public string pkgPath;          //patch目录
    public string devicePath;       //本地目录
    public string deviceLoadPath;      //手机存储资源时的加载路径

    static PathFilter _inst;
    private PathFilter()
    {
        InitPath();
    }

    private void InitPath()
    {
        // Points inside the app's archive through Application.dataPath using the jar:file
        // "!/assets" URL form.
        pkgPath = "jar:file://" + Application.dataPath + "!/assets";
        devicePath = Application.persistentDataPath;
        deviceLoadPath = HEADER + devicePath;
    }

    public static PathFilter inst
    {
        get
        {
            return _inst ?? (_inst = new PathFilter());
        }
    }

    public string GetPrefabsUrl(string ends)
    {
        if (System.IO.File.Exists(devicePath + PREFABS + ends))
            return deviceLoadPath + PREFABS + ends;
        else
            return pkgPath + PREFABS + ends;
    }

    public static string UrlEncode(string url)
    {
        int idx = url.LastIndexOf('/');
        if (idx >= url.Length)
        {
            return url;
        }
        string path = url.Substring(0, idx + 1);
        string filename = url.Substring(idx + 1);
        // EscapeURL encodes spaces as '+', which is replaced by %20. "my file.txt" becomes
        // "my%20file.txt", while the directory part stays untouched.
        filename = WWW.EscapeURL(filename).Replace("+", "%20");
        return path + filename;
    }
}
