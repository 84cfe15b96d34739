/// <summary>
/// A share channel.
/// </summary>
public interface IAlralioShare
{
    void Init(AlralioChlCfg cfg, AlralioShareInitParams p);
    void Free();
    void Open(string title, string content, string url, string imagePath);
}
