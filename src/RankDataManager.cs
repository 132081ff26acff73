/*
 * Talks to a remote leaderboard over HTTP POST: each public Request method starts a coroutine that
 * sends a form with the game code (and usually a board name and user ID), waits for the reply, and
 * reports the outcome through an optional callback. Replies are plain text split on '&', with a
 * numeric result code first, where 1 means success and the remaining fields follow in a fixed
 * order. Score and rank replies also overwrite the cached own rank and score, and most successful
 * replies raise refreshRankListFlag, which a rank page request clears. Awake must have run to set
 * ServerAddress before any request, since every URL is built from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// One shared instance comes through the singleton base. All cached results live in these fields
/// and are shared by every running coroutine, so overlapping requests overwrite each other and the
/// last one to finish wins.
/// </summary>
public class RankDataManager : MonoBehaviourSingleton<RankDataManager>
{
    [SerializeField]
    private string GameCode;

    /// <summary>
    /// Read only by RequestGetPrevSeason; every other board request sends BoardName.
    /// </summary>
    [SerializeField]
    private string BoardNamePrev;

    [SerializeField]
    private string BoardName;

    /// <summary>
    /// Read only in Awake, so changing it later does not change the address already chosen.
    /// </summary>
    [SerializeField]
    private RankDataManager.RankServerType serverType;

    [SerializeField]
    public float rankRefreshMinTime = 30f;

    [SerializeField]
    public int RankingMaxPage = 10;

    /// <summary>
    /// myRankPrev holds the rank from before the latest successful score or rank reply. All three
    /// stay 0 until such a reply arrives.
    /// </summary>
    private int myRankPrev;
    private int myRank;
    private int myScore;

    private string ServerAddress = "";

    /// <summary>
    /// Starts true. It is raised after successful score, rank, previous-season and season replies,
    /// and cleared when a rank page request begins.
    /// </summary>
    private bool refreshRankListFlag = true;

    /// <summary>
    /// One instance is reused across rank page requests and handed to callbacks. A later request
    /// refills or drops it, so a caller that keeps the reference sees it change.
    /// </summary>
    private HighscoreRankInfo rankList;
    private float refreshRankListTime = 0f;

    private enum RankServerType
    {
        Server_Test,
        Server_Main
    }

    public int GetMyRankPrev => myRankPrev;
    public int GetMyRank => myRank;
    public int GetMyScore => myScore;

    /// <summary>
    /// base.Awake runs first. Each request appends its endpoint name directly to ServerAddress, so
    /// the chosen address must end with '/'.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        if (serverType == RankServerType.Server_Test)
        {
            ServerAddress = "http://127.0.0.1:9999/";
        }
        else if (serverType == RankServerType.Server_Main)
        {
            ServerAddress = "http://203.0.113.10:9999/";
        }
    }

    private void Update()
    {
    }

    /// <summary>
    /// Returns at once. sendResult later gets (1, second reply field) on success, (code, null) for
    /// any other server code, or (0, null) on a network error, empty reply or parse failure. Unlike
    /// most requests here, it makes no second attempt.
    /// </summary>
    public void RequestCheckUserKey(string userKey, Action<int, string> sendResult = null)
    {
        StartCoroutine(RequestCheckUserKeyWWW(userKey, sendResult));
    }

    private IEnumerator RequestCheckUserKeyWWW(string userKey, Action<int, string> sendResult)
    {
        WWWForm data = new WWWForm();
        data.AddField("gameCode", GameCode);
        data.AddField("userKey", userKey);

        string url = ServerAddress + "checkUserKey";
        // The using block disposes the request when the coroutine finishes, including on the early
        // yield break paths.
        using (UnityWebRequest webData = UnityWebRequest.Post(url, data))
        {
            // The coroutine resumes on a later frame once the request completes, so the callback
            // always runs after the public Request method has returned.
            yield return webData.SendWebRequest();

            // isNetworkError covers transport failures only. An HTTP error status still reaches
            // the parsing branch, where a non-numeric body makes int.Parse throw and the catch
            // reports 0.
            if (webData.isNetworkError)
            {
                Debug.Log("Rank Error " + webData.error);
                sendResult?.Invoke(0, null);
            }
            else
            {
                try
                {
                    if (webData.downloadHandler.text.Length > 0)
                    {
                        string[] fields = webData.downloadHandler.text.Split('&');
                        if (fields.Length != 0)
                        {
                            int index = 0;
                            // The first field is the result code; index then walks the remaining
                            // fields in order.
                            int result = int.Parse(fields[index++]);
                            if (result == 1)
                            {
                                // A reply of exactly "1" has no second field, so this indexing
                                // throws and the catch reports (0, null).
                                string nickNameNo = fields[index++];
                                sendResult?.Invoke(1, nickNameNo);
                            }
                            else
                            {
                                sendResult?.Invoke(result, null);
                                yield break;
                            }
                        }
                        else
                        {
                            sendResult?.Invoke(0, null);
                            yield break;
                        }
                    }
                    else
                    {
                        sendResult?.Invoke(0, null);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("RequestCheckUserKeyWWW Error");
                    sendResult?.Invoke(0, null);
                }
            }
        }
    }

    /// <summary>
    /// IDs shorter than 14 characters are dropped without notice: no coroutine starts and
    /// sendResult is never invoked.
    /// </summary>
    public void RequestSendScore(string userID, int score, Action<int> sendResult = null)
    {
        if (userID.Length >= 14)
        {
            StartCoroutine(RequestSendScoreWWW(userID, score, sendResult));
        }
    }

    /// <summary>
    /// firstTry is true only for the caller's attempt. On a network error, that attempt starts one
    /// fresh coroutine with firstTry false and ends without calling back, so the callback comes
    /// from the second attempt.
    /// </summary>
    private IEnumerator RequestSendScoreWWW(string userID, int score, Action<int> sendResult, bool firstTry = true)
    {
        WWWForm data = new WWWForm();
        data.AddField("gameCode", GameCode);
        data.AddField("boardName", BoardName);
        data.AddField("userID", userID);
        data.AddField("score", score.ToString());

        string url = ServerAddress + "sendscore";
        using (UnityWebRequest webData = UnityWebRequest.Post(url, data))
        {
            yield return webData.SendWebRequest();

            if (webData.isNetworkError)
            {
                Debug.Log("Rank Error " + webData.error);
                if (firstTry)
                {
                    StartCoroutine(RequestSendScoreWWW(userID, score, sendResult, false));
                }
                else
                {
                    sendResult?.Invoke(0);
                }
            }
            else
            {
                try
                {
                    if (webData.downloadHandler.text.Length > 0)
                    {
                        string[] fields = webData.downloadHandler.text.Split('&');
                        if (fields.Length != 0)
                        {
                            int index = 0;
                            // Result 0 reports failure and result 1 carries the new rank and
                            // score. Any other code falls through the try without invoking
                            // sendResult at all.
                            int result = int.Parse(fields[index++]);
                            if (result == 0)
                            {
                                sendResult?.Invoke(0);
                                yield break;
                            }
                            else if (result == 1)
                            {
                                int newRank = int.Parse(fields[index++]);
                                int newScore = int.Parse(fields[index++]);
                                // The old rank moves into myRankPrev before it is overwritten. For
                                // example, a stored rank 12 and the reply "1&8&950" leave prev 12,
                                // rank 8 and score 950.
                                myRankPrev = myRank;
                                myRank = newRank;
                                myScore = newScore;

                                // The caller gets only 1 here, not the rank; GetMyRank and
                                // GetMyScore expose the stored values.
                                sendResult?.Invoke(1);

                                refreshRankListFlag = true;
                                yield break;
                            }
                        }
                        else
                        {
                            sendResult?.Invoke(0);
                            yield break;
                        }
                    }
                    else
                    {
                        sendResult?.Invoke(0);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("RequestSendScoreWWW Error");
                    sendResult?.Invoke(0);
                }
            }
        }
    }

    /// <summary>
    /// The exchange matches the score send without a score. The callback receives the rank itself,
    /// so 0 serves both as the failure value and as an unranked result.
    /// </summary>
    public void RequestGetMyRank(string userID, Action<int> sendResult = null)
    {
        StartCoroutine(RequestGetMyRankWWW(userID, sendResult));
    }

    /// <summary>
    /// Retries once on a network error like the score send, and updates the cached rank, previous
    /// rank and score on success.
    /// </summary>
    private IEnumerator RequestGetMyRankWWW(string userID, Action<int> sendResult, bool firstTry = true)
    {
        WWWForm data = new WWWForm();
        data.AddField("gameCode", GameCode);
        data.AddField("boardName", BoardName);
        data.AddField("userID", userID);

        string url = ServerAddress + "getmyrank";
        using (UnityWebRequest webData = UnityWebRequest.Post(url, data))
        {
            yield return webData.SendWebRequest();
            if (webData.isNetworkError)
            {
                Debug.Log("Rank Error " + webData.error);
                if (firstTry)
                {
                    StartCoroutine(RequestGetMyRankWWW(userID, sendResult, false));
                }
                else
                {
                    sendResult?.Invoke(0);
                }
            }
            else
            {
                try
                {
                    if (webData.downloadHandler.text.Length > 0)
                    {
                        string[] fields = webData.downloadHandler.text.Split('&');
                        if (fields.Length != 0)
                        {
                            int index = 0;
                            int result = int.Parse(fields[index++]);
                            if (result == 0)
                            {
                                sendResult?.Invoke(0);
                                yield break;
                            }
                            else if (result == 1)
                            {
                                int rank = int.Parse(fields[index++]);
                                int score = int.Parse(fields[index++]);
                                myRankPrev = myRank;
                                myRank = rank;
                                myScore = score;

                                // A reply of "1&3&1200" stores rank 3 and score 1200, then calls
                                // back with 3.
                                sendResult?.Invoke(rank);

                                refreshRankListFlag = true;
                                yield break;
                            }
                        }
                        else
                        {
                            sendResult?.Invoke(0);
                            yield break;
                        }
                    }
                    else
                    {
                        sendResult?.Invoke(0);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("RequestGetMyRankWWW Error");
                    sendResult?.Invoke(0);
                }
            }
        }
    }

    /// <summary>
    /// page is sent as text, -1 when omitted. The callback gets the shared rankList on success or
    /// null on any failure.
    /// </summary>
    public void RequestGetRankList(string userID, int page = -1, Action<HighscoreRankInfo> sendResult = null)
    {
        StartCoroutine(RequestGetRankListWWW(page, userID, sendResult));
    }

    private IEnumerator RequestGetRankListWWW(int page, string userID, Action<HighscoreRankInfo> sendResult, bool firstTry = true)
    {
        // Cleared before the request goes out, so the flag stays false while the reply is pending
        // until a later score, rank or season reply raises it.
        refreshRankListFlag = false;
        refreshRankListTime = 0f;

        WWWForm data = new WWWForm();
        data.AddField("gameCode", GameCode);
        data.AddField("boardName", BoardName);
        data.AddField("userID", userID);
        data.AddField("page", page.ToString());

        string url = ServerAddress + "getrankpage";
        using (UnityWebRequest webData = UnityWebRequest.Post(url, data))
        {
            yield return webData.SendWebRequest();

            if (webData.isNetworkError)
            {
                Debug.Log("Rank Error " + webData.error);
                if (firstTry)
                {
                    StartCoroutine(RequestGetRankListWWW(page, userID, sendResult, false));
                }
                else
                {
                    // After the second failed attempt, the cached page is emptied and dropped, so
                    // the next success builds a new object.
                    if (rankList != null)
                    {
                        rankList.rankUserList.Clear();
                        rankList = null;
                    }
                    sendResult?.Invoke(null);
                }
            }
            else
            {
                try
                {
                    if (webData.downloadHandler.text.Length > 0)
                    {
                        string[] fields = webData.downloadHandler.text.Split('&');
                        if (fields.Length != 0)
                        {
                            int index = 0;
                            int result = int.Parse(fields[index++]);
                            if (result == 0)
                            {
                                if (rankList != null)
                                {
                                    rankList.rankUserList.Clear();
                                    rankList = null;
                                }
                                sendResult?.Invoke(null);
                                yield break;
                            }
                            else if (result == 1)
                            {
                                // The success layout is result, current page, page count and user
                                // count, followed by one (userKey, rank, score) triple per user.
                                // For example, a user count of 2 means six more fields after the
                                // first four.
                                int pageCurrent = int.Parse(fields[index++]);
                                int pageMax = int.Parse(fields[index++]);
                                int userCount = int.Parse(fields[index++]);
                                if (rankList == null)
                                {
                                    rankList = new HighscoreRankInfo();
                                }

                                rankList.pageCurrent = pageCurrent;
                                rankList.pageMax = pageMax;
                                // Clearing before refilling leaves no entries from an earlier
                                // page. An exception mid-loop leaves the list partly filled while
                                // the callback gets null.
                                rankList.rankUserList.Clear();
                                for (int i = 0; i < userCount; i++)
                                {
                                    var rankInfo = new HighscoreRankUserInfo();
                                    // A full key is the 12-character key with the country code at
                                    // positions 10 and 11, followed by the Base64 UTF-8 nickname,
                                    // the form built by UserDataManager.GetFullUserKey. A key
                                    // shorter than 12 characters or an invalid Base64 tail throws,
                                    // and the whole page is reported as null.
                                    string userKey = fields[index++];
                                    string nickName = userKey.Substring(12);
                                    string countryCode = userKey.Substring(10, 2);

                                    rankInfo.UserKey = userKey;
                                    rankInfo.UserName = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(nickName));
                                    rankInfo.CountryCode = countryCode;
                                    rankInfo.Rank = int.Parse(fields[index++]);
                                    rankInfo.Score = int.Parse(fields[index++]);
                                    rankList.rankUserList.Add(rankInfo);
                                }
                                sendResult?.Invoke(rankList);
                                yield break;
                            }
                        }
                        else
                        {
                            if (rankList != null)
                            {
                                rankList.rankUserList.Clear();
                                rankList = null;
                            }
                            sendResult?.Invoke(null);
                            yield break;
                        }
                    }
                    else
                    {
                        // An empty body reports null but, unlike the other failures, keeps the
                        // cached rankList.
                        sendResult?.Invoke(null);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("RequestGetRankListWWW Error");
                    sendResult?.Invoke(null);
                }
            }
        }
    }

    /// <summary>
    /// The server's result code goes straight to the callback whatever its value. 0 also stands for
    /// network, empty-reply and parse failures after the retry.
    /// </summary>
    public void RequestChangeNickName(string userIDPrev, string userIDNew, Action<int> sendResult = null)
    {
        StartCoroutine(RequestChangeNickNameWWW(userIDPrev, userIDNew, sendResult));
    }

    private IEnumerator RequestChangeNickNameWWW(string userIDPrev, string userIDNew, Action<int> sendResult, bool firstTry = true)
    {
        WWWForm data = new WWWForm();
        data.AddField("gameCode", GameCode);
        data.AddField("boardName", BoardName);
        data.AddField("userIDPrev", userIDPrev);
        data.AddField("userIDNew", userIDNew);

        string url = ServerAddress + "changeNickName";
        using (UnityWebRequest webData = UnityWebRequest.Post(url, data))
        {
            yield return webData.SendWebRequest();

            if (webData.isNetworkError)
            {
                Debug.Log("Rank Error " + webData.error);
                if (firstTry)
                {
                    StartCoroutine(RequestChangeNickNameWWW(userIDPrev, userIDNew, sendResult, false));
                }
                else
                {
                    sendResult?.Invoke(0);
                }
            }
            else
            {
                try
                {
                    if (webData.downloadHandler.text.Length > 0)
                    {
                        string[] fields = webData.downloadHandler.text.Split('&');
                        if (fields.Length != 0)
                        {
                            int index = 0;
                            int result = int.Parse(fields[index++]);
                            sendResult?.Invoke(result);
                            yield break;
                        }
                        else
                        {
                            sendResult?.Invoke(0);
                            yield break;
                        }
                    }
                    else
                    {
                        sendResult?.Invoke(0);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("RequestChangeNickNameWWW Error");
                    sendResult?.Invoke(0);
                }
            }
        }
    }

    /// <summary>
    /// Queries the same getmyrank endpoint but for BoardNamePrev. It returns rank and score through
    /// the callback without touching the cached own rank, and (0, 0) means failure.
    /// </summary>
    public void RequestGetPrevSeason(string userID, Action<int, int> sendResult = null)
    {
        StartCoroutine(RequestGetPrevSeasonWWW(userID, sendResult));
    }

    private IEnumerator RequestGetPrevSeasonWWW(string userID, Action<int, int> sendResult, bool firstTry = true)
    {
        WWWForm data = new WWWForm();
        data.AddField("gameCode", GameCode);
        data.AddField("boardName", BoardNamePrev);
        data.AddField("userID", userID);

        string url = ServerAddress + "getmyrank";
        using (UnityWebRequest webData = UnityWebRequest.Post(url, data))
        {
            yield return webData.SendWebRequest();

            if (webData.isNetworkError)
            {
                Debug.Log("Rank Error " + webData.error);
                if (firstTry)
                {
                    StartCoroutine(RequestGetPrevSeasonWWW(userID, sendResult, false));
                }
                else
                {
                    sendResult?.Invoke(0, 0);
                }
            }
            else
            {
                try
                {
                    if (webData.downloadHandler.text.Length > 0)
                    {
                        string[] fields = webData.downloadHandler.text.Split('&');
                        if (fields.Length != 0)
                        {
                            int index = 0;
                            int result = int.Parse(fields[index++]);
                            if (result == 0)
                            {
                                sendResult?.Invoke(0, 0);
                                yield break;
                            }
                            else if (result == 1)
                            {
                                int rank = int.Parse(fields[index++]);
                                int score = int.Parse(fields[index++]);
                                sendResult?.Invoke(rank, score);

                                refreshRankListFlag = true;
                                yield break;
                            }
                        }
                        else
                        {
                            sendResult?.Invoke(0,0);
                            yield break;
                        }
                    }
                    else
                    {
                        sendResult?.Invoke(0,0);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("RequestGetPrevSeasonWWW Error");
                    sendResult?.Invoke(0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Sends only the game code. The callback gets the season number on result 1 and 0 on failure,
    /// including a network error, which gets no second attempt.
    /// </summary>
    public void RequestGetSeasonInfo(Action<int> sendResult = null)
    {
        StartCoroutine(RequestGetSeasonInfoWWW(sendResult));
    }

    private IEnumerator RequestGetSeasonInfoWWW(Action<int> sendResult, bool firstTry = true)
    {
        WWWForm data = new WWWForm();
        data.AddField("gameCode", GameCode);

        string url = ServerAddress + "getcurrentseasoninfo";
        using (UnityWebRequest webData = UnityWebRequest.Post(url, data))
        {
            yield return webData.SendWebRequest();

            if (webData.isNetworkError)
            {
                Debug.Log("Rank Error " + webData.error);
                sendResult?.Invoke(0);
            }
            else
            {
                try
                {
                    if (webData.downloadHandler.text.Length > 0)
                    {
                        string[] fields = webData.downloadHandler.text.Split('&');
                        if (fields.Length != 0)
                        {
                            int index = 0;
                            int result = int.Parse(fields[index++]);
                            if (result == 0)
                            {
                                sendResult?.Invoke(0);
                                yield break;
                            }
                            else if (result == 1)
                            {
                                int season = int.Parse(fields[index++]);
                                sendResult?.Invoke(season);

                                refreshRankListFlag = true;
                                yield break;
                            }
                        }
                        else
                        {
                            sendResult?.Invoke(0);
                            yield break;
                        }
                    }
                    else
                    {
                        sendResult?.Invoke(0);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("RequestGetSeasonInfoWWW Error");
                    sendResult?.Invoke(0);
                }
            }
        }
    }
}
