/// <summary>
/// Value types for a finished match: one row per character and an overall summary. Assigning either
/// copies the struct, but the copy shares the characterInfo array.
/// </summary>
public struct GameResultCharacterInfo
{
    public string name;
    public int grade;
    public int rank;
    public int exp;
    public int gem;
    public int gold;
    public int rankPoint;
    public bool isMe;
}

public struct GameResultInfo
{
    public int myCharacterNo;
    public int rank;
    public int gold;
    public int prevGrade;
    public int prevExp;
    public int addExp;
    public bool rankData;
    public int rankScore;
    public bool recording;
    public GameResultCharacterInfo[] characterInfo;
}
