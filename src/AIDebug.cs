/*
 * Singleton that gives each live character its own debug text display and names the one character
 * whose AI writes debug output.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AIDebug : MonoBehaviourSingleton<AIDebug>
{
    [Serializable]
    public class DebugCharacterInfo
    {
        public PlayCharacter character;
        public bool debug;
    }

    private List<TextMesh> textMeshList = new List<TextMesh>();

    public DebugCharacterInfo[] characterList;
    private PlayCharacter targetCharacter;

    [SerializeField]
    private TextMesh DebugPrint;

    private int selectIndex = -1;

    /// <summary>
    /// AI scripts write debug text only when their own character equals this.
    /// </summary>
    public PlayCharacter GetTargetCharacter { get { return targetCharacter; } }

    // Use this for initialization
    void Start()
    {
    }

    public void SetInfo()
    {
        // The template is hidden before cloning, so each clone starts inactive and is switched on
        // explicitly while the template stays hidden.
        DebugPrint.gameObject.SetActive(false);
        var characters = GamePlayManager.instance.GetCharacterListLive;
        // Rebuilt from the characters alive at call time, with every entry starting with debug
        // off.
        characterList = new DebugCharacterInfo[characters.Count];
        for (int i = 0; i < characters.Count; ++i)
        {
            DebugCharacterInfo dci = new DebugCharacterInfo();
            dci.character = characters[i];
            dci.debug = false;
            characterList[i] = dci;

            GameObject go = Instantiate(DebugPrint.gameObject);
            go.transform.parent = transform;
            go.SetActive(true);
            textMeshList.Add(go.GetComponent<TextMesh>());
            characterList[i].character.debugPrint = go.GetComponent<TextMesh>();
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

}
