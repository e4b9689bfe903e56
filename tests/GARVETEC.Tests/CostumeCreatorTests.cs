using GARVETEC.CostumeCreator;
using UnityEngine.EventSystems;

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
            return Host.Find("CostumeCreator/Categories").GetComponentsInChildren<CostumeCategoryButton>().Single(b => b.Category == category);
        }

        static void SelectCategory(string category)
        {
            Assert.True(HostPointer.Click(CategoryButton(category).gameObject));
            Host.Wait(0);
        }

        /// <summary>The thumbnails in the item grid, by name.</summary>
        static List<string> ListedItems()
        {
            return Host.Find("CostumeCreator/Items/Viewport/Content").transform.Cast<Transform>().Select(t => t.name).ToList();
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
            return avatar.GetChild(0).Cast<Transform>().Select(t => t.name).ToList();
        }

        static List<string> Equipped()
        {
            return CostumeCreator.CostumeCreator.Instance.CurrentCostumeDefinition.CostumeItems.Select(i => i.name).ToList();
        }

        static List<string> DefaultItems(Character hero)
        {
            return CharacterManager.Instance.GetCharacterInfo(hero).DefaultCostume.CostumeItems.Select(i => i.name).ToList();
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
            // The recap's Save puts its picture in the camera folder, as the creator's Save does.
            Assert.True(Host.Click("CostumeCreatorRecap/SaveButton"));
            Host.Wait(0.2f);
            Assert.Single(Directory.GetFiles(Path.Combine(m_dataPath, "device"), "*.png", SearchOption.AllDirectories));
            Assert.Contains(m_log, line => line.Contains("ShowAlert(\"Photo Saved!\""));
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

            // The rewards are listed for every hero.
            SelectCategory("mission");
            Assert.Equal(new[] { "MissionDorms", "MissionRooftop" }, ListedItems());
            Assert.Equal("20", LockCost("MissionRooftop"));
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
        public void BackAndEscapeAskBeforeGoingToTheHeroSelect()
        {
            OpenCreator(Character.Batgirl, 0);
            EscapeStaysAndBackLeaves("CostumeCreator/BackButton", "QUIT_CONFIRM_DORMS", "AvatarCreatorCharacterSelectScene");
            Assert.Empty(m_errors);
        }
    }
}
