/// <summary>
/// A store channel: purchases, consumables and restore.
/// </summary>
public interface IAlralioIAP
{
    void Init(AlralioChlCfg cfg, AlralioIAPInitParams p);
    void Free();
    void Purchase(string id);
    void Consume(string id);
    void Restore();
}
