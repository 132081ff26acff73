/*
 * Lets the player browse, pick or buy characters. InitList builds one item per table character
 * once. Open(type) refreshes and reorders the items, auto-selects the first selectable one and
 * starts the countdown to the next daily refresh. Choosing an item arrives as a CharacterSelect UI
 * message in ProcessMessage. It updates the buy or select buttons and swaps the 3D preview under
 * characterPos, which OnSelect, OnBuy and OnClosePopup then act on. Type 0 shows close and buy
 * buttons and returns to the main screen on close. Type 1 hides close and offers selection.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;

public class UIPopupCharacterSelect : UIPopup
{
	[SerializeField]
	GameObject contentsParent;
	[SerializeField]
	GameObject item;
	[SerializeField]
	Text freeRemainTime;	

	[SerializeField]
	GameObject buttonBuy;
	[SerializeField]
	GameObject buttonBuyIcon;
	[SerializeField]
	Text buttonBuyText;
	[SerializeField]
	GameObject buttonBuyDisable;
	[SerializeField]
	GameObject buttonBuyDisableIcon;
	[SerializeField]
	Text buttonBuyDisableText;

	[SerializeField]
	GameObject buttonSelect;

	[SerializeField]
	GameObject buttonClose;

	[SerializeField]
	GameObject characterPos;

	/// <summary>
	/// Items are kept in table order, so a slot index from InitItem is also the index into this
	/// list. ProcessMessage relies on this when it reads param1.
	/// </summary>
	List<UIScrollItem_Character> itemList = new List<UIScrollItem_Character>();
	/// <summary>
	/// Holds the same items as itemList, reordered only for display.
	/// </summary>
	List<UIScrollItem_Character> itemListSort = new List<UIScrollItem_Character>();

	/// <summary>
	/// Holds the selected item's GameObject. While it is null the getters below return -1.
	/// </summary>
	GameObject selectItem = null;
	/// <summary>
	/// The preview model instance. It is destroyed before a new one is spawned and when the pop-up
	/// closes.
	/// </summary>
	GameObject createCharacter = null;

	int popupType = 0;	//0 : 더보기, 1 : Select

	void Start ()
	{
		// Selection arrives only through this UI message listener.
		Immortal<UIMessageProcess>.instance.AddListener (ProcessMessage);
	}

	void Update ()
	{
	}

	public void InitList()
	{		
		int index = 0;		
		// Each call adds another full set of items to both lists.
		foreach(KeyValuePair<int, TableCharacterInfo> Character in Singleton<TableManager>.instance.CharacterList)
		{
			GameObject copy = GameObject.Instantiate(item);
			copy.transform.SetParent(contentsParent.transform);
			copy.transform.localPosition = Vector3.zero;
			copy.transform.localScale = Vector3.one;

			copy.GetComponent<UIScrollItem_Character>().InitItem(index++, Character.Value);					
			copy.SetActive(true);

			itemList.Add(copy.GetComponent<UIScrollItem_Character>());
			itemListSort.Add(copy.GetComponent<UIScrollItem_Character>());
		}
	}

	public void OnEnable()
	{		
	}
	
	public int GetCurrentSelectSlotIndex()
	{
		if (selectItem != null) {
			return selectItem.GetComponent<UIScrollItem_Character> ().GetSlotIndex ();
		}
		return -1;
	}

	public int GetSelectCharacterNo()
	{
		if (selectItem != null) {
			return selectItem.GetComponent<UIScrollItem_Character> ().GetCharacterNo();
		}
		return -1;
	}

	public void Open(int type)
	{
		popupType = type;
		buttonBuy.SetActive (false);
		buttonSelect.SetActive (false);
		buttonBuyDisable.SetActive (false);

		// The free-character list is refreshed before the items redraw, so the items reflect the
		// current day's free picks.
		Immortal<UserDataManager>.instance.SetFreeCharacterList ();

		for (int i = 0; i < itemList.Count; i++) {
			itemList [i].RefreshItem (type);

			if (type == 1) {
				itemList [i].SetFreeRaminTimeInfo ();
			}
		}

		// List.Sort is not stable, so in type 1 items with the same selectable state can change
		// their relative order between opens.
		if (type == 0) {
			buttonClose.SetActive (true);
			itemListSort.Sort (SortByCharacterNo);
		} else {
			buttonClose.SetActive (false);
			itemListSort.Sort (SortByEnable);
		}
		// The sorted order is applied to the layout through the sibling order.
		for (int i = 0; i < itemListSort.Count; i++) {
			itemListSort [i].transform.SetSiblingIndex (i);
		}
		// The first selectable item in display order is auto-selected, so the preview and buttons
		// are filled on open.
		for (int i = 0; i < itemListSort.Count; i++) {
			if (itemListSort [i].IsSelectable ()) {
				itemListSort [i].GetComponent<UIScrollItem_Character> ().OnSelect ();
				break;
			}
		}
		
		SetRemainTimeInfo ();
		// A normalized vertical position of 1 scrolls the list back to the top.
		this.GetComponent<ScrollRect> ().verticalNormalizedPosition = 1;
	}

	public void ProcessMessage(UIMessage message)
	{
		switch (message.messageID) {
		case UIMessageDefine.CharacterSelect:
			{
				
				// The previous highlight is cleared only when a different slot is chosen.
				if (selectItem != null && selectItem.GetComponent<UIScrollItem_Character> ().GetSlotIndex () != message.param1) {
					selectItem.GetComponent<UIScrollItem_Character> ().SetSelect (false);
				}
				// param1 is checked against the table size before it is used to index itemList.
				if (message.param1 >= 0 && message.param1 < Singleton<TableManager>.instance.CharacterList.Count) {
					selectItem = itemList [message.param1].gameObject;
					selectItem.GetComponent<UIScrollItem_Character> ().SetSelect (true);
					if (popupType == 0) {
						// Both buy buttons are hidden first, so a character that isn't offered for
						// sale shows neither. A price is shown only when param2 is 1.
						buttonBuy.SetActive (false);
						buttonBuyDisable.SetActive (false);
						if (message.param2 == 1) {
							SetCharacterPriceInfo (selectItem.GetComponent<UIScrollItem_Character> ().GetCharacterNo ());
						}
					} else {
						if (selectItem.GetComponent<UIScrollItem_Character> ().IsSelectable ()) {
							buttonSelect.SetActive (true);
						} else {
							buttonSelect.SetActive (false);
						}
					}
					if (createCharacter != null) {
						GameObject.Destroy (createCharacter);
					}
					SetCharacter (selectItem.GetComponent<UIScrollItem_Character> ().GetCharacterNo ());
				}
			}			
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Works only in type 1. The popup closes before GamePlayManager receives the character. The
	/// analytics name appends the number, for example "SelectCharacter_3", and any analytics
	/// exception is swallowed so that logging cannot block the selection.
	/// </summary>
	public void OnSelect()
	{
		if (popupType == 1) {
			int characterNo = GetSelectCharacterNo ();
			if (characterNo > -1) {
				OnClosePopup ();
				MonoBehaviourSingleton<GamePlayManager>.instance.SelectCharacter (characterNo);

				try
				{	
					FirebaseAnalytics.LogEvent ("SelectCharacter_"+characterNo.ToString());	
				}
				catch(Exception)
				{
				}
			}
		}
	}

	/// <summary>
	/// A purchase needs a gold price and enough gold. With 500 gold and a price of 300, the player
	/// keeps 200, the counter gets RefreshGold(-300), the character is added and the item redraws
	/// in type 0.
	/// </summary>
	public void OnBuy()
	{
		int characterNo = GetSelectCharacterNo ();
		if (characterNo > -1) {
			TableCharacterInfo info = Singleton<TableManager>.instance.GetCharacterInfo (characterNo);
			if (info != null && info.PriceType == ItemPriceType.gold && Immortal<UserDataManager>.instance.GetGold () >= info.Price) {
				Immortal<UserDataManager>.instance.UseGold (info.Price);		
				MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold (-(info.Price));

				Immortal<UserDataManager>.instance.AddNewCharacter (characterNo);

				if (selectItem != null) {
					selectItem.GetComponent<UIScrollItem_Character> ().RefreshItem (0);
				}		
				buttonBuy.SetActive (false);

				try
				{	
					FirebaseAnalytics.LogEvent ("BuyCharacter_"+characterNo.ToString());	
				}
				catch(Exception)
				{
				}
			}
		}
	}

	void SetCharacter(int characterNo)
	{
		// GetList is zero-based, so character number 1 uses element 0.
		createCharacter = GameObject.Instantiate (MonoBehaviourSingleton<CharacterList>.instance.GetList [characterNo - 1]);
		createCharacter.transform.parent = characterPos.transform;
		createCharacter.transform.localPosition = Vector3.zero;
		// The preview is turned 180 degrees about Y and scaled up by 150 on X and Y to fit the UI
		// space.
		createCharacter.transform.localRotation = Quaternion.Euler (new Vector3 (0, -180, 0));
		createCharacter.transform.localScale = new Vector3 (150,  150, 1);
		createCharacter.SetActive (true);
		createCharacter.GetComponent<CharacterAnimation> ().Play (0, 1.0f);

		Renderer[] charSkinInfo = createCharacter.GetComponentsInChildren<Renderer> ();
		// Every renderer moves to the UI layer and the "ui" sorting layer, 10 orders higher, so it
		// sorts after lower orders in that layer.
		foreach (Renderer charSkin in charSkinInfo) {			
			charSkin.sortingOrder = charSkin.sortingOrder + 10;
			charSkin.gameObject.layer = LayerMask.NameToLayer ("UI");
			charSkin.sortingLayerID = SortingLayer.NameToID ("ui");			
		}
	}

	public override void OnClosePopup ()
	{
		// Only type 0 returns to the main screen.
		if (popupType == 0) {
			MonoBehaviourSingleton<UIManager>.instance.SetMain ();
		}
		if (createCharacter != null) {
			Destroy (createCharacter);
		}
		base.OnClosePopup ();
	}

	void SetRemainTimeInfo()
	{
		StartCoroutine (StartWait (MonoBehaviourSingleton<TimeManager>.instance.GetNextDayRemainTime ()));
	}

	/// <summary>
	/// waitTime is in seconds: 3725 shows 01:02:05. About every 1/60 s the elapsed game time from
	/// TimeManager is taken off, and the text is redrawn only when the whole-second value changes.
	/// The loop ends once that truncated value is no longer above 0. Unity stops the coroutine when
	/// the popup is deactivated, and each Open starts a new one.
	/// </summary>
	IEnumerator StartWait(int waitTime)
	{
		float waitTimesecond = waitTime;
		int hour = (int)(waitTimesecond / 3600);
		int min = (int)((waitTimesecond % 3600) / 60);
		int sec = (int)(waitTimesecond % 60);

		string remainTimeStr = "";
		freeRemainTime.text = remainTimeStr + 
			string.Format ("{0:D2}", hour) + ":" + string.Format ("{0:D2}", min) + ":" + string.Format ("{0:D2}", sec);

		int currentTime = waitTime;
		float time = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
		do
		{
			yield return new WaitForSeconds(0.0166666f);			
			float detaltTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime() - time;
			time = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
			waitTimesecond -= detaltTime;
			if ((int)waitTimesecond != currentTime) {
				hour = (int)(waitTimesecond / 3600);
				min = (int)((waitTimesecond % 3600) / 60);
				sec = (int)(waitTimesecond % 60);

				freeRemainTime.text = remainTimeStr +
				string.Format ("{0:D2}", hour) + ":" + string.Format ("{0:D2}", min) + ":" + string.Format ("{0:D2}", sec);
			}
			currentTime = (int)waitTimesecond;
		}
		while(currentTime > 0);

		// At the refresh moment, type 0 reloads the free list and redraws every item.
		if (popupType == 0) {
			Immortal<UserDataManager>.instance.SetFreeCharacterList ();
			for (int i = 0; i < itemList.Count; i++) {
				itemList [i].RefreshItem (0);
			}
			this.GetComponent<ScrollRect> ().verticalNormalizedPosition = 1;
		}
	}

	/// <summary>
	/// Only gold-priced characters get a price. If gold is below the price, the disabled button
	/// with the same price text is shown instead of the active one.
	/// </summary>
	void SetCharacterPriceInfo(int characterNo)
	{
		TableCharacterInfo info = Singleton<TableManager>.instance.GetCharacterInfo (characterNo);
		if (info != null && info.PriceType == ItemPriceType.gold) {
			buttonBuyText.text = info.Price.ToString ();					
			buttonBuyDisableText.text = info.Price.ToString ();

			if (Immortal<UserDataManager>.instance.GetGold () < info.Price) {
				buttonBuy.SetActive (false);
				buttonBuyDisable.SetActive (true);
			} else {
				buttonBuy.SetActive (true);
				buttonBuyDisable.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Sorts by character number in ascending order.
	/// </summary>
	int SortByCharacterNo( UIScrollItem_Character a, UIScrollItem_Character b ) {
		if (a.GetCharacterNo () < b.GetCharacterNo ()) {
			return -1;
		} else {
			return 1;
		}
	}

	/// <summary>
	/// Places selectable items before the others.
	/// </summary>
	int SortByEnable( UIScrollItem_Character a, UIScrollItem_Character b ) {
		if (a.IsSelectable () && !(b.IsSelectable ())) {
			return -1;
		} else if (!(a.IsSelectable ()) && b.IsSelectable ()) {
			return 1;
		} else {
			return 0;
		}
	}
}
