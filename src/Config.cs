/*
 * Holds game-wide constants: the store item identifiers, the consumable subset (every item except
 * the first), and the numbers for slow-down, purchase counts and challenge length.
 */
using UnityEngine;

class Config
{
    public static string[] items = {
        "com.ixsarel.brainsplit.noad",
        "com.ixsarel.brainsplit.slowdown",
        "com.ixsarel.brainsplit.respawn",
        "com.ixsarel.brainsplit.giftpack",
        "com.ixsarel.brainsplit.moneyrespawn"
    };
    public static string[] consumeItems = {
        "com.ixsarel.brainsplit.slowdown",
        "com.ixsarel.brainsplit.respawn",
        "com.ixsarel.brainsplit.giftpack",
        "com.ixsarel.brainsplit.moneyrespawn"
    };

    public const float slowDownTime = 15f;
    public const float slowDownScale = 0.5f;
    public const int purchaseSlowDownCount = 5;
    public const int purchaseRespawnCount = 3;

    /// <summary>
    /// FreeLevelRecord.LoadFreeLevel uses this as the level time when the level file gives none.
    /// GameTimer counts it in seconds.
    /// </summary>
    public const float challengeTime = 60;
}
