/// <summary>
/// Callback signature for an ads failure, given its message text.
/// </summary>
public delegate void AdsLoadFailDelegate(string message);
