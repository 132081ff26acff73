/*
 * Runs the lobby screen and the in-match HUD as a scene singleton. Awake builds pools of HP bars,
 * nickname/gem labels, gem indicators and kill-feed entries by cloning template objects, and
 * collects the existing ranking rows. InitUI and SetMain show the lobby. OnGameStart switches to
 * the play layer and then starts the game manager, and Reset and HideIndicator hide pooled widgets
 * between matches. Per-player widgets are looked up by player index in parallel lists, and their
 * positions are mapped from the main camera into this UI camera's space. Rank and nickname changes
 * arrive as broadcast messages that Start subscribes to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviourSingleton<UIManager>
{
    [SerializeField]
    UnityEngine.Camera camera;
    public UIGoldGem GetGoldGem { get { return UI_GoldGem; } }
    [SerializeField]
    UIGoldGem UI_GoldGem;

    public UIUserLv GetLvExp { get { return LvExp; } }
    public UIPopupManager GetPopup { get { return UI_Popup; } }
    [SerializeField]
    UIPopupManager UI_Popup;

    [SerializeField]
    GameObject UI_Main;

    [SerializeField]
    GameObject buttonGameStart;
    [SerializeField]
    GameObject buttonRanking;
    [SerializeField]
    GameObject buttonShop;
    [SerializeField]
    Text MyRankText;

    [SerializeField]
    UIUserLv LvExp;

    [SerializeField]
    GameObject NickName;
    [SerializeField]
    Text NickNameText;


    [SerializeField]
    GameObject UI_Play;
    [SerializeField]
    GameObject UI_Controller;
    [SerializeField]
    GameObject UI_ControllerJoyStick;

    [SerializeField]
    GameObject buttonConinue;

    [SerializeField]
    GameObject HP_UI;
    [SerializeField]
    GameObject HP_UIText;
    [SerializeField]
    GameObject HP_Base;
    [SerializeField]
    GameObject HP_BaseText;

    [SerializeField]
    GameObject Gem_Indicator;
    [SerializeField]
    GameObject Gem_IndicatorText;
    [SerializeField]
    GameObject Indicator_Base;
    [SerializeField]
    GameObject Indicator_BaseText;

    [SerializeField]
    Text txtAlarm;

    [SerializeField]
    GameObject gameTime;
    [SerializeField]
    Color32 gameTimeNormalColor;
    [SerializeField]
    Color32 gameTimeWarningColor;
    [SerializeField]
    Text gameTimeText;

    [SerializeField]
    GameObject joystickGuide;

    [SerializeField]
    GameObject hpAlert;

    /// <summary>
    /// These two lists are parallel, so the same index is the same player's bar and label. Awake
    /// fills each with 30 entries, so a playerIndex must be in 0..29.
    /// </summary>
    List<UIHPInfo> HPUIList = new List<UIHPInfo>();
    List<UIHPInfo> HPUITextList = new List<UIHPInfo>();

    /// <summary>
    /// Parallel gem indicator lists with 30 entries each. SetIndicator's index selects the same
    /// slot in both.
    /// </summary>
    List<UIIndicator> IndicatorList = new List<UIIndicator>();
    List<UIIndicator> IndicatorTextList = new List<UIIndicator>();

    [SerializeField]
    GameObject kill_Info;
    [SerializeField]
    GameObject killInfo_Base;

    /// <summary>
    /// Holds a fixed pool of 10 kill-feed entries, filled in Awake.
    /// </summary>
    List<UIPlayerkillInfo> UIKillList = new List<UIPlayerkillInfo>();
    /// <summary>
    /// Counts the kill-feed entries that are handed out and not yet hidden. SetKillInfo uses it as
    /// the next pool slot, and HideKillInfo lowers it when an entry's timer hides it.
    /// </summary>
    int currentUIKillIndex;


    [SerializeField]
    GameObject PlayerRecord_Base;

    List<UIPlayerRecord> UIPlayerRecordList = new List<UIPlayerRecord>();
    /// <summary>
    /// Holds the local position of each ranking row, captured in Awake at the same index as
    /// UIPlayerRecordList.
    /// </summary>
    List<Vector3> UIPlayerRecordListPosList = new List<Vector3>();


    [SerializeField]
    Text killedMessage;
    [SerializeField]
    Image killUserImg;

    [SerializeField]
    Text killMessage;


    [SerializeField]
    GameObject KillCount;
    [SerializeField]
    Text KillCountText;
    /// <summary>
    /// Holds the running HP alert timer so that a new alert can stop it and start over.
    /// </summary>
    Coroutine hpAlertCo;

    /// <summary>
    /// Stores the callback from ShowContinue, which OnContinue runs when the continue button is
    /// pressed.
    /// </summary>
    Action continueNext;

    public override void Awake()
    {
        base.Awake();
        // Builds 30 HP bar and label pairs. Each clone is parented under its base, takes the
        // base's scale and starts inactive until InitHP turns it on.
        for (int i = 0; i < 30; i++)
        {
            GameObject hp = Instantiate(HP_UI.gameObject);
            hp.transform.SetParent(HP_Base.transform);
            hp.transform.localScale = HP_Base.transform.localScale;
            hp.SetActive(false);
            HPUIList.Add(hp.GetComponent<UIHPInfo>());

            GameObject hpText = Instantiate(HP_UIText.gameObject);
            hpText.transform.SetParent(HP_BaseText.transform);
            hpText.transform.localScale = HP_BaseText.transform.localScale;
            hpText.SetActive(false);
            HPUITextList.Add(hpText.GetComponent<UIHPInfo>());
        }

        for (int i = 0; i < 30; i++)
        {
            GameObject indicator = Instantiate(Gem_Indicator.gameObject);
            indicator.transform.SetParent(Indicator_Base.transform);
            indicator.transform.localScale = Indicator_Base.transform.localScale;
            indicator.SetActive(false);
            IndicatorList.Add(indicator.GetComponent<UIIndicator>());

            GameObject indicatorText = Instantiate(Gem_IndicatorText.gameObject);
            indicatorText.transform.SetParent(Indicator_BaseText.transform);
            indicatorText.transform.localScale = Indicator_BaseText.transform.localScale;
            indicatorText.SetActive(false);
            IndicatorTextList.Add(indicatorText.GetComponent<UIIndicator>());
        }

        // Only 10 kill-feed entries exist, so at most 10 can be on screen at once.
        for (int i = 0; i < 10; i++)
        {
            GameObject kill = Instantiate(kill_Info.gameObject);
            kill.transform.SetParent(killInfo_Base.transform);
            kill.transform.localScale = killInfo_Base.transform.localScale;
            kill.SetActive(false);
            UIKillList.Add(kill.GetComponent<UIPlayerkillInfo>());
        }

        // Ranking rows come from the children of PlayerRecord_Base in child order. SetRank relies
        // on this, because row i shows rank i + 1.
        for (int i = 0; i < PlayerRecord_Base.transform.childCount; i++)
        {
            UIPlayerRecordList.Add(PlayerRecord_Base.transform.GetChild(i).GetComponent<UIPlayerRecord>());
            UIPlayerRecordListPosList.Add(PlayerRecord_Base.transform.GetChild(i).transform.localPosition);
        }

        // Places the UI root at x = 1000 in world space. The HUD widgets below take their z from
        // this transform.
        transform.position = new Vector3(1000, 0, 0);
    }

    // Use this for initialization
    void Start()
    {
        // Routes every UIMessageProcess broadcast to ProcessMessage.
        Immortal<UIMessageProcess>.instance.AddListener(ProcessMessage);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Puts the UI into its starting lobby state. It resets the popups, clears the alarm text and
    /// hides the continue button, HP alert, joystick guide and timer before showing the lobby and
    /// the player's nickname and gold.
    /// </summary>
    public void InitUI()
    {
        UI_Popup.Init();
        SetAlarm("");

        buttonConinue.SetActive(false);
        hpAlert.SetActive(false);
        joystickGuide.SetActive(false);
        gameTime.SetActive(false);

        SetMain();

        SetNickNameInfo();

        GetGoldGem.SetGold(Immortal<UserDataManager>.instance.GetGold());
    }

    public void ShowGoldGem(bool enable)
    {
        UI_GoldGem.gameObject.SetActive(enable);
    }

    public void ShowLvExp(bool enable)
    {
        LvExp.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Shows the lobby layer and hides the play layer and both controllers. It then shows currency,
    /// level, the lobby buttons and the preview character, and refreshes the rank text and the
    /// level/exp bar from user data.
    /// </summary>
    public void SetMain()
    {
        UI_Main.SetActive(true);

        UI_Play.SetActive(false);
        UI_Controller.SetActive(false);
        UI_ControllerJoyStick.SetActive(false);

        ShowGoldGem(true);
        ShowLvExp(true);

        buttonGameStart.SetActive(true);
        buttonRanking.SetActive(true);
        buttonShop.SetActive(true);

        MonoBehaviourSingleton<UIMainCharacter>.instance.SetCharacter();

        MonoBehaviourSingleton<UIMainCharacter>.instance.ShowCharacter(true);
        MonoBehaviourSingleton<UIMainCharacter>.instance.ShowLobbyStage(true);

        SetMyRank();
        LvExp.GetComponent<UIUserLv>().SetInfo(Immortal<UserDataManager>.instance.GetGrade(), 
            Immortal<UserDataManager>.instance.GetExp());
    }

    /// <summary>
    /// Hides the lobby and the preview character and shows the play HUD. It also hides the kill
    /// messages and kill counter left from an earlier match. The game manager is started only after
    /// the HUD has switched.
    /// </summary>
    public void OnGameStart()
    {
        UI_Main.SetActive(false);

        MonoBehaviourSingleton<UIMainCharacter>.instance.ShowCharacter(false);
        MonoBehaviourSingleton<UIMainCharacter>.instance.ShowLobbyStage(false);

        ShowGoldGem(false);
        ShowLvExp(false);

        UI_Play.SetActive(true);
        UI_Controller.SetActive(true);
        killedMessage.gameObject.SetActive(false);
        killMessage.gameObject.SetActive(false);
        KillCount.SetActive(false);
        MonoBehaviourSingleton<GameManager>.instance.GamePlayStart();
    }

    /// <summary>
    /// Hides the lobby character before opening the character-select popup at entry 0.
    /// </summary>
    public void OnShop()
    {
        MonoBehaviourSingleton<UIMainCharacter>.instance.ShowCharacter(false);
        UI_Popup.OpenPopup_CharacterSelect(0);
    }

    void SetMyRank()
    {
        // A rank of 0 shows "NoRank". Any other value is prefixed with "#", so 12 shows "#12".
        if (MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank == 0)
        {
            MyRankText.text = "NoRank";
        }
        else
        {
            MyRankText.text = "#" + MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank.ToString();
        }
    }

    public void OnShowRank()
    {
        // With no network, this shows notice string code 430 and never opens the ranking popup.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 430);
            return;
        }

        GetPopup.OpenPopup_Ranking();
    }

    public void OnPlayEnd()
    {
    }

    /// <summary>
    /// This conversion and the one below use the UI camera, not Camera.main.
    /// </summary>
    public Vector3 GetScreenToWorldPosition(Vector3 screenPos)
    {
        return camera.ScreenToWorldPoint(screenPos);
    }

    public Vector3 GetWorldToScreenPosition(Vector3 worldPos)
    {
        return camera.WorldToScreenPoint(worldPos);
    }

    /// <summary>
    /// Hides every HP bar and label, every ranking row and every gem indicator. The kill feed and
    /// kill counter are left as they are.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < HPUIList.Count; i++)
        {
            HPUIList[i].gameObject.SetActive(false);
            HPUITextList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < UIPlayerRecordList.Count; i++)
        {
            UIPlayerRecordList[i].gameObject.SetActive(false);
        }
        HideIndicator();
    }

    public void HideIndicator()
    {
        for (int i = 0; i < IndicatorList.Count; i++)
        {
            IndicatorList[i].gameObject.SetActive(false);
            IndicatorTextList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Turns on both widgets in slot playerIndex and gives the bar the player's ID and the label
    /// the nickname.
    /// </summary>
    public void InitHP(PlayerID playerID, int playerIndex, string nickName)
    {
        HPUIList[playerIndex].SetTeam(playerID);
        HPUIList[playerIndex].gameObject.SetActive(true);
        HPUITextList[playerIndex].gameObject.SetActive(true);
        HPUITextList[playerIndex].SetNickName(nickName);
    }

    /// <summary>
    /// Hides both widgets of the slot so that a later InitHP can reuse it.
    /// </summary>
    public void RemoveHP(PlayerID playerID, int playerIndex)
    {
        HPUIList[playerIndex].gameObject.SetActive(false);
        HPUITextList[playerIndex].gameObject.SetActive(false);
    }

    public void SetHP(PlayerID playerID, int playerIndex, float hp, Vector3 pos)
    {
        UIHPInfo hpInfo = HPUIList[playerIndex];
        UIHPInfo hpNickInfo = HPUITextList[playerIndex];
        hpInfo.SetHPInfo(hp);
        // Maps the player's world position to the screen through the main game camera, then back
        // to world space through the UI camera, so the bar sits over the player. The z is then
        // replaced with the UI root's z.
        Vector3 worldPos = camera.ScreenToWorldPoint(UnityEngine.Camera.main.WorldToScreenPoint(pos));
        worldPos.z = gameObject.transform.position.z;
        hpInfo.transform.position = worldPos;
        hpNickInfo.transform.position = worldPos;
    }

    public void SetGemAmount(PlayerID playerID, int playerIndex, int amount)
    {
        HPUITextList[playerIndex].SetGemAmount(amount);
    }

    public void SetDebugInfo(PlayerID playerID, int playerIndex, string info)
    {
    }

    /// <summary>
    /// Treats pos as a viewport point of the UI camera, where (0.5, 0.5) is the screen centre. It
    /// turns the slot on the first time it is used, and HideIndicator turns it off again.
    /// </summary>
    public void SetIndicator(int index, int amount, Vector3 pos)
    {
        UIIndicator ind = IndicatorList[index];
        UIIndicator indText = IndicatorTextList[index];

        if (!ind.gameObject.activeSelf)
        {
            ind.gameObject.SetActive(true);
        }

        if (!indText.gameObject.activeSelf)
        {
            indText.gameObject.SetActive(true);
        }

        Vector3 v = camera.ViewportToWorldPoint(pos);
        v.z = gameObject.transform.position.z;
        ind.transform.position = v;
        indText.transform.position = v;
        indText.SetGemAmount(amount);
    }

    public void SetJoystickGuideEnable(bool enable)
    {
        joystickGuide.gameObject.SetActive(enable);
    }

    public void SetJoystickGuide(Vector3 pos)
    {
        // Uses the same main-camera to UI-camera mapping as SetHP, then shifts the guide by half
        // of PlayController's knob point.
        pos = UnityEngine.Camera.main.WorldToScreenPoint(pos);
        Vector3 newPos = camera.ScreenToWorldPoint(pos);
        newPos += MonoBehaviourSingleton<PlayController>.instance.GetKnobPoint() * 0.5f;
        newPos.z = gameObject.transform.position.z;
        joystickGuide.transform.position = newPos;
    }

    public void SetAlarm(string txt)
    {
        txtAlarm.text = txt;
    }

    /// <summary>
    /// Only stores the callback and shows the button. Nothing here hides the button again.
    /// </summary>
    public void ShowContinue(Action continueNext)
    {
        this.continueNext = continueNext;
        buttonConinue.SetActive(true);
    }

    public void OnContinue()
    {
        if (continueNext != null)
            continueNext();
    }

    public void OnPlayStart()
    {
    }

    public void ShowGameTime(bool enable)
    {
        gameTime.SetActive(enable);

        // On enabling, this restores the normal colour and resets the scale to the tween's From
        // value, which clears the warning look of an earlier countdown.
        if(enable == true)
        {
            gameTimeText.color = gameTimeNormalColor;
            gameTimeText.transform.localScale = gameTimeText.GetComponent<TweenCurveScale>().From;
        }
    }

    /// <summary>
    /// Shows mm:ss, or just the seconds in the last 10. For example, 125 gives min 2 and sec 5,
    /// which shows "02:05". A value of 8 turns the text to the warning colour, shows "8" and
    /// replays the scale tween on every call.
    /// </summary>
    public void SetGameTime(int remainTime)
    {
        int min = remainTime / 60;
        int sec = (remainTime % 60);

        string time = "";

        if (remainTime <= 10)
        {
            gameTimeText.color = gameTimeWarningColor;
        }

        if (min == 0 && sec <= 10)
        {
            time = sec.ToString();
            gameTimeText.GetComponent<TweenCurveScale>().Play(true);
        }
        else
            time = string.Format("{0:D2}", min) + ":" + string.Format("{0:D2}", sec);
        gameTimeText.text = time;
    }

    public void SetKillInfo(string killUserName, string KilledUserName)
    {
        // When all 10 entries are in use, the new kill is dropped.
        if (currentUIKillIndex == UIKillList.Count)
        {
            return;
        }

        UIPlayerkillInfo info = UIKillList[currentUIKillIndex++];
        info.gameObject.SetActive(true);

        info.SetInfo(killUserName, KilledUserName);
    }

    /// <summary>
    /// Each kill-feed entry calls this after its two-second timer hides it.
    /// </summary>
    public void HideKillInfo()
    {
        currentUIKillIndex--;
    }
    
    /// <summary>
    /// Rank is 1-based and selects row rank - 1, so it must be between 1 and the number of rows.
    /// </summary>
    public void SetRank(int playerIndex, int rank, string name, int amount)
    {
        if (UIPlayerRecordList[rank-1].gameObject.activeSelf == false)
        {
            UIPlayerRecordList[rank-1].gameObject.SetActive(true);
        }
        UIPlayerRecordList[rank-1].SetRankInfo(rank, name, amount);
    }
    
    public void SetHPAlert()
    {
        // Repeated calls restart the timer, so the alert stays on until 0.5 s after the last call.
        if(hpAlertCo != null)
        {
            StopCoroutine(hpAlertCo);
        }

        hpAlert.SetActive(true);

        hpAlertCo = StartCoroutine(ShowWait(0.5f,
            ()=> {
                hpAlert.SetActive(false);
            } 
            ));
    }

    public void SetKilledUserInfo(string nickName, int characterNo)
    {
        killedMessage.gameObject.SetActive(true);
        killedMessage.text = "You killed by " + nickName;

        // Loads the killer's character sprite from Resources, using the UI path in the character
        // table. If no table entry is found, the previous sprite stays.
        TableCharacterInfo info = Singleton<TableManager>.instance.GetCharacterInfo(characterNo);
        if (info != null)
        {
            killUserImg.sprite = Resources.Load<Sprite>(info.UI);
        }

        // Each call starts its own one-second timer to hide the message.
        StartCoroutine(ShowWait(1, ()=>
        {
            killedMessage.gameObject.SetActive(false);
        }));
    }

    public void SetKillUserInfo(string myName, string enemyName)
    {
        killMessage.gameObject.SetActive(true);

        killMessage.text = enemyName + " has slain by " + myName;

        StartCoroutine(ShowWait(1, () =>
        {
            killMessage.gameObject.SetActive(false);
        }));
    }

    public void SetKillCount(int count)
    {
        if (count > 0)
        {
            if (KillCount.activeSelf == false)
            {
                KillCount.SetActive(true);
            }

            KillCountText.text = count.ToString();
        }
    }

    IEnumerator ShowWait(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }
    void SetNickNameInfo()
    {
        // An empty nickname hides the whole nickname block.
        if (string.Compare(Immortal<UserDataManager>.instance.GetNickName(), "") == 0)
        {
            NickName.SetActive(false);
            return;
        }
        NickName.SetActive(true);
        NickNameText.text = Immortal<UserDataManager>.instance.GetNickName();
    }

    public void OpenChangeNickName()
    {
        // The popup opens only when user data allows a nickname change. Otherwise nothing happens.
        if (Immortal<UserDataManager>.instance.ChangeNickNameEnable() == true)
        {
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_ChangeNickName();
        }
    }

    public void ProcessMessage(UIMessage message)
    {
        // MyRankLoad refreshes the rank text and rank points, ChangeNickName refreshes the
        // nickname, and any other ID is ignored.
        if (message.messageID == UIMessageDefine.MyRankLoad)
        {
            SetMyRank();
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetRankPoint(MonoBehaviourSingleton<RankDataManager>.instance.GetMyScore);
        }
        else if(message.messageID == UIMessageDefine.ChangeNickName)
        {
            SetNickNameInfo();
        }
    }
}
