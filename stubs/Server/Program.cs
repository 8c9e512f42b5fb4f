// Stand-in for the game's servers: time, version, coupons, chat rooms and quick-game rooms, in memory on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

class Room
{
    public string id;
    public int size;
    public bool full;
    public List<string> players = new List<string>();
    public List<JsonNode> messages = new List<JsonNode>();
}

static class Program
{
    static readonly object gate = new object();
    static readonly Dictionary<string, int> coupons = new Dictionary<string, int>();
    static readonly HashSet<string> granted = new HashSet<string>();
    static readonly Dictionary<string, List<JsonNode>> chats = new Dictionary<string, List<JsonNode>>();
    static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
    static int lastPlayer;

    static void Main(string[] args)
    {
        foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "coupons.txt")))
        {
            var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 2)
                coupons[parts[0]] = int.Parse(parts[1]);
        }
        string url = "http://127.0.0.1:" + args[0] + "/";
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        Console.WriteLine("listening " + url);
        while (true)
        {
            var context = listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("bad request " + context.Request.Url + ": " + e.Message);
                    context.Response.StatusCode = 400;
                    context.Response.Close();
                }
            });
        }
    }

    static void Handle(HttpListenerContext context)
    {
        var request = context.Request;
        string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
        string[] path = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
        int from = request.QueryString["from"] == null ? -1 : int.Parse(request.QueryString["from"]);
        bool post = request.HttpMethod == "POST";
        string answer;
        int status = 200;
        lock (gate)
        {
            if (path[0] == "time")
                answer = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            else if (path[0] == "version")
                answer = "1.0.0";
            else if (path[0] == "user" && path.Length == 2 && path[1] == "coupon")
                answer = Coupon(JsonNode.Parse(body));
            else if (path[0] == "chat" && path.Length == 2)
                answer = Chat(path[1], post ? JsonNode.Parse(body) : null, from);
            else if (path[0] == "room" && path.Length >= 2)
                answer = RoomCall(path, post ? JsonNode.Parse(body) : null, from);
            else
                answer = null;
        }
        if (answer == null)
        {
            status = 404;
            answer = "not found";
        }
        var bytes = Encoding.UTF8.GetBytes(answer);
        context.Response.StatusCode = status;
        context.Response.ContentType = answer.StartsWith("{") ? "application/json" : "text/plain";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    // A code is granted once per UserID; it must match the table as written (the game upper-cases it and puts in the dash).
    static string Coupon(JsonNode request)
    {
        string code = (string)request["Code"];
        string user = (string)request["User"]?["UserID"];
        int coin;
        bool known = coupons.TryGetValue(code, out coin);
        bool ok = known && granted.Add(user + " " + code);
        return new JsonObject
        {
            ["Code"] = code,
            ["Result"] = ok,
            ["Coin"] = ok ? coin : 0,
            ["Message"] = ok ? "granted" : known ? "already used" : "unknown code"
        }.ToJsonString();
    }

    // POST adds {sender, message}; GET gives the messages from index "from" on (none without it) and the next index.
    static string Chat(string name, JsonNode message, int from)
    {
        List<JsonNode> list;
        if (!chats.TryGetValue(name, out list))
            chats[name] = list = new List<JsonNode>();
        if (message != null)
        {
            list.Add(message);
            return "{\"next\":" + list.Count + "}";
        }
        return Messages(list, from);
    }

    static string Messages(List<JsonNode> list, int from)
    {
        var array = new JsonArray();
        for (int i = Math.Max(from, 0); from >= 0 && i < list.Count; i++)
            array.Add(list[i].DeepClone());
        return new JsonObject { ["next"] = list.Count, ["messages"] = array }.ToJsonString();
    }

    // join {size} -> {room, player}; GET room -> {players, full, next, messages}; send {sender, data, reliable}; leave {sender}.
    static string RoomCall(string[] path, JsonNode body, int from)
    {
        Room room;
        if (path[1] == "join")
        {
            int size = (int)body["size"];
            room = rooms.Values.FirstOrDefault(r => r.size == size && !r.full);
            if (room == null)
            {
                room = new Room { id = "r" + (rooms.Count + 1), size = size };
                rooms[room.id] = room;
            }
            string player = "p" + ++lastPlayer;
            room.players.Add(player);
            room.full = room.players.Count >= size;
            return new JsonObject { ["room"] = room.id, ["player"] = player }.ToJsonString();
        }
        if (!rooms.TryGetValue(path[1], out room))
            return null;
        if (path.Length == 2)
        {
            var answer = JsonNode.Parse(Messages(room.messages, Math.Max(from, 0)));
            answer["players"] = new JsonArray(room.players.Select(p => (JsonNode)p).ToArray());
            answer["full"] = room.full;
            return answer.ToJsonString();
        }
        if (path[2] == "send")
            room.messages.Add(body);
        else if (path[2] == "leave")
            room.players.Remove((string)body["sender"]);
        else
            return null;
        return "{\"next\":" + room.messages.Count + "}";
    }
}
