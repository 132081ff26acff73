/*
 * Holds the inspector-set list of character prefabs, and GetList returns that same list rather
 * than a copy.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterList : MonoBehaviourSingleton<CharacterList>
{
    // character number n is characterList[n - 1]
    [SerializeField]
    private List<GameObject> characterList = new List<GameObject>();

    public List<GameObject> GetList { get { return characterList; } }
}
