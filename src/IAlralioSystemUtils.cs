/// <summary>
/// The platform's system services: a short message and the exit dialog.
/// </summary>
public interface IAlralioSystemUtils
{
    void Init(AlralioChlCfg cfg);
    void Free();
    void ShowMessage(string msg);
    void CallExitUI();
}
