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
        Set(ai, "SurroundingArea", 14f);
        Set(ai, "AlertArea", 8f);
        Set(ai, "StrikeArea", 4f);
        Set(ai, "AIList", new[] { Child(prefabs, "AIPlayer", typeof(AICharacterPlayer)), Child(prefabs, "AINPC", typeof(AICharacterNPC)) });

        Component config = Root<GamePlayConfig>();
        Set(config, "gamePlayerNum", Characters);
        Set(config, "HPRecoveryRatio", 0.05f);
        Set(config, "characterScaleByGem", 0.02f);
        Set(config, "rankPoint", new[] { 300, 200, 150, 100, 80, 50 }.Select((gold, i) => new GamePlayConfig.GameRewardInfo { rewardGold = gold, rewardExp = 200 - 30 * i, rewardRankPoint = 60 - 10 * i }).ToArray());

        Set(Root<EffectManager>(), "EffectList", new[] { EffectManager.EffectType.PlayerHit01, EffectManager.EffectType.PlayerHit02, EffectManager.EffectType.PlayerDieCloud, EffectManager.EffectType.SpawnCloud }.Select(Effect).ToArray());
        Set(Root<StageList>(), "stageList", new[] { Stage() });
        Set(Root<GamePlayManager>(), "DropItem", Gem());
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
        var attack = new List<(float, string)> { (0.5f, "OnAnimEnd") };
        if (thrower)
            attack.Insert(0, (0.2f, "OnAnimThrow"));
        AnimationClip[] clips = { Clip("stand", 1f, true), Clip("move", 0.5f, true), Clip("hit", 0.3f, false), Clip("attack", 0.5f, false, attack.ToArray()) };
        foreach (AnimationClip clip in clips)
            model.GetComponent<Animation>().AddClip(clip, clip.name);
        Set(model.GetComponent<CharacterAnimation>(), "animList", clips);

        model.GetComponent<Rigidbody>().drag = 3f;
        model.GetComponent<Rigidbody>().isKinematic = true;
        CapsuleCollider capsule = model.GetComponent<CapsuleCollider>();
        capsule.center = new Vector3(0, 1, 0);
        capsule.radius = 0.5f;
        capsule.height = 2f;
        GameObject hit = Child(model, "AttackCollider", typeof(PlayCharacterAttackCollider), typeof(BoxCollider));
        hit.GetComponent<BoxCollider>().isTrigger = true;
        hit.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0.6f);
        hit.GetComponent<BoxCollider>().size = new Vector3(1.2f, 1f, 1.2f);
        PlayCharacterAttribute attribute = model.GetComponent<PlayCharacterAttribute>();
        Set(attribute, "attackCollider", hit.GetComponent<PlayCharacterAttackCollider>());
        Set(attribute, "force", 1500f);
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
        GameObject gem = Child(prefabs, "Gem", typeof(DropItem), typeof(Rigidbody));
        gem.GetComponent<Rigidbody>().drag = 2f;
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
            Set(character, "NPC_hp", 60f);
            Set(character, "NPC_damage", 5f);
            Set(character, "NPC_speed", 2f);
            Set(character, "NPC_dieDropAmount", 2);
        }
        Set(info, "waveEnemyList", new AgitWaveInfo[0]);
        return stage;
    }
}
