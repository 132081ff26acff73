/// <summary>
/// Enumerations shared across the game: teams, game modes, play states, movement and control kinds,
/// item and price types, weapon throws, review state and ad placements. In GameMode,
/// characterSelect has the same value as Collectors, so the two names compare equal.
/// </summary>
public enum PlayerID
{
    blue,
    red,
    npc,
}

public enum GameMode
{
    Collectors,
    characterSelect = Collectors,   // the same mode: GamePlayManager names it characterSelect
}

public enum GamePlayState
{
    ready,
    play,
    gameend,
}

public enum CharacterMoveType
{
    rigidbody,
    characterController,
}

public enum ControlMode
{
    touch,
    pad,
}

public enum PlayItemType
{
    gem,
}

public enum WeaponThrowType
{
    throw_up,
    throw_front,
    lay_bottom,
}

public enum ItemPriceType
{
    gold,
    gem,
}

public enum ReviewState
{
    Ready = 0,
    Reviewed = 1,
}

public enum AdsType
{
    gameCharacterTry,
    gameendSkip,
    gameendDouble,
    exchageMoney,
}
