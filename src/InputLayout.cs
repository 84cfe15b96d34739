/// <summary>
/// How the two sides' controls are placed: as they are, swapped, or shuffled across the sides.
/// </summary>
public enum InputLayout
{
    Normal,
    Reverse,
    Disorder,
}
