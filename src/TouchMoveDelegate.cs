/// <summary>
/// Signature for a handler given a movement as x and y deltas.
/// </summary>
public delegate void TouchMoveDelegate(float deltaX, float deltaY);
