/*
 * Writes integers in base 34 over a 34-symbol alphabet and joins three such codes into a user key:
 * whole seconds since a fixed starting moment (6 symbols), the current millisecond (2) and a
 * random value below 1156, which is 34 squared and so always fits in 2 symbols.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenerateUserIndex
{
    private static string GenAlphabetNumericCode(int sn, int fillCount)
    {
        int inputNo = sn;
        string code = "";
        string alphabetNumeric = "ABCDEFGHIJKLMNPQRSTUVWXYZ123456789";

        int radix = alphabetNumeric.Length;

        List<int> digits = new List<int>();
        do
        {
            // Digits are collected least significant first and written in reverse. For example, 35
            // gives [1, 1] and becomes "BB". sn must be non-negative, since each digit indexes the
            // alphabet.
            digits.Add(inputNo % radix);
            inputNo = (int)Mathf.Floor(inputNo / radix);
        }
        while (inputNo > 0);

        for (int j = 0; j < fillCount - digits.Count; j++)
            code = code + "0";
        for (int j = digits.Count - 1; j >= 0; j--)
            code = code + alphabetNumeric[digits[j]].ToString();

        return code;
    }

    public static string GenRandomUserKey()
    {
        System.DateTime now = System.DateTime.UtcNow;
        string sn = GenAlphabetNumericCode((int)now.Subtract(new System.DateTime(2019, 1, 1)).TotalSeconds, 6)
                + GenAlphabetNumericCode(now.Millisecond, 2)
                + GenAlphabetNumericCode(UnityEngine.Random.Range(0, 1156), 2);

        return sn;
    }
}
