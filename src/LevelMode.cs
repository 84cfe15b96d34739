/// <summary>
/// The mode a round is played in, kept as an int in PlayerPrefs "LevelMode" (free mode is stored as 4).
/// </summary>
public enum LevelMode
{
    Level = 0,
    Challenge = 1,
    HardChallenge = 2,
    Ach = 3,
    Free = 4,
    NoAdTest = 5,
}
