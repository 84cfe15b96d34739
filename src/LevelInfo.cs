using UnityEngine;

/// <summary>
/// One level: the two stage prefabs, the time to survive, their difficulties and the input layout.
/// </summary>
public class LevelInfo
{
    public GameObject leftType;
    public GameObject rightType;
    public float time;
    public int leftDiffcult;
    public int rightDiffcult;
    public InputLayout inputLayout = InputLayout.Normal;
    public bool leftInnerDisorder;
    public bool rightInnerDisorder;
}
