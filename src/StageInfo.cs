/*
 * Describes one stage: its enemy waves, its player and NPC spawn points, and the NPCs already
 * placed in it. Awake hides every child of characterList, then caches the children of both
 * spawn-zone roots and the active PlayCharacter children of npcPlayer. The query methods pick
 * positions from copies of those caches, so the cached lists are never reduced.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageInfo : MonoBehaviour
{
    [SerializeField]
    public AgitWaveInfo[] waveEnemyList;

    [SerializeField]
    private GameObject characterList;

    [SerializeField]
    public GameObject spawnZonePlayer;
    private List<GameObject> spawnzonePlayerList = new List<GameObject>();
    [SerializeField]
    public GameObject spawnZoneNPC;
    [SerializeField]
    public int spawnZoneWidth;
    private List<GameObject> spawnzoneNPCList = new List<GameObject>();


    [SerializeField]
    public GameObject npcPlayer;
    private List<PlayCharacter> npcList = new List<PlayCharacter>();

    public List<PlayCharacter> GetNPCList
    {
        get
        {
            return npcList;
        }
    }

    public void Awake()
    {
        if (characterList != null)
        {
            // Deactivates the children rather than removing them.
            for (int i = 0; i < characterList.transform.childCount; i++)
            {
                characterList.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        if(spawnZonePlayer != null)
        {
            for (int i = 0; i < spawnZonePlayer.transform.childCount; i++)
            {
                spawnzonePlayerList.Add(spawnZonePlayer.transform.GetChild(i).gameObject);
            }
        }

        if (spawnZoneNPC != null)
        {
            for (int i = 0; i < spawnZoneNPC.transform.childCount; i++)
            {
                spawnzoneNPCList.Add(spawnZoneNPC.transform.GetChild(i).gameObject);
            }
        }

        if(npcPlayer != null)
        {
            for (int i = 0; i < npcPlayer.transform.childCount; i++)
            {
                // Only children that are active during Awake and carry a PlayCharacter are
                // collected, and the list is not refreshed afterwards.
                if(npcPlayer.transform.GetChild(i).gameObject.activeSelf == true)
                {
                    PlayCharacter character = npcPlayer.transform.GetChild(i).gameObject.GetComponent<PlayCharacter>();

                    if(character != null)
                    {
                        npcList.Add(character);
                    }
                }
            }
        }
    }




    public AgitWaveInfo GetWaveInfo(int wave)
    {
        // wave is zero-based. Out-of-range values, including negatives, return null instead of
        // throwing.
        if(wave < 0 || wave >= waveEnemyList.Length)
        {
            return null;
        }

        return waveEnemyList[wave];
    }



    public List<Vector3> GetPlayerSpawnZoneList(int count)
    {
        List<Vector3> positionList = new List<Vector3>();
        List<GameObject> spawnList = new List<GameObject>();
        spawnList.AddRange(spawnzonePlayerList);

        // Draws count distinct zones by removing each pick from the copy. count must not exceed
        // the number of player zones: otherwise Random.Range(0, 0) yields 0 and indexing the
        // emptied list throws.
        for(int i = 0; i < count; i++)
        {
            int rand = Random.Range(0, spawnList.Count);
            // Integer Random.Range excludes its maximum, so with spawnZoneWidth 2 the x and z
            // offsets are whole numbers from -2 to 1.
            positionList.Add(spawnList[rand].transform.position + new Vector3(Random.Range(-spawnZoneWidth, spawnZoneWidth), 0, Random.Range(-spawnZoneWidth, spawnZoneWidth)));

            spawnList.RemoveAt(rand);
        }

        return positionList;
    }

    public Vector3 GetPlayerSpawnPostion()
    {
        List<GameObject> spawnList = new List<GameObject>();
        spawnList.AddRange(spawnzonePlayerList);

        List<PlayCharacter> playerCharacterList = new List<PlayCharacter>();
        playerCharacterList.AddRange(MonoBehaviourSingleton<GamePlayManager>.instance.GetCharacterListLive);

        // Drops each zone that has a live character strictly inside its square of half-width
        // spawnZoneWidth. Each character is used up by the first zone it matches, and i--
        // re-checks the index that the removal shifted into.
        for (int i = 0; i < spawnList.Count; i++)
        {
            Vector3 spawnPos = spawnList[i].transform.position;

            for (int j = 0; j < playerCharacterList.Count; j++)
            {
                Vector3 characterPos = playerCharacterList[j].gameObject.transform.position;

                if (spawnPos.x - spawnZoneWidth < characterPos.x && spawnPos.x + spawnZoneWidth > characterPos.x &&
                            spawnPos.z - spawnZoneWidth < characterPos.z && spawnPos.z + spawnZoneWidth > characterPos.z)
                {
                    spawnList.RemoveAt(i);
                    playerCharacterList.RemoveAt(j);
                    i--;
                    break;
                }
            }
        }

        if (spawnList.Count > 0)
        {
            int rand = Random.Range(0, spawnList.Count);
            return spawnList[rand].transform.position;
        }
        else
        {
            // When every zone is occupied, the world origin is returned rather than a marker
            // value.
            return Vector3.zero;
        }
    }

    public List<Vector3> GetNPCSpawnZoneList(int count)
    {
        List<Vector3> positionList = new List<Vector3>();
        List<GameObject> spawnList = new List<GameObject>();
        spawnList.AddRange(spawnzoneNPCList);

        // Uses the same no-repeat draw and count limit as the player version, but returns exact
        // zone positions with no random offset.
        for (int i = 0; i < count; i++)
        {
            int rand = Random.Range(0, spawnList.Count);
            positionList.Add(spawnList[rand].transform.position);
            spawnList.RemoveAt(rand);
        }

        return positionList;
    }
}
