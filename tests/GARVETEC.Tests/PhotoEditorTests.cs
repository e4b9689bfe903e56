/*
 * Drives the photo editor scene through the host, checking each result in scene state, the log and
 * the mimic canvas camera. A test boots a scene and supplies a background: a PNG written by
 * WritePng goes to a native success callback, or a hero photo is chosen. It then places items from
 * the content grid, moves and scales them with their gizmos, and saves, buys or resets.
 * SelectCategory must run before DropAsset for any item outside the first category, because the
 * grid holds only the selected category's thumbnails. DropAsset moves the pointer before clicking
 * because new items land at the pointer.
 */
using Colorful;
using Colorful.Vintage;
using GARVETEC.PhotoEditor;
using UnityEngine.EventSystems;

namespace GARVETEC.Tests
{
    /// <summary>
    /// The photo editor (issue 13), from the campus's Art building: a background from the phone,
    /// stickers with their gizmos, filters and frames, buying locked assets, and saving to the
    /// device's camera folder.
    /// </summary>
    public class PhotoEditorTests : GameTest
    {
        /// <summary>A small opaque PNG written with the stand-in's encoder.</summary>
        string WritePng(int width, int height)
        {
            // ARGB32 with no mipmaps, so GetPixels later reads back exactly the width times height
            // pixels that were set.
            Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
            // Every pixel gets the same colour, so any index read back should give green 0.6.
            texture.SetPixels(Enumerable.Repeat(new Color(0.2f, 0.6f, 0.9f, 1f), width * height).ToArray());
            // The file name is fixed, so each call overwrites the previous picture in the data
            // folder.
            string path = Path.Combine(m_dataPath, "picked.png");
            File.WriteAllBytes(path, texture.EncodeToPNG());
            return path;
        }

        /// <summary>
        /// A path counts as absent both when Host.Find returns null and when it rejects the path
        /// with ArgumentException.
        /// </summary>
        static bool Active(string path)
        {
            try { return Host.Find(path) != null; }
            catch (ArgumentException) { return false; }
        }

        static bool PanelShown(string name)
        {
            // Only direct children of PanelManager are searched, so a nested panel reads as not
            // shown.
            Transform panel = Host.Find("PanelManager").transform.FindChild(name);
            // A panel that exists but is deactivated counts as hidden.
            return panel != null && panel.gameObject.activeSelf;
        }

        static Transform PhotoPanel
        {
            // The first PhotoPanel found in the scene, which holds the background, the frame and
            // the placed stickers.
            get { return UnityEngine.Object.FindObjectOfType<PhotoPanel>().transform; }
        }

        static Camera MimicCamera
        {
            // Filters are image effect components added to this camera, the world camera of the
            // mimic canvas.
            get { return MimicCanvas.Instance.GetComponent<Canvas>().worldCamera; }
        }

        /// <summary>The category buttons are copies of one prefab; they are told apart by order.</summary>
        static void SelectCategory(int index)
        {
            Transform grid = Host.Find("PhotoEditor/Categories").transform;
            // The grid is indexed by position: 1 is props, 2 is filters and 3 is frames in the
            // tests below.
            Assert.True(HostPointer.Click(grid.GetChild(index).gameObject));
            // A zero wait lets one frame run so the grid refills with the new category.
            Host.Wait(0);
        }

        /// <summary>Presses an unlocked thumbnail and drops the new item at that screen point.</summary>
        static void DropAsset(string asset, float x, float y)
        {
            // Items spawn where the pointer is, so the pointer moves before the thumbnail is
            // pressed.
            Host.Move(x, y);
            Assert.True(Host.Click("Content/" + asset));
            Host.Wait(0.1f);
        }

        static PhotoAssetMimic MimicOf(GameObject target)
        {
            // Returns null when no mimic targets the object, including after both have been
            // destroyed.
            return UnityEngine.Object.FindObjectsOfType<PhotoAssetMimic>().FirstOrDefault(mimic => mimic.GameObjectTarget == target);
        }

        [Fact]
        public void PickedPhotoStickerFilterAndSaveToCameraRoll()
        {
            Boot("HomeScene", 1f);
            // Presses ArtClassButton and expects PhotoEditorScene to load; the editor opens on the
            // photo selection panel.
            Enter("ArtClassButton", "PhotoEditorScene");
            Assert.True(PanelShown("PhotoSelectPanel"));
            Assert.Contains("Upsight event: ArtRoomEntered", m_log);

            // Background from the camera roll: the phone answers with the picked file's path.
            Assert.True(Host.Click("PhotoSelectPanel/CameraRollButton"));
            // Pressing the camera roll button only requests the native picker; nothing changes
            // until its callback arrives.
            Assert.Contains(m_log, l => l.Contains("com.f84games.f84imagepicker.F84ImagePicker.PickImage"));
            string picked = WritePng(64, 48);
            // Acts as the native side: sends OnImagePickSucceed to the picker's receiver object
            // with the file path as the message.
            Host.Native("F84ImagePicker", "OnImagePickSucceed", picked);
            Host.Wait(0.1f);

            Assert.False(PanelShown("PhotoSelectPanel"));
            Transform background = PhotoPanel.FindChild("Background");
            Assert.NotNull(background);
            Sprite sprite = background.GetComponentInChildren<Image>().sprite;
            Assert.Equal(64, sprite.texture.width);
            Assert.Equal(48, sprite.texture.height);
            // Index 3 * 64 + 3 = 195 is row 3, column 3 of the 64-wide picture; green 0.6 shows
            // that the loaded texture holds the file's pixels.
            Assert.Equal(0.6f, sprite.texture.GetPixels()[3 * 64 + 3].g, 2);
            // Landscape: the height fits the 604x687 box, one factor for both axes.
            float fit = 687f / 48f;
            // 687 / 48 = 14.3125; fitting the width would give only 604 / 64 = 9.4375, so the
            // larger factor is used and the picture covers the box.
            Assert.Equal(fit, background.localScale.x, 3);
            Assert.Equal(fit, background.localScale.y, 3);
            ScaleGizmo backgroundScale = background.GetComponentInChildren<ScaleGizmo>();
            Assert.Equal(fit, backgroundScale.MinScale, 3);
            // The background may grow one unit above its fitted size and never shrink below it.
            Assert.Equal(fit + 1f, backgroundScale.MaxScale, 3);
            // The background can only be scaled: it gets no rotation or delete handles.
            Assert.Null(background.GetComponentInChildren<RotationGizmo>());
            Assert.Null(background.GetComponentInChildren<DeleteGizmo>());

            // A free sticker dragged from its thumbnail onto the photo.
            Assert.Null(Host.Find("Content/HeroKatana").transform.FindChild("LockIcon(Clone)"));
            // The button goes down before the thumbnail is pressed, so the press starts a drag
            // that ends where the button is released.
            Host.Move(640, 360);
            Host.Down();
            Assert.True(Host.Click("Content/HeroKatana"));
            Host.Move(680, 400);
            Host.Move(700, 420);
            Host.Up();
            Host.Wait(0.1f);
            GameObject sticker = Host.Find("PhotoPanel/HeroKatana");
            // Released at (700, 420): (700 − 640, 420 − 360) gives (60, 60), the offset from the
            // screen centre.
            Assert.Equal(60f, sticker.transform.position.x, 2);
            Assert.Equal(60f, sticker.transform.position.y, 2);
            // New stickers start at scale 0.7.
            Assert.Equal(0.7f, sticker.transform.localScale.x, 3);
            PhotoAssetMimic mimic = MimicOf(sticker);
            Assert.NotNull(mimic);
            // The visible copy is the mimic; the panel's own image is fully transparent.
            Assert.Equal(1f, mimic.GetComponentInChildren<Image>().color.a);
            Assert.Equal(0f, sticker.GetComponentInChildren<Image>().color.a);
            foreach (string gizmo in new[] { "Selection", "Rotation", "Scale", "Delete", "Done" })
                Assert.True(Active("PhotoPanel/HeroKatana/" + gizmo + "Gizmo(Clone)"), gizmo);
            // Selecting the sticker took the gizmos off the background.
            Assert.Null(background.GetComponentInChildren<ScaleGizmo>());

            // Moved by dragging it on the photo; the copy on the mimic canvas follows.
            Host.Down();
            Assert.True(Host.Click("PhotoPanel/HeroKatana"));
            Host.Move(760, 300);
            Host.Up();
            Host.Wait(0.1f);
            Assert.Equal(120f, sticker.transform.position.x, 2);
            // The drag ended at (760, 300): (760 − 640, 300 − 360) gives (120, −60), so the
            // sticker goes to the pointer, not to the pointer plus the grab offset.
            Assert.Equal(-60f, sticker.transform.position.y, 2);
            // The two positions are compared as formatted text, not as raw floats.
            Assert.Equal(sticker.transform.localPosition.ToString(), mimic.transform.localPosition.ToString());

            // Rotated by pressing the rotation handle above it and swinging round to the left.
            GameObject rotation = Host.Find("HeroKatana/RotationGizmo(Clone)");
            Host.Move(760, 400);
            // The sticker sits at screen (760, 300), so the handle is pressed 100 pixels above it.
            Assert.True(HostPointer.Down(rotation));
            Host.Move(700, 370);
            Host.Move(660, 300);
            HostPointer.Up(rotation);
            Host.Wait(0.5f);
            // The pointer ends 100 pixels to the left of the sticker, a quarter turn
            // counter-clockwise from straight up, which gives 90 degrees.
            Assert.Equal(90f, sticker.transform.eulerAngles.z, 1);
            Assert.Equal(90f, mimic.transform.localRotation.eulerAngles.z, 1);

            // Scaled within 0.3..1.
            for (int i = 0; i < 5; ++i)
                Assert.True(Host.Click("HeroKatana/ScaleGizmo(Clone)/ScaleUpButton"));
            // The step is 0.1, so three presses take 0.7 to 1; the other two are held at the
            // maximum.
            Assert.Equal(1f, sticker.transform.localScale.x, 3);
            for (int i = 0; i < 9; ++i)
                Assert.True(Host.Click("HeroKatana/ScaleGizmo(Clone)/ScaleDownButton"));
            // Seven presses take 1 to 0.3; the last two are held at the minimum.
            Assert.Equal(0.3f, sticker.transform.localScale.x, 3);
            Assert.True(Host.Click("HeroKatana/ScaleGizmo(Clone)/ScaleUpButton"));
            Assert.Equal(0.4f, sticker.transform.localScale.y, 3);
            // The mimic copies the scale as well as position and rotation.
            Assert.Equal(0.4f, mimic.transform.localScale.x, 3);

            // Done puts the gizmos away.
            Assert.True(Host.Click("HeroKatana/DoneGizmo(Clone)"));
            Host.Wait(0);
            // One child remains, so all five gizmo clones were removed.
            Assert.Equal(1, sticker.transform.childCount);

            // A second sticker, deleted with its gizmo; one dropped off the photo is not kept.
            SelectCategory(1);
            DropAsset("PropStar", 600, 500);
            GameObject star = Host.Find("PhotoPanel/PropStar");
            PhotoAssetMimic starMimic = MimicOf(star);
            Assert.True(Host.Click("PropStar/DeleteGizmo(Clone)"));
            Host.Wait(0.1f);
            // Unity's overloaded == reports destroyed objects as null, which Assert.Null would not
            // see; this shows that both the sticker and its mimic were destroyed.
            Assert.True(star == null);
            Assert.True(starMimic == null);
            // (100, 100) is outside the photo area, so the item is dropped.
            DropAsset("PropHeart", 100, 100);
            Assert.False(Active("PhotoPanel/PropHeart"));
            // The rejected item is neither kept on the panel nor left under the editor root.
            Assert.False(Active("PhotoEditor/PropHeart"));

            // A filter: its Colorful effect goes on the mimic camera, and its thumbnail offers removal.
            SelectCategory(2);
            DropAsset("EffectVintageAmaro", 640, 360);
            VintageFast vintage = MimicCamera.GetComponent<VintageFast>();
            Assert.NotNull(vintage);
            // InstragramFilter is spelled as the library declares it.
            Assert.Equal(InstragramFilter.Amaro, vintage.Filter);
            // Filters change the camera only; no item is placed on the photo.
            Assert.Null(PhotoPanel.FindChild("EffectVintageAmaro"));
            Assert.True(Active("Content/EffectVintageAmaro/RemoveIcon(Clone)"));
            Assert.False(Active("Content/EffectHalftone/RemoveIcon(Clone)"));
            DropAsset("EffectHalftone", 640, 360);
            // Adding a second filter removes the first, so at most one effect is on the camera.
            Assert.Null(MimicCamera.GetComponent<VintageFast>());
            Assert.NotNull(MimicCamera.GetComponent<Halftone>());
            // 3.75 is the halftone scale this item sets.
            Assert.Equal(3.75f, MimicCamera.GetComponent<Halftone>().Scale);
            DropAsset("EffectVintageAmaro", 640, 360);
            Assert.Null(MimicCamera.GetComponent<Halftone>());
            // The remove icon takes the filter off again.
            Assert.True(Host.Click("Content/EffectVintageAmaro/RemoveIcon(Clone)"));
            Host.Wait(0);
            Assert.Null(MimicCamera.GetComponent<VintageFast>());
            // Once the filter is removed, its remove icon goes too.
            Assert.False(Active("Content/EffectVintageAmaro/RemoveIcon(Clone)"));

            // A frame sets the panel's frame sprite.
            SelectCategory(3);
            DropAsset("FrameGold", 640, 360);
            Image frame = PhotoPanel.FindChild("Frame").GetComponent<Image>();
            Assert.True(frame.enabled);
            // Sprite names are matched by suffix, since only the end is known here.
            Assert.EndsWith("FrameGold", frame.sprite.name);
            Assert.Null(PhotoPanel.FindChild("FrameGold"));

            // Save: the recap shows the frame; upload captures the screen and saves it to the camera roll.
            Assert.True(Host.Click("PhotoEditor/SaveButton"));
            Assert.True(PanelShown("PhotoEditorRecapPanel"));
            Assert.Same(frame.sprite, SpriteAt("PhotoEditorRecapPanel/Photo/Frame"));
            Assert.True(Host.Click("PhotoEditorRecapPanel/Buttons/UploadButton"));
            // The buttons are hidden while the screen is captured, so they are not in the saved
            // image.
            Assert.False(Active("PhotoEditorRecapPanel/Buttons"));
            Host.Wait(0.2f);
            // After the capture they return, and the save is both logged and reported.
            Assert.True(Active("PhotoEditorRecapPanel/Buttons"));
            Assert.Contains("Upsight event: ArtRoomSaveToCameraRoll", m_log);
            Assert.Contains(m_log, l => l.Contains("Photo Saved!"));

            // Back on the recap returns to the editor; Back in the editor asks before leaving.
            Assert.True(Host.Click("PhotoEditorRecapPanel/Buttons/BackButton"));
            Assert.False(PanelShown("PhotoEditorRecapPanel"));
            // The helper receives the editor's back button, the confirmation text key and the
            // scene expected once leaving is confirmed.
            EscapeStaysAndBackLeaves("PhotoEditor/BackButton", "QUIT_CONFIRM", "HomeScene");
        }

        [Fact]
        public void TakePhotoAsksFirstThenUsesTheCapturedImage()
        {
            // Boots straight into the editor, without the campus entry used above.
            Boot("PhotoEditorScene", 0.5f);
            Assert.True(Host.Click("PhotoSelectPanel/TakePhotoButton"));
            Assert.True(PanelShown("MessageBoxYesNoPanel"));
            Assert.Equal("CAMERA", TextAt("MessageBoxYesNoPanel/Heading"));
            // The camera is not opened until the confirmation is accepted.
            Assert.DoesNotContain(m_log, l => l.Contains("F84CameraActivity.CaptureImage"));
            Assert.True(Host.Click("MessageBoxYesNoPanel/YesButton"));
            Assert.Contains(m_log, l => l.Contains("com.f84games.F84CameraActivity.CaptureImage"));

            // A 30 by 60 portrait picture, returned through the camera's success callback.
            Host.Native("F84CameraActivityManager", "OnCaptureImageSucceed", WritePng(30, 60));
            Host.Wait(0.1f);
            Transform background = PhotoPanel.FindChild("Background");
            Assert.NotNull(background);
            // Portrait: the width fits.
            Assert.Equal(604f / 30f, background.localScale.x, 3);
            Assert.False(PanelShown("PhotoSelectPanel"));
        }

        [Fact]
        public void HeroPhotoPagesAndResets()
        {
            Boot("PhotoEditorScene", 0.5f);
            Assert.True(Host.Click("PhotoSelectPanel/HeroPhotoButton"));
            Assert.True(PanelShown("HeroPhotoSelectPanel"));
            Transform grid = Host.Find("HeroPhotoSelectPanel/Grid").transform;
            // Nine photos per page; the second page has one more, ten in all.
            Assert.Equal(9, grid.childCount);
            Assert.True(Host.Click("HeroPhotoSelectPanel/NextPageButton"));
            Assert.Equal(1, grid.childCount);
            Assert.Equal("The Team", grid.GetChild(0).FindChild("Name").GetComponent<Text>().text);
            Assert.True(Host.Click("HeroPhotoSelectPanel/PrevPageButton"));
            Assert.Equal(9, grid.childCount);
            Assert.Equal("Batgirl", grid.GetChild(0).FindChild("Name").GetComponent<Text>().text);
            // Hero photo entries are told apart only by order, so the first is clicked through the
            // pointer helper.
            Assert.True(HostPointer.Click(grid.GetChild(0).gameObject));
            Host.Wait(0.1f);
            Assert.False(PanelShown("HeroPhotoSelectPanel"));
            Assert.False(PanelShown("PhotoSelectPanel"));
            Transform background = PhotoPanel.FindChild("Background");
            Assert.NotNull(background);
            // The hero photo's MaxScale is 2, a different size from the picked pictures.
            Assert.Equal(2f, background.GetComponentInChildren<ScaleGizmo>().MaxScale);

            // Two thumbnails held at once and let go over the photo: each item is placed once.
            Host.Move(640, 360);
            // One press, two thumbnails clicked, one release: each item must be placed exactly
            // once, not again for each pending thumbnail.
            Host.Down();
            Assert.True(Host.Click("Content/HeroBatgirl"));
            Assert.True(Host.Click("Content/HeroKatana"));
            Host.Up();
            Host.Wait(0.1f);
            foreach (string hero in new[] { "HeroBatgirl", "HeroKatana" })
                Assert.Single(UnityEngine.Object.FindObjectsOfType<PhotoAssetMimic>(), mimic => mimic.GameObjectTarget.name == hero);

            // Reset keeps the background; the recycle button clears everything and asks for a new photo.
            Assert.True(Active("PhotoPanel/HeroBatgirl"));
            Assert.True(Host.Click("PhotoEditor/ResetButton"));
            Assert.Equal("START OVER?", TextAt("MessageBoxYesNoPanel/Heading"));
            Assert.True(Host.Click("MessageBoxYesNoPanel/YesButton"));
            Host.Wait(0);
            Assert.False(Active("PhotoPanel/HeroBatgirl"));
            // Reset removes the stickers but keeps the background.
            Assert.NotNull(PhotoPanel.FindChild("Background"));

            SelectCategory(2);
            DropAsset("EffectHalftone", 640, 360);
            Assert.NotNull(MimicCamera.GetComponent<Halftone>());
            // The recycle button is a clone added under the category grid.
            Assert.True(Host.Click("Categories/RecycleButton(Clone)"));
            Assert.True(PanelShown("MessageBoxYesNoPanel"));
            Assert.True(Host.Click("MessageBoxYesNoPanel/YesButton"));
            Host.Wait(0);
            // Recycling clears the background and the camera filter, then shows the selection
            // panel again.
            Assert.Null(PhotoPanel.FindChild("Background"));
            Assert.Null(MimicCamera.GetComponent<Halftone>());
            Assert.True(PanelShown("PhotoSelectPanel"));
        }

        [Fact]
        public void LockedAssetAsksForMoreShieldsWhenShortAndIsBoughtWithEnough()
        {
            Boot("PhotoEditorScene", 0.5f);
            // With 5 tokens, HeroTeam's price cannot be paid.
            GameTracker.Instance.NumTokens = 5;
            Assert.True(Host.Click("Content/HeroTeam"));
            Assert.True(PanelShown("MessageBoxMoreShieldsPanel"));
            Assert.False(PanelShown("MessageBoxPurchasePanel"));
            Assert.Equal("MORE SHIELDS NEEDED", TextAt("MessageBoxMoreShieldsPanel/Heading"));
            // The panel shows the number 60.
            Assert.Equal("60", TextAt("MessageBoxMoreShieldsPanel/Tokens"));
            Assert.True(Host.Click("MessageBoxMoreShieldsPanel/OkButton"));
            Assert.False(PanelShown("MessageBoxMoreShieldsPanel"));
            // Acknowledging the shortfall spends nothing and leaves the item locked.
            Assert.Equal(5, GameTracker.Instance.NumTokens);
            Assert.False(GameTracker.Instance.IsPhotoAssetUnlocked(PhotoAssetManager.Instance.GetPhotoAsset("HeroTeam")));
            Assert.True(Active("Content/HeroTeam/LockIcon(Clone)"));

            // With enough tokens, pressing it does not spawn it, it offers the purchase.
            GameTracker.Instance.NumTokens = 50;
            // Each lock icon shows the item's price in shields: 20 here.
            Assert.Equal("20", Host.Find("Content/HeroBatgirlCape/LockIcon(Clone)").GetComponentInChildren<Text>().text);
            Host.Move(640, 360);
            Assert.True(Host.Click("Content/HeroBatgirlCape"));
            Host.Wait(0.1f);
            // Pressing a locked thumbnail with enough tokens opens the purchase offer and places
            // nothing.
            Assert.False(Active("PhotoPanel/HeroBatgirlCape"));
            Assert.True(PanelShown("MessageBoxPurchasePanel"));
            Assert.False(PanelShown("MessageBoxMoreShieldsPanel"));
            Assert.Equal("UNLOCK ITEM", TextAt("MessageBoxPurchasePanel/Heading"));
            Assert.Equal("Unlock this item for 20 shields?", TextAt("MessageBoxPurchasePanel/Body"));
            Assert.Equal("20", TextAt("MessageBoxPurchasePanel/Amount"));

            Assert.True(Host.Click("MessageBoxPurchasePanel/YesButton"));
            Host.Wait(0);
            Assert.False(PanelShown("MessageBoxPurchasePanel"));
            // 50 − 20 = 30 tokens are left after the purchase.
            Assert.Equal(30, GameTracker.Instance.NumTokens);
            Assert.True(GameTracker.Instance.IsPhotoAssetUnlocked(PhotoAssetManager.Instance.GetPhotoAsset("HeroBatgirlCape")));
            Assert.Contains("Upsight event: ArtRoomHeroUnlocked: HeroBatgirlCape", m_log);
            Assert.False(Active("Content/HeroBatgirlCape/LockIcon(Clone)"));
            // Once unlocked, the same thumbnail places the item as a free one does.
            DropAsset("HeroBatgirlCape", 640, 360);
            Assert.True(Active("PhotoPanel/HeroBatgirlCape"));

            // The purchase is kept.
            Boot("PhotoEditorScene", 0.5f);
            Assert.Equal(30, GameTracker.Instance.NumTokens);
            Assert.False(Active("Content/HeroBatgirlCape/LockIcon(Clone)"));
            // Only the bought item was unlocked; its sibling still shows a lock.
            Assert.True(Active("Content/HeroBatgirlWave/LockIcon(Clone)"));
        }

        [Fact]
        public void PickedPathWithNoImageOnlyLogsTheFailure()
        {
            Boot("PhotoEditorScene", 0.5f);
            Assert.True(Host.Click("PhotoSelectPanel/CameraRollButton"));
            // The path names a file that was never written, so loading it fails.
            Host.Native("F84ImagePicker", "OnImagePickSucceed", Path.Combine(m_dataPath, "missing.png"));
            Host.Wait(0.1f);

            // The failure is logged exactly once, with no success entry.
            Assert.Single(m_log.FindAll(l => l == "OnTextureLoadFail()"));
            Assert.DoesNotContain("OnTextureLoadSuccess()", m_log);
            Assert.Null(PhotoPanel.FindChild("Background"));
            // With no picture loaded, the selection panel stays open for another try.
            Assert.True(PanelShown("PhotoSelectPanel"));
        }
    }
}
