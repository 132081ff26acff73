/*
 * Scene-wide singleton that holds the area radii the player AI reads and a list of AI objects.
 */
using UnityEngine;

public class AIConfig : MonoBehaviourSingleton<AIConfig>
{
    [SerializeField]
    private float SurroundingArea;

    [SerializeField]
    private float AlertArea;

    [SerializeField]
    private float StrikeArea;

    [SerializeField]
    private GameObject[] AIList;

    public float GetSurroundingArea { get { return SurroundingArea; } }
    public float GetAlertArea { get { return AlertArea; } }
    public float GetStrikeArea { get { return StrikeArea; } }

    public GameObject GetAIInfo(int index)
    {
        // An index below zero or past the end falls back to the first entry, so both -1 and
        // AIList.Length return AIList[0].
        if (index < 0 || index >= AIList.Length)
        {
            return AIList[0];
        }
        return AIList[index];
    }
}
