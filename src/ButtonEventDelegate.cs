/// <summary>
/// Callback signature for a button event, taking no arguments and returning nothing.
/// </summary>
public delegate void ButtonEventDelegate();
