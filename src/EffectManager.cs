/*
 * Object pool for effects, keyed by EffectType. At Start ten inactive clones of each prefab in
 * EffectList are made; GetEffect hands one out activated, and ReturnEffect deactivates it and
 * files it back under this object. A type that runs dry grows by one clone per request.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectManager : MonoBehaviourSingleton<EffectManager>
{
    public enum EffectType
    {
        None = -1,
        PlayerHit01,
        PlayerHit02,
        PlayerHit03,
        PlayerDieCloud,
        SpawnCloud
    }

    [SerializeField]
    private GameObject[] EffectList;

    private Dictionary<EffectType, List<GameObject>> EffectPool = new Dictionary<EffectType, List<GameObject>>();

    void Start()
    {
        InitEffect();
    }

    void Update()
    {
    }

    public void InitEffect()
    {
        for (int i = 0; i < EffectList.Length; ++i)
        {
            CreateEffect(EffectList[i], 10);
        }
    }

    public GameObject GetEffectObject(EffectType type)
    {
        // Linear search of the prefabs by their Effect component's type; null when none matches.
        for (int i = 0; i < EffectList.Length; ++i)
        {
            if (EffectList[i].GetComponent<Effect>().GetEffectType() == type)
            {
                return EffectList[i];
            }
        }
        return null;
    }

    private void CreateEffect(GameObject effectObj, int count)
    {
        for (int i = 0; i < count; ++i)
        {
            GameObject clone = Instantiate(effectObj);
            EffectType type = effectObj.GetComponent<Effect>().GetEffectType();
            // The type is copied onto the clone so ReturnEffect can file it under the right list.
            clone.GetComponent<Effect>().SetEffectType(type);
            clone.SetActive(false);
            if (EffectPool.ContainsKey(type) == true)
            {
                EffectPool[type].Add(clone);
            }
            else
            {
                List<GameObject> clones = new List<GameObject>();
                clones.Add(clone);
                EffectPool.Add(type, clones);
            }
        }
    }

    public GameObject GetEffect(EffectType type)
    {
        // A type that was never pooled yields null; an empty list for a known type gets one fresh
        // clone first.
        if (EffectPool.ContainsKey(type) == true)
        {
            if (EffectPool[type].Count == 0)
            {
                CreateEffect(GetEffectObject(type), 1);
            }
            // Effects are taken from the front of the list, while returned ones go to the back.
            GameObject returnObj = EffectPool[type][0];
            EffectPool[type].RemoveAt(0);
            returnObj.SetActive(true);
            return returnObj;
        }
        return null;
    }

    public void ReturnEffect(GameObject effect)
    {
        EffectType type = effect.GetComponent<Effect>().GetEffectType();
        effect.SetActive(false);
        effect.transform.SetParent(gameObject.transform);
        // An effect whose type has no pool entry is only deactivated and reparented.
        if (EffectPool.ContainsKey(type) == true)
        {
            EffectPool[type].Add(effect);
        }
    }
}
