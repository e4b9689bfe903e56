using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GARVETEC.Minigames;
using GARVETEC.Minigames.Katana;
using Player;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace GARVETEC.Tests
{
    public class ScratchKatana
    {
        readonly ITestOutputHelper m_out;
        public ScratchKatana(ITestOutputHelper o) { m_out = o; }

        [Fact]
        public void Scratch()
        {
            var log = new List<string>();
            Action<LogType, string> h = (t, s) => { if (t != LogType.Log) log.Add(t + ": " + s); };
            Engine.Log += h;
            string folder = Path.Combine(Path.GetTempPath(), "garvetec-scratch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
            Host.Boot("KatanaMinigameScene");
            GameTracker.Instance.SelectedCharacter = Character.Katana;
            Host.Wait(0.5f);
            Host.Click("MinigameSplashDialog/ContinueButton");
            Host.Click("KatanaTutorialPanel/ContinueButton");
            Host.Wait(8f);
            typeof(KatanaMinigame).GetField("m_chanceForCriticalSlice", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(KatanaMinigame.Instance, 1f);
            Host.Swipe(640, 20, 640, 700);
            Host.Swipe(640, 700, 640, 20);
            m_out.WriteLine(Host.Show());
            m_out.WriteLine("tokens " + GameTracker.Instance.NumTokens);
            Host.Wait(30f);
            m_out.WriteLine(Host.Show());
            m_out.WriteLine("tokens " + GameTracker.Instance.NumTokens);
            m_out.WriteLine(File.ReadAllText(Path.Combine(folder, "PlayerPrefs.txt")));
            Host.Boot("KatanaMinigameScene");
            m_out.WriteLine("tokens after boot " + GameTracker.Instance.NumTokens);
            foreach (string s in log) m_out.WriteLine(s);
            Engine.Log -= h;
        }
    }
}
