// Stand-in for the game's rank server: keeps user keys and score totals per game code and board in memory and answers RankDataManager's form posts.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

/// <summary>
/// Listens on the loopback address at the given port and serves each request in turn on one
/// background thread, taking the URL path as the call name and the body as a url-encoded form.
/// Answer runs under the lock; a call it does not know gives a 404, and an exception, such as an
/// unparsable score or page, gives the reply 0. Successful replies are fields joined by &amp;, led
/// by 1; a rank is one plus the number of strictly higher totals, so tied users share a rank.
/// </summary>
public class RankServer
{
    public const int PageSize = 10;

    readonly object gate = new object();
    readonly Dictionary<string, List<string>> userKeys = new Dictionary<string, List<string>>();
    readonly Dictionary<(string game, string board), Dictionary<string, int>> boards = new Dictionary<(string game, string board), Dictionary<string, int>>();
    HttpListener listener;

    public int Port { get; private set; }
    // The season whose board the game writes now: the scene's boards are season1 (previous) and season2.
    public int Season { get; set; } = 2;

    // Usage: RankServer [port]   (9999 by default, the game's Server_Test address)
    public static void Main(string[] args)
    {
        var server = new RankServer();
        server.Start(args.Length > 0 ? int.Parse(args[0]) : 9999);
        Console.WriteLine("Rank server listening on http://127.0.0.1:" + server.Port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start(int port)
    {
        Port = port;
        listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Close();
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            string call = context.Request.Url.AbsolutePath.Trim('/');
            string reply;
            try
            {
                lock (gate)
                    reply = Answer(call, HttpUtility.ParseQueryString(body));
            }
            catch (Exception)
            {
                reply = "0";
            }
            Console.WriteLine("rank server: " + call + " " + body + " -> " + (reply ?? "404"));
            byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "unknown call");
            context.Response.StatusCode = reply == null ? 404 : 200;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    string Answer(string call, NameValueCollection form)
    {
        string game = form["gameCode"] ?? "";
        string userID = form["userID"];
        switch (call)
        {
            case "checkUserKey":
                if (!userKeys.TryGetValue(game, out List<string> keys))
                    userKeys[game] = keys = new List<string>();
                if (keys.Contains(form["userKey"]))
                    return "-1";
                keys.Add(form["userKey"]);
                return "1&" + keys.Count;
            case "sendscore":
            {
                Dictionary<string, int> board = Board(game, form["boardName"]);
                int score = int.Parse(form["score"]);
                board.TryGetValue(userID, out int total);
                board[userID] = total + score;
                return MyRank(board, userID);
            }
            case "getmyrank":
                return MyRank(Board(game, form["boardName"]), userID);
            case "getrankpage":
            {
                var ranked = Board(game, form["boardName"]).OrderByDescending(e => e.Value).ThenBy(e => e.Key, StringComparer.Ordinal).ToList();
                int lastPage = Math.Max(0, (ranked.Count - 1) / PageSize);
                int page = Math.Max(0, int.Parse(form["page"]));
                var rows = ranked.Skip(page * PageSize).Take(PageSize).ToList();
                var text = new StringBuilder("1&" + page + "&" + lastPage + "&" + rows.Count);
                foreach (KeyValuePair<string, int> row in rows)
                    text.Append("&" + row.Key + "&" + (1 + ranked.Count(e => e.Value > row.Value)) + "&" + row.Value);
                return text.ToString();
            }
            case "changeNickName":
            {
                string prev = form["userIDPrev"], next = form["userIDNew"];
                var ofGame = boards.Where(b => b.Key.game == game).Select(b => b.Value).ToList();
                if (ofGame.Any(board => board.ContainsKey(next)))
                    return "0";
                foreach (Dictionary<string, int> board in ofGame)
                {
                    if (board.Remove(prev, out int total))
                        board[next] = total;
                }
                return "1";
            }
            case "getcurrentseasoninfo":
                return "1&" + Season;
        }
        return null;
    }

    Dictionary<string, int> Board(string game, string boardName)
    {
        if (!boards.TryGetValue((game, boardName ?? ""), out Dictionary<string, int> board))
            boards[(game, boardName ?? "")] = board = new Dictionary<string, int>();
        return board;
    }

    static string MyRank(Dictionary<string, int> board, string userID)
    {
        if (userID == null || !board.TryGetValue(userID, out int total))
            return "0";
        return "1&" + (1 + board.Values.Count(v => v > total)) + "&" + total;
    }
}
