using System;
using System.Collections.Generic;
using System.IO;
using GARVETEC.CostumeCreator;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace GARVETEC.Tests
{
    /// <summary>
    /// The costume creator (issue 12), reached from the Dorms as the player reaches it: categories,
    /// free and locked items, buying with tokens, Done/Edit, Reset, Back and Escape.
    /// </summary>
    public class CostumeCreatorTests : IDisposable
    {
        readonly string m_dataPath;
        readonly List<string> m_errors = new List<string>();
        readonly Action<LogType, string> m_logHandler;

        public CostumeCreatorTests()
        {
            m_dataPath = Path.Combine(Path.GetTempPath(), "garvetec-costume-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_dataPath);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", m_dataPath);
            m_logHandler = (type, text) => { if (type == LogType.Error || type == LogType.Exception) m_errors.Add(text); };
            Engine.Log += m_logHandler;
            Host.Boot("AvatarCreatorCharacterSelectScene");
            Host.Wait(1f);
        }

        public void Dispose()
        {
            Engine.Log -= m_logHandler;
            Engine.Reset();
            try { Directory.Delete(m_dataPath, true); } catch (IOException) { }
        }

        /// <summary>Picks the hero in the Dorms and waits for the creator.</summary>
        static void OpenCreator(Character hero, int tokens)
        {
            GameTracker.Instance.NumTokens = tokens;
            Assert.True(Host.Click("DormsPanel/" + hero + "Button"));
            Host.Wait(4f);
            Assert.Equal("AvatarCreatorScene", Application.loadedLevelName);
        }

        static CostumeCategoryButton CategoryButton(string category)
        {
            foreach (CostumeCategoryButton button in Host.Find("CostumeCreator/Categories").GetComponentsInChildren<CostumeCategoryButton>())
            {
                if (button.Category == category)
                    return button;
            }
            throw new ArgumentException("no category button " + category);
        }

        static void SelectCategory(string category)
        {
            Assert.True(HostPointer.Click(CategoryButton(category).gameObject));
            Host.Wait(0);
        }

        /// <summary>The thumbnails in the item grid, by name.</summary>
        static List<string> ListedItems()
        {
            List<string> names = new List<string>();
            Transform grid = Host.Find("CostumeCreator/Items/Viewport/Content").transform;
            for (int i = 0; i < grid.childCount; ++i)
                names.Add(grid.GetChild(i).name);
            return names;
        }

        /// <summary>The cost shown on the item's lock, or null when it has none.</summary>
        static string LockCost(string item)
        {
            Transform lockIcon = Host.Find("Content/" + item).transform.FindChild("LockIcon(Clone)");
            return lockIcon == null ? null : lockIcon.GetComponentInChildren<Text>().text;
        }

        /// <summary>The items drawn on the costume under the given avatar (one costume object).</summary>
        static List<string> Worn(string avatarPath)
        {
            Transform avatar = Host.Find(avatarPath).transform;
            Assert.Equal(1, avatar.childCount);
            Transform costume = avatar.GetChild(0);
            List<string> names = new List<string>();
            for (int i = 0; i < costume.childCount; ++i)
                names.Add(costume.GetChild(i).name);
            return names;
        }

        static List<string> Equipped()
        {
            List<string> names = new List<string>();
            foreach (CostumeItem item in CostumeCreator.CostumeCreator.Instance.CurrentCostumeDefinition.CostumeItems)
                names.Add(item.name);
            return names;
        }

        static List<string> DefaultItems(Character hero)
        {
            List<string> names = new List<string>();
            foreach (CostumeItem item in CharacterManager.Instance.GetCharacterInfo(hero).DefaultCostume.CostumeItems)
                names.Add(item.name);
            return names;
        }

        static string Tokens()
        {
            return Host.Find("CostumeCreator/Tokens").GetComponent<Text>().text;
        }

        static Sprite SceneBackground()
        {
            return Host.Find("SceneBackground").GetComponent<Image>().sprite;
        }

        [Fact]
        public void PickAHeroEquipAFreeItemBuyALockedOneAndShowTheRecap()
        {
            OpenCreator(Character.Katana, 12);
            CharacterInfo katana = CharacterManager.Instance.GetCharacterInfo(Character.Katana);

            // The hero wears a copy of the default costume, on the hero's background.
            CostumeDefinition costume = CostumeCreator.CostumeCreator.Instance.CurrentCostumeDefinition;
            Assert.NotSame(katana.DefaultCostume, costume);
            Assert.Equal(DefaultItems(Character.Katana), Equipped());
            Assert.Equal(new[] { "KatanaOutfitClassic" }, Worn("CostumeCreator/Avatar"));
            Assert.Same(katana.AvatarCreatorBackground, Host.Find("CostumeCreator/HeroBackground").GetComponent<Image>().sprite);
            Assert.Equal("12", Tokens());

            // One button per category, labelled from the locale; the first is selected and lists
            // that hero's items, the locked ones with their cost; the arrow follows it.
            string[] categories = { "hair", "outfit", "accessory", "mission" };
            Transform grid = Host.Find("CostumeCreator/Categories").transform;
            Assert.Equal(categories.Length, grid.childCount);
            foreach (string category in categories)
                Assert.Equal(Locale.Instance.GetString("CATEGORY_" + category.ToUpper()), CategoryButton(category).CategoryText.text);
            Assert.Equal("Hair", CategoryButton("hair").CategoryText.text);
            Assert.NotSame(CategoryButton("outfit").GetComponent<Image>().sprite, CategoryButton("hair").GetComponent<Image>().sprite);
            Assert.Equal(CategoryButton("hair").transform.position.y, Host.Find("CategoryArrow").transform.position.y);
            Assert.Equal(new[] { "KatanaHairBraid", "KatanaHairPonytail", "KatanaHairShort" }, ListedItems());
            Assert.Equal("40", LockCost("KatanaHairBraid"));
            Assert.Equal("5", LockCost("KatanaHairPonytail"));
            Assert.Null(LockCost("KatanaHairShort"));

            // A free item is equipped and the costume rebuilt.
            Assert.True(Host.Click("Content/KatanaHairShort"));
            Assert.Equal("KatanaHairShort", costume.GetCostumeItemByCategory("hair").name);
            Assert.Equal(new[] { "KatanaOutfitClassic", "KatanaHairShort" }, Worn("CostumeCreator/Avatar"));
            // The default costume asset is untouched.
            Assert.Equal(DefaultItems(Character.Katana), new List<string> { "KatanaOutfitClassic", "MissionDorms" });

            // Another category lists its own items; the selected button changes.
            Sprite selected = CategoryButton("hair").GetComponent<Image>().sprite;
            SelectCategory("outfit");
            Assert.Equal(new[] { "KatanaOutfitClassic", "KatanaOutfitGala" }, ListedItems());
            Assert.Same(selected, CategoryButton("outfit").GetComponent<Image>().sprite);
            Assert.NotSame(selected, CategoryButton("hair").GetComponent<Image>().sprite);
            Assert.Equal("10", LockCost("KatanaOutfitGala"));

            // A locked item with enough tokens is bought: the lock goes, the tokens go down, the
            // purchase is saved; the tap does not equip it.
            Assert.True(Host.Click("Content/KatanaOutfitGala"));
            Assert.Null(LockCost("KatanaOutfitGala"));
            Assert.Equal(2, GameTracker.Instance.NumTokens);
            Assert.Equal("2", Tokens());
            Assert.True(GameTracker.Instance.IsCostumeItemUnlocked(CostumeItemManager.Instance.GetCostumeItem("KatanaOutfitGala")));
            Assert.Contains("\"KatanaOutfitGala\"", PlayerPrefs.GetString("saveData"));
            Assert.Equal("KatanaOutfitClassic", costume.GetCostumeItemByCategory("outfit").name);

            // Now unlocked, a tap equips it in place of the outfit worn.
            Assert.True(Host.Click("Content/KatanaOutfitGala"));
            Assert.Equal(new[] { "KatanaHairShort", "KatanaOutfitGala" }, Worn("CostumeCreator/Avatar"));

            // Done shows the recap with the costume; Edit goes back to the same costume.
            Assert.True(Host.Click("CostumeCreator/DoneButton"));
            Assert.False(Host.Find("Canvas").transform.FindChild("CostumeCreator").gameObject.activeSelf);
            Assert.Equal(new[] { "KatanaHairShort", "KatanaOutfitGala" }, Worn("CostumeCreatorRecap/Avatar"));
            Assert.True(Host.Click("CostumeCreatorRecap/EditButton"));
            Assert.False(Host.Find("Canvas").transform.FindChild("CostumeCreatorRecap").gameObject.activeSelf);
            Assert.Equal(0, Host.Find("Canvas").transform.FindChild("CostumeCreatorRecap/Avatar").childCount);
            Assert.Equal(new[] { "KatanaHairShort", "KatanaOutfitGala" }, Worn("CostumeCreator/Avatar"));
            Assert.Empty(m_errors);
        }

        [Fact]
        public void ALockedItemStaysLockedWhenTokensAreShort()
        {
            OpenCreator(Character.Batgirl, 4);

            Assert.True(Host.Click("Content/BatgirlHairPonytail"));
            Assert.Equal("5", LockCost("BatgirlHairPonytail"));
            Assert.Equal(4, GameTracker.Instance.NumTokens);
            Assert.Equal("4", Tokens());
            Assert.DoesNotContain("BatgirlHairPonytail", PlayerPrefs.GetString("saveData"));
            Assert.Null(CostumeCreator.CostumeCreator.Instance.CurrentCostumeDefinition.GetCostumeItemByCategory("hair"));
            Assert.Equal(new[] { "BatgirlOutfitClassic" }, Worn("CostumeCreator/Avatar"));

            // Another hero's items are not listed; the rewards are shared by every hero.
            SelectCategory("accessory");
            Assert.Equal(new[] { "BatgirlAccessoryCape", "BatgirlAccessoryGoggles" }, ListedItems());
            SelectCategory("mission");
            Assert.Equal(new[] { "MissionDorms", "MissionRooftop" }, ListedItems());
            Assert.Equal("20", LockCost("MissionRooftop"));
            Assert.True(Host.Click("Content/MissionRooftop"));
            Assert.Equal("20", LockCost("MissionRooftop"));
            Assert.Equal(4, GameTracker.Instance.NumTokens);
            Assert.Empty(m_errors);
        }

        [Fact]
        public void ResetAsksThenPutsTheDefaultCostumeBack()
        {
            OpenCreator(Character.WonderWoman, 20);
            CostumeItem dorms = CostumeItemManager.Instance.GetCostumeItem("MissionDorms");
            CostumeItem rooftop = CostumeItemManager.Instance.GetCostumeItem("MissionRooftop");
            Assert.Same(dorms.BackgroundImage, SceneBackground());

            Assert.True(Host.Click("Content/WonderWomanHairShort"));
            SelectCategory("accessory");
            Assert.True(Host.Click("Content/WonderWomanAccessoryTiara"));
            // The reward item: bought, then worn, with its background.
            SelectCategory("mission");
            Assert.True(Host.Click("Content/MissionRooftop"));
            Assert.True(Host.Click("Content/MissionRooftop"));
            Assert.Equal(0, GameTracker.Instance.NumTokens);
            Assert.Same(rooftop.BackgroundImage, SceneBackground());
            List<string> changed = new List<string> { "WonderWomanOutfitClassic", "WonderWomanHairShort", "WonderWomanAccessoryTiara", "MissionRooftop" };
            Assert.Equal(changed, Equipped());
            // A background-only item changes the background and not the costume.
            Assert.True(Host.Click("Content/MissionDorms"));
            Assert.Same(dorms.BackgroundImage, SceneBackground());
            Assert.Equal(changed, Equipped());
            Assert.True(Host.Click("Content/MissionRooftop"));

            // No keeps the costume.
            Assert.True(Host.Click("CostumeCreator/ResetButton"));
            GameObject confirm = Host.Find("PanelManager/MessageBoxYesNoPanel");
            Assert.Equal(Locale.Instance.GetString("AVATAR_CREATOR_RESET_CONFIRM_HEADING").ToUpper(), Host.Find("MessageBoxYesNoPanel/Heading").GetComponent<Text>().text);
            Assert.Equal(Locale.Instance.GetString("AVATAR_CREATOR_RESET_CONFIRM_BODY"), Host.Find("MessageBoxYesNoPanel/Body").GetComponent<Text>().text);
            Assert.True(Host.Click("MessageBoxYesNoPanel/NoButton"));
            Assert.False(confirm.activeSelf);
            Assert.Equal(changed, Equipped());

            // Yes puts the default costume back, with the default reward's background.
            Assert.True(Host.Click("CostumeCreator/ResetButton"));
            Assert.True(Host.Click("MessageBoxYesNoPanel/YesButton"));
            Assert.False(confirm.activeSelf);
            Assert.Equal(DefaultItems(Character.WonderWoman), Equipped());
            Assert.NotSame(CharacterManager.Instance.GetCharacterInfo(Character.WonderWoman).DefaultCostume, CostumeCreator.CostumeCreator.Instance.CurrentCostumeDefinition);
            Assert.Equal(new[] { "WonderWomanOutfitClassic" }, Worn("CostumeCreator/Avatar"));
            Assert.Same(dorms.BackgroundImage, SceneBackground());
            // What was bought stays bought.
            Assert.True(GameTracker.Instance.IsCostumeItemUnlocked(rooftop));
            Assert.Empty(m_errors);
        }

        // The bridge moves the PNG to the phone's DCIM folder (/storage/emulated/0 or /mnt/sdcard),
        // which on this machine is a real folder outside the test's data path: the test waits for
        // the device stand-in to give the camera folder a place of its own.
        [Fact(Skip = "F84SaveToCameraRoll writes to the machine's /mnt/sdcard until the device stand-in has its own camera folder")]
        public void SaveWritesTheFrameAndMovesItToTheCameraRoll()
        {
            OpenCreator(Character.Batgirl, 0);
            List<string> log = new List<string>();
            Action<LogType, string> handler = (type, text) => log.Add(text);
            Engine.Log += handler;
            try
            {
                Assert.True(Host.Click("CostumeCreator/SaveButton"));
                Host.Wait(0.2f);
            }
            finally { Engine.Log -= handler; }

            string refresh = log.Find(line => line.Contains("com.f84games.MediaRefresher") && line.Contains("RefreshMedia"));
            Assert.NotNull(refresh);
            int start = refresh.IndexOf('"') + 1;
            string moved = refresh.Substring(start, refresh.IndexOf('"', start) - start);
            try
            {
                Assert.False(File.Exists(Path.Combine(m_dataPath, "screenshot.png")));
                byte[] png = File.ReadAllBytes(moved);
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new[] { png[0], png[1], png[2], png[3] });
                Texture2D frame = new Texture2D(2, 2);
                Assert.True(frame.LoadImage(png));
                Assert.Equal(Screen.width, frame.width);
                Assert.Equal(Screen.height, frame.height);
                Assert.Contains(log, line => line.Contains("com.f84games.F84AlertView") && line.Contains("Photo Saved!"));
            }
            finally { File.Delete(moved); }
            Assert.Empty(m_errors);
        }

        [Fact]
        public void BackAndEscapeAskBeforeGoingToTheHeroSelect()
        {
            OpenCreator(Character.Batgirl, 0);

            Host.Key("Escape");
            GameObject quitConfirm = Host.Find("PanelManager/QuitConfirmPanel");
            Assert.Equal(Locale.Instance.GetString("QUIT_CONFIRM_DORMS_HEADING"), Host.Find("QuitConfirmPanel/Heading").GetComponent<Text>().text);
            Assert.Equal(Locale.Instance.GetString("QUIT_CONFIRM_DORMS_BODY"), Host.Find("QuitConfirmPanel/Body").GetComponent<Text>().text);
            Assert.True(Host.Click("QuitConfirmPanel/NoButton"));
            Host.Wait(1f);
            Assert.False(quitConfirm.activeSelf);
            Assert.Equal("AvatarCreatorScene", Application.loadedLevelName);

            Assert.True(Host.Click("CostumeCreator/BackButton"));
            Assert.True(quitConfirm.activeSelf);
            Assert.True(Host.Click("QuitConfirmPanel/YesButton"));
            Host.Wait(4f);
            Assert.Equal("AvatarCreatorCharacterSelectScene", Application.loadedLevelName);
            Assert.Empty(m_errors);
        }
    }
}
