using System.Collections.Generic;

/// <summary>
/// The channel config: which plugin classes this build uses, their params, prices and the app's page.
/// </summary>
public class AlralioChlCfg
{
    public string chlName = "";
    public string appUrl = "";

    public string adsClassName = "";
    public string analyticsClassName = "";
    public string iapClassName = "";
    public string shareClassName = "";
    public string systemUtilsClassName = "";

    public Dictionary<string, string> adsParams = new Dictionary<string, string>();
    public Dictionary<string, string> analyticsParams = new Dictionary<string, string>();
    public Dictionary<string, string> iapParams = new Dictionary<string, string>();
    public Dictionary<string, string> shareParams = new Dictionary<string, string>();
    public Dictionary<string, string> systemUtilsParams = new Dictionary<string, string>();
    public Dictionary<string, double> priceDict = new Dictionary<string, double>();
}
