/*
 * Runs one match from setup to results. GameInit builds the roster lists, using either scene test
 * objects or the supplied enemy info, adds the stage's NPCs and opens character selection.
 * SelectCharacter then calls PlayReady, which places everyone and runs the WaitAndStart countdown,
 * and that countdown launches the ProgressGame timer. During play, Update refreshes indicators and
 * the rank board, Die and SelectCharacter handle kills and the player's respawn, and the
 * nearest-target queries serve other characters. When time runs out GamdEnd ranks players, grants
 * rewards and shows results; the character lists and currentState are the state every step reads.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using System.Collections;
using System.Collections.Generic;

public class GamePlayManager : MonoBehaviourSingleton<GamePlayManager> {



	[SerializeField] GameObject	CharacterRed;
	[SerializeField] PlayCharacter CharacterMy;
	[SerializeField] public GameObject	DropItem;

	GamePlayInfo	gameInfo;
	bool			Respawn;

	GamePlayState	currentState;

	int currentWave;
	StageInfo stageInfo;

	/// <summary>
	/// characterListRed holds the opponents; Live holds whoever can currently be targeted and loses
	/// characters on death; All is every spawned character including NPCs; Player is the local
	/// player plus opponents and drives ranking and indicators; Rank is a scratch copy sorted each
	/// frame.
	/// </summary>
	List<PlayCharacter>	characterListRed = new List<PlayCharacter>();
	List<PlayCharacter>	characterListLive = new List<PlayCharacter>();
	List<PlayCharacter>	characterListAll = new List<PlayCharacter>();
	List<PlayCharacter>	characterListPlayer = new List<PlayCharacter>();
	List<PlayCharacter>	characterListRank = new List<PlayCharacter>();
	/// <summary>
	/// Taken from the current stage in GameInit; NPCs are removed from it when they die.
	/// </summary>
	List<PlayCharacter>	characterListNPC;
	List<GameObject>		dropItemList = new List<GameObject>();


	/// <summary>
	/// Characters the local player died with, each held until its lastUseTime; expired entries are
	/// pruned before the select popup reopens.
	/// </summary>
	List<CharacterPlayUseInfo>	characterUseTimeInfo = new List<CharacterPlayUseInfo> ();
	List<PlayCharacter> characterListEnemyForTest = new List<PlayCharacter> ();

	public PlayCharacter GetMyCharacter { get { return CharacterMy; } }
	public GamePlayState GetCurrentState { get { return this.currentState;	} }
	public List<PlayCharacter> GetCharacterListLive { get { return characterListLive; } }

	bool playTestMode = false;
	bool gameStart = false;
	bool showIndicator = false;

	// Result Data
	GameResultInfo	gameResultInfo;


	bool selectCharacterStart = false;
	bool startRecording = false;
	bool gameEndReady = false;

	public bool IsGameEndReady	{ get { return this.gameEndReady; } }

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Indicators and the rank board refresh only in play state, so nothing updates during the
		// countdown or after the game ends.
		if (currentState == GamePlayState.play) {

			ShowCharacterIndicator ();

			UpdateRankUI ();
		}
	}


	public void	GameInit( GamePlayInfo info )
	{
		this.gameInfo = info;


		currentState	= GamePlayState.ready;

		// Die likewise acts only in characterSelect mode.
		if (gameInfo.gameMode == GameMode.characterSelect) {
			Respawn = true;
		} 
		// Runs before the lists below are cleared because it destroys the previous match's
		// characters by walking characterListLive.
		ClearGameData();


		// Clear Old Data

		characterListRed.Clear();
		characterListLive.Clear();
		characterListAll.Clear();
		characterListPlayer.Clear ();

		MonoBehaviourSingleton<StageList>.instance.LoadStage(1);

		// Spawn Character

		CharacterMy.gameObject.SetActive (false);
		// The player's character stays inactive until a pick and is always first in the live, all
		// and player lists.
		this.characterListLive.Add(CharacterMy);
		this.characterListAll.Add(CharacterMy);
		this.characterListPlayer.Add (CharacterMy);

		int enemyStartIndex;
		// In Development the active children under CharacterRed become opponents, numbered 1, 2,
		// 3… in child order; otherwise those children are destroyed and one new object is built
		// per entry of characterListEnemy.
		if (MonoBehaviourSingleton<GameManager>.instance.Development) {
			
			int enemyIndex = 1;
			for (int i = 0; i < CharacterRed.transform.childCount; ++i) {
				GameObject	nextRed = CharacterRed.transform.GetChild (i).gameObject;
				if (nextRed.activeSelf) {
					nextRed.gameObject.SetActive (false);
					nextRed.GetComponent<TestPlayCharacter>().SetPlayerCharacterInfo (enemyIndex++);
					this.characterListRed.Add (nextRed.GetComponent<PlayCharacter> ());
					this.characterListLive.Add (nextRed.GetComponent<PlayCharacter> ());
					this.characterListAll.Add (nextRed.GetComponent<PlayCharacter> ());
					this.characterListPlayer.Add (nextRed.GetComponent<PlayCharacter> ());
				}
			}

		}
		else {
			CharacterMy.SetCharacterInfo (gameInfo.characterMy);

			// Destroy temporary enemy

			for (int i = 0; i < CharacterRed.transform.childCount; ++i) {
				Object.Destroy (CharacterRed.transform.GetChild (i).gameObject);
			}

			for (int i = 0; i < gameInfo.characterListEnemy.Count; ++i) {
				GameObject	nextRed = new GameObject ();

				nextRed.transform.parent = CharacterRed.transform;

				PlayCharacter enemyCharacter = nextRed.AddComponent<PlayCharacter> ();

				enemyCharacter.SetCharacterInfo (gameInfo.characterListEnemy [i]);

				// Create Character

				enemyCharacter.CreateCharacter (gameInfo.characterListEnemy [i].characterNo, true);
				// Kept inactive until PlayReady places it.
				nextRed.SetActive (false);
				this.characterListRed.Add (enemyCharacter);
				this.characterListLive.Add (enemyCharacter);
				this.characterListAll.Add (enemyCharacter);
				this.characterListPlayer.Add (enemyCharacter);
			}
		}

		characterListNPC = MonoBehaviourSingleton<StageList>.instance.GetCurrentStage ().GetNPCList;
		// NPC indices continue after the opponents: with 7 opponents, NPCs get 8, 9 and so on.
		enemyStartIndex = characterListRed.Count + 1;

		for (int i = 0; i < characterListNPC.Count; ++i) {
			characterListNPC [i].GetComponent<NPCCharacter> ().SetNPCCharacterInfo (enemyStartIndex++);
			characterListNPC [i].gameObject.SetActive (false);
			this.characterListLive.Add (characterListNPC [i]);
			this.characterListAll.Add (characterListNPC [i]);
		}
			




		// Marks the select popup as open so ProgressGame can close it if time runs out.
		selectCharacterStart = true;
		MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_CharacterSelect (1);

		startRecording = false;


		gameEndReady = false;

		MonoBehaviourSingleton<AIDebug>.instance.SetInfo ();
	}

	/// <summary>
	/// In ready state this is the first pick and starts PlayReady; in play state it is a respawn
	/// after death, placing the new character at the stage's player spawn, giving control back and
	/// returning it to characterListLive through Respawned.
	/// </summary>
	public void	SelectCharacter( int selectNo)
	{
		selectCharacterStart = false;

		if (currentState == GamePlayState.ready) {
			CharacterMy.CreateCharacter (selectNo, true);
			CharacterMy.Reset ();
			this.PlayReady ();
		} 
		else if (currentState == GamePlayState.play) {
			
			CharacterMy.CreateCharacter (selectNo, false);
			CharacterMy.Reset ();
			CharacterMy.Ready ();
			CharacterMy.gameObject.transform.position = MonoBehaviourSingleton<StageList>.instance.GetCurrentStage ().GetPlayerSpawnPostion ();
			MonoBehaviourSingleton<PlayController>.instance.SetCharacter (CharacterMy);
			Respawned (CharacterMy);
		}
	}

	void	PlayReady()
	{
		// Spawn Character

		List<Vector3>	spawnZoneList = MonoBehaviourSingleton<StageList>.instance.GetCurrentStage().GetPlayerSpawnZoneList (characterListRed.Count + 1);

		CharacterMy.gameObject.SetActive (true);
		int index = Random.Range( 0, spawnZoneList.Count );
		CharacterMy.transform.position = spawnZoneList[index];
		spawnZoneList.RemoveAt(index);

		for (int i = 0; i < characterListRed.Count; ++i) {
			PlayCharacter	nextRed = characterListRed [i];
			nextRed.gameObject.SetActive (true);

			index = Random.Range( 0, spawnZoneList.Count );
			nextRed.transform.position = spawnZoneList[index];
			spawnZoneList.RemoveAt(index);
		}

		// NPCs draw from their own zone list the same way.
		spawnZoneList = MonoBehaviourSingleton<StageList>.instance.GetCurrentStage().GetNPCSpawnZoneList (characterListNPC.Count);

		for (int i = 0; i < characterListNPC.Count; ++i) {
			PlayCharacter	nextRed = characterListNPC [i];
			nextRed.gameObject.SetActive (true);

			index = Random.Range( 0, spawnZoneList.Count );
			nextRed.transform.position = spawnZoneList[index];
			spawnZoneList.RemoveAt(index);
		}


		this.CharacterMy.SetCamera ();

		this.StartCoroutine (WaitAndStart (3f));
	}

	/// <summary>
	/// A staged lobby: a random 1 to 2.5 second wait, NPCs and the player shown, each opponent
	/// announced and shown at random intervals, then a 3-2-1 countdown. Only at its end does
	/// currentState become play, control pass to the player, every character get Ready and the
	/// timer start.
	/// </summary>
	IEnumerator WaitAndStart(float waitTime)
	{
		MonoBehaviourSingleton<UIManager>.instance.SetAlarm ("Waiting User..");

		yield return new WaitForSeconds (Random.Range(1.0f, 2.5f));

		CharacterMy.Stop ();
		CharacterMy.Show ();

		for (int i = 0; i < characterListNPC.Count; ++i) {
			characterListNPC[i].Show ();
		}
		for (int i = 0; i < characterListRed.Count; ++i) {
			yield return new WaitForSeconds (Random.Range (0.2f, 0.5f));

			MonoBehaviourSingleton<UIManager>.instance.SetAlarm (characterListRed [i].GetCharacterInfo.nickName + " arrived");
			yield return new WaitForSeconds(0.2f);

			characterListRed[i].Show ();
		}

		yield return new WaitForSeconds (0.2f);

		MonoBehaviourSingleton<UIManager>.instance.SetAlarm ("Ready");

		yield return new WaitForSeconds (1.0f);

		MonoBehaviourSingleton<UIManager>.instance.SetAlarm ("3");
		yield return new WaitForSeconds (1.0f);
		MonoBehaviourSingleton<UIManager>.instance.SetAlarm ("2");
		yield return new WaitForSeconds (1.0f);
		MonoBehaviourSingleton<UIManager>.instance.SetAlarm ("1");
		yield return new WaitForSeconds (1.0f);

		MonoBehaviourSingleton<UIManager>.instance.SetAlarm("Grab the gem!!");
		yield return new WaitForSeconds (0.5f);

		// Game Start
		MonoBehaviourSingleton<UIManager>.instance.SetAlarm("");
		MonoBehaviourSingleton<UIManager>.instance.ShowGameTime (true);


		this.currentState = GamePlayState.play;
		MonoBehaviourSingleton<PlayController>.instance.SetCharacter (CharacterMy);
		for (int i = 0; i < characterListAll.Count; ++i) {
			characterListAll[i].Ready ();
		}
		// gameStart gates the nearest-target and gem queries, which return null before this point.
		gameStart = true;


		showIndicator = false;

		base.StartCoroutine (ProgressGame ());
	
	}

	IEnumerator	ProgressGame()
	{
		// The extra 0.99 keeps the truncated display at the full time for almost a second: 180 +
		// 0.99 = 180.99 shows 180 until it drops below 180.0.
		float	remainTime = GamePlayConfig.instance.GetGamePlayTime + 0.99f;
		int		time = GamePlayConfig.instance.GetGamePlayTime;

		MonoBehaviourSingleton<UIManager>.instance.SetGameTime ((int)remainTime);

		float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime ();

		do {
			yield return new WaitForSeconds (0.016666f);

			// Elapsed time comes from TimeManager's scaled game time, not the wait length, so slow
			// frames and time scaling are accounted for each step.
			float gap = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime () - checkTime;
			checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime ();

			remainTime -= gap;
			// UI and flags change only when the whole-second value changes, about once a second.
			if ((int)remainTime != time) {
				int timeToView = (int)remainTime;
				// Keeps the shown value from exceeding the configured play time.
				if (timeToView > GamePlayConfig.instance.GetGamePlayTime) { timeToView = GamePlayConfig.instance.GetGamePlayTime; }
				MonoBehaviourSingleton<UIManager>.instance.SetGameTime (timeToView);

				// gameEndReady turns on once fewer than 30 whole seconds remain (29.x), while
				// indicators start at 30.0 or below.
				if ((int)remainTime < 30) {
					this.gameEndReady = true;
				}

				if (remainTime <= 30.0f) {
					showIndicator = true;
				}
			}

			time = (int)remainTime;
		
		} while(remainTime > 0.0f);


		// If the player was still choosing a character, the popup is closed before results.
		if (selectCharacterStart) {
			MonoBehaviourSingleton<UIManager>.instance.GetPopup.ClosePopup ();
		}

		MonoBehaviourSingleton<UIManager>.instance.SetAlarm ("Game Over");

		if (startRecording) {
			MonoBehaviourSingleton<MegacoolHighscore>.instance.StopRecording ();
		}

		// Clears the Game Over text after a second, independently of the result flow GamdEnd
		// starts below.
		base.StartCoroutine (ShowWait (1.0f, () => {
			MonoBehaviourSingleton<UIManager>.instance.SetAlarm ("");
		}));

		MonoBehaviourSingleton<UIManager>.instance.ShowGameTime (false);

		GamdEnd ();
	}


	/// <summary>
	/// Acts only in characterSelect mode. enemy is the killer's player index, with 0 meaning the
	/// local player; the victim leaves characterListLive, the kill feed is posted when the killer
	/// is found, then the victim is handled by type.
	/// </summary>
	public void	Die( PlayCharacter character, int enemy )
	{
		if (this.gameInfo.gameMode == GameMode.characterSelect) {

			characterListLive.Remove (character);

			PlayCharacter enemyPC = null;

			if (enemy == 0) {
				enemyPC = CharacterMy;
			} 
			else {
				for (int i = 0; i < characterListRed.Count; ++i) {
					if (characterListRed [i].GetPlayerIndex == enemy) {
						enemyPC = characterListRed [i];
						break;
					}
				}
			}

			if (enemyPC != null) {
				MonoBehaviourSingleton<UIManager>.instance.SetKillInfo (enemyPC.GetCharacterInfo.nickName, character.GetCharacterInfo.nickName);
			}

			// The local player's death leads to character selection again, and the dead
			// character's number is recorded so it is held back for a while.
			if (character == CharacterMy) {
				this.StartCoroutine (WaitContinue (enemy));

				// Add used character history 
				AddCharacterUseInfo(character.GetCharacterInfo.characterNo);
			} 
			else {

				// Opponents respawn; NPCs are destroyed and dropped from the NPC list. A kill by
				// the local player (enemy 0) also shows a personal kill message.
				if (character.GetTeamSide != PlayerID.npc) {
					character.Respawn ();
				} else {
					GameObject.Destroy (character.gameObject);
					characterListNPC.Remove (character);
				}
				if (enemy == 0) {
					MonoBehaviourSingleton<UIManager>.instance.SetKillUserInfo (CharacterMy.GetCharacterInfo.nickName, character.GetCharacterInfo.nickName);
				}
			}
		}
	}

	/// <summary>
	/// Detaches control, shows who killed the player, and after 2 seconds reopens selection only if
	/// the match is still in play, pruning expired holds first.
	/// </summary>
	IEnumerator WaitContinue (int enemyPlayerIndex)
	{
		MonoBehaviourSingleton<PlayController>.instance.SetCharacter (null);

		for (int i = 0; i < characterListRed.Count; ++i) {
			if (characterListRed [i].GetPlayerIndex == enemyPlayerIndex) {
				MonoBehaviourSingleton<UIManager>.instance.SetKilledUserInfo (characterListRed [i].GetCharacterInfo.nickName, characterListRed[i].GetCharacterInfo.characterNo);
				break;
			}
		}

		yield return new WaitForSeconds (2.0f);

		if (currentState == GamePlayState.play) {
			MonoBehaviourSingleton<UIManager>.instance.SetAlarm ("");

			UpdateCharacterUseInfo ();

			selectCharacterStart = true;
			MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_CharacterSelect (1);
		}
	}

	/// <summary>
	/// Returns a character to the live list so the target queries can find it again.
	/// </summary>
	public void	Respawned (PlayCharacter character )
	{
		this.characterListLive.Add( character );
	}

	IEnumerator	ShowWait(float time, System.Action callback )
	{
		yield return new WaitForSeconds (time);

		callback.Invoke ();
	}

	/// <summary>
	/// Sets gameend first so any second call returns at once, then computes results, stops every
	/// live character and starts the result coroutine.
	/// </summary>
	public void GamdEnd()
	{
		if (currentState == GamePlayState.gameend) {
			return;
		}
			
		currentState = GamePlayState.gameend;


		CalculateGameResult ();

		MonoBehaviourSingleton<UIManager>.instance.Reset ();


		for (int i = 0; i < characterListLive.Count; ++i) {
			characterListLive [i].Stop ();
		}

		// Stop playing

		this.StartCoroutine (ShowGameResult ());
	}

	void	CalculateGameResult()
	{
		// Sorts players in place by gems then kills, so list order becomes the final standings.
		characterListPlayer.Sort (CompareScore);

		gameResultInfo.myCharacterNo = this.CharacterMy.GetCharacterInfo.characterNo;
		gameResultInfo.rank = 0;
		gameResultInfo.gold = 0;
		gameResultInfo.prevGrade = Immortal<UserDataManager>.instance.GetGrade();
		gameResultInfo.prevExp = Immortal<UserDataManager>.instance.GetExp();
		gameResultInfo.addExp = 0;
		gameResultInfo.rankData = false;
		gameResultInfo.rankScore = 0;

		gameResultInfo.recording = startRecording;

		// One entry per player: the opponents plus the local player.
		gameResultInfo.characterInfo = new GameResultCharacterInfo[ characterListRed.Count + 1];

		int	myGold = 0;
		int	myExp = 0;
		int	myRank = 0;

		int	myRankPoint = 0;

		// characterListIndex is the 1-based rank and the key into GamePlayConfig's reward table; a
		// player sorted to i = 2 gets rank 3 and rankPoint[2]'s rewards.
		int	characterListIndex = 1;
		for (int i = 0; i < characterListPlayer.Count; ++i) {
			GamePlayConfig.GameRewardInfo	rewardInfo = MonoBehaviourSingleton<GamePlayConfig>.instance.GetRankPoint( characterListIndex );

			gameResultInfo.characterInfo [i].name = characterListPlayer [i].GetCharacterInfo.nickName;
			gameResultInfo.characterInfo [i].grade = characterListPlayer [i].GetCharacterInfo.grade;
			gameResultInfo.characterInfo [i].rank = characterListIndex++;
			gameResultInfo.characterInfo [i].exp = rewardInfo.rewardExp;
			gameResultInfo.characterInfo [i].gem = characterListPlayer [i].GetCurrenttGemItemCount;
			gameResultInfo.characterInfo [i].gold = rewardInfo.rewardGold;
			gameResultInfo.characterInfo [i].rankPoint = rewardInfo.rewardRankPoint;


			gameResultInfo.characterInfo [i].isMe = false;
			if (characterListPlayer [i] == CharacterMy) {
				gameResultInfo.characterInfo [i].isMe = true;
				// Read after the post-increment above, hence the minus one.
				myRank = characterListIndex - 1;
				myGold = rewardInfo.rewardGold;
				myExp = rewardInfo.rewardExp;
				myRankPoint = rewardInfo.rewardRankPoint;
			}
		}

		gameResultInfo.rank = myRank;
		gameResultInfo.gold = myGold;
		gameResultInfo.addExp = myExp;


		// Gold and experience go to the user only when positive, and an experience gain is
		// followed by a grade upgrade check.
		if (myGold > 0) {
			Immortal<UserDataManager>.instance.AddGold (myGold);
		}

		if (myExp > 0) {
			Immortal<UserDataManager>.instance.AddExp (myExp);
			Immortal<UserDataManager>.instance.UpgradeGrade();
		}

		// Victory Action

		if (myRank == 1) {
			MonoBehaviourSingleton<GameManager>.instance.SetVictory ();
		}

		// Send Ranking Score
		this.SendRankingScore(myRankPoint);

		// Send rank result Firebase Analytics
		try {
			// Logging failures are swallowed so result handling continues.
			Firebase.Analytics.FirebaseAnalytics.LogEvent ("GameResultRank_" + myRank);
		} catch (System.Exception) {
		}
	}

	/// <summary>
	/// sendRank tells whether a score was submitted; recvRank turns true when the server callback
	/// arrives.
	/// </summary>
	bool	sendRank = true;
	bool	recvRank = true;

	/// <summary>
	/// Shows an interstitial and waits 2 seconds, then 2 more once if a score was sent but no reply
	/// has come; the popup opens either way, so rankData may still be false.
	/// </summary>
	IEnumerator	ShowGameResult()
	{
		MonoBehaviourSingleton<AdManager>.instance.ShowInterstitial (adsResult => {
		});

		// Show ADS maybe
		yield return new WaitForSeconds(2.0f);

		if (sendRank == true && recvRank == false) {
			Debug.Log ("Wait More===================================================");
			yield return new WaitForSeconds (2.0f);
		}

		Immortal<UserDataManager>.instance.UpdateBattleCount();

		// Show GameResult UI

		MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_GameResult (gameResultInfo);
	}

	/// <summary>
	/// Orders by gems descending, then kills descending, returning 0 when both match. With a at 3
	/// gems and b at 5 it returns 1, placing b first.
	/// </summary>
	int	CompareScore( PlayCharacter a, PlayCharacter b )
	{
		if (a.GetCurrenttGemItemCount < b.GetCurrenttGemItemCount) {
			return 1;
		} else if (a.GetCurrenttGemItemCount == b.GetCurrenttGemItemCount) {
			if (a.GetKillCount < b.GetKillCount) {
				return 1;
			} else if (a.GetKillCount == b.GetKillCount) {
				return 0;
			}
		}
		return -1;
	}

	void	SendRankingScore( int score )
	{
		// A score of 0 or less is not sent, and sendRank false lets ShowGameResult skip the extra
		// wait.
		sendRank = score > 0;
		recvRank = false;

		if (score > 0) {
			MonoBehaviourSingleton<RankDataManager>.instance.RequestSendScore (Immortal<UserDataManager>.instance.GetFullUserKey (), score, sendResult => {
				this.recvRank = true;
				// Only result code 1 marks rank data as stored, along with the submitted score.
				if (sendResult == 1) {
					gameResultInfo.rankData = true;
					gameResultInfo.rankScore = score;
				}
			});
		}
	}
		

	public void	ExitPlay()
	{
		ClearGameData ();

		MonoBehaviourSingleton<GameManager>.instance.GameEnd();
	}

	/// <summary>
	/// Destroys every live character except the reused player object, clears the character holds,
	/// stage, opponent and live lists, and destroys all tracked drop items.
	/// </summary>
	void	ClearGameData()
	{
		// Can be all delete but leave it now for fast loading.....

		MonoBehaviourSingleton<UIManager>.instance.Reset ();

		for (int i = 0; i < GetCharacterListLive.Count; ++i) {
			if (GetCharacterListLive [i] != CharacterMy) {
				Object.Destroy (GetCharacterListLive [i].gameObject);
			}
		}
		characterUseTimeInfo.Clear ();
		MonoBehaviourSingleton<StageList>.instance.ClearStage ();
		characterListRed.Clear ();
		GetCharacterListLive.Clear ();

		for (int i = 0; i < dropItemList.Count; ++i) {
			Object.Destroy (dropItemList [i]);
		}
		dropItemList.Clear ();
	}

	void	AddCharacterUseInfo(int characterNo)
	{
		CharacterPlayUseInfo	newInfo = new CharacterPlayUseInfo ();
		newInfo.characterNo = characterNo;
		newInfo.lastUseTime = MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime () + 30;	// 30 sec from now

		characterUseTimeInfo.Add (newInfo);
	}

	/// <summary>
	/// Removes expired holds; the i-- after RemoveAt makes the entry that shifted into slot i get
	/// checked too.
	/// </summary>
	void	UpdateCharacterUseInfo()
	{
		for (int i = 0; i < characterUseTimeInfo.Count; ++i) {
			if (characterUseTimeInfo [i].lastUseTime < MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime ()) {
				characterUseTimeInfo.RemoveAt (i);
				i--;
			}
		}
	}

	/// <summary>
	/// Only looks up the hold for characterNo, returning null when that character is not held.
	/// </summary>
	public CharacterPlayUseInfo	UpdateCharacterUseInfo(int characterNo)
	{
		for (int i = 0; i < characterUseTimeInfo.Count; ++i) {
			if (characterUseTimeInfo [i].characterNo == characterNo) {
				return characterUseTimeInfo [i];
			}
		}

		return null;
	}

	/// <summary>
	/// Searches characterListAll, so NPCs are found too; null when no index matches.
	/// </summary>
	public PlayCharacter	GetPlayCharacter( int index )
	{
		for (int i = 0; i < characterListAll.Count; ++i) {
			if (characterListAll [i].GetPlayerIndex == index) {
				return characterListAll [i];
			}
		}

		return null;
	}

	/// <summary>
	/// Nearest live, detectable character other than me within maxDistance, NPCs included. The 1000
	/// starting minimum means nothing at 1000 or farther is picked even with a larger maxDistance;
	/// on equal distance the earlier list entry wins.
	/// </summary>
	public PlayCharacter	GetNearestCharacter( PlayCharacter me, float maxDistance)
	{
		if (gameStart == false) {return null;}

		float minDistance = 1000.0f;
		PlayCharacter minPlayer = null;

		for (int i = 0; i < GetCharacterListLive.Count; ++i) {
			if (GetCharacterListLive [i] == me)	{ continue;	}
			if (GetCharacterListLive [i].IsDetectable () == false) {continue; }

			float	nextMagnitude = ((GetCharacterListLive [i].transform.position - me.transform.position).magnitude);
			if (nextMagnitude <= maxDistance) {
				if (nextMagnitude < minDistance) {
					minDistance = nextMagnitude;
					minPlayer = GetCharacterListLive [i];
				}
			}
		}

		return minPlayer;
	}

	/// <summary>
	/// Same search, but NPCs are skipped.
	/// </summary>
	public PlayCharacter	GetNearestCharacterOnly( PlayCharacter me, float maxDistance)
	{
		if (gameStart == false) {return null;}

		float minDistance = 1000.0f;
		PlayCharacter minPlayer = null;

		for (int i = 0; i < GetCharacterListLive.Count; ++i) {
			if (GetCharacterListLive [i] == me)	{ continue;	}
			if (GetCharacterListLive [i].GetTeamSide == PlayerID.npc) {	continue;}
			if (GetCharacterListLive [i].IsDetectable () == false) {continue; }

			float	nextMagnitude = ((GetCharacterListLive [i].transform.position - me.transform.position).magnitude);
			if (nextMagnitude <= maxDistance) {
				if (nextMagnitude < minDistance) {
					minDistance = nextMagnitude;
					minPlayer = GetCharacterListLive [i];
				}
			}
		}

		return minPlayer;
	}

	/// <summary>
	/// Among other players holding at least 5 gems, returns the nearest detectable one closer than
	/// 1000 units, or null if none qualify; unlike the searches above it does not check gameStart.
	/// </summary>
	public PlayCharacter	GetMaxGemCharacter( PlayCharacter me )
	{
		List<PlayCharacter>	tempList = new List<PlayCharacter> ();

		for (int i = 0; i < characterListPlayer.Count; ++i) {
			if (characterListPlayer [i] == me) {
				continue;
			}

			if (characterListPlayer [i].GetCurrenttGemItemCount >= 5) {
				tempList.Add (characterListPlayer [i]);
			}

		}

		PlayCharacter	nearestPlayer = null;
		float				minDistance = 1000.0f;

		for (int i = 0; i < tempList.Count; ++i) {
			if (tempList [i].IsDetectable () == false) { continue; }	
			
			float	nextMagnitude = ((tempList [i].transform.position - me.transform.position).magnitude);
			if (nextMagnitude < minDistance) {
				minDistance = nextMagnitude;
				nearestPlayer = tempList [i];
			}
		}

		tempList.Clear ();

		return nearestPlayer;
	}


	/// <summary>
	/// Tracked here so GetNearestGem can find drops and ClearGameData can destroy them.
	/// </summary>
	public void	AddDropItem(GameObject item)
	{
		dropItemList.Add (item);
	}
	public void RemoveDropItem(GameObject item)
	{
		dropItemList.Remove (item);
	}
	/// <summary>
	/// Nearest tracked drop item closer than 1000 units to pos; null before the game starts or when
	/// there is none.
	/// </summary>
	public GameObject	GetNearestGem( Vector3 pos )
	{
		if (gameStart == false) {return null;}

		float minDistance = 1000.0f;
		GameObject minGem = null;

		for (int i = 0; i < dropItemList.Count; ++i) {
			float nextMagnitude = (dropItemList[i].transform.position - pos).magnitude;
			if (nextMagnitude < minDistance) {
				minDistance = nextMagnitude;
				minGem = dropItemList[i];
			}
		}

		return minGem;
	}

	/// <summary>
	/// Viewport coordinates run 0 to 1 on screen; a player outside is pinned to a 0.03/0.97 margin
	/// so its marker sits on the edge, e.g. x = 1.4 becomes 0.97. Markers are hidden and renumbered
	/// every frame, and only off-screen players holding gems get one.
	/// </summary>
	void	ShowCharacterIndicator()
	{
		if (showIndicator) {
			MonoBehaviourSingleton<UIManager>.instance.HideIndicator ();
			int indicatorIndex = 0;
			for (int i = 0; i < characterListPlayer.Count; ++i) {
				bool IsOffscreen = false;
				Vector3 screenPoint = MonoBehaviourSingleton<PlayCameraController>.instance.GetCamera.WorldToViewportPoint(characterListPlayer [i].transform.position);

				if (screenPoint.x <= 0f){
					screenPoint.x = 0.03f;
					IsOffscreen = true;
				}
				if (screenPoint.x >= 1f){
					screenPoint.x = 0.97f;
					IsOffscreen = true;
				}
				if (screenPoint.y <= 0f){
					screenPoint.y = 0.03f;
					IsOffscreen = true;
				}
				if (screenPoint.y >= 1f){
					screenPoint.y = 0.97f;
					IsOffscreen = true;
				}

				if (IsOffscreen && characterListPlayer [i].GetCurrenttGemItemCount > 0) {
					MonoBehaviourSingleton<UIManager>.instance.SetIndicator (indicatorIndex++, characterListPlayer [i].GetCurrenttGemItemCount, screenPoint);
				}
			}
		}
	}

	/// <summary>
	/// Sorts a copy so characterListPlayer keeps its order during play; ranks go out 1, 2, 3… in
	/// sorted order, so tied players still get different numbers.
	/// </summary>
	void	UpdateRankUI()
	{
		characterListRank.Clear ();
		characterListRank.AddRange (characterListPlayer);

		characterListRank.Sort (CompareScore);

		int rank = 1;

		for (int i = 0; i < characterListRank.Count; ++i) {
			MonoBehaviourSingleton<UIManager>.instance.SetRank (characterListRank [i].GetPlayerIndex, rank++, characterListRank [i].GetCharacterInfo.nickName, characterListRank [i].GetCurrenttGemItemCount);
		}
	}
}
