using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Entities;
using GARTALIO;
using Game;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WebApi;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Drives the game as the console player does: the player's scenes and commands, with frames of
    /// a fixed length. The game's state is static, so the tests run one at a time.
    /// </summary>
    internal static class Play
    {
        private static StringWriter _output = new StringWriter();

        [ModuleInitializer]
        internal static void Init()
        {
            var prefs = Path.Combine(Path.GetTempPath(), "farm-tests-" + Guid.NewGuid() + ".json");
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => File.Delete(prefs);
            Scenes.Register();
        }

        /// <summary>
        /// A new player (empty save, the balance given, no bugs unless a test allows them), the save
        /// changed as the test asks, then the scene loaded and its first frame run.
        /// </summary>
        public static Farmland Start(Action<GameData> save = null, string scene = "GameScene", int balance = 100)
        {
            WebViewContainer.CloseCurrent();
            PlayerPrefs.SetString("save-data:game", "");
            PlayerPrefs.SetInt("mock:user-amount", balance);
            var busi = GartaLioClient.BusiApi;
            busi.GetType().GetField("_userAmount", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(busi, null);
            busi.GetType().GetField("_isWxBind", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(busi, false);
            GameData.Current = GameData.Load();
            GameData.Current.canAppearBuggingTimes = 0;
            save?.Invoke(GameData.Current);
            UserData.Current = UserData.Load();
            _output = new StringWriter();
            Console.SetOut(_output);
            SceneManager.LoadSceneAsync(scene);
            Frame();
            return UnityEngine.Object.FindObjectOfType<Farmland>();
        }

        public static void Frame(float seconds = 0.02f)
        {
            Host.Frame(seconds);
        }

        /// <summary>
        /// Frames of 0.1 s for the given time.
        /// </summary>
        public static void Wait(float seconds)
        {
            for (var t = 0f; t < seconds; t += 0.1f)
            {
                Frame(0.1f);
            }
        }

        /// <summary>
        /// A player command, then one frame.
        /// </summary>
        public static void Do(string command)
        {
            Program.Run(command);
            Frame();
        }

        public static void Tap(string path)
        {
            Do("tap " + path);
        }

        public static string Field(int no)
        {
            return "Farmland/Slots/Slot" + no + "/PlantField";
        }

        public static PlantFieldData Plot(PlantFieldState state, double secondsAgo = 0)
        {
            return new PlantFieldData
            {
                active = true,
                state = state,
                stateStartTime = GartaLioClient.CoreApi.CurrentTime().AddSeconds(-secondsAgo),
                stateTimeSpan = state == PlantFieldState.Bugging ? PlantFieldConfig.BuggingDefenseTimeSpan() : TimeSpan.Zero,
            };
        }

        public static GameObject Obj(string path)
        {
            return Program.Resolve(path).gameObject;
        }

        public static bool Active(string path)
        {
            return Obj(path).activeInHierarchy;
        }

        public static string Text(string path)
        {
            return Obj(path).GetComponent<Text>().text;
        }

        public static bool Interactable(string path)
        {
            return Obj(path).GetComponent<Button>().interactable;
        }

        public static string Sprite(string path)
        {
            return Obj(path).GetComponent<SpriteRenderer>().sprite.name;
        }

        public static int Balance
        {
            get { return UserData.Current.GetAmount(); }
        }

        /// <summary>
        /// What the game printed since the start: logs, sounds and the web view's lines.
        /// </summary>
        public static string Output
        {
            get { return _output.ToString(); }
        }

        /// <summary>
        /// The text of the toast on screen.
        /// </summary>
        public static string Toast
        {
            get { return UnityEngine.Object.FindObjectOfType<Widget.Toast>()?.Text(); }
        }
    }
}
