using System.Collections.Generic;
using UnityEngine;

public class GenerateUserIndex
{
    private static string GenAlphabetNumericCode(int sn, int fillCount)
    {
        int inputNo = sn;
        string code = "";
        string alphabetNumeric = "ABCDEFGHIJKLMNPQRSTUVWXYZ123456789";

        int flag = alphabetNumeric.Length;

        List<int> val = new List<int>();
        do
        {
            val.Add(inputNo % flag);
            inputNo = (int)Mathf.Floor(inputNo / flag);
        }
        while (inputNo > 0);

        for (int j = 0; j < fillCount - val.Count; j++)
            code = code + "0";
        for (int j = val.Count - 1; j >= 0; j--)
            code = code + alphabetNumeric[val[j]].ToString();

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
