/*
 * Loads three CSV tables through CSVReader and keeps them in memory: character definitions keyed
 * by number, experience thresholds keyed by level, and a pool of nicknames. LoadGameTable starts
 * every load, and a shared counter that each reader callback decrements calls the finish action
 * when the last table arrives, in whatever order the callbacks come. The lookups return null, -1
 * or a random entry, and are meaningful only after that finish action has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TableManager : Singleton<TableManager>
{
    public Dictionary<int, TableCharacterInfo> CharacterList = new Dictionary<int, TableCharacterInfo>();
    public Dictionary<int, int> LvExpList = new Dictionary<int, int>();
    public List<string> UserNickNameList = new List<string>();

    private int loadCount;
    private Action LoadFinish;
    private List<Action> loadList = new List<Action>();

    /// <summary>
    /// loadCount is set before any loader starts, so a reader that calls back immediately cannot
    /// bring it to zero early. Each call appends three more loaders to loadList and runs the whole
    /// list again.
    /// </summary>
    public void LoadGameTable(Action finish)
    {
        LoadFinish = finish;

        loadList.Add(LoadCharacterListTable);
        loadList.Add(LoadLvExpTable);
        loadList.Add(LoadUserNickNameTable);

        loadCount = loadList.Count;
        for (int i = 0; i < loadList.Count; i++)
        {
            loadList[i]();
        }

    }

    private void LoadCharacterListTable()
    {
        Immortal<CSVReader>.instance.ReadNew("Table/Table_CharacterList", delegate (List<Dictionary<string, object>> data)
        {
            // A null result still counts down below, so a missing character table does not hold up
            // LoadFinish.
            if (data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    TableCharacterInfo info = new TableCharacterInfo();
                    info.No = int.Parse(data[i]["No"].ToString());
                    info.Name = data[i]["Name"].ToString();
                    info.WeaponNo = int.Parse(data[i]["WeaponNo"].ToString());
                    info.UI = data[i]["UI"].ToString();
                    info.Sound = data[i]["Sound"].ToString();
                    info.Desc = data[i]["Desc"].ToString();
                    info.PriceType = (ItemPriceType)int.Parse(data[i]["PriceType"].ToString());
                    info.Price = int.Parse(data[i]["Price"].ToString());
                    info.PlayRespawnTime = int.Parse(data[i]["PlayRespawnTime"].ToString());
                    info.hp = float.Parse(data[i]["HP"].ToString());
                    info.damage = float.Parse(data[i]["Damage"].ToString());
                    info.moveTime = float.Parse(data[i]["MoveTime"].ToString());
                    info.moveMaxDistance = float.Parse(data[i]["MoveMaxDistance"].ToString());
                    info.dieDropAmount = int.Parse(data[i]["DieDropAmount"].ToString());
                    info.dieHPBonus = float.Parse(data[i]["DieHPBonus"].ToString());
                    info.dieDamageBonus = float.Parse(data[i]["DieDamageBonus"].ToString());

                    // Rows with a repeated No are skipped, and the first one read wins.
                    if (!CharacterList.ContainsKey(info.No))
                    {
                        CharacterList.Add(info.No, info);
                    }
                }
            }

            --loadCount;
            if (loadCount == 0)
            {
                LoadFinish();
            }
        });
    }

    public TableCharacterInfo GetCharacterInfo(int characterNo)
    {
        if (CharacterList.ContainsKey(characterNo))
        {
            return CharacterList[characterNo];
        }
        return null;
    }

    private void LoadLvExpTable()
    {
        Immortal<CSVReader>.instance.ReadNew("Table/Table_LvExp", delegate (List<Dictionary<string, object>> data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                int lv = int.Parse(data[i]["Lv"].ToString());
                int exp = int.Parse(data[i]["Exp"].ToString());
                // Repeated Lv values are not filtered here; Dictionary.Add throws on them.
                LvExpList.Add(lv, exp);
            }

            --loadCount;
            if (loadCount == 0)
            {
                LoadFinish();
            }
        });
    }

    /// <summary>
    /// Returns -1 for a grade that has no row in the level table.
    /// </summary>
    public int GetGradeExp(int grade)
    {
        if (LvExpList.ContainsKey(grade))
        {
            return LvExpList[grade];
        }
        return -1;
    }

    private void LoadUserNickNameTable()
    {
        Immortal<CSVReader>.instance.ReadNew("Table/Table_UserName", delegate (List<Dictionary<string, object>> data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                string nickname = data[i]["NickName"].ToString();
                UserNickNameList.Add(nickname);
            }

            --loadCount;
            if (loadCount == 0)
            {
                LoadFinish();
            }
        });
    }

    /// <summary>
    /// Requires a non-empty nickname list. Random.Range with int bounds excludes the upper bound,
    /// so values 0 to 6 out of 0 to 9 give a 7-in-10 chance the name is lowercased.
    /// </summary>
    public string GetNickName()
    {
        string nickname = UserNickNameList[UnityEngine.Random.Range(0,UserNickNameList.Count)];
        if (UnityEngine.Random.Range(0, 10) < 7)
        {
            nickname = nickname.ToLower();
        }
        return nickname;
    }
}
