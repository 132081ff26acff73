/*
 * Keeps the player's profile and currencies in memory and persists them to PlayerPrefs: the
 * UserData record as AES-encrypted JSON, and the miscellaneous counters as plain JSON under a
 * separate key. Load must run before the currency methods, because it creates the gold and gem
 * entries they index. Every mutating method saves at once. Init uses the loaded TableManager
 * tables to recompute the grade from experience and to redraw the free characters when the day
 * changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserBasicInfo
{
    public int gem = 0;
    public int gold = 0;
}

[Serializable]
public class UserCharacterInfo
{
    public int characterNo = 0;
    public int lv = 0;
}

[Serializable]
public class UserFreeCharacterInfo
{
    public int characterNo = 0;
}


/// <summary>
/// An amount is stored as two parts whose sum is the real value; the getters return only the sum.
/// </summary>
[Serializable]
public class UserDataInt
{
    public int value = 0;
    public int randValue = 0;
}

[Serializable]
public class UserData
{
    public string UserKey = "";
    public string nickName = "Player";
    public int grade = 1;
    public int exp = 0;
    /// <summary>
    /// Only the first entry of each currency list is read or changed.
    /// </summary>
    public List<UserDataInt> goldList = new List<UserDataInt>();
    public List<UserDataInt> gemList = new List<UserDataInt>();
    public List<UserCharacterInfo> characterList = new List<UserCharacterInfo>();
    public List<UserFreeCharacterInfo> freeCharacterList = new List<UserFreeCharacterInfo>();
    /// <summary>
    /// Holds the TimeManager day number of the last free-character draw.
    /// </summary>
    public int freeCharacterRefreshTime = 0;
}

[Serializable]
public class UserEtcInfo
{
    public int reviewState = 0;
    public int battleCount = 0;
    public int changeNickNameCount = 0;
}

[Serializable]
public class UserDataManager : Immortal<UserDataManager>
{
    private UserData userData = new UserData();
    private UserEtcInfo userEtcInfo = new UserEtcInfo();

    private string countryCode = "";

    public int SetFreeCharacterRefreshTime
    {
        set
        {
            userData.freeCharacterRefreshTime = value;
        }
        get => userData.freeCharacterRefreshTime;
    }

    public string GetUserKey()
    {
        return userData.UserKey;
    }

    /// <summary>
    /// The key must be at least 12 characters, since characters 10 and 11 become the country code.
    /// A shorter key makes Substring throw after the key is set but before it is saved.
    /// </summary>
    public void SetUserKey(string key)
    {
        userData.UserKey = key;
        countryCode = key.Substring(10, 2);

        Save();
    }


    public string GetNickName()
    {
        return userData.nickName;
    }

    public void SetNickName(string nickName)
    {
        userData.nickName = nickName;
        Save();
    }

    /// <summary>
    /// Appends the Base64 of the UTF-8 nickname to the key; for example, the nickname "Player" adds
    /// "UGxheWVy". RankDataManager splits such keys back apart at position 12.
    /// </summary>
    public string GetFullUserKey()
    {
        var nickNameBytes = System.Text.Encoding.UTF8.GetBytes(userData.nickName);
        return userData.UserKey + Convert.ToBase64String(nickNameBytes);
    }

    public string GetCountryCode()
    {
        return countryCode;
    }

    /// <summary>
    /// Returns 0 until Load has created the entry.
    /// </summary>
    public int GetGem()
    {
        if (userData.gemList.Count > 0)
            return userData.gemList[0].value + userData.gemList[0].randValue;
        return 0;
    }

    public int GetGold()
    {
        if (userData.goldList.Count > 0)
            return userData.goldList[0].value + userData.goldList[0].randValue;
        return 0;
    }

    public int GetGrade()
    {
        return userData.grade;
    }

    public int GetExp()
    {
        return userData.exp;
    }

    public void Load()
    {
        // A missing save reads as an empty string, which selects the fresh-profile branch.
        string saveInfo = PlayerPrefs.GetString("StraightHeroData", "");
        if (saveInfo.Length > 0)
        {
            string key = "REPLACE_WITH_32_CHAR_SECRET_KEY!";
            // Save and Load must use the same key string, or the stored record cannot be read
            // back.
            string decodeData = AES256Cipher.AES_decrypt(saveInfo, key);
            userData = JsonUtility.FromJson<UserData>(decodeData);
        }
        else
        {
            // A fresh profile gives each currency a random split. For example, rand 4321 gives
            // value -4321 and randValue 4321, so the balance starts at 0, and AddGold(100) then
            // makes it 100.
            int rand = UnityEngine.Random.Range(100, 10000);

            userData.goldList.Add(new UserDataInt());
            userData.goldList[0].randValue = rand;
            userData.goldList[0].value -= rand;

            rand = UnityEngine.Random.Range(100, 10000);
            userData.gemList.Add(new UserDataInt());
            userData.gemList[0].randValue = rand;
            userData.gemList[0].value -= rand;

            Save();
        }

        // The etc record is loaded independently and keeps its defaults when nothing is stored.
        string etcInfo = PlayerPrefs.GetString("EtcUserInfo", "");
        if (etcInfo.Length > 0)
        {
            userEtcInfo = JsonUtility.FromJson<UserEtcInfo>(etcInfo);
        }

        // Only a key of exactly 12 characters restores the country code on load; otherwise it
        // stays empty.
        if (userData.UserKey.Length == 12)
        {
            countryCode = userData.UserKey.Substring(10, 2);
        }
    }

    public void Save()
    {
        string data = JsonUtility.ToJson(userData);

        string key = "REPLACE_WITH_32_CHAR_SECRET_KEY!";
        string encodeData = AES256Cipher.AES_encrypt(data, key);

        PlayerPrefs.SetString("StraightHeroData", encodeData);
    }

    public void SaveEtcInfo()
    {
        string data = JsonUtility.ToJson(userEtcInfo);
        PlayerPrefs.SetString("EtcUserInfo", data);
    }

    /// <summary>
    /// Walks the level table in enumeration order and stops at the first level whose threshold is
    /// above the player's exp, then takes the level below it. For example, thresholds Lv1 0, Lv2
    /// 100 and Lv3 300 with exp 150 stop at Lv3 and give grade 2.
    /// </summary>
    public void UpgradeGrade()
    {
        int upgradeGrade = 1;
        bool find = false;
        
        foreach (var lvExp in Singleton<TableManager>.instance.LvExpList)
        {
            if (userData.exp < lvExp.Value)
            {
                upgradeGrade = lvExp.Key - 1;
                find = true;
                break;
            }
        }

        // 없다면 마지막 등급으로
        if (!find)
        {
            upgradeGrade = Singleton<TableManager>.instance.LvExpList.Count;
        }

        // Clamps the grade to 1 through the table size; with an empty table the result is grade 1.
        if (upgradeGrade < 1)
        {
            upgradeGrade = 1;
        }else if (upgradeGrade > Singleton<TableManager>.instance.LvExpList.Count)
        {
            upgradeGrade = Singleton<TableManager>.instance.LvExpList.Count;
        }

        if (upgradeGrade != userData.grade)
        {
            userData.grade = upgradeGrade;
            Save();
        }
    }

    /// <summary>
    /// Requires the gem entry created by Load, and returns the balance after the change.
    /// </summary>
    public int AddGem(int amount)
    {
        userData.gemList[0].value += amount;
        Save();

        return GetGem();
    }

    public int AddGold(int amount)
    {
        userData.goldList[0].value += amount;
        Save();

        return GetGold();
    }

    /// <summary>
    /// Does not recompute the grade; UpgradeGrade or Init must run afterwards.
    /// </summary>
    public void AddExp(int exp)
    {
        userData.exp += exp;
        Save();
    }

    public void Init()
    {
        UpgradeGrade();
        SetFreeCharacterList();
    }

    public bool UseGold(int amount)
    {
        // Refuses without spending when the balance is short. An equal balance is allowed and
        // leaves 0.
        if (GetGold() < amount) return false;

        userData.goldList[0].value -= amount;
        Save();

        return true;
    }

    public bool UseGem(int amount)
    {
        if (GetGem() < amount) return false;

        userData.gemList[0].value -= amount;
        Save();

        return true;
    }

    public UserCharacterInfo GetCharacterInfo(int characterNo)
    {
        for (int i = 0; i < userData.characterList.Count; i++)
        {
            if (userData.characterList[i].characterNo == characterNo)
            {
                return userData.characterList[i];
            }
        }
        return null;
    }

    public void AddNewCharacter(int characterNo)
    {
        var character = GetCharacterInfo(characterNo);
        if (character == null)
        {
            character = new UserCharacterInfo();
            character.characterNo = characterNo;
            character.lv = 1;
            userData.characterList.Add(character);

            Save();
        }
    }

    /// <summary>
    /// Redraws only when TimeManager's current day differs from the stored one, so repeated calls
    /// on the same day keep the list.
    /// </summary>
    public void SetFreeCharacterList()
    {
        bool check = false;
        if (MonoBehaviourSingleton<TimeManager>.instance.GetCurrentDay() != userData.freeCharacterRefreshTime) check = true;

        if (check)
        {
            userData.freeCharacterList.Clear();

            List<int> characterList = new List<int>();
            foreach (var item in Singleton<TableManager>.instance.CharacterList)
            {
                characterList.Add(item.Key);
            }

            // With no characters in the table, the stored day stays unchanged, so the next call
            // tries again.
            if (characterList.Count > 0)
            {
                // Draws without repeats by removing each picked number. The table must hold at
                // least as many characters as the configured count, or the list empties and the
                // indexing throws.
                for (int i = 0; i < MonoBehaviourSingleton<GamePlayConfig>.instance.GetFreeCharacerNum; i++)
                {
                    var fcinfo = new UserFreeCharacterInfo();
                    int rand = UnityEngine.Random.Range(0, characterList.Count);
                    fcinfo.characterNo = characterList[rand];
                    characterList.RemoveAt(rand);
                    userData.freeCharacterList.Add(fcinfo);
                }

                userData.freeCharacterRefreshTime = MonoBehaviourSingleton<TimeManager>.instance.GetCurrentDay();
                Save();
            }
        }
    }

    public UserFreeCharacterInfo GetFreeCharacterInfo(int characterNo)
    {
        for (int i = 0; i < userData.freeCharacterList.Count; i++)
        {
            if(userData.freeCharacterList[i].characterNo == characterNo)
            {
                return userData.freeCharacterList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Clears only the stored main record; the in-memory data and the separate etc record stay as
    /// they are.
    /// </summary>
    public void ResetData()
    {
        PlayerPrefs.SetString("StraightHeroData", "");
    }

    /// <summary>
    /// True only until the first nickname change has been recorded.
    /// </summary>
    public bool ChangeNickNameEnable()
    {
        if(userEtcInfo.changeNickNameCount == 0)
        {
            return true;
        }
        return false;
    }

    public void UpdateChangeNickName()
    {
        userEtcInfo.changeNickNameCount++;
        SaveEtcInfo();
    }

    public int GetReviewState()
    {
        return userEtcInfo.reviewState;
    }

    public void SetReviewState(int state)
    {
        userEtcInfo.reviewState = state;
        SaveEtcInfo();
    }

    public void UpdateBattleCount()
    {
        userEtcInfo.battleCount++;
        SaveEtcInfo();
    }

    public int GetBattleCount()
    {
        return userEtcInfo.battleCount;
    }
}
