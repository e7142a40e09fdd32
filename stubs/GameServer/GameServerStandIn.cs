// Stand-in for the game's server: a small HTTP server on the loopback address (System.Net.HttpListener) that answers
// the routes the game's client calls (game-version check, data files, player info, gift codes, tournament, comments)
// in the shapes the client parses, and keeps in memory what clients send. The host seeds what a real server would
// hold (latest game version, data files, gift codes, tournament config) and points the client's addresses at it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Routes fall in three tiers: the version, gift-code, data and comment reads need nothing;
    /// player and comment writes need an auth_token header; tournament routes also need a config
    /// from SetTournamentConfig. Answer runs under a lock on players, the lock the seeding methods
    /// also take, so the dictionaries and config change on one thread at a time.
    /// </summary>
    public class GameServerStandIn
    {
        // The client's TournamentConstant.StartGrandSeasonID: reward ids from here on are grand-season ids.
        const int StartGrandSeasonId = 1000000;
        /// <summary>
        /// Comment pages hold 20, newest first: with 45 comments on a map, page 0 gives comments 45
        /// to 26 and page 2 gives the oldest five.
        /// </summary>
        const int CommentPageSize = 20;

        /// <summary>
        /// Season, Score, Wave and Heroes describe the best run of the season in Season; ScoreOf
        /// and Items count them as zero once that season is over. Unclaimed maps a season number,
        /// or StartGrandSeasonId plus a grand-season number, to its reward JSON; Liked holds ids of
        /// comments this player has liked.
        /// </summary>
        class Player
        {
            public int Id;
            public string Name = "", Country = "", Language = "";
            public int Rank, Energy, Season, Score, Wave;
            public long Elo, EnergyResetAt;
            public List<int> Heroes = new List<int>();
            /// <summary>
            /// Set by tournament/start and cleared by tournament/update-ranking, so each paid start
            /// lets one result in.
            /// </summary>
            public bool Playing;
            public readonly Dictionary<int, JToken> Unclaimed = new Dictionary<int, JToken>();
            public readonly HashSet<string> Liked = new HashSet<string>();
        }

        HttpListener listener;
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly Dictionary<string, JObject> giftCodes = new Dictionary<string, JObject>();
        readonly HashSet<string> usedGiftCodes = new HashSet<string>();
        /// <summary>
        /// Data type to file name to version number; data/get-version returns this map serialized
        /// as it is.
        /// </summary>
        readonly Dictionary<int, Dictionary<string, int>> dataVersions = new Dictionary<int, Dictionary<string, int>>();
        /// <summary>
        /// File texts keyed "type/name", the same key data/get builds from its headers.
        /// </summary>
        readonly Dictionary<string, string> dataFiles = new Dictionary<string, string>();
        readonly Dictionary<string, List<JObject>> comments = new Dictionary<string, List<JObject>>();
        /// <summary>
        /// Comment ids come from this one counter over all maps, starting at 1, so like-comment can
        /// find a comment by id alone.
        /// </summary>
        int commentCount;
        JObject config;
        /// <summary>
        /// The last season whose results are paid out; FinishPastSeasons raises it to one below the
        /// current season.
        /// </summary>
        int seasonsDone;
        /// <summary>
        /// The grand ranking as it stood when the last grand season ended, before elo went back to
        /// 0; served for ranking type 3.
        /// </summary>
        JArray lastGrandRanking = new JArray();

        public string BaseUrl { get; private set; }
        public string VersionUrl => BaseUrl + "game-version";
        public string GiftCodeUrl => BaseUrl + "gift-code";

        // The game-version check answers ForceUpdate below MinimumVersion, ShouldUpdate below LatestVersion.
        public int LatestVersion { get; set; }
        public int MinimumVersion { get; set; }

        // Seconds added to this machine's clock, so a host can move the server on to later seasons.
        public long ClockOffset { get; set; }

        /// <summary>
        /// With ClockOffset 86400, every season and energy check here runs a day ahead of the
        /// machine's clock.
        /// </summary>
        public long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ClockOffset;

        public string Start()
        {
            // Port 0 makes the OS pick a free port; the probe is stopped so the HttpListener can
            // bind it, and because another program may take the port in between, a failed Start is
            // retried with a new port. The filter catches five failures; a sixth
            // HttpListenerException is not caught and leaves Start.
            for (int attempt = 0; ; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                string url = "http://" + IPAddress.Loopback + ":" + port + "/";
                var candidate = new HttpListener();
                candidate.Prefixes.Add(url);
                try
                {
                    candidate.Start();
                }
                catch (HttpListenerException) when (attempt < 5)
                {
                    candidate.Close();
                    continue;
                }
                listener = candidate;
                BaseUrl = url;
                break;
            }
            // The listening loop runs on a pool thread; Start returns as soon as the listener is
            // up.
            Task.Run(Listen);
            return BaseUrl;
        }

        public void Stop()
        {
            // Any exception from GetContextAsync ends Listen, which is how closing the listener
            // stops the loop.
            listener?.Close();
        }

        public void SetTournamentConfig(string json)
        {
            lock (players)
            {
                // Tournament routes read config under the same lock; until the first call here
                // they answer 400.
                config = JObject.Parse(json);
            }
        }

        public void AddGiftCode(string code, params (int id, int type, int quantity)[] rewards)
        {
            // Each reward becomes a key "id_type" holding its quantity as a string: (5, 2, 100)
            // gives "5_2": "100" beside "msg_code": "200". Adding a code again replaces its
            // rewards but keeps it used if it was already redeemed.
            var reply = new JObject { ["msg_code"] = "200" };
            foreach (var r in rewards)
            {
                reply[r.id + "_" + r.type] = r.quantity.ToString();
            }
            lock (players)
            {
                giftCodes[code] = reply;
            }
        }

        // Each put raises the file's version by one.
        public void PutDataFile(int dataType, string fileName, string text)
        {
            lock (players)
            {
                if (!dataVersions.TryGetValue(dataType, out var files))
                {
                    dataVersions[dataType] = files = new Dictionary<string, int>();
                }
                // The first put of a name gives version 1, the next 2 and so on; the text is
                // replaced each time.
                files[fileName] = files.TryGetValue(fileName, out int version) ? version + 1 : 1;
                dataFiles[dataType + "/" + fileName] = text;
            }
        }

        async Task Listen()
        {
            // Requests are handled one at a time: Handle runs to completion before the next
            // GetContextAsync.
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Handle(context);
            }
        }

        void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            int status = 200;
            string reply;
            try
            {
                string body;
                // The body is read before the lock is taken, so a slow upload does not hold the
                // lock the host's seeding calls wait on.
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                lock (players)
                {
                    // Slashes are trimmed, so "/tournament/start/" and "tournament/start" pick the
                    // same route.
                    reply = Answer(request.Url.AbsolutePath.Trim('/'), request.Headers, request.QueryString, body, ref status);
                }
            }
            catch (Exception e)
            {
                // Any exception in a route, such as a malformed JSON body or a config missing a
                // needed key, answers 500 with the exception's message.
                status = 500;
                reply = e.Message;
            }
            // A null reply goes out as an empty body.
            byte[] bytes = Encoding.UTF8.GetBytes(reply ?? string.Empty);
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        string Answer(string route, NameValueCollection headers, NameValueCollection query, string body, ref int status)
        {
            // Every body is parsed as a form; the routes that take JSON ignore form and parse body
            // themselves.
            NameValueCollection form = HttpUtility.ParseQueryString(body);
            switch (route)
            {
                case "game-version":
                    int version = int.TryParse(query["version"], out int v) ? v : 0;
                    // With MinimumVersion 10 and LatestVersion 12, version 9 gives 2, 11 gives 1
                    // and 12 gives 0. A missing or unreadable version counts as 0.
                    int code = version < MinimumVersion ? 2 : version < LatestVersion ? 1 : 0;
                    return new JObject
                    {
                        ["code"] = code,
                        ["data"] = new JObject { ["message"] = string.Empty, ["storeUrl"] = string.Empty, ["dateTime"] = DateTime.UtcNow }
                    }.ToString(Formatting.None);
                case "gift-code":
                    string giftCode = form["gift_code"] ?? string.Empty;
                    // Results go in msg_code under HTTP 200: 404 for an unknown code, 403 for a
                    // code any player has already redeemed, since used codes are shared and not
                    // kept per player.
                    if (!giftCodes.TryGetValue(giftCode, out var gift))
                    {
                        return new JObject { ["msg_code"] = "404" }.ToString(Formatting.None);
                    }
                    if (!usedGiftCodes.Add(giftCode))
                    {
                        return new JObject { ["msg_code"] = "403" }.ToString(Formatting.None);
                    }
                    return gift.ToString(Formatting.None);
                case "data/get-version":
                    return JsonConvert.SerializeObject(dataVersions);
                case "data/get":
                    // The file is picked by the data_type and file_name headers, not by the query.
                    if (dataFiles.TryGetValue(headers["data_type"] + "/" + headers["file_name"], out string text))
                    {
                        return text;
                    }
                    status = 404;
                    return string.Empty;
                case "social/get-comment":
                    int page = int.TryParse(query["page"], out int p) ? p : 0;
                    // Comments are kept per play type and map; a pair with none gives an empty
                    // array.
                    var list = comments.TryGetValue(query["play_type"] + "_" + query["map_id"], out var found) ? found : new List<JObject>();
                    // The list is reversed so paging starts from the newest comment.
                    return new JArray(Enumerable.Reverse(list).Skip(page * CommentPageSize).Take(CommentPageSize)).ToString(Formatting.None);
            }

            // Every route below needs an auth_token header; an unknown token makes a new player
            // rather than being refused.
            Player player = PlayerOf(headers);
            if (player == null)
            {
                status = 403;
                return string.Empty;
            }
            switch (route)
            {
                case "player/update-info":
                    string name = form["name"] ?? string.Empty;
                    // A name held by another player is refused with 400, while the empty name may
                    // be shared; players with an empty name are left out of group rankings.
                    if (players.Values.Any(other => other != player && other.Name == name && name != string.Empty))
                    {
                        status = 400;
                        return string.Empty;
                    }
                    player.Name = name;
                    player.Country = form["country"] ?? string.Empty;
                    player.Language = form["language"] ?? string.Empty;
                    return "{}";
                case "social/create-comment":
                    string message = form["message"];
                    if (string.IsNullOrEmpty(message))
                    {
                        status = 400;
                        return string.Empty;
                    }
                    string key = form["play_type"] + "_" + form["map_id"];
                    if (!comments.ContainsKey(key))
                    {
                        comments[key] = new List<JObject>();
                    }
                    // Fields: 0 id, 1 language, 2 server time in seconds, 3 like count, 4 name, 5
                    // message; the name and language come from the form, not from the player's
                    // record.
                    var comment = new JObject
                    {
                        ["0"] = (++commentCount).ToString(), ["1"] = form["language"], ["2"] = Now.ToString(),
                        ["3"] = 0, ["4"] = form["name"], ["5"] = message
                    };
                    comments[key].Add(comment);
                    return comment.ToString(Formatting.None);
                case "social/like-comment":
                    // The id is looked up over all maps, which works because commentCount numbers
                    // comments across maps.
                    var liked = comments.Values.SelectMany(c => c).FirstOrDefault(c => (string)c["0"] == form["id"]);
                    if (liked == null)
                    {
                        status = 404;
                        return string.Empty;
                    }
                    // A player may like a comment once; a second like answers 400 and leaves the
                    // count as it is.
                    if (!player.Liked.Add((string)liked["0"]))
                    {
                        status = 400;
                        return string.Empty;
                    }
                    liked["3"] = (long)liked["3"] + 1;
                    return liked.ToString(Formatting.None);
            }

            if (config == null)
            {
                status = 400;
                return string.Empty;
            }
            // Past seasons are paid out before anything is read, so rank, elo and unclaimed
            // rewards are current; then energy is refilled if its reset time has passed.
            FinishPastSeasons();
            Refill(player);
            int season = CurrentSeason();
            switch (route)
            {
                case "tournament/get-config":
                    var reply = (JObject)config.DeepClone();
                    // Key 6 gets the server's Now, ClockOffset included, on a copy, so the stored
                    // config keeps no time.
                    reply["6"] = Now;
                    return reply.ToString(Formatting.None);
                case "tournament/get-player-data":
                    // Key 6 is the start of the next season, which is when the current one ends;
                    // before the first season (season 0) it is the first season's start.
                    return new JObject
                    {
                        ["0"] = player.Name, ["1"] = player.Country, ["2"] = player.Rank, ["3"] = player.Elo,
                        ["4"] = player.Energy, ["5"] = season, ["6"] = SeasonStart(season + 1)
                    }.ToString(Formatting.None);
                case "tournament/get-ranking":
                    switch (query["type"])
                    {
                        case "0":
                            // The group size cap is config "4".<rank>."0"; a missing or
                            // non-positive cap shows the whole group. Only named players of the
                            // same rank appear, best current-season score first.
                            int max = (int?)config["4"]?[player.Rank.ToString()]?["0"] ?? int.MaxValue;
                            var group = players.Values.Where(x => x.Name != string.Empty && x.Rank == player.Rank)
                                .OrderByDescending(ScoreOf).Take(max > 0 ? max : int.MaxValue);
                            return new JObject { ["0"] = player.Rank, ["1"] = Items(group), ["2"] = player.Energy }.ToString(Formatting.None);
                        case "1":
                            // Type 1 lists every player with a score this season, over all ranks.
                            return Items(players.Values.Where(x => ScoreOf(x) > 0).OrderByDescending(ScoreOf)).ToString(Formatting.None);
                        // Type 2 is the running grand ranking by elo; type 3 is the one saved when
                        // the last grand season ended.
                        case "2":
                            return GrandItems(players.Values.Where(x => x.Elo > 0).OrderByDescending(x => x.Elo)).ToString(Formatting.None);
                        case "3":
                            return lastGrandRanking.ToString(Formatting.None);
                    }
                    status = 400;
                    return string.Empty;
                case "tournament/start":
                    // Each start costs config "3"."1" energy, 1 if unset; with too little, the
                    // answer is 400 but still carries the energy left, and Playing stays unset.
                    int usage = (int?)config["3"]?["1"] ?? 1;
                    if (player.Energy < usage)
                    {
                        status = 400;
                    }
                    else
                    {
                        player.Energy -= usage;
                        player.Playing = true;
                    }
                    return new JObject { ["0"] = player.Energy }.ToString(Formatting.None);
                case "tournament/update-ranking":
                    if (!player.Playing)
                    {
                        status = 400;
                        return string.Empty;
                    }
                    player.Playing = false;
                    var play = JObject.Parse(body);
                    // The score is computed here from the run: early wave calls times config
                    // "7"."0", plus each monster's kill count times its value in config "7"."1".
                    // With "7" {"0": 10, "1": {"5": 25}}, 3 early calls and kills {"5": 4} give 30
                    // + 100 = 130; monsters missing from the config add 0.
                    int score = ((int?)play["time_call_wave_early"] ?? 0) * ((int?)config["7"]?["0"] ?? 0);
                    foreach (var kill in (play["monster_killed"] as JObject ?? new JObject()).Properties())
                    {
                        score += (int)kill.Value * ((int?)config["7"]?["1"]?[kill.Name] ?? 0);
                    }
                    // A score from an earlier season is wiped first, so only this season's best is
                    // compared.
                    if (player.Season != season)
                    {
                        player.Season = season;
                        player.Score = player.Wave = 0;
                    }
                    // Only a better run replaces the stored score, wave and heroes; the reply is
                    // the best score either way.
                    if (score > player.Score)
                    {
                        player.Score = score;
                        player.Wave = (int?)play["wave"] ?? 0;
                        player.Heroes = play["used_heroes"]?.ToObject<List<int>>() ?? new List<int>();
                    }
                    return new JObject { ["0"] = player.Score }.ToString(Formatting.None);
                case "tournament/get-unclaimed-ranking":
                    return new JArray(player.Unclaimed.Keys).ToString(Formatting.None);
                case "tournament/claim-reward":
                    var claimed = new JObject();
                    // The body is JSON whose key "0" holds season ids; ids not unclaimed are
                    // skipped, and claimed ones are removed, so a second claim of the same id
                    // returns nothing for it.
                    foreach (int id in JObject.Parse(body)["0"]?.ToObject<int[]>() ?? new int[0])
                    {
                        if (player.Unclaimed.Remove(id, out var rewards))
                        {
                            claimed[id.ToString()] = rewards;
                        }
                    }
                    return claimed.ToString(Formatting.None);
            }
            // Unknown routes reach here only with a token and a config set; without those, the
            // earlier checks answer 403 or 400 first.
            status = 404;
            return string.Empty;
        }

        // Players are known by the auth_token header; the first request of a token makes the player.
        Player PlayerOf(NameValueCollection headers)
        {
            string token = headers["auth_token"];
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }
            if (!players.TryGetValue(token, out var player))
            {
                // Ids follow the order of first requests: 1, 2, 3 and so on.
                players[token] = player = new Player { Id = players.Count + 1 };
            }
            return player;
        }

        // Seasons are numbered from 1, each config "1"."0" seconds long from config "1"."4"; 0 before the start.
        int CurrentSeason()
        {
            // With start 1000 and duration 600: Now 999 gives season 0, 1000 and 1599 give 1, and
            // 1600 gives 2.
            long start = (long)config["1"]["4"], duration = (long)config["1"]["0"];
            return Now < start ? 0 : (int)((Now - start) / duration) + 1;
        }

        long SeasonStart(int season)
        {
            // Season 0 is treated as season 1; with the numbers above, season 3 starts at 1000 + 2
            // × 600 = 2200.
            return (long)config["1"]["4"] + (long)(Math.Max(season, 1) - 1) * (long)config["1"]["0"];
        }

        int ScoreOf(Player player)
        {
            // A score from a season that has ended counts as 0 in rankings without being erased.
            return player.Season == CurrentSeason() ? player.Score : 0;
        }

        void Refill(Player player)
        {
            // EnergyResetAt starts at 0, so a player's first tournament request fills their
            // energy. Energy is set to the full config "3"."0", not added to; the next refill
            // comes config "3"."3" seconds later, or never when that is 0 or missing.
            if (Now >= player.EnergyResetAt)
            {
                long reset = (long?)config["3"]?["3"] ?? 0;
                player.Energy = (int?)config["3"]?["0"] ?? 0;
                player.EnergyResetAt = reset > 0 ? Now + reset : long.MaxValue;
            }
        }

        // A finished season pays each player who scored the reward of their rank (config "1"."3"), adds the elo of
        // their place in the group (config "5") and moves the group's first players up a rank (config "4").
        void FinishPastSeasons()
        {
            int current = CurrentSeason();
            // Only seasons that have ended are paid, one at a time in order, so a clock jump over
            // several seasons pays each of them; the current season stays open.
            while (seasonsDone < current - 1)
            {
                int season = ++seasonsDone;
                foreach (var group in players.Values.Where(x => x.Season == season && x.Score > 0).GroupBy(x => x.Rank).ToList())
                {
                    var ranked = group.OrderByDescending(x => x.Score).ToList();
                    // The top config "4".<rank>."1" players of a group move up one rank, but only
                    // when config "4" has the next rank: with "1" {"1": 3} and a "2" entry, the
                    // first three of rank 1 reach rank 2.
                    int rankUp = (int?)config["4"]?[group.Key.ToString()]?["1"] ?? 0;
                    bool hasNextRank = config["4"]?[(group.Key + 1).ToString()] != null;
                    for (int i = 0; i < ranked.Count; i++)
                    {
                        // Every scorer in the group gets the same season reward for its rank,
                        // stored under the season number; elo is added by place from 0, so config
                        // "5"."0" is the winner's.
                        var rewards = config["1"]["3"]?[group.Key.ToString()];
                        if (rewards != null)
                        {
                            ranked[i].Unclaimed[season] = rewards;
                        }
                        ranked[i].Elo += (long?)config["5"]?[i.ToString()] ?? 0;
                        if (i < rankUp && hasNextRank)
                        {
                            ranked[i].Rank++;
                        }
                    }
                }
                int perGrand = (int?)config["1"]["2"] ?? 0;
                // Every perGrand-th season also ends a grand season: with perGrand 4, seasons 4
                // and 8 end grand seasons 1 and 2, after their own season rewards.
                if (perGrand > 0 && season % perGrand == 0)
                {
                    FinishGrandSeason(season / perGrand);
                }
            }
        }

        // Grand rewards (config "8"."1") by place in elo: key 0 for the first, 1 for 2nd-10th, then 100+k for the
        // players within the top rate[k] percent (config "8"."0"). Elo starts again from 0.
        void FinishGrandSeason(int grandSeason)
        {
            var ranked = players.Values.Where(x => x.Elo > 0).OrderByDescending(x => x.Elo).ToList();
            lastGrandRanking = GrandItems(ranked);
            var rate = config["8"]?["0"] as JArray;
            for (int i = 0; i < ranked.Count; i++)
            {
                // Place i counts from 0. Beyond the first ten, the first rate entry the player's
                // percentile fits picks key 100 + k: with 50 players and rate [10, 50], i = 10
                // sits at 22 percent, over 10 but within 50, so it gets key 101; i = 40, at 82
                // percent, keeps key -1.
                int key = i == 0 ? 0 : i < 10 ? 1 : -1;
                for (int k = 0; key < 0 && rate != null && k < rate.Count; k++)
                {
                    if ((i + 1) * 100.0 / ranked.Count <= (int)rate[k])
                    {
                        key = 100 + k;
                    }
                }
                var rewards = config["8"]?["1"]?[key.ToString()];
                if (rewards != null)
                {
                    // Grand rewards are stored from StartGrandSeasonId on, so grand season 2 is
                    // claimed as id 1000002 beside plain season ids.
                    ranked[i].Unclaimed[StartGrandSeasonId + grandSeason] = rewards;
                }
                // Each ranked player's elo restarts at 0 for the next grand season.
                ranked[i].Elo = 0;
            }
        }

        JArray Items(IEnumerable<Player> ranked)
        {
            // Rows for ranking types 0 and 1: place from 1, name, country, heroes, score, wave and
            // rank; score and wave show 0 once the player's season is over.
            return new JArray(ranked.Select((x, i) => new JObject
            {
                ["0"] = i + 1, ["1"] = x.Name, ["2"] = x.Country, ["3"] = new JArray(x.Heroes), ["4"] = ScoreOf(x),
                ["5"] = x.Season == CurrentSeason() ? x.Wave : 0, ["6"] = x.Rank
            }));
        }

        JArray GrandItems(IEnumerable<Player> ranked)
        {
            // Grand rows carry the player's numeric id as a string and their elo in place of a
            // score.
            return new JArray(ranked.Select((x, i) => new JObject
            {
                ["0"] = i + 1, ["1"] = x.Id.ToString(), ["2"] = x.Name, ["3"] = x.Country, ["4"] = x.Rank,
                ["5"] = x.Elo, ["6"] = new JArray(x.Heroes)
            }));
        }
    }
}
