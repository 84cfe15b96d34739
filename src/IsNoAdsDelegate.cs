/// <summary>
/// A parameterless check returning a bool; the ads channel's SetAdsCheck takes one.
/// </summary>
public delegate bool IsNoAdsDelegate();
