/// <summary>
/// Signature for a handler given an x and a y position as floats.
/// </summary>
public delegate void TapDelegate(float x, float y);
