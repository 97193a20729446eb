/*
 * Wraps an UpdateResController built for a host MonoBehaviour. Setup starts its update attempt,
 * and on success the host's GameObject gets an "OnUpdateComplete" message. The static helpers
 * resolve paths through PathFilter's prefab lookup.
 */
using UnityEngine;

/// <summary>
/// 处理系统更新逻辑
/// </summary>
public class Driver
{
    public static string VersionShow = "1.0.0";

    /// <summary>
    /// 本地路径
    /// </summary>
    public static string GetPath(string path)
    {
        return PathFilter.inst.GetPrefabsUrl(path);
    }

    /// <summary>
    /// 本地配置路径
    /// </summary>
    public static string GetConfigPath(string config)
    {
        return GetPath(config);
    }

    private readonly MonoBehaviour context;
    private readonly UpdateResController controller;

    public Driver(MonoBehaviour gameMain)
    {
        context = gameMain;
        controller = new UpdateResController(gameMain);
    }

    public void Setup()
    {
        controller.TryUpdate(OnUpdateOK);
    }

    //消息监听传递
    private void OnUpdateOK()
    {
        // SendMessage calls a method with this name on every component of the host's GameObject.
        context.SendMessage("OnUpdateComplete");
    }

    public void ClearResources()
    {
        controller.ClearResources();
    }
}
