/// <summary>
/// The achievements; the int value is the level key A&lt;n&gt; in the level file, BallCrash..Test is the starred range.
/// </summary>
public enum AchivementType
{
    None = 0,
    BallCrash,
    BQ,
    Challenge,
    Fail,
    LikeUs,
    ManDie,
    NoAd,
    OldPlayer,
    SameFail,
    SlowDown,
    Star3,
    Test,
}
