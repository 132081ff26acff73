/// <summary>
/// Enumerations that name UI messages and the two button layouts of an OK popup.
/// </summary>
public enum UIMessageDefine
{
    MyRankLoad,
    ChangeNickName,
    CharacterSelect,
}

public enum UIPopupOKStype
{
    OKOnly,
    OKCancel,
}
