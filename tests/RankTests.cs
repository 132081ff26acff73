/*
 * Drives the rank and user data managers end to end through the GameTest harness. Most tests start
 * the game, pump the engine with RunUntil until asynchronous callbacks fire, and then check the
 * returned values and the UI text from Show. One test runs its own HttpListener, which answers
 * every key registration with "-1". Another creates a bare RankDataManager without starting a
 * server and counts the "Rank Error" lines written to the console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using UnityEngine;
using Xunit;

public class RankTests : GameTest
{
    static RankDataManager Rank => MonoBehaviourSingleton<RankDataManager>.instance;
    static UserDataManager User => Immortal<UserDataManager>.instance;

    [Fact]
    public void FirstLaunchGetsAKeyAndNicknameTheSecondKeepsThem()
    {
        StartServer();
        StartGame();
        // Pumps the engine until the nickname leaves the default "Player", which shows that
        // first-launch registration has answered; 600 bounds the wait.
        Assert.True(Engine.RunUntil(() => User.GetNickName() != "Player", 600));
        string key = User.GetUserKey();
        // Twelve characters: ten upper-case letters or digits, then two upper-case letters.
        Assert.Matches("^[A-Z0-9]{10}[A-Z]{2}$", key);
        Assert.Contains("NickNameText: \"Player1\"", Show("UIManager"));
        User.AddGold(30);

        // After relaunch the stored key must be reused rather than re-registered, and the gold
        // added above must survive.
        Relaunch();
        Assert.Equal(key, User.GetUserKey());
        Assert.Contains("NickNameText: \"Player1\"", Show("UIManager"));
        Assert.Contains("goldText: \"30\"", Show("UIManager"));
    }

    [Fact]
    public void SeasonCallsAnswerThePreviousBoardAndTheCurrentSeason()
    {
        StartServer();
        StartGame();
        // Last season the game wrote the board that is now the previous one.
        Scene.Set(Rank, "BoardName", "season1");
        // Both sends must complete before BoardName switches, or a score could land on season2.
        int sent = 0;
        Rank.RequestSendScore("AAAAAAAAAAKRUml2YWw=", 80, r => sent++);
        Rank.RequestSendScore("BBBBBBBBBBKRTWU=", 50, r => sent++);
        Assert.True(Engine.RunUntil(() => sent == 2, 600));
        Scene.Set(Rank, "BoardName", "season2");

        (int rank, int score) prev = (-1, -1);
        int season = -1;
        Rank.RequestGetPrevSeason("BBBBBBBBBBKRTWU=", (r, s) => prev = (r, s));
        Rank.RequestGetSeasonInfo(s => season = s);
        Assert.True(Engine.RunUntil(() => prev.rank >= 0 && season >= 0, 600));
        // Rank 2 follows from this key's 50 being below the other key's 80 on season1.
        Assert.Equal((2, 50), prev);
        Assert.Equal(2, season);
    }

    [Fact]
    public void ATakenKeyIsTriedOnceMoreWithANewKey()
    {
        var keys = new List<string>();
        using var server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:9999/");
        server.Start();
        // The thread is a background thread so it cannot keep the process alive; once the listener
        // is disposed, GetContext throws and the empty catch ends the loop.
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    HttpListenerContext c = server.GetContext();
                    // Reads userKey from the form-encoded request body; requests without it get
                    // "0".
                    string key = HttpUtility.ParseQueryString(new StreamReader(c.Request.InputStream).ReadToEnd())["userKey"];
                    if (key != null)
                        lock (keys) keys.Add(key);
                    // Answering "-1" to every key makes each registration look taken.
                    byte[] reply = System.Text.Encoding.UTF8.GetBytes(key != null ? "-1" : "0");
                    c.Response.OutputStream.Write(reply, 0, reply.Length);
                    c.Response.Close();
                }
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();

        StartGame();
        Assert.True(Engine.RunUntil(() => { lock (keys) return keys.Count >= 2; }, 600));
        // Allows five more steps, sleeping 1 ms each, to catch any third attempt; the count check
        // below decides.
        Engine.RunUntil(() => { Thread.Sleep(1); lock (keys) return keys.Count > 2; }, 5);
        Assert.Equal(2, keys.Count);
        Assert.NotEqual(keys[0], keys[1]);
        // Once the retry is refused too, the second key is kept and the nickname stays at the
        // default.
        Assert.Equal(keys[1], User.GetUserKey());
        Assert.Equal("Player", User.GetNickName());
    }

    [Fact]
    public void ARefusedConnectionIsTriedTwiceThenAnswersZero()
    {
        // No StartServer or StartGame here, so this test starts no listener for the request.
        var rank = new GameObject("rank", typeof(RankDataManager)).GetComponent<RankDataManager>();
        TextWriter console = Console.Out;
        var log = new StringWriter();
        int answers = 0, result = -1;
        // Console output is captured to count error lines, and finally restores it even if the
        // engine throws.
        Console.SetOut(log);
        try
        {
            rank.RequestGetMyRank("AAAAAAAAAAKRUml2YWw=", r => { answers++; result = r; });
            Engine.RunUntil(() => answers > 0, 600);
            // One extra step after the answer would expose a late second callback.
            Engine.Run(1);
        }
        finally
        {
            Console.SetOut(console);
        }
        // Two error lines mean two attempts before the single callback with 0.
        Assert.Equal(2, Regex.Matches(log.ToString(), "Rank Error").Count);
        Assert.Equal(1, answers);
        Assert.Equal(0, result);
    }
}
