/*
 * Controls the lobby's character display. SetCharacter asks the lobby character scroll view to
 * fill its list, and the Show methods turn that view or the lobby stage object on or off.
 */
using UnityEngine;

public class UIMainCharacter : MonoBehaviourSingleton<UIMainCharacter>
{
    [SerializeField]
    private UIScrollView_LobbyCharacter lobbyCharacter;
    [SerializeField]
    private GameObject lobbyStage;

    //--------------------------------------------------------------------------
    public void SetCharacter()
    {
        lobbyCharacter.SetCharacterList();
    }

    //--------------------------------------------------------------------------
    public void ShowCharacter(bool enable)
    {
        lobbyCharacter.gameObject.SetActive(enable);
    }

    //--------------------------------------------------------------------------
    public void ShowLobbyStage(bool enable)
    {
        lobbyStage.SetActive(enable);
    }
}
