/*
 * Runs one in-play character: it keeps stats loaded from a table, spawns a model prefab under this
 * object, and moves it either by Rigidbody dashes or by CharacterController walking.
 * SetCharacterInfo must run first because it sets the move type, team, index and AI child.
 * CreateCharacter then builds the model, copies its physics and collider settings onto this root,
 * and loads the stats. Ready sets isReady, which gates Update and all input. Update places the HP
 * bar, ends dashes after moveTime and regenerates HP while standing. Hits go through Attacked,
 * which can lead to Die and to Killed on the killer, and gems picked up through GetItem grow the
 * model and drop again on death.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayCharacter : MonoBehaviour {
	/// <summary>
	/// Die is checked first in Attacked, so a dead character ignores every further hit.
	/// </summary>
	public enum CharacterState {
		stand,
		move,
		attack,
		attacked,
		die,
	}

	protected Transform characterBase;
	protected CharacterMoveType moveType;
	/// <summary>
	/// These base values come from the character table in CreateCharacter, and Ready, Reset and
	/// WaitRespawn copy them into the current* fields that play actually uses.
	/// </summary>
	protected float hp;
	protected float damage;
	protected float speed;
	/// <summary>
	/// For Rigidbody movement, this is how long a dash counts as an attack before Update returns
	/// the character to standing.
	/// </summary>
	protected float moveTime = 1f;
	/// <summary>
	/// Caps how far a dash target may be and scales stick input in OnMove into a target point.
	/// </summary>
	protected float moveMaxDistance = 3f;
	/// <summary>
	/// When CreateCharacter runs with init set, the character starts with this many gems.
	/// </summary>
	protected int dieDropAmount;
	/// <summary>
	/// Killed adds this and dieDamageBonus to the current HP and damage of whoever kills this
	/// character.
	/// </summary>
	protected float dieHPBonus;
	protected float dieDamageBonus;

	/// <summary>
	/// This is the dash push strength, replaced by the model's attribute value, and currentForce
	/// holds the copy that SetSlow lowers.
	/// </summary>
	private float force = 100f;
	/// <summary>
	/// When Rigidbody speed falls below this, Update sets velocity to zero so the character stops
	/// drifting.
	/// </summary>
	private float stopVelocity = 1f;
	private AICharacter AICharacterIns;
	protected GamePlayCharacterInfo characterInfo;
	private GameObject CharacterIns;
	private Camera camera;
	/// <summary>
	/// Set in Ready and cleared in Stop; while false, Update does nothing and OnMove and
	/// OnAttackStart return at once.
	/// </summary>
	private bool isReady;
	/// <summary>
	/// attackNow is true while an attack or dash runs and blocks starting another. attackTry
	/// remembers that attack input is held, so UpdateAttack can chain a new dash.
	/// </summary>
	private bool attackNow;
	private bool attackTry;
	private GameObject WeaponIns;
	private Rigidbody rigidbody;
	private CharacterController controller;

	private CharacterState currentState;
	[SerializeField] private float currentHP;
	private float currentDamage;
	private float currentSpeed;
	private float currentForce;

	private PlayerID team;
	private int playerIndex;
	/// <summary>
	/// Taken from the model's attribute, and together with the hit's damageMotion flag it decides
	/// the camera shake for player 0 in Attacked.
	/// </summary>
	private bool AttackedMotion = true;
	public GamePlayCharacterInfo GetCharacterInfo {
		get { return characterInfo; }
	}

	public CharacterState GetCurrentState {
		get { return currentState; }
	}

	public float GetHP() {
		return currentHP;
	}

	public float GetDamage() {
		return currentDamage;
	}

	public int GetPlayerIndex {
		get { return playerIndex; }
	}

	public void SetTeamSide(PlayerID team) {
		this.team = team;
	}

	public PlayerID GetTeamSide {
		get { return team; }
	}

	public float GetDieHPBonus {
		get { return dieHPBonus; }
	}

	public float GetDieDamageBonus {
		get { return dieDamageBonus; }
	}

	/// <summary>
	/// Captured from this object's scale in SetCharacterInfo and used as the base model scale that
	/// gem growth multiplies.
	/// </summary>
	Vector3 initScale;
	Vector3 attackTargetPoint;
	private Vector3 frontRotate;
	private Vector3 hpPos;
	/// <summary>
	/// Countdown in seconds for the running Rigidbody dash, set to moveTime when the dash starts.
	/// </summary>
	private float moveTimeElapsed;

	/// <summary>
	/// The combo flags are switched by animation events, and attackCount picks the hit effect in
	/// AttackEnemy and is cleared on being hit, on Reset and on animation end.
	/// </summary>
	private bool attackComboEnable = true;
	private bool attackComboReserve;
	private int attackCount;

	/// <summary>
	/// Indexes the throw-angle array for each projectile within one attack and is reset when an
	/// attack starts.
	/// </summary>
	private int attackThrowCount;
	/// <summary>
	/// Gems carried: they scale the model up, are spawned as drop items on death and then set to
	/// zero.
	/// </summary>
	protected int currentGemItemCount;

	public int GetCurrenttGemItemCount {
		get { return currentGemItemCount; }
	}

	/// <summary>
	/// True for three seconds after a respawn, and Attacked returns 0 while it holds.
	/// </summary>
	private bool immortal;

	public bool Immortal {
		get { return immortal; }
	}

	// Use this for initialization
	protected void Start() {
	}

	// Update is called once per frame
	protected void Update() {
		if (isReady) {
			hpPos = gameObject.transform.position;
			hpPos.y += 2;
			// The bar takes a percentage, so 30 of 120 HP sends 25.
			MonoBehaviourSingleton<UIManager>.instance.SetHP(team, playerIndex, currentHP / hp * 100f, hpPos);

			// 노멀존 위에서만 뜨는 조이스틱 가이드
			if(playerIndex == 0) {
				hpPos = gameObject.transform.position;
				MonoBehaviourSingleton<UIManager>.instance.SetJoystickGuide(hpPos);
			}

			// Walking mode moves every frame while in the move state. Knockback from AddImpact is
			// applied only above 0.2 and decays by a Lerp factor of 5 times deltaTime, which at 60
			// fps removes about 8 percent per frame.
			if (moveType == CharacterMoveType.characterController) {
				if (currentState == CharacterState.move) {
					Move(moveDir);
				}

				if (impact.magnitude > 0.2f) {
					controller.Move(impact * Time.deltaTime);
				}

				impact = Vector3.Lerp(impact, Vector3.zero, 5 * Time.deltaTime);
			}
			else if (moveType == CharacterMoveType.rigidbody) {
				// Dash mode: when the timer runs out, the attack ends and the AI is told. If the
				// character is player 0, another dash is chained toward attackTargetPoint when
				// attack input is still held.
				if (currentState == CharacterState.attack) {
					moveTimeElapsed -= Time.deltaTime;
					if (moveTimeElapsed < 0) {
						attackNow = false;
						Stand();
						if (AICharacterIns != null) {
							AICharacterIns.OnAttackEnd();
						}
						if (playerIndex == 0) {
							UpdateAttack();
						}
					}
				}

				if (rigidbody.velocity.magnitude < stopVelocity) {
					rigidbody.velocity = Vector3.zero;
				}
			}

			// HP regenerates only while standing, so moving, attacking or being dead pauses it.
			if (currentState == CharacterState.stand) {
				RefillHP();
			}

			// AI info
			if(AICharacterIns != null) {
				string debugString = this.AICharacterIns.GetDebugInfo();
				MonoBehaviourSingleton<UIManager>.instance.SetDebugInfo(team, playerIndex, debugString);
			}
		}
	}

	// character data get , created by gameplay when start game mode
	public void SetCharacterInfo(GamePlayCharacterInfo info) {
		// Always picks Rigidbody movement, and characterBase and moveType set here are read by
		// CreateCharacter, so this call must come first.
		characterInfo = info;
		characterBase = transform;
		moveType = CharacterMoveType.rigidbody;

		team = info.team;
		playerIndex = info.playerIndex;

		immortal = false;

		initScale = transform.localScale;

		gameObject.layer = LayerMask.NameToLayer("CharacterNormal");

		// The AI prefab is chosen by info.aiNo and parented here, so it moves with the character.
		GameObject aiObj = Instantiate(MonoBehaviourSingleton<AIConfig>.instance.GetAIInfo(info.aiNo));
		if(aiObj != null) {
			aiObj.transform.parent = transform;
			AICharacterIns = aiObj.GetComponent<AICharacter>();
		}

		killCount = 0;
	}

	/// <summary>
	/// Numbers below 100 index CharacterList from 1 and numbers from 101 index NPCList, so 3 gives
	/// CharacterList[2] and 105 gives NPCList[4].
	/// </summary>
	public void CreateCharacter(int selectCharacterNo, bool init) {
		// from chracter list
		characterInfo.characterNo = selectCharacterNo;

		// The previous model is destroyed so that swapping characters does not stack models.
		if (CharacterIns != null) {
			Destroy(CharacterIns);
		}

		GameObject loadCharacter = null;
		if (selectCharacterNo < 100) {
			loadCharacter = MonoBehaviourSingleton<CharacterList>.instance.GetList[selectCharacterNo - 1];
		}
		else {
			loadCharacter = MonoBehaviourSingleton<NPCList>.instance.GetList[selectCharacterNo - 101];
		}

		CharacterIns = Instantiate(loadCharacter);
		CharacterIns.transform.parent = characterBase;
		CharacterIns.transform.localPosition = Vector3.zero;
		CharacterIns.transform.localRotation = Quaternion.Euler(Vector3.zero);
		// The model stays hidden until Ready, Show or respawn activates it.
		CharacterIns.SetActive(false);
		CharacterIns.GetComponent<PlayCharacterAttribute>().SetPlayCharacter(this);
		AttackedMotion = CharacterIns.GetComponent<PlayCharacterAttribute>().GetAttackedMotionUse;

		// Mass, drag, force and capsule shape are copied from the model onto this root, so the
		// model prefab must carry a Rigidbody, a CapsuleCollider and a PlayCharacterAttribute.
		if(moveType == CharacterMoveType.rigidbody) {
			if(rigidbody == null) {
				rigidbody = gameObject.AddComponent<Rigidbody>();
			}

			rigidbody.mass = CharacterIns.GetComponent<Rigidbody>().mass;
			rigidbody.drag = CharacterIns.GetComponent<Rigidbody>().drag;
			force = CharacterIns.GetComponent<PlayCharacterAttribute>().GetForce;
			stopVelocity = CharacterIns.GetComponent<PlayCharacterAttribute>().GetStopVelocity;
			// Frozen X/Z rotation and Y position keep the character upright on a flat plane.
			rigidbody.constraints = (RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY);
			CapsuleCollider charCollider = gameObject.GetComponent<CapsuleCollider>();
			if (charCollider == null) {
				charCollider = gameObject.AddComponent<CapsuleCollider>();
			}
			charCollider.center = CharacterIns.GetComponent<CapsuleCollider>().center;
			charCollider.radius = CharacterIns.GetComponent<CapsuleCollider>().radius;
			charCollider.height = CharacterIns.GetComponent<CapsuleCollider>().height;
			currentForce = force;
		}
		else if (moveType == CharacterMoveType.characterController) {
			if (controller == null) {
				controller = gameObject.AddComponent<CharacterController>();
			}
			else {
				controller = gameObject.GetComponent<CharacterController>();
			}
			controller.center = CharacterIns.GetComponent<CapsuleCollider>().center;
			controller.radius = CharacterIns.GetComponent<CapsuleCollider>().radius;
			controller.height = CharacterIns.GetComponent<CapsuleCollider>().height;
		}

		// Stand plays the model's animation, so it can only run after the model exists.
		Stand();

		// If the table has no entry, the stats keep their earlier values.
		TableCharacterInfo tableInfo = Singleton<TableManager>.instance.GetCharacterInfo(characterInfo.characterNo);
		if (tableInfo != null) {
			hp = tableInfo.hp;
			damage = tableInfo.damage;
			moveTime = tableInfo.moveTime;
			moveMaxDistance = tableInfo.moveMaxDistance;
			dieDropAmount = tableInfo.dieDropAmount;
			dieHPBonus = tableInfo.dieHPBonus;
			dieDamageBonus = tableInfo.dieDamageBonus;
			// Only a first creation grants the starting gems; otherwise the carried count is kept.
			if(init) {
				currentGemItemCount = dieDropAmount;
			}

		}
	}

	public void SetCamera() {
		camera = MonoBehaviourSingleton<PlayCameraController>.instance.GetComponent<Camera>();
		// player position track
		MonoBehaviourSingleton<PlayCameraController>.instance.SetCharacter(gameObject);
	}

	/// <summary>
	/// Restores live stats and turns back on the colliders that Die disabled, but leaves isReady
	/// unchanged.
	/// </summary>
	public void Reset() {
		currentHP = hp;
		currentDamage = damage;
		currentSpeed = speed;

		attackCount = 0;

		Stand();
		attackNow = false;

		MonoBehaviourSingleton<UIManager>.instance.SetGemAmount(team, playerIndex, currentGemItemCount);

		if (gameObject.GetComponent<CapsuleCollider>() != null)
			gameObject.GetComponent<CapsuleCollider>().enabled = true;

		if (gameObject.GetComponent<CharacterController>() != null)
			gameObject.GetComponent<CharacterController>().enabled = true;
	}

	/// <summary>
	/// The HP bar and gem count are set up before isReady is raised, and the AI gets this character
	/// before it is enabled.
	/// </summary>
	public void Ready() {
		MonoBehaviourSingleton<UIManager>.instance.InitHP(team, playerIndex, characterInfo.nickName);
		MonoBehaviourSingleton<UIManager>.instance.SetGemAmount(team, playerIndex, currentGemItemCount);

		// 먼저 셋팅 다 하고 
		isReady= true;
		CharacterIns.SetActive(true);

		if(AICharacterIns != null) {
			AICharacterIns.InitInfo(this);
			AICharacterIns.SetEnable(true);
		}

		
		currentHP = hp;
		currentDamage = damage;
		currentSpeed = speed;
		attackNow = false;
		Stand();
	}

	// Level clear
	public void Stop() {
		Stand();
		isReady = false;
	}

	/// <summary>
	/// Plays a spawn cloud where the character stands and reveals the model.
	/// </summary>
	public void Show() {
		GameObject effect = MonoBehaviourSingleton<EffectManager>.instance.GetEffect(EffectManager.EffectType.SpawnCloud);
		effect.transform.position = transform.position;
		effect.GetComponent<Effect>().StartPlay();
		CharacterIns.SetActive(true);
	}

	/// <summary>
	/// Waits the given seconds, then invokes the callback.
	/// </summary>
	IEnumerator ShowWait(float time, Action callback) {
		yield return new WaitForSeconds(time);
		callback();
	}

	public void Respawn() {
		StartCoroutine(WaitRespawn());
	}

	/// <summary>
	/// After two seconds, the respawn is dropped if the match is no longer in play. Otherwise
	/// stats, UI, position and colliders are restored, the manager is told, and three seconds of
	/// immortality follow.
	/// </summary>
	IEnumerator WaitRespawn() {
		yield return new WaitForSeconds(2f);

		// 부활할때 게임이 끝난 상태면
		if(MonoBehaviourSingleton<GamePlayManager>.instance.GetCurrentState != GamePlayState.play) {
			yield break;
		}

		CharacterIns.SetActive(true);

		MonoBehaviourSingleton<UIManager>.instance.InitHP(team, playerIndex, characterInfo.nickName);
		MonoBehaviourSingleton<UIManager>.instance.SetGemAmount(team, playerIndex, currentGemItemCount);
		this.transform.position = MonoBehaviourSingleton<StageList>.instance.GetCurrentStage().GetPlayerSpawnPostion();
		Stand();
		currentHP = hp;
		currentDamage = damage;
		currentSpeed = speed;

		if (AICharacterIns != null) {
			AICharacterIns.SetEnable(true);
		}

		// Growth from gems is undone because Die dropped every gem.
		CharacterIns.transform.localScale = initScale;
		attackNow = false;


		MonoBehaviourSingleton<GamePlayManager>.instance.Respawned(this);

		if (this.gameObject.GetComponent<CapsuleCollider>() != null)
			this.gameObject.GetComponent<CapsuleCollider>().enabled = true;

		if (this.gameObject.GetComponent<CharacterController>() != null)
			this.gameObject.GetComponent<CharacterController>().enabled = true;



		hpPos = this.gameObject.transform.position;
		hpPos.y += 2;

		MonoBehaviourSingleton<UIManager>.instance.SetHP(team, playerIndex, currentHP / hp * 100f, hpPos);

		immortal = true;

		yield return new WaitForSeconds(3f);

		immortal = false;
	}

	/// <summary>
	/// Scales base HP, so hp 200 with ratio 0.25 gives 50.
	/// </summary>
	public float GetHP(float ratio) {
		return hp * ratio;
	}

	/// <summary>
	/// Regeneration per second is hp times the configured ratio, so hp 100 with 0.05 gives 5 HP/s.
	/// The check comes before the add, so the last step can leave currentHP slightly above hp.
	/// </summary>
	private void RefillHP() {
		if(currentHP < hp) {
			currentHP += Time.deltaTime * hp * MonoBehaviourSingleton<GamePlayConfig>.instance.GetHPRecoveryRatio;
		}
		
	}

	public void Stand() {
		currentState = CharacterState.stand;

		CharacterIns.GetComponent<CharacterAnimation>().Play(0, 1);
	}

	public void Jump() {

	}
	
	/// <summary>
	/// Only walking mode uses this. The facing and move animation are set only when entering the
	/// move state, and later direction changes arrive through moveDir.
	/// </summary>
	public void SetMove(Vector3 dir) {
		if(moveType != CharacterMoveType.characterController) {
			return;
		}

		if (currentState != CharacterState.move) {
			frontRotate.y = CommonFunc.GetDegree(dir);
			transform.eulerAngles = frontRotate;
			currentState = CharacterState.move;
			CharacterIns.GetComponent<CharacterAnimation>().Play(1, 1);
		}
	}

	public void Move(Vector3 dir) {
		if (gameObject.GetComponent<CharacterController>() != null) {
			gameObject.GetComponent<CharacterController>().Move(dir * Time.deltaTime * currentSpeed);
		}
		
	}

	private Vector3 moveDir;

	/// <summary>
	/// In dash mode, stick input becomes a dash target, so direction (1,0,0) with moveMaxDistance 3
	/// aims 3 units along x.
	/// </summary>
	public void OnMove(Vector3 dir) {
		if (!isReady) {
			return;
		}

		if(moveType == CharacterMoveType.characterController) {
			moveDir = dir;
			SetMove(dir);
		}
		else if(moveType == CharacterMoveType.rigidbody) {
			OnAttackStart(gameObject.transform.position + dir * moveMaxDistance);
		}
	}

	public void OnAttackStart(Vector3 target) {
		if (!isReady) {
			return;
		}

		// attackTry is set before the attackNow check, so a press during an attack is still
		// remembered for chaining.
		attackTry = true;

		if(attackNow) {
			return;
		}
		attackNow = true;
		attackThrowCount = 0;

		if(moveType == CharacterMoveType.characterController) {
			RoateToAttackTarget(target);

			currentState = CharacterState.attack;
			CharacterIns.GetComponent<CharacterAnimation>().Play(3, 1);
		}
		else if(moveType == CharacterMoveType.rigidbody) {
			// The target is flattened and clamped, so a point 6 away with a limit of 3 is pulled
			// in to 3 along the same direction.
			target.y = 0;
			if ((target - transform.position).magnitude > moveMaxDistance) {
				target = transform.position + (target - transform.position).normalized * moveMaxDistance;
			}

			currentState = CharacterState.attack;
			CharacterIns.GetComponent<CharacterAnimation>().Play(3, 1);
			moveTimeElapsed = moveTime;
			RoateToAttackTarget(target);

			// Velocity is cleared so the new push does not add to leftover motion, and the push
			// depends only on direction, not on distance.
			rigidbody.velocity = Vector3.zero;
			rigidbody.AddForce((target - transform.position).normalized * currentForce);
		}
	}

	public void OnAttackStartWithDir(Vector3 dir) {
		attackTry = true;

		// The target point is stored even during an attack, so a chained dash uses the newest
		// direction.
		attackTargetPoint = transform.position + dir * moveMaxDistance;

		if (!attackNow) {
			OnAttackStart(attackTargetPoint);
		}
	}

	public void OnAttackStop() {
		attackTry = false;
	}

	public void OnAttackTargetPoint(Vector3 target) {
		attackTargetPoint = target;
	}

	private void UpdateAttack() {
		if(attackTry) {
			OnAttackStart(attackTargetPoint);
		}
	}

	public void RoateToAttackTarget(Vector3 target) {
		// rotate character
		var dir = target - transform.position;
		frontRotate.y = CommonFunc.GetDegree(dir);
		transform.eulerAngles = frontRotate;
	}

	/// <summary>
	/// Knockback accumulator that Update applies in walking mode and decays.
	/// </summary>
	private float mass = 1f;
	private Vector3 impact = Vector3.zero;
	private void AddImpact(Vector3 dir) {
		impact += dir / mass;
	}

	public void AttackEnemy(PlayCharacter enemy) {
		// effect
		if(attackCount <= 1) {
			GameObject effect = MonoBehaviourSingleton<EffectManager>.instance.GetEffect(EffectManager.EffectType.PlayerHit01);
			effect.transform.position = enemy.transform.position;
			effect.GetComponent<Effect>().StartPlay();
		}
		else if(attackCount == 2) {
			GameObject effect = MonoBehaviourSingleton<EffectManager>.instance.GetEffect(EffectManager.EffectType.PlayerHit02);
			effect.transform.position = enemy.transform.position;
			effect.GetComponent<Effect>().StartPlay();
		}
		else if (attackCount == 3) {
			GameObject effect = MonoBehaviourSingleton<EffectManager>.instance.GetEffect(EffectManager.EffectType.PlayerHit02);
			effect.transform.position = enemy.transform.position;
			effect.GetComponent<Effect>().StartPlay();
		}

		// Player 0's camera shakes when the enemy reports a hit or a kill, that is, a result above
		// 0.
		if (enemy.Attacked(playerIndex, currentDamage, CharacterIns.GetComponent<PlayCharacterAttribute>().IsUseDamageMotion) > 0) {
			if(playerIndex == 0) {
				MonoBehaviourSingleton<PlayCameraController>.instance.Shake();
			}
		}
	}

	/// <summary>
	/// Returns 0 when the hit is ignored (dead or immortal), 1 for damage, and 2 when the hit
	/// kills. An AI attack is cancelled even when the character is immortal.
	/// </summary>
	public int Attacked(int enemyIndex, float damage, bool damageMotion = true) {
		if (currentState == CharacterState.die) {
			return 0;
		}

		if(currentState == CharacterState.attack && AICharacterIns != null) {
			AICharacterIns.OnAttackCancel();
		}

		if (immortal) {
			return 0;
		}

		int result = 1;
		if(AttackedMotion && damageMotion) {
			if(playerIndex == 0) {
				MonoBehaviourSingleton<PlayCameraController>.instance.Shake();
			}
		}
		currentHP -= damage;
		if (currentHP <= 0) {
			currentHP = 0f;
			// Die runs before the killer is credited, so this character is already in the die
			// state when Killed reads its bonuses.
			Die(enemyIndex);

			result = 2;

			// 죽이는 놈에게 적립하기
			PlayCharacter enemy = MonoBehaviourSingleton<GamePlayManager>.instance.GetPlayCharacter(enemyIndex);
			if(enemy != null) {
				enemy.Killed(this);
			}
		}

		if(playerIndex == 0) {
			MonoBehaviourSingleton<UIManager>.instance.SetHPAlert();
		}

		attackCount = 0;

		return result;
	}

	private int killCount;

	public int GetKillCount {
		get { return killCount; }
	}

	/// <summary>
	/// Bonuses are added on top, so HP can rise above hp; a victim with dieHPBonus 20 gives the
	/// killer 20 HP.
	/// </summary>
	public void Killed(PlayCharacter enemy) {
		currentHP += enemy.GetDieHPBonus;
		currentDamage += enemy.GetDieDamageBonus;
		++killCount;

		if(playerIndex == 0) {
			MonoBehaviourSingleton<UIManager>.instance.SetKillCount(killCount);
		}
	}

	public void Die(int enemyIndex) {
		// The die state is set first, so hits arriving during the rest of this method return 0.
		currentState = CharacterState.die;
		if(AICharacterIns != null) {
			AICharacterIns.SetEnable(false);
		}
		currentHP = 0;

		GameObject effect = MonoBehaviourSingleton<EffectManager>.instance.GetEffect(EffectManager.EffectType.PlayerDieCloud);
		effect.transform.position = transform.position;
		effect.GetComponent<Effect>().StartPlay();

		// gem create
		if(MonoBehaviourSingleton<GamePlayManager>.instance.DropItem != null ) {
			for (int i = 0; i < currentGemItemCount; ++i) {
				GameObject item = Instantiate(MonoBehaviourSingleton<GamePlayManager>.instance.DropItem);
				item.transform.position = transform.position;
				item.GetComponent<DropItem>().CreateItem();

				MonoBehaviourSingleton<GamePlayManager>.instance.AddDropItem(item);
			}
			currentGemItemCount = 0;
		}

		CharacterIns.SetActive(false);
		MonoBehaviourSingleton<UIManager>.instance.RemoveHP(team, playerIndex);
		CharacterIns.transform.localScale = initScale;

		// Colliders are disabled so the dead body is no longer hit or blocking; Reset and
		// WaitRespawn turn them back on.
		if (gameObject.GetComponent<CapsuleCollider>() != null)
			gameObject.GetComponent<CapsuleCollider>().enabled = false;

		if (gameObject.GetComponent<CharacterController>() != null)
			gameObject.GetComponent<CharacterController>().enabled = false;


		MonoBehaviourSingleton<GamePlayManager>.instance.Die(this, enemyIndex);
	}

	public void OnAnimEnd() {
		// Only walking mode ends attacks here; dash attacks end on the timer in Update.
		if(moveType == CharacterMoveType.characterController) {
			if (currentState == CharacterState.attack) {
				attackCount = 0;
				attackNow = false;
				Stand();

				if (AICharacterIns != null) {
					AICharacterIns.OnAttackEnd();
				}
			}
		}
	}

	public void OnAnimAttackComboCheckStart() {
		attackComboEnable = true;
	}
	public void OnAnimAttackComboCheckEnd() {
		attackComboEnable = false;
	}

	public void OnAnimAttackComboEnd() {

	}

	/// <summary>
	/// The spawn point is WeaponIns or the model's collider raised by 0.5. Each throw adds the next
	/// angle offset to the facing, and 0 once the array runs out, so with offsets [-15,0,15] the
	/// third throw goes 15 degrees right of the facing.
	/// </summary>
	public void OnAnimThrow() {
		if(CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponProjectile != null) {
			GameObject weapon = Instantiate(CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponProjectile);

			if (WeaponIns != null) {
				weapon.transform.position = WeaponIns.transform.position;
			}
			else {
				// bone
				Vector3 pos = CharacterIns.GetComponent<CapsuleCollider>().transform.position;
				pos.y += 0.5f;
				weapon.transform.position = pos;
			}

			float direction = 0;
			if(attackThrowCount < CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponProjectileThrowDegree.Length) {
				direction = CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponProjectileThrowDegree[attackThrowCount];
			}
			++attackThrowCount;

			var dir = CommonFunc.GetVectorFromDegree(this.transform.rotation.eulerAngles.y);
			dir = Quaternion.Euler(0f, direction, 0f) * dir;

			weapon.GetComponent<WeaponThrow>().Throw(playerIndex, dir, currentDamage);
		}
	}

	void OnTriggerEnter(Collider collision) {
	}



	/// <summary>
	/// Two kinds of tagged weapons are handled, and hits carrying this character's own index are
	/// ignored. Only the WeaponDamage kind turns the character toward the hit and knocks it 5 units
	/// the opposite way.
	/// </summary>
	public void OnCollisionEvent(Collider collision) {
		if (collision.transform.tag == "WeaponThrow" && collision.gameObject.GetComponent<WeaponCollider>() != null) {
			if(collision.gameObject.GetComponent<WeaponCollider>().GetBaseObject().GetComponent<WeaponThrow>().GetPlayerIndex != playerIndex) {
				float damage = collision.gameObject.GetComponent<WeaponCollider>().GetBaseObject().GetComponent<WeaponThrow>().GetDamage;
				Attacked(collision.gameObject.GetComponent<WeaponCollider>().GetBaseObject().GetComponent<WeaponThrow>().GetPlayerIndex, damage);

				GameObject effect = MonoBehaviourSingleton<EffectManager>.instance.GetEffect(EffectManager.EffectType.PlayerHit01);
				effect.transform.position = transform.position;
				effect.GetComponent<Effect>().StartPlay();
			}
		}
		else if (collision.transform.tag == "WeaponThrow" && collision.gameObject.GetComponent<WeaponDamage>() != null) {
			if(collision.gameObject.GetComponent<WeaponDamage>().GetPlayerIndex != playerIndex) {
				Attacked(collision.gameObject.GetComponent<WeaponDamage>().GetPlayerIndex, collision.gameObject.GetComponent<WeaponDamage>().GetDamage, true);

				// 맞게한 대상의 방향을 바라본다
				Vector3 dir = collision.gameObject.GetComponent<Collider>().ClosestPointOnBounds(transform.position) - transform.position;
				frontRotate.y = CommonFunc.GetDegree(dir);
				transform.eulerAngles = frontRotate;

				Vector3 moveDir = CommonFunc.GetVectorFromDegree(frontRotate.y + 180f);

				AddImpact(moveDir * 5);

				GameObject effect = MonoBehaviourSingleton<EffectManager>.instance.GetEffect(EffectManager.EffectType.PlayerHit01);
				effect.transform.position = transform.position;
				effect.GetComponent<Effect>().StartPlay();
			}
		}
	}

	public void GetItem(DropItem item, Action<int> callback) {
		// NPC-team characters cannot collect items. The callback gets 1 when the item is taken and
		// 0 when refused, and the item leaves the manager's list at once so it cannot be collected
		// twice while being absorbed.
		if (item != null && team != PlayerID.npc) {

			MonoBehaviourSingleton<GamePlayManager>.instance.RemoveDropItem(item.gameObject);
			StartCoroutine(AbsorbItem(item));

			callback(1);
		
		}
		else {
			callback(0);
		}
	}

	/// <summary>
	/// Uses scaled game time, so a slowed game slows the pull. The Lerp factor grows with the
	/// elapsed time, and the loop ends within 0.3 units horizontally or after 1 second.
	/// </summary>
	IEnumerator AbsorbItem(DropItem item) {

		float time = 0;

		float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();

		do {
			yield return new WaitForSeconds(1 / 60f);
			float deltaTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime() - checkTime;
			checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();

			time += deltaTime;
			item.transform.position = Vector3.Lerp(item.transform.position, transform.position, time);

			Vector3 diff = item.transform.position - transform.position;
			diff.y = 0;
			if (diff.magnitude < 0.3f) {
				break;
			}

			if (time >= 1) {
				break;
			}
		}
		while (true);

		if(item.GetItemType == PlayItemType.gem) {
			++currentGemItemCount;
			MonoBehaviourSingleton<UIManager>.instance.SetGemAmount(team, playerIndex, currentGemItemCount);
		}
		
		// With 4 gems and 0.1 per gem, the model becomes 1.4 times initScale.
		CharacterIns.transform.localScale = initScale * (1 + (currentGemItemCount * MonoBehaviourSingleton<GamePlayConfig>.instance.GetCharacterScaleByGem));

		

		Destroy(item.gameObject);
	}

	public bool IsDetectable() {
		return CharacterIns.GetComponent<PlayCharacterAttribute>().IsTrapCollision;
	}

	private Coroutine slowCo;
	/// <summary>
	/// A new slow cancels the running one. slow is a percentage, so 50 halves speed and dash force.
	/// </summary>
	public void SetSlow(float time, float slow) {
		if (slowCo != null) {
			StopCoroutine(slowCo);
		}
		slowCo = StartCoroutine(StartSlow(time, slow));
	}

	IEnumerator StartSlow(float time, float slow) {

		float waitTime = 0;

		float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
		this.currentSpeed = speed * slow * 0.01f;
		this.currentForce = force * slow * 0.01f;

		do {
			yield return new WaitForSeconds(1 / 60f);
			float deltaTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime() - checkTime;
			checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();

			waitTime += deltaTime;

			// Ends after the given scaled seconds and then restores full speed and force.
			if (waitTime >= time) {
				break;
			}

		}
		while (true);

		this.currentSpeed = speed;
		this.currentForce = force;
	}

	/// <summary>
	/// Must be assigned in the inspector for the debug methods below to write text.
	/// </summary>
	public TextMesh debugPrint;

	public void DebugAIInfo(string info) {
		debugPrint.text = info;
	}

	public void AddDebugAIInfo(string info) {
		debugPrint.text += info;
	}
}
