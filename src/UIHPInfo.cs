/*
 * An overhead panel for one character: a health bar chosen by team, a name and a gem count.
 * SetTeam must run before SetHPInfo, because it picks the bar that hpBar points to and hides the
 * other two.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHPInfo : MonoBehaviour
{
    // HP bar: one filled bar per team, SetTeam shows the team's own
    [SerializeField]
    private Image hpBlue;
    [SerializeField]
    private Image hpRed;
    [SerializeField]
    private Image hpNPC;

    // name tag
    [SerializeField]
    private Text nickName;
    [SerializeField]
    private Text gemAmount;

    private Image hpBar;

    //--------------------------------------------------------------------------
    public void SetTeam(PlayerID team)
    {
        hpBlue.gameObject.SetActive(team == PlayerID.blue);
        hpRed.gameObject.SetActive(team == PlayerID.red);
        hpNPC.gameObject.SetActive(team == PlayerID.npc);

        // Any team other than blue or red, npc included, uses the NPC bar.
        if (team == PlayerID.blue)
            hpBar = hpBlue;
        else if (team == PlayerID.red)
            hpBar = hpRed;
        else
            hpBar = hpNPC;
    }

    //--------------------------------------------------------------------------
    public void SetNickName(string nick)
    {
        nickName.text = nick;
    }

    //--------------------------------------------------------------------------
    public void SetHPInfo(float percent)
    {
        // percent is on a 0..100 scale, while Image.fillAmount takes 0..1 and clamps to that
        // range; for example, 75 gives 0.75.
        hpBar.fillAmount = percent / 100f;
    }

    //--------------------------------------------------------------------------
    public void SetGemAmount(int amount)
    {
        gemAmount.text = amount.ToString();
    }
}
