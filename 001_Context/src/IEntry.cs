namespace Interface.Base
{
    /// <summary>
    /// 游戏入口，GameMain从sc/sc.bundle中创建
    /// </summary>
    public interface IEntry
    {
        IInjector injector { get; }
    }
}
