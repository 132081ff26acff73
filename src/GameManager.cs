/*
 * Top-level game flow singleton. On start it loads user data, sets up input and ads, requests the
 * player's rank and loads the game tables; once the tables are in, it finishes UI setup and makes
 * sure the user has a key. GamePlayStart builds a match from the player and randomly drawn
 * enemies, and GameEnd returns to the main screen and may ask for a rating. GameManagerPlay
 * replaces the loading and game-end steps with a one-second wait and an empty override.
 */
using System.Collections;
using Firebase.Analytics;
using UnityEngine;
using GoogleMobileAds.Api;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviourSingleton<GameManager> 
{
    public bool Development 			= true;

	/// <summary>
	/// Set by SetVictory during a match, then read and cleared in WaitNextGame, so only the match
	/// that just ended counts toward the rating prompt.
	/// </summary>
	bool isVictory = false;
    public void SetVictory()
    {
        isVictory = true;
    }

    //--------------------------------------------------------------------------   
    void Start ()
    {
        GameLoad();
    }

    //--------------------------------------------------------------------------   
    void Update()
    {
    }

    //--------------------------------------------------------------------------   
    private void GameLoad()
    {
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Immortal<UserDataManager>.instance.Load();
        MonoBehaviourSingleton<PlayController>.instance.OnSelectPadMode();
        MonoBehaviourSingleton<AdManager>.instance.Init();

        // The rank callback ignores its result and only posts a MyRankLoad UI message.
        MonoBehaviourSingleton<RankDataManager>.instance.RequestGetMyRank(Immortal<UserDataManager>.instance.GetFullUserKey(), (result) => 
        { 
            UIMessage message 		 = new UIMessage();
            message.messageID 		 = UIMessageDefine.MyRankLoad; 
            Immortal<UIMessageProcess>.instance.ProcessMessage(message);
        });

        // The steps inside depend on the tables, so UserDataManager.Init and InitUI run only after
        // LoadGameTable calls back, unlike the earlier Load call.
        Singleton<TableManager>.instance.LoadGameTable(() =>
        {
            Immortal<UserDataManager>.instance.Init();
            MonoBehaviourSingleton<UIManager>.instance.InitUI();

            // IsInstance checks the field without going through instance, which would create a
            // BannerManager if none existed.
            if(MonoBehaviourSingleton<BannerManager>.IsInstance())
            {
                MonoBehaviourSingleton<BannerManager>.instance.ShowLogo(false);
                MonoBehaviourSingleton<BannerManager>.instance.ShowLoadingBar(false);
            }

            MonoBehaviourSingleton<GoogleAdmob>.instance.ShowBanner(true);
            if(string.Compare(Immortal<UserDataManager>.instance.GetUserKey(), "") == 0)
            {
                CreateUserKey();
            }
        });
    }

    //--------------------------------------------------------------------------   
    public void GamePlayStart()
    {
        GamePlayInfo gamePlayInfo                       = new GamePlayInfo();
        gamePlayInfo.gameMode                           = GameMode.Collectors;

        gamePlayInfo.characterMy                        = new GamePlayCharacterInfo();
        gamePlayInfo.characterMy.grade                  = Immortal<UserDataManager>.instance.GetGrade();
        gamePlayInfo.characterMy.nickName               = Immortal<UserDataManager>.instance.GetNickName();
        gamePlayInfo.characterMy.team                   = PlayerID.blue;
        gamePlayInfo.characterMy.playerIndex            = 0;

        // Character numbers start at 1: with 4 entries in CharacterList, the pool is 1, 2, 3, 4.
        List<int> characterNoList = new List<int>();
        for(int i = 0; i < MonoBehaviourSingleton<CharacterList>.instance.GetList.Count; ++i)
        {
            characterNoList.Add(i + 1);
        }

        // One slot belongs to the player, so GetGamePlayerNum minus one enemies are made. Each
        // draws a distinct number and removes it from the pool. Once the pool is empty,
        // Random.Range(0,0) returns 0 and indexing the empty list throws, so the player count must
        // not exceed the character count plus one.
        for(int i = 0; i < MonoBehaviourSingleton<GamePlayConfig>.instance.GetGamePlayerNum - 1; ++i)
        {
            GamePlayCharacterInfo characterEnemy    = new GamePlayCharacterInfo();
            int characterNoIndex                    = Random.Range(0, characterNoList.Count);
            characterEnemy.characterNo              = characterNoList[characterNoIndex];
            characterNoList.RemoveAt(characterNoIndex);

            // Integer Random.Range excludes its maximum. Grade 15 with 50 levels gives
            // Range(5,25), so 5 to 24; grade 3 gives Range(1,13), so 1 to 12.
            characterEnemy.grade                    = Random.Range(Mathf.Max(1, gamePlayInfo.characterMy.grade - 10), Mathf.Min(gamePlayInfo.characterMy.grade + 10, Singleton<TableManager>.instance.LvExpList.Count));
            characterEnemy.nickName                 = Singleton<TableManager>.instance.GetNickName();
            characterEnemy.team                     = PlayerID.red;
            characterEnemy.playerIndex              = i + 1;
            characterEnemy.aiNo                     = 0;

            gamePlayInfo.characterListEnemy.Add(characterEnemy);
        }
        MonoBehaviourSingleton<GamePlayManager>.instance.GameInit(gamePlayInfo);
    }

    //--------------------------------------------------------------------------   
    public virtual void GameEnd()
    {
        Debug.Log("Game End ");
        StartCoroutine(WaitNextGame());
    }

    //--------------------------------------------------------------------------   
    IEnumerator WaitNextGame()
    {
        Immortal<UserDataManager>.instance.SetFreeCharacterList();

		MonoBehaviourSingleton<UIManager>.instance.SetMain();

		// The rating popup needs all three conditions: ReviewState.Ready, at least 3 battles and a
		// win in the match just ended. isVictory is cleared whether or not the popup opens.
		if(Immortal<UserDataManager>.instance.GetReviewState() == (int)ReviewState.Ready && Immortal<UserDataManager>.instance.GetBattleCount() >= 3 && isVictory)
			MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Rate();
		isVictory = false;

        // The wait comes after all the work, so nothing in this coroutine is delayed by it.
        yield return new WaitForSeconds(1.0f);
    }

    //--------------------------------------------------------------------------   
    public void CreateUserKey(bool retry = false)
    {
        // The key is the random part plus the two-letter country code from the location lookup. HS
        // is used instead when the code is not two letters long or the lookup reports a network
        // error.
        string userKey = GenerateUserIndex.GenRandomUserKey(); 
        CountriesFlags.GetLocation(this, (CountriesFlags.LocationData LocationData, bool isNetworkError) => 
        {
            if(isNetworkError == false)
            {
                if(LocationData.countryCode.Length == 2)
                    userKey += LocationData.countryCode;
                else
                    userKey += "HS";
                SetUserKey(userKey, retry);
            }
            else
            {
                SetUserKey(userKey + "HS", retry);
            }
        });
    }

    //--------------------------------------------------------------------------   
    void SetUserKey(string userKey, bool retry = false)
    {
        // The key is stored locally before, and regardless of, the server check, so a user who is
        // offline still keeps it.
        Immortal<UserDataManager>.instance.SetUserKey(userKey);

        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            MonoBehaviourSingleton<RankDataManager>.instance.RequestCheckUserKey(userKey, (sendResult, nickNameNo) => 
            {
                // A result of -1 leads to one new attempt with a fresh key; the retry flag passed
                // down stops any second regeneration. A result of 1 sets the nickname to Player
                // plus the returned number and tells the UI. Any other result changes nothing.
                if(sendResult == -1)
                {
                    if(retry == false)
                    {
                        CreateUserKey(true);
                    }
                }
                else if(sendResult == 1)
                {
                    Immortal<UserDataManager>.instance.SetNickName("Player" + nickNameNo);

                    UIMessage message             = new UIMessage();
                    message.messageID             = UIMessageDefine.ChangeNickName;
                    Immortal<UIMessageProcess>.instance.ProcessMessage(message);
                }
            });
        }
    }
}

public class GameManagerPlay : GameManager
{
    [SerializeField]
    private GameMode gameMode;

    //--------------------------------------------------------------------------
    void Start ()
    {
        // This subclass skips the base loading entirely; its GameLoad only waits one second.
        StartCoroutine(GameLoad());
    }

    //--------------------------------------------------------------------------
    void Update()
    {
    }

    //--------------------------------------------------------------------------
    private IEnumerator GameLoad()
    {
        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// Empty, so in this mode the end of a match neither returns to the main screen nor can prompt
    /// for a rating.
    /// </summary>
    public override void GameEnd()
    {
    }
}
