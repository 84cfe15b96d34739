/// <summary>
/// An analytics channel: level starts and results, purchases and the user's level.
/// </summary>
public interface IAlralioAnalytics
{
    void Init(AlralioChlCfg cfg);
    void Free();
    void StartLevel(string levelName);
    void FinishLevel(string levelName);
    void FailLevel(string levelName);
    void Purchase(string id);
    void SetUserLevel(int level);
}
