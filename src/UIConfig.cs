/*
 * Holds inspector-set icon sprites and UI materials; GetUIMaterial returns one material by index
 * and throws for an index outside the array.
 */
using UnityEngine;

public class UIConfig : MonoBehaviourSingleton<UIConfig>
{
    public Sprite[] gradeIcon;
    public Sprite[] gradeSubIcon;
    public Sprite[] playRankIcon;

    [SerializeField]
    private Material[] UIMaterial;

    //--------------------------------------------------------------------------
    public Material GetUIMaterial(int index)
    {
        return UIMaterial[index];
    }
}
