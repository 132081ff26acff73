/*
 * Runs the nickname popup. Typed characters are checked one at a time, and OK applies a changed
 * name locally and asks the rank server to rename the entry, restoring the old name if the server
 * reports failure.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public class UIPopup_ChangeNickName : UIPopup
{
    [SerializeField]
    UnityEngine.UI.InputField inputNickName;
    [SerializeField]
    UnityEngine.UI.Text alertMsg;

    string nickName;

    // Start is called before the first frame update
    void Start()
    {
        // InputField calls this for each typed character, and the returned character is what gets
        // inserted.
        inputNickName.onValidateInput += delegate (string input, int charIndex, char addedChar) { return MyValidate(addedChar); };
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    char MyValidate(char charToValidate)
    {
        string pattern = "[~!@\\#$%^&*\\()\\=+|\\\\/:;?\"<>']";

        if (Regex.IsMatch(charToValidate.ToString(), pattern))
        {
            // Returning character 0 makes InputField drop the typed symbol.
            charToValidate = (char)0;
        }

        return charToValidate;
    }

    public void Open()
    {
        nickName = Immortal<UserDataManager>.instance.GetNickName();
        inputNickName.text = nickName;
    }

    public void OnOK()
    {
        // An empty name or one longer than 14 characters is ignored, and the popup stays open.
        if (inputNickName.text.Length == 0 || inputNickName.text.Length > 14)
            return;

        if (string.Compare(nickName, inputNickName.text) != 0)
        {
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(true);
            // The old user key is read before SetNickName and the new one after, because the full
            // key changes with the nickname.
            string prevUserKey = Immortal<UserDataManager>.instance.GetFullUserKey();
            string prevNickName = Immortal<UserDataManager>.instance.GetNickName();
            Immortal<UserDataManager>.instance.SetNickName(inputNickName.text);

            MonoBehaviourSingleton<RankDataManager>.instance.RequestChangeNickName(prevUserKey, Immortal<UserDataManager>.instance.GetFullUserKey(),
                (result) =>
                {
                    MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(false);
                    // A result of 1 means success, which broadcasts ChangeNickName, updates user
                    // data and refreshes the ranking's own entry. Any other result puts back the
                    // previous nickname.
                    if (result == 1)
                    {
                        UIMessage message = new UIMessage();
                        message.messageID = UIMessageDefine.ChangeNickName;
                        Immortal<UIMessageProcess>.instance.ProcessMessage(message);

                        Immortal<UserDataManager>.instance.UpdateChangeNickName();
                        MonoBehaviourSingleton<UIManager>.instance.GetPopup.UpdateRankMyInfo(prevUserKey);
                    }
                    else
                    {
                        Immortal<UserDataManager>.instance.SetNickName(prevNickName);
                    }
                });
        }

        // The popup closes right away without waiting for the server reply, while the loading UI
        // covers the wait.
        OnClosePopup();
    }

    public void OnCancel()
    {
        OnClosePopup();
    }
}
