/*
 * Drives one character slot in a selection list. InitItem binds the table row and slot index.
 * RefreshItem then asks UserDataManager whether the user owns the character or has it free, which
 * picks the image material and decides whether the slot can be chosen. OnSelect posts a
 * CharacterSelect message with the slot index and flags characters not owned. SetFreeRaminTimeInfo
 * asks GamePlayManager for usage info and, while a wait remains, runs StartWait to count it down
 * on the label before calling RefreshItem again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScrollItem_Character : MonoBehaviour
{
    [SerializeField]
    private Text name;
    [SerializeField]
    private GameObject select;
    [SerializeField]
    private GameObject free;
    [SerializeField]
    private Image characterImg;
    [SerializeField]
    private Text remainTime;

    TableCharacterInfo info;    // 캐릭터 정보
    int slotIndex;

    bool isMine;
    bool isFree;
    bool isSelectable;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // 캐릭터 번호 반환
    public int GetCharacterNo()
    {
        return info.No;
    }

    public int GetSlotIndex()
    {
        return this.slotIndex;
    }

    // 초기화
    public void InitItem(int slotIdx, TableCharacterInfo info )
    {
        slotIndex = slotIdx;
        this.info = info;

        name.text = ""+info.Name;
        characterImg.sprite = Resources.Load<Sprite>(info.UI);

        SetSelect(false);
    }

    public void RefreshItem(int type)
    {
        this.gameObject.transform.localScale = Vector3.one;

        select.SetActive(false);
        free.SetActive( false );
        // Ownership takes precedence. Only characters not owned are checked for free status, and
        // only those show the free badge.
        if( Immortal< UserDataManager>.instance.GetCharacterInfo( info.No ) != null )
        {
            isFree = false;
            isMine = true;
        }
        else
        {
            if (Immortal<UserDataManager>.instance.GetFreeCharacterInfo(info.No) != null)
            {
                isFree = true;
                free.SetActive(true);
            }
            else
                isFree = false;

        }
        // 보유중인 캐릭터 or 무료 캐릭터
        if (isFree == true || isMine == true)
        {
            characterImg.material = MonoBehaviourSingleton<UIConfig>.instance.GetUIMaterial(0);
            isSelectable = true;
        }
        else    // 보유중이지 않은 캐릭터
        {
            characterImg.material = MonoBehaviourSingleton<UIConfig>.instance.GetUIMaterial(1);
            isSelectable = false;
        }
        remainTime.text = "";
        // Type 0 restores the name label. Other types, such as the call from StartWait, leave its
        // visibility as it is.
        if (type == 0)
            name.gameObject.SetActive(true);
    }

    /// <summary>
    /// Enabling multiplies the current scale, so two calls in a row give 1.96 rather than 1.4.
    /// Disabling resets the scale to 1.
    /// </summary>
    public void SetScale(bool enable)
    {
        if (enable)
            this.gameObject.transform.localScale *= 1.4f;
        else
            this.gameObject.transform.localScale = Vector3.one;
    }

    public void SetSelect( bool enable )
    {
        select.SetActive( enable );
    }

    public bool IsSelectable()
    {
        return isSelectable;
    }

    public void OnSelect()
    {
        UIMessage message = new UIMessage();
        message.messageID = UIMessageDefine.CharacterSelect;
        message.param1 = slotIndex;
        // param2 is only assigned for characters not owned, and free ones count as not owned here.
        if (isMine == false)
            message.param2 = 1; // 언락 되지 않은 캐릭터
        Immortal<UIMessageProcess>.instance.ProcessMessage(message);
    }

    public void SetFreeRaminTimeInfo()
    {
        CharacterPlayUseInfo useInfo = MonoBehaviourSingleton<GamePlayManager>.instance.UpdateCharacterUseInfo(this.info.No);
        if (useInfo != null)
        {
            name.gameObject.SetActive(false);
            remainTime.gameObject.SetActive(true);
            // A positive gap between lastUseTime and TimeManager's current time means the
            // character is still waiting, so it stays unselectable until StartWait finishes.
            if (useInfo.lastUseTime - MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime() > 0)
            {
                isSelectable = false;
                StartCoroutine(StartWait(useInfo.lastUseTime));
            }
            else
            {
                remainTime.text = "";
                name.gameObject.SetActive(true);
            }
        }
        else
            name.gameObject.SetActive(true);
    }

    IEnumerator StartWait(int completeTime)
    {
        // Example: 3725 seconds left gives 1, 2 and 5, formatted as "01:02:05". The label is only
        // written inside the loop, when the whole-second count changes.
        float waitTime = completeTime - MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime();
        int hour = (int)(waitTime / 3600);
        int min = (int)(waitTime % 3600 / 60);
        int second = (int)(waitTime % 60);

        string text = string.Format("{0:D2}", hour) + ":" + string.Format("{0:D2}", min) + ":" + string.Format("{0:D2}", second);

        int currentTime = (int)waitTime;

        float time = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
        while (true)
        {
            yield return new WaitForSeconds(0.0166666f);

            // Elapsed time comes from the change in TimeManager game time between polls, not from
            // the requested wait, so longer frames still count in full.
            float gap = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime() - time;
            time = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
            waitTime -= gap;

            if (((int)waitTime) != currentTime)
            {
                hour = (int)(waitTime / 3600);
                min = (int)(waitTime % 3600 / 60);
                second = (int)(waitTime % 60);

                text = string.Format("{0:D2}", hour) + ":" + string.Format("{0:D2}", min) + ":" + string.Format("{0:D2}", second);

                remainTime.text = text;
            }

            currentTime = (int)waitTime;
            // When the count reaches zero the name returns, and RefreshItem(1) recomputes
            // ownership and selectability.
            if (currentTime <= 0)
                break;
        }
        name.gameObject.SetActive(true);
        remainTime.text = "";

        RefreshItem(1);
    }
}
