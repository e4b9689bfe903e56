/*
 * Drives the costume creator's Save and the video player through the device bridges and checks
 * what reaches the device: the log of Java calls, the picture file in the phone's camera folder,
 * and the alert answers sent back as native messages.
 */
namespace GARVETEC.Tests
{
    /// <summary>
    /// The 002 bridges (issue 14) on the device stand-in, as the costume creator's Save reaches them:
    /// Java calls are logged, the picture goes to the phone's camera folder, and the phone's answers
    /// are messages to the bridge's GameObject (the player's native command).
    /// </summary>
    public class BridgeTests : GameTest
    {
        public override void Dispose()
        {
            // The alert callbacks are static, so the handlers set below would outlive this test
            // and keep counting into its locals unless they are cleared before the shared cleanup
            // runs.
            F84AlertView.OnAlertViewYes = null;
            F84AlertView.OnAlertViewNo = null;
            base.Dispose();
        }

        [Fact]
        public void SaveMovesTheFrameToTheCameraFolderAndTheAlertAnswersReachTheirHandlers()
        {
            Boot("AvatarCreatorCharacterSelectScene", 1f);
            Enter("DormsPanel/BatgirlButton", "AvatarCreatorScene");
            // Clearing drops the lines from boot and the transition, so the log checks below see
            // only what Save caused.
            m_log.Clear();
            Assert.True(Host.Click("CostumeCreator/SaveButton"));
            Host.Wait(0.2f);

            Assert.False(File.Exists(Path.Combine(m_dataPath, "screenshot.png")));
            // Assert.Single fails on zero or on several pictures, and it returns the one path,
            // which the refresh call must name exactly.
            string saved = Assert.Single(Directory.GetFiles(Path.Combine(m_dataPath, "device", "mnt", "sdcard", "DCIM"), "*.png", SearchOption.AllDirectories));
            Assert.Contains(m_log, line => line.Contains("com.f84games.MediaRefresher.RefreshMedia(\"" + saved + "\")"));
            Texture2D frame = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            // LoadImage replaces the 2x2 size with the PNG's own, so the width and height checks
            // compare the saved frame with the screen.
            Assert.True(frame.LoadImage(File.ReadAllBytes(saved)));
            Assert.Equal(Screen.width, frame.width);
            Assert.Equal(Screen.height, frame.height);
            Assert.Contains(m_log, line => line.Contains("com.f84games.F84AlertView.ShowAlert(\"Photo Saved!\""));

            int yes = 0, no = 0;
            F84AlertView.OnAlertViewYes = () => yes++;
            F84AlertView.OnAlertViewNo += () => no++;
            // The answer arrives as a message to the F84AlertView object; "1" is Yes and "0" is
            // No, and each must reach only its own handler once.
            Host.Native("F84AlertView", "OnAlertViewDismissed", "1");
            Assert.Equal((1, 0), (yes, no));
            Host.Native("F84AlertView", "OnAlertViewDismissed", "0");
            Assert.Equal((1, 1), (yes, no));
            Assert.Empty(m_errors);
        }
    

        [Fact]
        public void OoyalaShowReachesTheDeviceWithTheValuesGiven()
        {
            F84Ooyala.Initialize("https://assets.example.test/", "pcode-123", "https://domain.example.test");
            F84Ooyala.Show("video-456");

            string call = m_log.Find(line => line.Contains("com.f84games.f84ooyala.Ooyala"));
            Assert.NotNull(call);
            Assert.Contains("Show", call);
            // The Android plug-in takes pCode, videoID, domain in that order.
            int pCode = call.IndexOf("pcode-123", StringComparison.Ordinal);
            int video = call.IndexOf("video-456", StringComparison.Ordinal);
            int domain = call.IndexOf("https://domain.example.test", StringComparison.Ordinal);
            // Each value must be found after the one before it; the call text is the failure
            // message.
            Assert.True(pCode >= 0 && video > pCode && domain > video, call);
        }
}
}
