/*
 * Shows the end-of-match results popup. The host calls InitList once to build one row per player,
 * then Open for each result. Open fills the rows, places the player's character model and sets up
 * the GIF share button and the rank display. After a one-second delay, AccuireItem flies gold and
 * experience icons to the header counters through StartAttach. OnGetDouble plays a rewarded ad
 * that grants the gold a second time and then leaves play, and OnSkipAds leaves play directly.
 * Both paths go through ExitPlay, which destroys the character model.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class UIPopupGameResult : UIPopup
{
	[SerializeField] private GameObject contentsParent = null;
	[SerializeField] private GameObject scrollRect = null;
	/// <summary>
	/// Row template that InitList clones; each clone is activated, so the template itself can stay
	/// inactive.
	/// </summary>
	[SerializeField] private GameObject item = null;

	[SerializeField] private Text getGold = null;
	[SerializeField] private Text getExp = null;

	[SerializeField] GameObject characterPos = null;

	[SerializeField] private MegacoolGifPreview megacoolGifPreview = null;

	[SerializeField] GameObject ShareUI = null;

	[SerializeField] GameObject iconGold = null;
	[SerializeField] GameObject iconExp = null;

	[SerializeField] GameObject buttonGetDouble = null;

	[SerializeField] GameObject Ranking = null;
	[SerializeField] Text RankPrev = null;
	[SerializeField] Text RankNew = null;

	/// <summary>
	/// Filled by InitList and indexed by Open in the same order as characterInfo.
	/// </summary>
	List<UIScrollItem_ResultCharacter> itemList = new List<UIScrollItem_ResultCharacter> ();

	GameResultInfo resultInfo;

	/// <summary>
	/// Set by Open to whether a recording exists, so that re-enabling the popup restarts the GIF preview.
	/// </summary>
	bool recordingFlag = false;
    
    void Start()
    {
    }

    void Update()
    {
    }

	void OnEnable()
	{
		
		// The preview is restarted on every enable, and the share UI is hidden again if the
		// preview has no frames.
		if (recordingFlag) {
			
			ShareUI.SetActive (true);

			// ぷれびゅー　開始
			megacoolGifPreview.StartPreview(null);

			// ぷれびゅーの画像取れてない時はシェアを消す
			if( megacoolGifPreview.GetNumberOfFrames() == 0){
				ShareUI.SetActive (false);
			}


		}
	}

	/// <summary>
	/// Must run before Open, because Open indexes itemList up to characterInfo.Length and expects
	/// at least that many rows.
	/// </summary>
	public void InitList () 
	{
		// Rows are added on every call, so calling this again appends a further set of rows.
		for (int i = 0; i < MonoBehaviourSingleton<GamePlayConfig>.instance.GetGamePlayerNum; i++) {

			GameObject copy = GameObject.Instantiate (item);
			copy.transform.SetParent (contentsParent.transform);
			copy.transform.localPosition = Vector3.zero;
			copy.transform.localScale = Vector3.one;

			copy.SetActive (true);

			itemList.Add (copy.GetComponent<UIScrollItem_ResultCharacter>());
		}
	}

	public void Open (GameResultInfo info) 
	{
		resultInfo = info;

		for (int i = 0; i < info.characterInfo.Length; i++) {

			itemList[i].SetInfo (info.characterInfo[i]);
		}

		// In Unity a vertical normalized position of 1 scrolls the list to the top.
		scrollRect.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;

		getGold.text = "+" + info.gold.ToString();
		getExp.text = "+" + info.addExp.ToString ();

		MonoBehaviourSingleton<UIManager>.instance.ShowGoldGem (true);
		MonoBehaviourSingleton<UIManager>.instance.ShowLvExp (true);

		// キャラクター表示
		SetCharacter(info.myCharacterNo);

		// GIFあるか
		if(MonoBehaviourSingleton<MegacoolHighscore>.instance.IsReady() && info.recording){

			ShareUI.SetActive(true);

			// ぷれびゅー　開始
			megacoolGifPreview.StartPreview(null);

			// ぷれびゅーの画像取れてない時はシェアを消す
			if( megacoolGifPreview.GetNumberOfFrames() == 0){
				ShareUI.SetActive (false);
			}


			// 録画あり
			recordingFlag = true;

		}else{

			// シェアボタン非表示
			ShareUI.SetActive (false);
			recordingFlag = false;
		}

		// Delays the reward icons by one second after the popup opens.
		StartCoroutine (ShowWait(1f, ()=>{

			AccuireItem ();
		}));

		// 入手ボタン許可
		showAdsFlag = false;

		// バトル２倍ボタン許可
		buttonGetDouble.SetActive( true );

		// レベルアップしたときはバトル２倍ボタン不許可
		if (resultInfo.prevGrade != Immortal<UserDataManager>.instance.GetGrade ()) {
			buttonGetDouble.SetActive( false );
		}

		// ランキング
		Ranking.SetActive( false );
		if (resultInfo.rankData) {

			Ranking.SetActive( true );

			// A rank of 0 or below means no rank and is shown as "#-".
			if (MonoBehaviourSingleton<RankDataManager>.instance.GetMyRankPrev > 0) {
				RankPrev.text = "#" + MonoBehaviourSingleton<RankDataManager>.instance.GetMyRankPrev.ToString ();	
			} else {
				RankPrev.text = "#-";
			}

			if (MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank > 0) {
				RankNew.text = "#" + MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank.ToString ();	
			} else {
				RankNew.text = "#-";
			}

			// ランクアップ
			if (MonoBehaviourSingleton<RankDataManager>.instance.GetMyRankPrev == 0 || MonoBehaviourSingleton<RankDataManager>.instance.GetMyRankPrev > MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank) {


				// A previous rank of 0 counts as a rise. For example, previous 12 and new 8 plays
				// the up animation, and previous 5 and new 9 plays the down animation.
				Ranking.GetComponent<Animation>().Play("UI_Result_Ranking_UP_01");
			} else if (MonoBehaviourSingleton<RankDataManager>.instance.GetMyRankPrev < MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank) {

				Ranking.GetComponent<Animation>().Play("UI_Result_Ranking_Down_01");
			} else if (MonoBehaviourSingleton<RankDataManager>.instance.GetMyRankPrev == MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank) {

				Ranking.GetComponent<Animation>().Play("UI_Result_Ranking_Stay_02");
				// When the rank did not change, only the new rank stays visible.
				RankPrev.text = "";
			}

		}
	}

	GameObject createCharacter = null;
	void SetCharacter(int characterNo)
	{
		// Character numbers are 1-based, so number 1 maps to GetList[0].
		createCharacter = GameObject.Instantiate(MonoBehaviourSingleton<CharacterList>.instance.GetList[characterNo - 1]);
		createCharacter.transform.parent = characterPos.transform;
		createCharacter.transform.localPosition = Vector3.zero;
		createCharacter.transform.localRotation = Quaternion.Euler(new Vector3(0, -180, 0));
		createCharacter.transform.localScale = new Vector3(150, 150, 1);
		createCharacter.SetActive(true);

		createCharacter.GetComponent<CharacterAnimation>().Play (0, 1f);

		Renderer[] renders = createCharacter.GetComponentsInChildren<Renderer>();
		foreach(Renderer render in renders)
		{
			// Moves every renderer onto the UI layer and the "ui" sorting layer so that the model
			// draws together with the popup.
			render.gameObject.layer = LayerMask.NameToLayer("UI");
			render.sortingLayerID = SortingLayer.NameToID("ui");
		}
	}

	public void OnSkipAds()
	{
		ExitPlay ();
	}

	/// <summary>
	/// The model is destroyed before closing, because each Open creates a new one.
	/// </summary>
	void ExitPlay()
	{
		if (createCharacter) {
			GameObject.Destroy (createCharacter);
		}

		OnClosePopup ();

		MonoBehaviourSingleton<GamePlayManager>.instance.ExitPlay ();
	}

	/// <summary>
	/// Blocks repeated taps while an ad is loading or showing. The ad callback clears it whatever
	/// the result.
	/// </summary>
	bool showAdsFlag = false;
	public void OnGetDouble( )
	{
		if (showAdsFlag) {
			return;
		}

		showAdsFlag = true;

		// ad start
		try { 
			FirebaseAnalytics.LogEvent("Ads_GameEndStart");
		} catch (Exception) {
		}

		MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI( true );
		MonoBehaviourSingleton<AdManager>.instance.ShowRewardVideo (AdsType.gameendDouble, (int adsResult) => {

			MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI( false );

			showAdsFlag = false;

			// Gold is granted only when the result is 1. On any other result the popup stays open
			// and the button stays usable.
			if( adsResult == 1 ){
				
				try { 
					FirebaseAnalytics.LogEvent("Ads_GameEndFinish");
				} catch (Exception) {
				}

				buttonGetDouble.SetActive( false );

				// 2倍ゴールド加算
				int addGold = resultInfo.gold;
				// Adds the match gold once more, so a 50-gold match yields 100 gold in total.
				Immortal<UserDataManager>.instance.AddGold (addGold);
				StartAttach (MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.GetIconGold (), iconGold, () => {

					MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold (addGold);

					// Leaves play one second after the counter updates.
					StartCoroutine (ShowWait(1f, ()=>{
						// ゲーム終了
						ExitPlay();

					}));
				});
			
			}
		});
	}

	public void OnShare()
	{
		MonoBehaviourSingleton<MegacoolHighscore>.instance.Share ();
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so the delay stretches when Time.timeScale drops.
	/// </summary>
	IEnumerator ShowWait(float time, Action callback) {

		yield return new WaitForSeconds (time);

		callback ();
	}

	/// <summary>
	/// Each reward animates only when it is positive. Rank score updates the counter directly
	/// without a flying icon.
	/// </summary>
	public void AccuireItem()
	{
		// ゴールド
		if (resultInfo.gold > 0) {
			
			StartAttach (MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.GetIconGold (), iconGold, () => {

				MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold (resultInfo.gold);
			});
		}

		// EXP
		if (resultInfo.addExp > 0) {
			
			// 表示更新
			StartAttach (MonoBehaviourSingleton<UIManager>.instance.GetLvExp.gameObject, iconExp, () => {

				// 表示更新
				MonoBehaviourSingleton<UIManager>.instance.GetLvExp.ShowGetExp (resultInfo.prevGrade, resultInfo.prevExp, resultInfo.addExp, () => {

					// Runs only after the experience bar animation ends, so the level-up dialog
					// appears after the bar fills.
					if (resultInfo.prevGrade != Immortal<UserDataManager>.instance.GetGrade ()) {

						// バトル２倍ボタン許可
						buttonGetDouble.SetActive( true );

						//「レベルアップ」ダイアログ
						MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_LevelUp (Immortal<UserDataManager>.instance.GetGrade (), () => {

						});
					}
				});
			});
		}

		// ランクスコア
		if (resultInfo.rankScore > 0) {
			MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshRankPoint(resultInfo.rankScore);
		}
	}

	/// <summary>
	/// The icon clone starts at the world position of the popup's icon and tweens to the world
	/// position of the target. When the tween stops, the clone is destroyed and then finish runs.
	/// </summary>
	public void StartAttach(GameObject target, GameObject item, Action finish)
	{
		GameObject Copy;

		// プレファブ作成
		Copy = GameObject.Instantiate (item);
		// The clone is parented to the popup's parent rather than to the popup, so it is not
		// placed inside the popup's own hierarchy.
		Copy.transform.SetParent (this.gameObject.transform.parent);
		Copy.transform.position = item.transform.position;
		Copy.transform.localScale = item.transform.localScale;

		// プレファブに演出
		TweenCurvePosition tween = Copy.GetComponent<TweenCurvePosition>();
		tween.SetTarget (Copy.transform);
		tween.From = Copy.transform.position;
		tween.To = target.transform.position;
		tween.Play (true);

		tween.SetStopCallback (() => {

			GameObject.Destroy(Copy);
			finish();
		});	
	}
}
