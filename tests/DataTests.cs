// The save data, the shipped tables and the user key, through the game's own classes.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
    // Loads the three tables as the game does; tells how many times the callback came.
    static int LoadTables()
    {
        int calls = 0;
        Singleton<TableManager>.instance.LoadGameTable(() => calls++);
        Engine.Run(1f);
        return calls;
    }

    [Fact]
    public void SavedGoldAndNicknameComeBackEncryptedThroughAFreshLoad()
    {
        Immortal<UserDataManager>.instance.Load();
        Immortal<UserDataManager>.instance.AddGold(250);
        Immortal<UserDataManager>.instance.SetNickName("Tester");
        Assert.DoesNotContain("Tester", PlayerPrefs.GetString("StraightHeroData"));

        Engine.Reset();
        UserDataManager fresh = Immortal<UserDataManager>.instance;
        fresh.Load();
        Assert.Equal(250, fresh.GetGold());
        Assert.Equal("Tester", fresh.GetNickName());
    }

    [Fact]
    public void TheThreeShippedTablesLoadAndCallBackOnce()
    {
        Assert.Equal(1, LoadTables());
        TableManager tables = Singleton<TableManager>.instance;
        Assert.Equal(Scene.Characters, tables.CharacterList.Count);
        Assert.Equal(20, tables.LvExpList.Count);
        Assert.Equal(20, tables.UserNickNameList.Count);
    }

    [Theory]
    [InlineData(100, 2)]
    [InlineData(1000000, 20)]
    public void TheGradeComesFromTheExperienceTableCappedAtItsLastRow(int exp, int grade)
    {
        LoadTables();
        UserDataManager user = Immortal<UserDataManager>.instance;
        user.Load();
        user.AddExp(exp);
        user.UpgradeGrade();
        Assert.Equal(grade, user.GetGrade());
    }

    [Fact]
    public void AUserKeyIsTenCharactersOfItsAlphabet()
    {
        // The alphabet has no 0 and O; a short code is padded with '0'.
        for (int i = 0; i < 50; i++)
        {
            string key = GenerateUserIndex.GenRandomUserKey();
            Assert.Equal(10, key.Length);
            Assert.All(key, c => Assert.Contains(c, "0ABCDEFGHIJKLMNPQRSTUVWXYZ123456789"));
        }
    }
}
