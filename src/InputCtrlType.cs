/// <summary>
/// The kind of input a stage takes; NoManaged stages handle their own clicks.
/// </summary>
public enum InputCtrlType
{
    NoManaged,
    TouchMove,
    TouchMoveRL,
    Tap,
    TwoButton,
    ThreeButton,
}
