/*
 * Shows a gem count as plain text in an inspector-set Text element.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIndicator : MonoBehaviour
{
    [SerializeField]
    private Text gemAmount;

    //--------------------------------------------------------------------------
    public void SetGemAmount(int amount)
    {
        gemAmount.text = amount.ToString();
    }
}
