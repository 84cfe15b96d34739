/// <summary>
/// Signature for a handler given only a horizontal movement delta, deltaX.
/// </summary>
public delegate void TouchMoveRLDelegate(float deltaX);
