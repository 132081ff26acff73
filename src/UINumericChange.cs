/*
 * Animates a Text number from its shown value to a new target over about 0.2 s in steps of roughly
 * 1/60 s. If a new target arrives mid-animation, it restarts from the value on screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UINumericChange : MonoBehaviour
{
    Text textField;
    Coroutine showScoreCo;
    private void Awake()
    {
        textField = GetComponent<Text>();
        textField.text = "0";
    }

    public void SetNumber(int number)
    {
        if (textField == null)
        {
            textField = GetComponent<Text>();
            textField.text = "0";
        }

        // Parses the shown text, so the text must always hold an integer. It starts as "0".
        int current = int.Parse(textField.text);
        if (current == number)
        {
            return;
        }

        if (showScoreCo != null)
        {
            StopCoroutine(showScoreCo);
        }
        showScoreCo = StartCoroutine(ShowScore(current, number));
    }

    IEnumerator ShowScore(int current, int number)
    {
        float time = 0;
        while (true)
        {
            // From 0 to 100, the first step shows 0 and the next shows (int)8.33 = 8. After the
            // loop ends, the exact target is written.
            int amount = (int)Mathf.Lerp(current, number, time / 0.2f);
            textField.text = amount.ToString();
            time += 0.016666f;

            if (time > 0.2f)
            {
                break;
            }
            yield return new WaitForSeconds(0.016666f);
        }

        textField.text = number.ToString();
    }
}
