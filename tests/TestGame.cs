using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Example;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Drives the game as its users do: the server stand-in in-process on a free loopback port,
    /// the engine stand-in through the example host, a fresh saved-data folder per test.
    /// </summary>
    public static class TestGame
    {
        private static GameServer.Server s_Server;

        /// <summary>Starts a new server (no players yet) and points the game and a new data folder at it.</summary>
        public static void NewData()
        {
            if (s_Server != null) s_Server.Stop();
            s_Server = new GameServer.Server("http://127.0.0.1:0/");
            s_Server.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", s_Server.BaseUrl);
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        }

        /// <summary>A first start on a new data folder: boots to the title.</summary>
        public static List<string> Boot(bool newData = true)
        {
            if (newData) NewData();
            return Host.Boot();
        }

        /// <summary>Boots, touches to start, confirms the download and reaches the lobby.</summary>
        public static void ToLobby()
        {
            Boot();
            Run("click Title_Main/touchButton_Obj", "click AssetMessage/Confirm_Btn");
            Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        /// <summary>Runs the command lines and returns everything they printed; fails on a command that did nothing.</summary>
        public static List<string> Run(params string[] lines)
        {
            List<string> output = new List<string>();
            foreach (string line in lines)
            {
                List<string> printed = Host.Execute(line);
                Assert.DoesNotContain(printed, p => p.StartsWith("no ") || p.StartsWith("unknown ") || p.StartsWith("usage:") || p.StartsWith("error:"));
                output.AddRange(printed);
            }
            return output;
        }

        /// <summary>The "show" listing as one text.</summary>
        public static string Show()
        {
            return EngineHost.Show();
        }

        /// <summary>The value one object shows, from the "show" listing ("" when it shows nothing).</summary>
        public static string Shown(string path)
        {
            foreach (string line in Show().Split('\n'))
            {
                string trimmed = line.Trim();
                if (trimmed == path) return "";
                if (trimmed.StartsWith(path + "  ")) return trimmed.Substring(path.Length + 2);
            }
            return null;
        }

        /// <summary>The player's cached data (GameAPI.GetPlayer_Me().user_data).</summary>
        public static APIClass.Player_Me.User_Data Me { get { return GameAPI.Instance.GetPlayer_Me().user_data; } }

        /// <summary>A live instance of the prefab holding the script T, named name.</summary>
        public static T Spawn<T>(string name) where T : Component
        {
            GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(typeof(T).Name));
            go.name = name;
            return go.GetComponent<T>();
        }

        /// <summary>A call to the game's server as another client (platform account) makes it.</summary>
        public static JObject ServerCall(string method, string platformId, JObject param)
        {
            using (HttpClient http = new HttpClient())
            {
                JObject body = new JObject { ["platform_id"] = platformId, ["params"] = param };
                return JObject.Parse(http.PostAsync(s_Server.BaseUrl + method, new StringContent(body.ToString())).Result.Content.ReadAsStringAsync().Result);
            }
        }

        /// <summary>Fails on any exception a script raised during the run.</summary>
        public static void NoErrors()
        {
            Assert.Empty(EngineHost.Exceptions.Select(e => e.ToString()));
        }
    }
}
