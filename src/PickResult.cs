using UnityEngine;

/// <summary>
/// Where a touch falls on a shape's outline: the nearest point and the vertices around it.
/// </summary>
public struct PickResult
{
    public bool isOnShape;
    public Vector2 point;
    public int traceVertex;
    public int vertex1;
    public int vertex2;
}
