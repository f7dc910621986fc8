using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The engine stand-in is one per process, as the Unity player is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A run of the game through the player, driven by the player's own commands. It keeps every
    /// line printed, and fails the test on any exception the game logged.
    /// </summary>
    sealed class Game
    {
        public readonly Session Session;
        public readonly List<string> Log = new List<string>();

        /// <summary>A fresh start of the player on a save holding the given prefs.</summary>
        public Game(Dictionary<string, object> prefs = null, bool ads = true, int seed = 7)
        {
            var file = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllLines(file, (prefs ?? new Dictionary<string, object>()).Select(p => p.Value switch
            {
                int i => $"int\t{p.Key}\t{i}",
                float f => $"float\t{p.Key}\t{f.ToString("R", System.Globalization.CultureInfo.InvariantCulture)}",
                _ => $"string\t{p.Key}\t{p.Value}",
            }));
            Session = new Session(file, ads, seed);
            Collect(Session.Drain());
        }

        /// <summary>Set where the game is meant to log an exception (Unity logs it and goes on).</summary>
        public bool ExceptionsExpected;

        void Collect(IEnumerable<string> lines)
        {
            foreach (var l in lines)
            {
                Log.Add(l);
                Assert.False(!ExceptionsExpected && l.Contains("[exception]"), l);
            }
        }

        /// <summary>Runs player commands, one a line; returns the last command's answer.</summary>
        public string Do(params string[] commands)
        {
            string answer = null;
            foreach (var c in commands)
            {
                var lines = Session.Exec(c);
                answer = lines.LastOrDefault();
                Collect(lines);
            }
            return answer;
        }

        /// <summary>A save past the tutorial, already checked in today; more keys added or replaced.</summary>
        public static Dictionary<string, object> Played(params (string key, object value)[] more)
        {
            var prefs = new Dictionary<string, object>
            {
                ["BuyGuide"] = 2, ["MergeGuide"] = 1, ["DeagGuide"] = 1,
                ["DayOfYear"] = System.DateTime.Now.DayOfYear, ["NewDay"] = 0,
            };
            foreach (var (key, value) in more) prefs[key] = value;
            return prefs;
        }

        /// <summary>
        /// Seeds the game's random numbers so that the next draws, made as the game will make
        /// them, satisfy the condition.
        /// </summary>
        public static void NextRandom(System.Func<bool> draws)
        {
            for (int seed = 0; seed < 10000; seed++)
            {
                Random.InitState(seed);
                if (!draws()) continue;
                Random.InitState(seed);
                return;
            }
            Assert.Fail("no seed gives those draws");
        }

        /// <summary>The stored form of the time some minutes ago.</summary>
        public static string Ago(double minutes) => System.DateTime.Now.AddMinutes(-minutes).ToBinary().ToString();

        public GameObject Find(string path) => Session.Find(path);

        public static float Gold => float.Parse(PlayerPrefs.GetString("Gold", "1000"));

        /// <summary>The level of the tank in a slot.</summary>
        public static int Level(int slot) => Plantform.Instance.plantforms_go[slot].Find("RealTank").GetComponent<ShootBall>().fortLv;

        public static GameObject[] Bricks => GameObject.FindGameObjectsWithTag("Brick");

        public string Text(string path) =>
            Find(path).GetComponent<UnityEngine.UI.Text>()?.text ?? Find(path).GetComponent<TextMesh>().text;

        public bool Active(string path) => Find(path).activeInHierarchy;

        /// <summary>Whether anything stands at the path (the player's commands would find it).</summary>
        public bool Exists(string path)
        {
            try { return Find(path) != null; }
            catch (System.Exception) { return false; }
        }
    }
}
