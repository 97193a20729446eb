namespace Interface.Base
{
    /// <summary>
    /// 游戏入口提供的注入器
    /// </summary>
    public interface IInjector
    {
    }
}
