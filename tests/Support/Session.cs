using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using BoardGamePlayer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BoardGame.Tests
{
    // One run of the program as the player starts it: a fresh user folder, the game server stand-in on its own
    // data, the engine and the game's singletons as at start-up.
    public sealed class Session : IDisposable
    {
        /// <summary>
        /// This is filled by the first session and replayed by every later one.
        /// </summary>
        static List<(FieldInfo field, object value)> initialStatics;

        public readonly GameServer Server;
        readonly string root;

        public Session()
        {
            // Each session gets a folder of its own, so no files carry over between tests.
            root = Path.Combine(Path.GetTempPath(), "boardgame-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "data"));
            RestoreStatics();
            Loop.Reset();
            // RunUntil paces frames by this count, so a request left over from an earlier session
            // must not keep it slowed.
            Http.Pending = 0;
            XMPP.RoomServer.Reset();
            gcloud_voice.GCloudVoice.Reset();
            Settings.DataFolder = Path.Combine(root, "user");
            Server = new GameServer(Path.Combine(root, "data"));
            Settings.HttpProxy = Server.Proxy;
        }

        // Writes the server's answer for <area>/<service>.
        public void Answer(string area, string service, string json)
        {
            string file = Path.Combine(root, "data", area, service + ".json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, json);
        }

        public void Answer(string service, string json)
        {
            // Services lists this area's names without a prefix.
            Answer("waoapi", service, json);
        }

        public void Start()
        {
            SceneManager.LoadScene("Splash");
            Loop.Frame();
        }

        public string Scene
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        public IEnumerable<string> Services
        {
            get { return Server.Requests.Select(r => r.Area == "waoapi" ? r.Service : r.Area + "/" + r.Service); }
        }

        // Frames until the condition holds; while a request is on the wire the frames keep to the wall clock's pace.
        public bool RunUntil(Func<bool> condition, float maxSeconds = 30)
        {
            // Time.time only moves with Loop.Frame. The 60 s wall-clock cap holds whatever
            // maxSeconds is. A timeout returns false rather than throwing, so callers assert on
            // the result.
            float end = Time.time + maxSeconds;
            var wall = Stopwatch.StartNew();
            while (!condition())
            {
                if (Time.time > end || wall.Elapsed.TotalSeconds > 60)
                {
                    return false;
                }
                if (Http.Pending > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(Loop.FrameTime));
                }
                Loop.Frame();
            }
            return true;
        }

        public void RunFor(float seconds)
        {
            float end = Time.time + seconds;
            // The limit is one second longer than the wait, so only the wall-clock cap can end it
            // early. The result is ignored.
            RunUntil(() => Time.time >= end, seconds + 1);
        }

        // Every line the player's "show" prints.
        public string Screen()
        {
            return string.Join("\n", Loop.Roots.ToList().SelectMany(Person.Describe));
        }

        // Frames until the screen shows the text.
        public bool Shows(string text)
        {
            return RunUntil(() => Screen().Contains(text));
        }

        // A field of the last request to a service, as text.
        public string Field(string service, string field)
        {
            // Last throws if the service was never requested.
            return Server.Requests.Last(r => r.Service == service).Body[field].ToString();
        }

        public GameObject Find(string path)
        {
            return GameObject.Find(path);
        }

        public void Dispose()
        {
            Server.Dispose();
            Loop.Reset();
            // Only IOException is swallowed, for example when a file in the folder is still open.
            // Other errors propagate.
            try
            {
                Directory.Delete(root, true);
            }
            catch (IOException)
            {
            }
        }

        // The game keeps its state in static singletons; each session starts from their values at start-up.
        static void RestoreStatics()
        {
            // The first call records the statics and returns without restoring. It must run before
            // any game code has changed a static, because whatever it records is what later
            // sessions get back.
            if (initialStatics == null)
            {
                initialStatics = new List<(FieldInfo, object)>();
                // Open generic types are skipped, since their static fields cannot be read.
                foreach (Type type in typeof(WebManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
                {
                    // Running the static initialisers first makes the recorded values the
                    // initialised ones rather than defaults.
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        // Constants and readonly statics are neither recorded nor reset.
                        if (!field.IsLiteral && !field.IsInitOnly)
                        {
                            initialStatics.Add((field, field.GetValue(null)));
                        }
                    }
                }
                return;
            }
            foreach (var (field, value) in initialStatics)
            {
                // Only the field is reset. An object it refers to is the same instance as before,
                // so changes made inside that object are not undone.
                field.SetValue(null, value);
            }
        }
    }
}
