/// <summary>
/// Signature for a handler that gets one message string and returns nothing.
/// </summary>
public delegate void ShareResultDelegate(string message);
