using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using EvroNex;
using PlayerHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Each test starts from a clean engine, fresh game singletons and an empty save folder, and
    // drives the game as the player host does.
    public abstract class GameHarness : IDisposable
    {
        protected readonly StringWriter Output = new StringWriter();
        // What the game and the stand-ins logged (Debug writes to the console).
        protected readonly StringWriter Log = new StringWriter();
        readonly TextWriter console = Console.Out;
        protected Host Host;
        protected readonly string SaveFolder;

        protected GameHarness()
        {
            SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = SaveFolder;
            Console.SetOut(Log);
            ResetEngine();
        }

        // A restart of the program: the engine and the game's singletons go, the save folder stays.
        protected static void ResetEngine()
        {
            Engine.Reset();
            SetStatic(typeof(GameDataMgr), "mInstance", new GameDataMgr());
            SetStatic(typeof(MeltaVo.MPEventManager), "mInstance", new MeltaVo.MPEventManager());
            ((List<Action>)GetStatic(typeof(UnityThread), "actionQueue")).Clear();
            Debuger.EnableLog = true;
        }

        static void SetStatic(Type type, string field, object value)
        {
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
        }

        static object GetStatic(Type type, string field)
        {
            return type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        // Starts the game and waits through the splash to the main menu.
        protected void StartGame(params string[] components)
        {
            Host = new Host(Output);
            Host.Start(components.Length > 0 ? components : new[] { "AppStart" });
            Run("wait 5");
        }

        // Starts the game with the ad manager set up by the test before its first frame.
        protected void StartGame(Action<AdManager> setUpAds)
        {
            Host = new Host(Output);
            new GameObject("AppStart").AddComponent<AppStart>();
            setUpAds(Find("AdManager(Clone)").GetComponent<AdManager>());
            Run("wait 5");
        }

        protected void ClearLog()
        {
            Log.GetStringBuilder().Clear();
        }

        // Occurrences of a text in the log since it was last cleared.
        protected int Logged(string text)
        {
            string log = Log.ToString();
            int count = 0;
            for (int i = log.IndexOf(text); i >= 0; i = log.IndexOf(text, i + text.Length))
                count++;
            return count;
        }

        protected void Restart()
        {
            ResetEngine();
            StartGame();
        }

        protected void Run(string script)
        {
            Host.RunScript(script);
        }

        protected static GameDataMgr Data
        {
            get { return GameDataMgr.Instance; }
        }

        protected static GameObject Find(string path)
        {
            return Host.FindLast(path);
        }

        protected static T Get<T>(string path) where T : Component
        {
            GameObject go = Host.FindLast(path);
            Assert.True(go != null, "no active object " + path);
            return go.GetComponent<T>();
        }

        protected static string Dump(string path)
        {
            return Host.Dump(path);
        }

        protected static bool Shown(string path)
        {
            return Host.FindLast(path) != null;
        }

        protected static Form Top
        {
            get { return GaldeLio.FormMgr.Instance.GetTopForm(); }
        }

        protected static string TopName
        {
            get { return Top == null ? null : Top.name; }
        }

        // Passes the levels before it (and the level itself when asked), then opens the level from
        // the mission selector and closes its new-object intro if one opens.
        protected void OpenLevel(uint stage, bool passed = false)
        {
            for (uint s = 1; s < stage || (passed && s == stage); s++)
                Data.CompleteMission(1, s, 3);
            Run("click OnClickSelectMission\nclick m_missionGrid/" + (stage - 1) + "\nwait 1");
            if (Shown("Form/PopNewObjForm"))
                Run("click PopNewObjForm/OnClickReturn");
        }

        // Swipes, one a line, each followed by time for the slide.
        protected void Swipes(params string[] directions)
        {
            foreach (string direction in directions)
                Run("swipe " + direction + "\nwait 1.5");
        }

        // The cell the cat stands on: the end of its path.
        protected static Vector2 Cat
        {
            get { return Data.m_PlayerInfo.mPlayerPath[Data.m_PlayerInfo.mPlayerPath.Count - 1].mPos; }
        }

        protected static MainGameSlot Cell(int x, int y)
        {
            return Get<MainGameSlot>("Form/GameForm/m_gamePanel/m_missionGrid/" + (y * 7 + x));
        }

        protected static void AssertNoExceptions()
        {
            Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions));
        }

        public virtual void Dispose()
        {
            Console.SetOut(console);
            AssertNoExceptions();
            Engine.Reset();
            if (Directory.Exists(SaveFolder))
                Directory.Delete(SaveFolder, true);
        }
    }
}
