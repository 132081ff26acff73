/*
 * Turns a scene-placed NPC into a configured character from inspector values rather than passed-in
 * info.
 */
using UnityEngine;

public class NPCCharacter : PlayCharacter {

	[SerializeField]	int			CharacterNo;
	[SerializeField]	Transform	characterBaseNPC;

	[SerializeField]	int		AINo;
	[SerializeField]	float	NPC_hp;
	[SerializeField]	float	NPC_damage;
	[SerializeField]	float	NPC_speed;
	[SerializeField]	int		NPC_dieDropAmount;
	[SerializeField]	int		NPC_dieHPBonus;
	[SerializeField]	int		NPC_dieDamageBonus;

	// Use this for initialization
	protected new void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	protected new void Update () {
		base.Update();
	}


	/// <summary>
	/// Builds info on team npc with a blank nickname and the given index, then creates the
	/// character; the stats are assigned after CreateCharacter, so these inspector values are what
	/// the NPC ends up with. It starts carrying as many gems as it drops on death.
	/// </summary>
	public void	SetNPCCharacterInfo( int playerIndex )
	{
		GamePlayCharacterInfo	info = new GamePlayCharacterInfo();

		this.characterBase = characterBaseNPC;
		info.characterNo = CharacterNo;
		info.team = PlayerID.npc;
		info.grade = 1;
		info.nickName = "";
		info.aiNo = AINo;
		info.playerIndex = playerIndex;

		SetCharacterInfo (info);
		moveType = CharacterMoveType.characterController;
		CreateCharacter (CharacterNo, true);

		hp = NPC_hp;
		damage = NPC_damage;
		speed = NPC_speed;
		dieDropAmount = NPC_dieDropAmount;
		dieHPBonus = NPC_dieHPBonus;
		dieDamageBonus = NPC_dieDamageBonus;

		currentGemItemCount = dieDropAmount;
	}
}
