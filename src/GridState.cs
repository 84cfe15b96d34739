/// <summary>
/// A ShipFly lane cell: a stone (0, the default of a new row), free space, or nothing placed yet.
/// </summary>
public enum GridState
{
    Block = 0,
    Space,
    None,
}
