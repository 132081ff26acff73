/*
 * Plain data for setting up a match: the player's own character, the enemy characters in a list
 * that starts empty, and a record of when each character was last used.
 */
using System.Collections.Generic;

public class GamePlayCharacterInfo
{
    public int characterNo;
    public int grade;
    public string nickName;
    public PlayerID team;
    public int playerIndex;
    public int aiNo;
}

public class GamePlayInfo
{
    public GameMode gameMode;
    public GamePlayCharacterInfo characterMy;
    public List<GamePlayCharacterInfo> characterListEnemy = new List<GamePlayCharacterInfo>();
}

public class CharacterPlayUseInfo
{
    public int characterNo;
    public int lastUseTime;
}
