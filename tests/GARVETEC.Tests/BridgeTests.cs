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
    public class BridgeTests : GameTest
    {
        public BridgeTests()
        {
            Boot("Boot");
            m_log.Clear();
        }

        public override void Dispose()
        {
            F84AlertView.OnAlertViewYes = null;
            F84AlertView.OnAlertViewNo = null;
            F84CameraActivityManager.OnCaptureImageSucceedEvent = null;
            F84CameraActivityManager.OnCaptureImageCancelledEvent = null;
            F84ImagePicker.OnImagePickSucceedEvent = null;
            base.Dispose();
        }

        [Fact]
        public void AlertAnswersReachTheirHandlers()
        {
            int yes = 0, no = 0;
            F84AlertView.OnAlertViewYes = () => yes++;
            F84AlertView.OnAlertViewNo += () => no++;

            F84AlertView.Show("Camera", "May we use the camera?", "Yes", "No");
            Assert.NotNull(GameObject.Find("F84AlertView"));
            Assert.Contains(m_log, line => line.Contains("com.f84games.F84AlertView.ShowAlert"));

            Host.Native("F84AlertView", "OnAlertViewDismissed", "1");
            Assert.Equal(1, yes);
            Assert.Equal(0, no);

            Host.Native("F84AlertView", "OnAlertViewDismissed", "0");
            Assert.Equal(1, yes);
            Assert.Equal(1, no);
        }

        [Fact]
        public void CameraAndPickerAnswersRaiseTheirEvents()
        {
            string captured = null, picked = null;
            int cancelled = 0;
            F84CameraActivityManager.OnCaptureImageSucceedEvent += path => captured = path;
            F84CameraActivityManager.OnCaptureImageCancelledEvent += () => cancelled++;
            F84ImagePicker.OnImagePickSucceedEvent += path => picked = path;

            F84CameraActivityManager.Instance.CaptureImage();
            Assert.Contains(m_log, line => line.Contains("com.f84games.F84CameraActivity.CaptureImage()"));
            Host.Native("F84CameraActivityManager", "OnCaptureImageCancelled");
            Assert.Equal(1, cancelled);
            Host.Native("F84CameraActivityManager", "OnCaptureImageSucceed", "/photos/shot.png");
            Assert.Equal("/photos/shot.png", captured);

            F84ImagePicker.Instance.PickImage();
            Assert.Contains(m_log, line => line.Contains("com.f84games.f84imagepicker.F84ImagePicker.PickImage()"));
            Host.Native("F84ImagePicker", "OnImagePickSucceed", "/photos/picked.png");
            Assert.Equal("/photos/picked.png", picked);
        }

        [Fact]
        public void SaveToCameraRollMovesThePngIntoTheCameraFolder()
        {
            string screenshot = Path.Combine(Application.persistentDataPath, "screenshot.png");
            File.WriteAllBytes(screenshot, new byte[] { 1, 2, 3 });

            F84SaveToCameraRoll.SavePNGToCameraRoll(screenshot);

            Assert.False(File.Exists(screenshot));
            string folder = Path.Combine(m_dataPath, "device", "mnt", "sdcard", "DCIM", "DCSHG");
            string[] saved = Directory.GetFiles(folder, "DCSHG-*.png");
            Assert.Single(saved);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(saved[0]));
            Assert.Contains(m_log, line => line.Contains("com.f84games.MediaRefresher.RefreshMedia(\"" + saved[0] + "\")"));
            Assert.Contains(m_log, line => line.Contains("com.f84games.F84AlertView.ShowAlert(\"Photo Saved!\""));
            Assert.NotNull(GameObject.Find("F84AlertView"));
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
            Assert.True(pCode >= 0 && video > pCode && domain > video, call);
            Assert.Equal("https://assets.example.test/", F84Ooyala.AssetBaseUrl);
        }
    }
}
