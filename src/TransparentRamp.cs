/// <summary>
/// How an animation fades its sprite's alpha over its duration.
/// </summary>
public enum TransparentRamp
{
    None,
    BecomeOpaque,
    BecomeTransparent,
    BecomeTransparentHalf,
}
