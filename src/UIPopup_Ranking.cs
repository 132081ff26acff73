/*
 * Shows the player's own rank row and a paged high-score list. Cached values from RankDataManager
 * and UserDataManager fill the own-rank row at once. Fresh requests for the own rank and the first
 * page go out at most once every 20 seconds. Their callbacks update the rows, raise a MyRankLoad
 * message and switch the loading and error markers. InitList must run first so the scroll view's
 * paging calls reach ShowNextPage, which appends later pages to the same itemList.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIPopup_Ranking : UIPopup
{
	[SerializeField]
	UIScrollItem_RankItem myRankInfo;		
	[SerializeField]
	UIScrollView_Rank scrollViewRank;

	[SerializeField]
	private GameObject error;
	[SerializeField]
	private GameObject loading;

	/// <summary>
	/// Accumulates every page loaded since the last full refresh, in arrival order, and is the list
	/// given to scrollViewRank.
	/// </summary>
	private List<HighscoreRankUserInfo> itemList = new List<HighscoreRankUserInfo>();

	int currentPage = 0;
	/// <summary>
	/// Placeholder until the first reply sets the real page count from the server.
	/// </summary>
	int maxPage = 999999;

	/// <summary>
	/// Zero means no request has been sent yet, which lets the 20-second throttle pass on the first
	/// open.
	/// </summary>
	float lastRequestTime = 0;

	void Awake()
	{
		error.SetActive (false);
		loading.SetActive (false);
	}


	void Start ()
	{
		
	}
	
	void Update ()
	{
	
	}

	public void InitList()
	{		
		scrollViewRank.InitList();
		scrollViewRank.SetPageCallback (ShowPrevPage, ShowNextPage);
	}

	public void ShowRankData()
	{
		// One object is reused by the immediate fill and the later callback, which reads the
		// manager values back after the request finishes.
		HighscoreRankUserInfo myInfo = new HighscoreRankUserInfo ();
		myInfo.Rank = MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank;
		myInfo.UserName = Immortal<UserDataManager>.instance.GetNickName ();
		myInfo.CountryCode = Immortal<UserDataManager>.instance.GetCountryCode ();
		myInfo.Score = MonoBehaviourSingleton<RankDataManager>.instance.GetMyScore;
		myRankInfo.SetRankInfo (myInfo);

		// A refetch is skipped within 20 seconds of the last request, leaving the previous list on
		// screen: a request at 100 s and a reopen at 115 s gives 15 < 20, so nothing is sent, but
		// a reopen at 125 s sends again.
		if ((Time.realtimeSinceStartup - lastRequestTime) < 20.0f && lastRequestTime > 0) {
			return;
		}
		MonoBehaviourSingleton<RankDataManager>.instance.RequestGetMyRank (Immortal<UserDataManager>.instance.GetFullUserKey(),
		(result)=>{
			myInfo.Rank = MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank;
			myInfo.UserName = Immortal<UserDataManager>.instance.GetNickName ();
			myInfo.CountryCode = Immortal<UserDataManager>.instance.GetCountryCode ();
			myInfo.Score = MonoBehaviourSingleton<RankDataManager>.instance.GetMyScore;
			myRankInfo.SetRankInfo (myInfo);

			UIMessage message = new UIMessage();
			message.messageID = UIMessageDefine.MyRankLoad;
			Immortal<UIMessageProcess>.instance.ProcessMessage(message);
		});

		// The time is stamped when the requests are sent, not when they are answered.
		lastRequestTime = Time.realtimeSinceStartup;
		scrollViewRank.gameObject.SetActive (false);

		loading.SetActive (true);

		// The list restarts at page 0 so that the first page replaces any rows from an earlier
		// open.
		currentPage = 0;
		itemList.Clear ();
		MonoBehaviourSingleton<RankDataManager>.instance.RequestGetRankList (Immortal<UserDataManager>.instance.GetFullUserKey(), currentPage,
		(resultList)=>{
			loading.SetActive (false);
			if (resultList != null)
			{
				// The page numbers the server returns replace the local ones.
				currentPage = resultList.pageCurrent;
				maxPage = resultList.pageMax;
				scrollViewRank.gameObject.SetActive (true);
				itemList.AddRange (resultList.rankUserList);
				scrollViewRank.SetRankInfo (itemList);
				error.SetActive (false);
			}
			else
			{
				// A null reply keeps the list hidden and shows the error marker.
				error.SetActive (true);
			}
		});
	}

	void ShowPrevPage()
	{

	}

	void ShowNextPage()
	{
		// RankingMaxPage is a hard cap. If it is 5 and currentPage is 4, no further page is
		// requested.
		if (currentPage + 1 >= MonoBehaviourSingleton<RankDataManager>.instance.RankingMaxPage) {
			return;
		}

		currentPage = currentPage + 1;
		// The page count from the server clamps the counter as well.
		if (currentPage > maxPage) {
			currentPage = maxPage;
			return;
		}
		// An active loading marker means a request is still pending, so a second one is not sent.
		if (loading.activeSelf) {
			return;
		}
		loading.SetActive (true);
		MonoBehaviourSingleton<RankDataManager>.instance.RequestGetRankList (Immortal<UserDataManager>.instance.GetFullUserKey(), currentPage,
			(resultList)=>{
				loading.SetActive (false);
				// A null reply leaves the rows already shown and shows no error.
				if (resultList != null)
				{
					currentPage = resultList.pageCurrent;
					maxPage = resultList.pageMax;
					itemList.AddRange (resultList.rankUserList);
					scrollViewRank.UpdateRankInfo ();
				}
			});
	}

	public void UpdateMyInfo(string userKey)
	{
		// The name is patched only while the list is under 20 seconds old. Only the first entry
		// with both the player's rank and the given key gets the current nickname.
		if ((Time.realtimeSinceStartup - lastRequestTime) < 20.0f && lastRequestTime > 0) {
			for (int i = 0; i < itemList.Count; i++) {
				if (itemList [i].Rank == MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank
					&& string.Compare (itemList [i].UserKey, userKey) == 0) {
					itemList [i].UserName = Immortal<UserDataManager>.instance.GetNickName ();
					break;
				}
			}
		}
	}
}
