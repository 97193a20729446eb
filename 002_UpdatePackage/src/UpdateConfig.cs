using System;

/// <summary>
/// 更新升级配置文件,第一次打进包中的，以后的自动更新都在persisent目录
/// 更新列表在其它放置，不和通用资源放一起，防止出现：先更新配置，更新号后，下载新的配置
/// </summary>
[Serializable]
public class UpdateConfig
{
    /// <summary>
    /// 更新服务器列表的url
    /// </summary>
    public string sl_url = "http://update.example/serverList";

    /// <summary>
    /// 更新地址
    /// </summary>
    public string url = "http://update.example/android/app1/android";

    public static string GetVersionInternalServerList()
    {
        // Always returns null.
        return null;
    }
}
