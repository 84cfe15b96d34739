/// <summary>
/// A stage that its pieces (a ball, a man, a grid, an enemy) can tell that the player lost.
/// </summary>
public interface ISetLose
{
    void SetLose();
}
