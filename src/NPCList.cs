/*
 * Holds the inspector-set list of NPC prefabs, and GetList returns that list itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPCList : MonoBehaviourSingleton<NPCList>
{
    // NPC number 100 + n is npcList[n - 1]
    [SerializeField]
    private List<GameObject> npcList = new List<GameObject>();

    public List<GameObject> GetList { get { return npcList; } }
}
