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
    public class CostumeCreatorTests : GameTest
    {
        public CostumeCreatorTests()
        {
            Boot("AvatarCreatorCharacterSelectScene", 1f);
        }

        /// <summary>Picks the hero in the Dorms and waits for the creator.</summary>
        static void OpenCreator(Character hero, int tokens)
        {
            GameTracker.Instance.NumTokens = tokens;
            Enter("DormsPanel/" + hero + "Button", "AvatarCreatorScene");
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
            Assert.Same(katana.AvatarCreatorBackground, SpriteAt("CostumeCreator/HeroBackground"));
            Assert.Equal("12", TextAt("CostumeCreator/Tokens"));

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
            Assert.Equal("2", TextAt("CostumeCreator/Tokens"));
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
            Assert.Equal("4", TextAt("CostumeCreator/Tokens"));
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
            Assert.Same(dorms.BackgroundImage, SpriteAt("SceneBackground"));

            Assert.True(Host.Click("Content/WonderWomanHairShort"));
            SelectCategory("accessory");
            Assert.True(Host.Click("Content/WonderWomanAccessoryTiara"));
            // The reward item: bought, then worn, with its background.
            SelectCategory("mission");
            Assert.True(Host.Click("Content/MissionRooftop"));
            Assert.True(Host.Click("Content/MissionRooftop"));
            Assert.Equal(0, GameTracker.Instance.NumTokens);
            Assert.Same(rooftop.BackgroundImage, SpriteAt("SceneBackground"));
            List<string> changed = new List<string> { "WonderWomanOutfitClassic", "WonderWomanHairShort", "WonderWomanAccessoryTiara", "MissionRooftop" };
            Assert.Equal(changed, Equipped());
            // A background-only item changes the background and not the costume.
            Assert.True(Host.Click("Content/MissionDorms"));
            Assert.Same(dorms.BackgroundImage, SpriteAt("SceneBackground"));
            Assert.Equal(changed, Equipped());
            Assert.True(Host.Click("Content/MissionRooftop"));

            // No keeps the costume.
            Assert.True(Host.Click("CostumeCreator/ResetButton"));
            GameObject confirm = Host.Find("PanelManager/MessageBoxYesNoPanel");
            Assert.Equal(Locale.Instance.GetString("AVATAR_CREATOR_RESET_CONFIRM_HEADING").ToUpper(), TextAt("MessageBoxYesNoPanel/Heading"));
            Assert.Equal(Locale.Instance.GetString("AVATAR_CREATOR_RESET_CONFIRM_BODY"), TextAt("MessageBoxYesNoPanel/Body"));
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
            Assert.Same(dorms.BackgroundImage, SpriteAt("SceneBackground"));
            // What was bought stays bought.
            Assert.True(GameTracker.Instance.IsCostumeItemUnlocked(rooftop));
            Assert.Empty(m_errors);
        }

        [Fact]
        public void SaveWritesTheFrameAndMovesItToTheCameraRoll()
        {
            OpenCreator(Character.Batgirl, 0);
            m_log.Clear();
            Assert.True(Host.Click("CostumeCreator/SaveButton"));
            Host.Wait(0.2f);

            string refresh = m_log.Find(line => line.Contains("com.f84games.MediaRefresher") && line.Contains("RefreshMedia"));
            Assert.NotNull(refresh);
            int start = refresh.IndexOf('"') + 1;
            string moved = refresh.Substring(start, refresh.IndexOf('"', start) - start);
            Assert.StartsWith(Path.Combine(m_dataPath, "device"), moved);
            Assert.False(File.Exists(Path.Combine(m_dataPath, "screenshot.png")));
            byte[] png = File.ReadAllBytes(moved);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new[] { png[0], png[1], png[2], png[3] });
            Texture2D frame = new Texture2D(2, 2);
            Assert.True(frame.LoadImage(png));
            Assert.Equal(Screen.width, frame.width);
            Assert.Equal(Screen.height, frame.height);
            Assert.Contains(m_log, line => line.Contains("com.f84games.F84AlertView") && line.Contains("Photo Saved!"));
            Assert.Empty(m_errors);
        }

        [Fact]
        public void BackAndEscapeAskBeforeGoingToTheHeroSelect()
        {
            OpenCreator(Character.Batgirl, 0);

            Host.Key("Escape");
            GameObject quitConfirm = Host.Find("PanelManager/QuitConfirmPanel");
            Assert.Equal(Locale.Instance.GetString("QUIT_CONFIRM_DORMS_HEADING"), TextAt("QuitConfirmPanel/Heading"));
            Assert.Equal(Locale.Instance.GetString("QUIT_CONFIRM_DORMS_BODY"), TextAt("QuitConfirmPanel/Body"));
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
