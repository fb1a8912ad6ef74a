// Stands in for the platform's achievement, stats and leaderboard service: what it is sent is kept in a JSON file of this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;

namespace PlatformServices
{
    public class Score
    {
        public int rank;
        public string player;
        public string name;
        public int score;
    }

    /// <summary>
    /// Players are known by their sign-in id; "0" or empty means nobody is signed in, and then the
    /// service refuses (false, null). The file under Application.persistentDataPath is shared by the
    /// game processes of this machine and opened exclusively for each call.
    /// </summary>
    public static class Platform
    {
        class Data
        {
            public Dictionary<string, HashSet<string>> achievements = new Dictionary<string, HashSet<string>>();
            public Dictionary<string, Dictionary<string, int>> stats = new Dictionary<string, Dictionary<string, int>>();
            public Dictionary<string, Dictionary<string, Score>> boards = new Dictionary<string, Dictionary<string, Score>>();
        }

        static T Use<T>(Func<Data, T> work)
        {
            string dir = UnityEngine.Application.persistentDataPath;
            Directory.CreateDirectory(dir);
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    using (var file = new FileStream(Path.Combine(dir, "platform-services.json"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                    {
                        Data data = JsonConvert.DeserializeObject<Data>(new StreamReader(file).ReadToEnd()) ?? new Data();
                        T result = work(data);
                        file.SetLength(0);
                        using (var writer = new StreamWriter(file)) writer.Write(JsonConvert.SerializeObject(data, Formatting.Indented));
                        return result;
                    }
                }
                catch (IOException) when (attempt < 200)
                {
                    Thread.Sleep(10);
                }
            }
        }

        static bool SignedIn(string player) { return !string.IsNullOrEmpty(player) && player != "0"; }

        static TValue Entry<TValue>(Dictionary<string, TValue> map, string key) where TValue : new()
        {
            TValue value;
            if (!map.TryGetValue(key, out value)) map[key] = value = new TValue();
            return value;
        }

        public static bool UnlockAchievement(string player, string achievementId)
        {
            return SignedIn(player) && Use(d => { Entry(d.achievements, player).Add(achievementId); return true; });
        }

        public static HashSet<string> Achievements(string player)
        {
            return SignedIn(player) ? Use(d => Entry(d.achievements, player)) : null;
        }

        public static bool SetStat(string player, string statId, int value)
        {
            return SignedIn(player) && Use(d => { Entry(d.stats, player)[statId] = value; return true; });
        }

        public static Dictionary<string, int> Stats(string player)
        {
            return SignedIn(player) ? Use(d => Entry(d.stats, player)) : null;
        }

        /// <summary>
        /// A board keeps the best score of each player.
        /// </summary>
        public static bool SubmitScore(string board, string player, string name, int score)
        {
            return SignedIn(player) && Use(d =>
            {
                Score entry = Entry(Entry(d.boards, board), player);
                entry.player = player;
                entry.name = name;
                entry.score = Math.Max(entry.score, score);
                return true;
            });
        }

        /// <summary>
        /// Best first; the rank is the place in that order, starting at 1.
        /// </summary>
        public static List<Score> Scores(string board)
        {
            List<Score> scores = Use(d => Entry(d.boards, board).Values.OrderByDescending(s => s.score).ToList());
            for (int i = 0; i < scores.Count; i++) scores[i].rank = i + 1;
            return scores;
        }
    }
}
