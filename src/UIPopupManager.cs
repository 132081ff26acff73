/*
 * Opens pop-ups as a stack on top of one shared background. Init must run before any pop-up opens:
 * it hides them and builds the character, result and ranking lists. Each OpenPopup_ method activates its
 * pop-up through OpenPopup before calling the pop-up's own setup, so the setup runs on an active
 * object that can start coroutines. ClosePopup removes the top pop-up and moves or hides the
 * background to match.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIPopupManager : UIPopup
{
	[SerializeField]
	GameObject PopupBG;
	[SerializeField]
	GameObject Pop_CharacterSelect;
	[SerializeField]
	GameObject Pop_GameResult;
	[SerializeField]
	GameObject Pop_Rank;
	[SerializeField]
	GameObject Pop_Notice;
	[SerializeField]
	GameObject Pop_LevelUp;
	[SerializeField]
	GameObject Pop_ChangeNickName;
	[SerializeField]
	GameObject Popup_Rate;

	[SerializeField]
	GameObject Pop_Loading;

	/// <summary>
	/// Open pop-ups in opening order. The last entry is the top one.
	/// </summary>
	List<GameObject> currentPopup = new List<GameObject>();

	void Start ()
	{
		
	}
	
	void Update ()
	{

	}

	public void FirstInit()
	{		
	}

	public void Init()
	{
		this.gameObject.SetActive (true);
		PopupBG.SetActive (false);

		Pop_CharacterSelect.SetActive (false);
		Pop_GameResult.SetActive (false);
		Pop_Rank.SetActive (false);
		Pop_LevelUp.SetActive (false);
		Popup_Rate.SetActive (false);

		Pop_CharacterSelect.GetComponent<UIPopupCharacterSelect> ().InitList ();
		Pop_GameResult.GetComponent<UIPopupGameResult> ().InitList ();
		Pop_Rank.GetComponent<UIPopup_Ranking> ().InitList ();
	}

	public void OpenPopup_CharacterSelect(int type)
	{
		OpenPopup (Pop_CharacterSelect);
		Pop_CharacterSelect.GetComponent<UIPopupCharacterSelect> ().Open (type);
	}

	public void OpenPopup_GameResult(GameResultInfo info)
	{
		OpenPopup (Pop_GameResult);
		Pop_GameResult.GetComponent<UIPopupGameResult> ().Open (info);
	}

	public void OpenPopup_Notice(UIPopupOKStype type, int stringCode, System.Action<int> callback = null)
	{
		OpenPopup (Pop_Notice);

		Pop_Notice.GetComponent<UIPopup_Notice> ().Open (type, stringCode, callback);
	}

	public void OpenPopup_Ranking()
	{
		OpenPopup (Pop_Rank);
		Pop_Rank.GetComponent<UIPopup_Ranking> ().ShowRankData ();
	}

	public void OpenPopup_LevelUp(int grade, System.Action closePopup)
	{
		OpenPopup (Pop_LevelUp);
		Pop_LevelUp.GetComponent<UIPopup_LevelUp> ().SetInfo (grade, closePopup);
	}

	public void OpenPopup_ChangeNickName()
	{
		OpenPopup (Pop_ChangeNickName);
		Pop_ChangeNickName.GetComponent<UIPopup_ChangeNickName> ().Open ();
	}

	public void OpenPopup_Rate()
	{
		OpenPopup (Popup_Rate);
	}

	void OpenPopup(GameObject popup)
	{
		// Moving the background and then the pop-up to the end of the sibling order draws the new
		// pop-up above the background, which in turn covers the pop-ups opened earlier.
		PopupBG.SetActive (true);
		popup.SetActive (true);
		currentPopup.Add (popup);

		PopupBG.transform.SetSiblingIndex (this.gameObject.transform.childCount);
		popup.transform.SetSiblingIndex (this.gameObject.transform.childCount);

		// The video banner is hidden only when a BannerManager instance exists.
		if (MonoBehaviourSingleton<BannerManager>.IsInstance ()) {
			MonoBehaviourSingleton<BannerManager>.instance.ShowVideoBanner (false);
		}
	}

	/// <summary>
	/// Returns false when no pop-up was open. While some stay open, the background is placed just
	/// before the new top pop-up, so it covers the pop-ups opened earlier. Otherwise it is hidden.
	/// </summary>
	public bool ClosePopup()
	{
		bool isOpen = false;
		if (currentPopup.Count > 0) {
			currentPopup [currentPopup.Count - 1].SetActive (false);		
			currentPopup.RemoveAt(currentPopup.Count - 1);
			isOpen = true;
		} else {
			isOpen = false;
		}

		if (currentPopup.Count > 0) {
			// The background still follows the new top pop-up, so taking its index puts it just before.
			int siblingIndex = currentPopup [currentPopup.Count - 1].transform.GetSiblingIndex ();
			PopupBG.transform.SetSiblingIndex (siblingIndex);
		} else {
			PopupBG.SetActive (false);
		}
		return isOpen;
	}

	public void ShowLoadingUI(bool enable)
	{
		Pop_Loading.SetActive (enable);
	}

	/// <summary>
	/// Forwards a nickname change to the ranking pop-up, which applies it only to a recently loaded
	/// list.
	/// </summary>
	public void UpdateRankMyInfo(string userKey)
	{
		Pop_Rank.GetComponent<UIPopup_Ranking> ().UpdateMyInfo (userKey);
	}
}
