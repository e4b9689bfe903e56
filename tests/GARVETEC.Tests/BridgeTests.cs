using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace GARVETEC.Tests
{
    /// <summary>
    /// The 002 bridges (issue 14) on the device stand-in: Java calls are logged, the phone's answers
    /// are messages to the bridge's GameObject (the player's native command).
    /// </summary>
    public class BridgeTests : IDisposable
    {
        readonly string m_dataPath;
        readonly StringWriter m_log = new StringWriter();
        readonly TextWriter m_console;

        public BridgeTests()
        {
            m_dataPath = Path.Combine(Path.GetTempPath(), "garvetec-bridge-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_dataPath);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", m_dataPath);
            Host.Boot("Boot");
            m_console = Console.Out;
            Console.SetOut(m_log);
        }

        public void Dispose()
        {
            Console.SetOut(m_console);
            F84AlertView.OnAlertViewYes = null;
            F84AlertView.OnAlertViewNo = null;
            Engine.Reset();
            try { Directory.Delete(m_dataPath, true); } catch (IOException) { }
        }

        [Fact]
        public void AlertAnswersReachTheirHandlers()
        {
            int yes = 0, no = 0;
            F84AlertView.OnAlertViewYes = () => yes++;
            F84AlertView.OnAlertViewNo += () => no++;

            F84AlertView.Show("Camera", "May we use the camera?", "Yes", "No");
            Assert.NotNull(GameObject.Find("F84AlertView"));
            Assert.Contains("com.f84games.F84AlertView", m_log.ToString());
            Assert.Contains("ShowAlert", m_log.ToString());

            Host.Native("F84AlertView", "OnAlertViewDismissed", "1");
            Assert.Equal(1, yes);
            Assert.Equal(0, no);

            Host.Native("F84AlertView", "OnAlertViewDismissed", "0");
            Assert.Equal(1, yes);
            Assert.Equal(1, no);
        }

        [Fact]
        public void OoyalaShowReachesTheDeviceWithTheValuesGiven()
        {
            F84Ooyala.Initialize("https://assets.example.test/", "pcode-123", "https://domain.example.test");
            F84Ooyala.Show("video-456");

            string log = m_log.ToString();
            string call = Array.Find(log.Split('\n'), line => line.Contains("com.f84games.f84ooyala.Ooyala"));
            Assert.NotNull(call);
            Assert.Contains("Show", call);
            // The Android plug-in takes pCode, videoID, domain in that order.
            int pCode = call.IndexOf("pcode-123", StringComparison.Ordinal);
            int video = call.IndexOf("video-456", StringComparison.Ordinal);
            int domain = call.IndexOf("https://domain.example.test", StringComparison.Ordinal);
            Assert.True(pCode >= 0 && video > pCode && domain > video, call);
            Assert.Equal("https://assets.example.test/", F84Ooyala.AssetBaseUrl);
        }
    }
}
