/*
 * Forwards game events to the Umeng analytics SDK. Init must run first: it takes the app key and
 * channel id from config, starts the SDK with them and turns SDK logging off. The other methods
 * pass level names, the user level and purchases straight through.
 */
using UnityEngine;

public class AnalyticsUmeng : AlralioAnalyticsBase {
	public string appKey;
	public string channelId;

	public override void Init(AlralioChlCfg cfg) {
		if (cfg.analyticsParams.ContainsKey ("appKey")) {
			appKey = cfg.analyticsParams ["appKey"];
		}

		if (cfg.analyticsParams.ContainsKey ("channelId")) {
			channelId = cfg.analyticsParams ["channelId"];
		}

		AlralioDebug.Log("AnalyticsUmeng - Init");
		Umeng.Analytics.StartWithAppKeyAndChannelId(appKey, channelId);
		Umeng.Analytics.SetLogEnabled (false);
	}

	public override void Free() {
	}

	public override void StartLevel(string levelName) {
		AlralioDebug.Log("AnalyticsUmeng - StartLevel");
		Umeng.GA.StartLevel (levelName);
	}

	/// <summary>
	/// The price comes from the shared config's price table and stays 0 for ids not listed there;
	/// each call reports a quantity of 1 from the app store source.
	/// </summary>
	public override void Purchase(string id) {
		AlralioDebug.Log("AnalyticsUmeng - Purchase");
		double price = 0;
		if (AlralioAppTool.cfg.priceDict.ContainsKey (id)) {
			price = AlralioAppTool.cfg.priceDict [id];
		}
		Umeng.GA.Pay (0, Umeng.GA.PaySource.AppStore, id, 1, price);
	}

	public override void FinishLevel (string levelName) {
		Umeng.GA.FinishLevel (levelName);
	}

	public override void FailLevel (string levelName) {
		Umeng.GA.FailLevel (levelName);
	}

	public override void SetUserLevel (int level) {
		Umeng.GA.SetUserLevel (level);
	}
}
