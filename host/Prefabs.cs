// The match's part of the scene: the play managers and their settings, and the prefabs they clone
// (character and NPC models, the AIs, effects, the gem and the stage).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scene
{
    public const int Characters = 6;

    static void BuildPlay()
    {
        Set(Root<CharacterList>(), "characterList", Enumerable.Range(1, Characters).Select(n => Model("Character" + n, n == 3)).ToList());
        Set(Root<NPCList>(), "npcList", new List<GameObject> { Model("NPC1", false) });

        Component ai = Root<AIConfig>();
        Set(ai, "SurroundingArea", 20f);
        Set(ai, "AlertArea", 8f);
        Set(ai, "StrikeArea", 4f);
        Set(ai, "AIList", new[] { PlayerAI(), NPCAI() });

        Component config = Root<GamePlayConfig>();
        Set(config, "gamePlayerNum", Characters);
        Set(config, "HPRecoveryRatio", 0.05f);
        Set(config, "characterScaleByGem", 0.02f);
        Set(config, "rankPoint", new[] { 300, 200, 150, 100, 80, 50 }.Select((gold, i) => new GamePlayConfig.GameRewardInfo { rewardGold = gold, rewardExp = 200 - 30 * i, rewardRankPoint = 60 - 10 * i }).ToArray());

        Set(Root<EffectManager>(), "EffectList", new[] { EffectManager.EffectType.PlayerHit01, EffectManager.EffectType.PlayerHit02, EffectManager.EffectType.PlayerDieCloud, EffectManager.EffectType.SpawnCloud }.Select(Effect).ToArray());
        Set(Root<StageList>(), "stageList", new[] { Stage() });
        Set(Root<GamePlayManager>(), "DropItem", Gem());
        Root<AIDebug>();
    }

    // The rivals' AI. Per action (Stand, Move, Attack, RunAway): a base score, then one added by the chosen
    // target's state (a stronger one to flee, an even one to fight or grab gems, a weaker one to attack)
    // and one by the own HP (normal, or at or below RunAwayHP of full: flee rather than fight).
    static GameObject PlayerAI()
    {
        GameObject go = Child(prefabs, "AIPlayer", typeof(AICharacterPlayer));
        AICharacterPlayer ai = go.GetComponent<AICharacterPlayer>();
        int[,] action = { { 10, 0, 0 }, { 30, 0, 10 }, { 30, 10, -20 }, { 10, 0, 30 } };
        ai.actionList = Enumerable.Range(0, 4).Select(a => new AIActionPlayer { type = (AIActionType)a, defalutScore = action[a, 0],
            stateList = new[] { new AIStateAction { type = AIStateType.Normal, score = action[a, 1] }, new AIStateAction { type = AIStateType.Warning, score = action[a, 2] } } }).ToArray();
        int[][] target = { new[] { 0, 10, -10, 40 }, new[] { 0, 15, 10, 0 }, new[] { 0, 0, 30, 0 } };
        ai.targetState = Enumerable.Range(0, 3).Select(t => new AITargetAction { type = (AITargetStateType)t, scoreList = target[t] }).ToArray();
        // point = own damage - rival damage * rival HP / own HP: below -10 flee, above 10 attack.
        ai.TargetJudgeMin = -10f;
        ai.TargetJudgeMax = 10f;
        ai.RunAwayHP = 0.3f;
        return go;
    }

    // The NPCs' AI, deciding every 0.5..1.5 s. Per action: a base score, then per decision (the nearest
    // player within AttackRange, within TargetRange, own HP low) and per state (no player in range, one in
    // range): wander or stand alone, go for a player in range and hit it up close, flee when low.
    static GameObject NPCAI()
    {
        GameObject go = Child(prefabs, "AINPC", typeof(AICharacterNPC));
        AICharacterNPC ai = go.GetComponent<AICharacterNPC>();
        int[,] action = { { 20, 0, 0, 0, 10, 0 }, { 20, 0, 0, 0, 15, 0 }, { 10, 40, 0, -30, 0, 30 }, { 0, 0, 0, 50, 0, 0 } };
        ai.actionList = Enumerable.Range(0, 4).Select(a => new AIAction { type = (AIActionType)a, defalutScore = action[a, 0],
            decisionList = Enumerable.Range(0, 3).Select(d => new AIDecisionAction { type = (AIDecisionType)d, score = action[a, 1 + d] }).ToArray(),
            stateList = Enumerable.Range(0, 2).Select(st => new AIStateAction { type = (AIStateType)st, score = action[a, 4 + st] }).ToArray() }).ToArray();
        ai.AttackRange = 1.8f;
        ai.TargetRange = 6f;
        ai.TargetRangeWarning = 2f;
        ai.RunAwayHP = 0.3f;
        ai.DecisionTimeMin = 0.5f;
        ai.DecisionTimeMax = 1.5f;
        return go;
    }

    // The result pop-up's rank change plays one of these.
    static void ResultClips(GameObject ui)
    {
        Animation ranking = ui.transform.Find("UI_Popup/Pop_GameResult/Ranking").GetComponent<Animation>();
        foreach (string name in new[] { "UI_Result_Ranking_UP_01", "UI_Result_Ranking_Down_01", "UI_Result_Ranking_Stay_02" })
            ranking.AddClip(Clip(name, 1f, false), name);
    }

    static AnimationClip Clip(string name, float length, bool loop, params (float time, string function)[] events)
    {
        var clip = new AnimationClip { name = name, length = length, wrapMode = loop ? WrapMode.Loop : WrapMode.Once };
        foreach (var e in events)
            clip.AddEvent(new AnimationEvent { time = e.time, functionName = e.function });
        return clip;
    }

    // A character model: its clips (0 stand, 1 move, 3 attack), body values, collider and attack collider.
    static GameObject Model(string name, bool thrower)
    {
        GameObject model = Child(prefabs, name, typeof(Animation), typeof(CharacterAnimation), typeof(PlayCharacterAttribute), typeof(Rigidbody), typeof(CapsuleCollider));
        Child(model, "Mesh", typeof(MeshRenderer));
        // The attack clip throws at 0.2 s, within the shortest dash (the table's MoveTime 0.4 s, after which the
        // character stands), and ends an NPC's attack at its end.
        var attack = new List<(float, string)> { (0.5f, "OnAnimEnd") };
        if (thrower)
            attack.Insert(0, (0.2f, "OnAnimThrow"));
        AnimationClip[] clips = { Clip("stand", 1f, true), Clip("move", 0.5f, true), Clip("hit", 0.3f, false), Clip("attack", 0.5f, false, attack.ToArray()) };
        foreach (AnimationClip clip in clips)
            model.GetComponent<Animation>().AddClip(clip, clip.name);
        Set(model.GetComponent<CharacterAnimation>(), "animList", clips);

        // The body's trigger takes hits and thrown weapons; the solid attack box in front meets only triggers,
        // so a dash hits a rival once (its body trigger) and not its solid root capsule too.
        model.GetComponent<Rigidbody>().drag = 5f;
        model.GetComponent<Rigidbody>().isKinematic = true;
        CapsuleCollider capsule = model.GetComponent<CapsuleCollider>();
        capsule.isTrigger = true;
        capsule.center = new Vector3(0, 1, 0);
        capsule.radius = 0.5f;
        capsule.height = 2f;
        GameObject hit = Child(model, "AttackCollider", typeof(PlayCharacterAttackCollider), typeof(BoxCollider));
        hit.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0.6f);
        hit.GetComponent<BoxCollider>().size = new Vector3(1.2f, 1f, 1.2f);
        PlayCharacterAttribute attribute = model.GetComponent<PlayCharacterAttribute>();
        Set(attribute, "attackCollider", hit.GetComponent<PlayCharacterAttackCollider>());
        // One step's force gives 29 units/s, which drag 5 brings under the stop velocity (4) after about 5 units.
        Set(attribute, "force", 1740f);
        if (thrower)
        {
            attribute.WeaponProjectile = Projectile();
            attribute.WeaponProjectileThrowDegree = new[] { 0f };
        }
        return model;
    }

    // The throwing character's projectile: flies forward and hurts others through its tagged collider.
    static GameObject Projectile()
    {
        GameObject weapon = Child(prefabs, "Shuriken", typeof(WeaponThrow), typeof(Rigidbody));
        weapon.GetComponent<Rigidbody>().isKinematic = true;
        GameObject blade = Child(weapon, "Blade", typeof(WeaponCollider), typeof(SphereCollider));
        blade.tag = "WeaponThrow";
        blade.GetComponent<SphereCollider>().isTrigger = true;
        blade.GetComponent<SphereCollider>().radius = 0.4f;
        Set(blade.GetComponent<WeaponCollider>(), "baseObject", weapon.GetComponent<WeaponThrow>());
        Set(weapon.GetComponent<WeaponThrow>(), "throwType", WeaponThrowType.throw_front);
        Set(weapon.GetComponent<WeaponThrow>(), "speed", 15f);
        Set(weapon.GetComponent<WeaponThrow>(), "selfDestroyTime", 1f);
        Set(weapon.GetComponent<WeaponThrow>(), "child", blade);
        return weapon;
    }

    static GameObject Effect(EffectManager.EffectType type)
    {
        GameObject effect = Child(prefabs, type.ToString(), typeof(Effect));
        Set(effect.GetComponent<Effect>(), "effectType", type);
        Child(effect, "Particles", typeof(ParticleSystem)).GetComponent<ParticleSystem>().duration = 0.5f;
        return effect;
    }

    static GameObject Gem()
    {
        GameObject gem = Child(prefabs, "Gem", typeof(DropItem), typeof(Rigidbody), typeof(SphereCollider));
        // Light, so the drop's push scatters the gems about two units before drag stops them; the solid sphere above the floor lets the walls hold it.
        gem.GetComponent<Rigidbody>().mass = 0.05f;
        gem.GetComponent<Rigidbody>().drag = 6f;
        gem.GetComponent<SphereCollider>().center = new Vector3(0, 0.5f, 0);
        GameObject trigger = Child(gem, "Trigger", typeof(CollisionEvent), typeof(SphereCollider));
        trigger.GetComponent<SphereCollider>().isTrigger = true;
        trigger.GetComponent<SphereCollider>().radius = 0.5f;
        Set(gem.GetComponent<DropItem>(), "collider", trigger.GetComponent<CollisionEvent>());
        return gem;
    }

    // One stage: spawn points for players and NPCs, two NPCs, a floor and four walls.
    static GameObject Stage()
    {
        GameObject stage = Child(prefabs, "Stage1", typeof(StageInfo));
        StageInfo info = stage.GetComponent<StageInfo>();
        GameObject floor = Child(stage, "Floor", typeof(BoxCollider));
        floor.layer = LayerMask.NameToLayer("Floor");
        floor.GetComponent<BoxCollider>().center = new Vector3(0, -0.5f, 0);
        floor.GetComponent<BoxCollider>().size = new Vector3(30, 1, 30);
        foreach (var (x, z, w, d) in new[] { (0, 15, 30, 1), (0, -15, 30, 1), (15, 0, 1, 30), (-15, 0, 1, 30) })
        {
            GameObject wall = Child(stage, "Wall", typeof(BoxCollider));
            wall.layer = LayerMask.NameToLayer("Wall");
            wall.transform.localPosition = new Vector3(x, 1, z);
            wall.GetComponent<BoxCollider>().size = new Vector3(w, 2, d);
        }
        info.spawnZonePlayer = Child(stage, "SpawnPlayer");
        info.spawnZoneNPC = Child(stage, "SpawnNPC");
        info.spawnZoneWidth = 1;
        for (int i = 0; i < Characters; i++)
            Child(info.spawnZonePlayer, "Spawn" + i).transform.localPosition = Quaternion.Euler(0, 60 * i, 0) * new Vector3(0, 0, 9);
        info.npcPlayer = Child(stage, "NPC");
        for (int i = 0; i < 2; i++)
        {
            Child(info.spawnZoneNPC, "Spawn" + i).transform.localPosition = new Vector3(i == 0 ? -4 : 4, 0, 0);
            GameObject npc = Child(info.npcPlayer, "NPC" + i, typeof(NPCCharacter));
            npc.transform.localPosition = new Vector3(i == 0 ? -4 : 4, 0, 0);
            NPCCharacter character = npc.GetComponent<NPCCharacter>();
            Set(character, "CharacterNo", 101);
            Set(character, "characterBaseNPC", npc.transform);
            Set(character, "AINo", 1);
            Set(character, "NPC_hp", 120f);
            Set(character, "NPC_damage", 5f);
            Set(character, "NPC_speed", 2f);
            Set(character, "NPC_dieDropAmount", 2);
            Set(character, "NPC_dieHPBonus", 20);
            Set(character, "NPC_dieDamageBonus", 2);
        }
        return stage;
    }
}
