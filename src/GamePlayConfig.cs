/*
 * Holds inspector-tuned match settings behind read-only getters, plus a reward table in which each
 * row gives gold, experience and rank points for one finishing place.
 */
using UnityEngine;
using System;


public class GamePlayConfig : MonoBehaviourSingleton<GamePlayConfig> {

	[Serializable]
	public class GameRewardInfo {
		public int	rewardGold;
		public int rewardExp;
		public int	rewardRankPoint;
	}

	[SerializeField] int	gamePlayTime = 180;
	[SerializeField] int	gamePlayerNum = 8;
	[SerializeField] int	freeCharacerNum = 3;
	[SerializeField] float	HPRecoveryRatio;
	[SerializeField] GameRewardInfo[]	rankPoint;
	[SerializeField] float characterScaleByGem;

	public int GetGamePlayTime	{ get { return gamePlayTime; } }
	public int GetGamePlayerNum	{ get { return gamePlayerNum; } }
	public int GetFreeCharacerNum	{ get { return freeCharacerNum; } }
	public float GetHPRecoveryRatio { get { return HPRecoveryRatio; } }
	public float GetCharacterScaleByGem { get { return characterScaleByGem; } }

	public int	GetRankPointCount	{ get { return rankPoint.Length; } }

	/// <summary>
	/// Maps a 1-based rank onto the table, so rank 1 returns rankPoint[0]; 0, negatives or ranks
	/// past the end return null.
	/// </summary>
	public GameRewardInfo	GetRankPoint(int rank)
	{
		if (rank > 0 && rank <= rankPoint.Length) {
			return rankPoint [rank - 1];
		}

		return null;
	}
}
