/// <summary>
/// Log categories.
/// </summary>
public enum QuatazaLog
{
    Network,
    Data,
}

/// <summary>
/// Access tier an unlockable requires.
/// </summary>
public enum UnlockAccess
{
    Free,
    VIP,
    Premium,
}

/// <summary>
/// Statistic an unlock is measured against.
/// </summary>
public enum UnlockCondition
{
    GamesWon,
    GamesPlayed,
    GamesHosted,
    Experience,
    Achievement,
    Kills,
    ScavengersPoints,
    CloutChasersPoints,
    AssassinsKills,
    GooseOnTheLoosePoints,
    PointsOnICB,
    PointsOnSpaceShip,
    PointsOnSushi,
    PointsOnStink,
}

public enum UnlockType
{
    Icon,
    Skin,
    NameCard,
}
