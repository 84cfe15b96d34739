/// <summary>
/// Callback signature for a rewarded video, given the reward's type and amount.
/// </summary>
public delegate void AdsVideoRewarded(string type, int amount);
