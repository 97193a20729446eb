using UnityEngine;

/// <summary>
/// 常量定义
/// </summary>
public class PathConst
{
    /// <summary>
    /// 开发时切到本地持久化目录下的sc/sc.bundle路径
    /// 发布后载入StreamingAssets下的
    /// </summary>
    public const string SC_PATH = "sc/sc.bundle";
}
