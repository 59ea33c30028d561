// Stand-in for the Unity player: builds the first scene (Splash), runs the frame loop at real speed and reads
// commands on standard input that play the person at the screen. It starts the game server stand-in beside it.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;

namespace BoardGamePlayer
{
    public static class Program
    {
        const string Help = "commands: show | click <path> | type <path> = <text> | drag <path> up|down | back | wait <seconds> | post <roomid> <json> | louder <json> | pause | resume | drop [conflict|reconnect] | speak <memberid> on|off | quit";

        public static int Main(string[] args)
        {
            string data = Path.Combine(AppContext.BaseDirectory, "data");
            string user = null;
            int port = 0;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data": data = args[i + 1]; break;
                    case "--user": user = args[i + 1]; break;
                    case "--port": port = int.Parse(args[i + 1]); break;
                }
            }
            if (user != null)
            {
                Settings.DataFolder = Path.GetFullPath(user);
            }

            using var server = new GameServer(data, port);
            server.Received += r => Console.WriteLine("> request " + r);
            Settings.HttpProxy = server.Proxy;
            string gangFriends = Path.Combine(server.DataFolder, "gangsdk", "native", "getFriends.json");
            if (File.Exists(gangFriends))
            {
                GangSDKUnity.GangUnityStandIn.SetFriends(File.ReadAllText(gangFriends));
            }
            XMPP.RoomServer.Sent += (room, msg) => Console.WriteLine("> room " + room + " " + msg);
            Console.WriteLine("game server stand-in on " + server.Proxy + ", data " + server.DataFolder);
            Console.WriteLine(Help);

            var commands = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    commands.Add(line);
                }
                commands.CompleteAdding();
            }) { IsBackground = true }.Start();

            SceneManager.LoadScene("Splash");
            string scene = null;
            var clock = Stopwatch.StartNew();
            double next = 0;
            double waitUntil = 0;
            while (!Loop.QuitRequested)
            {
                Loop.Frame();
                string now = SceneManager.GetActiveScene().name;
                if (now != scene)
                {
                    scene = now;
                    Console.WriteLine("> scene " + scene);
                }
                next += Loop.FrameTime;
                if (clock.Elapsed.TotalSeconds >= waitUntil)
                {
                    if (commands.TryTake(out string command))
                    {
                        waitUntil = clock.Elapsed.TotalSeconds + Run(command.Trim());
                    }
                    else if (commands.IsCompleted)
                    {
                        break;
                    }
                }
                double sleep = next - clock.Elapsed.TotalSeconds;
                if (sleep > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(sleep));
                }
            }
            return 0;
        }

        // Runs one command; returns how many seconds to wait before the next one.
        static double Run(string command)
        {
            string[] parts = command.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return 0;
            }
            string rest = parts.Length > 1 ? parts[1] : "";
            switch (parts[0])
            {
                case "show":
                    foreach (GameObject root in Loop.Roots.ToList())
                    {
                        foreach (string line in Person.Describe(root))
                        {
                            Console.WriteLine(line);
                        }
                    }
                    return 0;
                case "click":
                    Report(Find(rest, go => Person.Click(go)), "click " + rest);
                    return 0;
                case "type":
                    int split = rest.IndexOf(" = ");
                    string path = split < 0 ? rest : rest.Substring(0, split);
                    string text = split < 0 ? "" : rest.Substring(split + 3);
                    Report(Find(path, go => Person.Type(go, text)), "type " + path);
                    return 0;
                case "drag":
                    int space = rest.LastIndexOf(' ');
                    Report(Find(rest.Substring(0, Math.Max(space, 0)), go => Person.Drag(go, rest.EndsWith(" down") ? -100 : 100)), "drag " + rest);
                    return 0;
                case "back":
                    Device.PressKey(KeyCode.Escape);
                    return 0;
                case "wait":
                    return double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture);
                case "post":
                    string[] post = rest.Split(' ', 2);
                    XMPP.RoomServer.Post(post[0], post.Length > 1 ? post[1] : "");
                    return 0;
                case "louder":
                    XMPP.RoomServer.Broadcast(rest);
                    return 0;
                case "pause":
                    Device.Focus(false);
                    Device.Pause(true);
                    return 0;
                case "resume":
                    Device.Pause(false);
                    Device.Focus(true);
                    return 0;
                case "drop":
                    XMPP.RoomServer.Drop(rest == "conflict" ? XMPP.XMPPClient.DisConnType.RESOURCECONFLICT : rest == "reconnect" ? XMPP.XMPPClient.DisConnType.NONE : XMPP.XMPPClient.DisConnType.SERVERCLOSE);
                    return 0;
                case "speak":
                    string[] speak = rest.Split(' ');
                    gcloud_voice.GCloudVoice.Speak(int.Parse(speak[0]), speak.Length < 2 || speak[1] != "off");
                    return 0;
                case "push":
                    AndroidJavaObject.UnitySendMessage("XLMiPush", "onMessageReceived", rest);
                    return 0;
                case "quit":
                    Application.Quit();
                    return 0;
                default:
                    Console.WriteLine(Help);
                    return 0;
            }
        }

        // "<path>#n" names the n-th (from 0) of the active same-named objects under one parent, as "show" lists them;
        // "<path>#n/<below>" an object below it.
        static bool Find(string path, Func<GameObject, bool> act)
        {
            int hash = path.LastIndexOf('#');
            int slash = hash < 0 ? -1 : path.IndexOf('/', hash);
            string below = slash < 0 ? null : path.Substring(slash + 1);
            path = slash < 0 ? path : path.Substring(0, slash);
            GameObject go = GameObject.Find(hash < 0 ? path : path.Substring(0, hash));
            if (go != null && hash >= 0 && go.transform.parent != null && int.TryParse(path.Substring(hash + 1), out int n))
            {
                Transform parent = go.transform.parent;
                go = Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).gameObject)
                    .Where(g => g.name == go.name && g.activeInHierarchy).ElementAtOrDefault(n);
            }
            Transform child = go != null && below != null ? go.transform.Find(below) : null;
            go = below == null ? go : child != null && child.gameObject.activeInHierarchy ? child.gameObject : null;
            return go != null && act(go);
        }

        static void Report(bool done, string what)
        {
            if (!done)
            {
                Console.WriteLine("! nothing to " + what);
            }
        }
    }
}
