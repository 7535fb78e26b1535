/*
 * Tests the quest tab mod: its bottom-bar button, its settings checkbox, the three list modes, the
 * sort dropdowns, jumping to a row, and other mods' QuestTab_ properties. A test either builds a
 * world with NewWorld or starts from Host, queues clicks with Click.On, and reads the lines a
 * drawing pass prints. Tests that open windows or change the static setting clear or reset them
 * before they end, since every test shares one start-up.
 */
using MoreFactionInteraction.World_Incidents;
using Obrevex.QuestTab;
using Obrevex.QuestTab.MainTabWindow;
using RimWorld;
using RimWorld.Planet;
using UnityEngine;
using Verse;
using Xunit;
using static Obrevex.QuestTab.MainTabWindow.QuestTabWindow;

public class QuestTabTests
{
    static readonly Rect TabRect = new Rect(0f, 0f, 500f, 684f);

    /// <summary>
    /// The def gets the label as its name. The object is appended to the world's list, so later
    /// selections run in the order of the Add calls.
    /// </summary>
    static WorldObject Add(WorldObject worldObject, string label, Faction faction = null, params WorldObjectComp[] comps)
    {
        worldObject.def = new WorldObjectDef { defName = label };
        worldObject.label = label;
        worldObject.Faction = faction;
        worldObject.comps.AddRange(comps);
        Find.World.worldObjects.AllWorldObjects.Add(worldObject);
        return worldObject;
    }

    /// <summary>A new game at tick 100 with a site, a trade request, a camp, a caravan, two bases and an unlabelled object.</summary>
    static Faction NewWorld()
    {
        Host.Start();
        Find.StartNewGame();
        // From tick 100 the site's 400 leaves 300 ticks, the trade request's 300 leaves 200, and
        // the camp's 200 leaves 100.
        Find.TickManager.TicksGame = 100;
        var union = new Faction { Name = "Union", goodwill = { [Find.FactionManager.OfPlayer] = 30 } };
        Add(new WorldObject(), "Site", union, new TimeoutComp { timeoutEndTick = 400 });
        Add(new SettlementBase(), "Market", union, new TradeRequestComp { expiration = 300 });
        Add(new WorldObject(), "AbandonedCamp", null, new TimeoutComp { timeoutEndTick = 200 });
        Add(new Caravan(), "Caravan");
        Add(new SettlementBase(), "Bay", Find.FactionManager.OfPlayer);
        Add(new WorldObject(), null);
        return union;
    }

    /// <summary>The label of each row: the line after the three dropdowns and after each jump option.</summary>
    static string[] Rows(QuestTabWindow tab)
    {
        var lines = Host.Draw(() => tab.DoWindowContents(TabRect));
        // The first label sits right after the three dropdowns, and each later label follows a
        // jump button. In the quest output these are Caravan request and Site.
        return lines.Where((line, i) => i == 3 || i > 3 && lines[i - 1] == "[Jump to location]").ToArray();
    }

    [Fact]
    public void QuestsButtonShowsOffTheWorldOnlyWithTheSettingOffAndOpensTheTab()
    {
        NewWorld();
        string[] BottomBar(WorldRenderMode mode)
        {
            Find.World.renderer.wantedMode = mode;
            return Host.Draw(new MainButtonsRoot().MainButtonsOnGUI);
        }

        // With the setting off the button shows outside the world view. With it on, only Planet
        // mode shows it, and the click queued before that pass opens the tab.
        Assert.Equal(["[Quests]"], BottomBar(WorldRenderMode.None));
        QuestTabMod.Settings.HideTabWhenNotOnWorldMenu = true;
        Assert.Empty(BottomBar(WorldRenderMode.None));
        Click.On("Quests");
        Assert.Equal(["[Quests]"], BottomBar(WorldRenderMode.Planet));
        QuestTabMod.Settings.HideTabWhenNotOnWorldMenu = false;

        Assert.IsType<QuestTabWindow>(Assert.Single(Find.WindowStack.Windows));
        Find.WindowStack.Windows.Clear();
    }

    [Fact]
    public void SettingsCheckboxTogglesAndIsReadBack()
    {
        Host.Start();
        // Each click is taken by the next drawing pass. The menu pass opens mod settings, the
        // stack pass opens the Quest Tab page, and the last pass toggles its checkbox.
        Click.On("Mod settings");
        Host.Draw(() => MainMenuDrawer.DoMainMenuControls(TabRect));
        Click.On("Quest Tab");
        Assert.Contains("[Quest Tab]", Host.Draw(Find.WindowStack.WindowStackOnGUI));
        Click.On("Hide tab when not on the world menu.");
        Host.Draw(Find.WindowStack.WindowStackOnGUI);
        Find.WindowStack.Windows.Clear();

        Assert.True(QuestTabMod.Settings.HideTabWhenNotOnWorldMenu);
        Assert.True(Startup.Mods.OfType<QuestTabMod>().Single().GetSettings<QuestTabModSettings>().HideTabWhenNotOnWorldMenu);
        QuestTabMod.Settings.HideTabWhenNotOnWorldMenu = false;
    }

    [Fact]
    public void TabListsQuestsBasesAndDisplayableObjects()
    {
        NewWorld();
        var tab = new QuestTabWindow();

        var quests = Host.Draw(() => tab.DoWindowContents(TabRect));
        // Only Market's trade request and the site are quests. The camp, caravan, bases and
        // unlabelled object are not listed.
        Assert.Equal(["[Quests]", "[Alphabetical]", "[Ascending]", "Caravan request", "Faction: Union", "Trade request ends in 200 ticks", "[Jump to location]",
            "Site", "Faction: Union", "Leaves in 300 ticks", "[Jump to location]"], quests);
        Add(new SettlementBase(), "Haven");
        tab.TabType = QuestTabType.Bases;
        Assert.Equal(["Bay", "Haven", "Market"], Rows(tab));
        tab.TabType = QuestTabType.AllWorldObjects;
        // The caravan and the unlabelled object stay out. The rest, including the faction-less
        // Haven, sort by label.
        Assert.Equal(["AbandonedCamp", "Bay", "Haven", "Market", "Site"], Rows(tab));
    }

    [Fact]
    public void DropdownsPickSupportedSortsAndANewTabResetsThem()
    {
        NewWorld();
        var tab = new QuestTabWindow();
        Find.WindowStack.Add(tab);
        // Clicks the dropdown and lets the stack draw its menu open. It then clicks an option and
        // checks what the menu lists as it is drawn.
        void Pick(string dropdown, string option, params string[] options)
        {
            Click.On(dropdown);
            Host.Draw(Find.WindowStack.WindowStackOnGUI);
            Click.On(option);
            Assert.Equal(options, Host.Draw(() => Find.WindowStack.Windows.Last().DoWindowContents(TabRect)));
        }

        Pick("Alphabetical", "Expiration Time", "[Alphabetical]", "[Expiration Time]");
        // Ascending by expiration, 200 ticks left comes before 300.
        Assert.Equal(["Caravan request", "Site"], Rows(tab));
        Pick("Ascending", "Descending", "[Ascending]", "[Descending]");
        Assert.Equal(["Site", "Caravan request"], Rows(tab));
        // Bases offers no Expiration Time option, and changing tabs resets the sort to
        // Alphabetical and Ascending.
        Pick("Quests", "Bases", "[Quests]", "[Bases]", "[All World Objects]");
        Assert.Equal((SortMode.Alphabetical, SortDirection.Ascending), (tab.Sort, tab.Direction));
        Pick("Alphabetical", "Hostility", "[Alphabetical]", "[Hostility]");
        // Ascending hostility puts Market at goodwill 30 before the player's Bay at 1000.
        Assert.Equal(["Market", "Bay"], Rows(tab));
        Find.WindowStack.Windows.Clear();
    }

    [Fact]
    public void ExpirationAndHostilityKeysFollowCompsAndFactions()
    {
        var union = NewWorld();
        var objects = Find.World.worldObjects.AllWorldObjects;
        var bumperCrop = Add(new SettlementBase(), "Farm", union, new WorldObjectComp_SettlementBumperCropComp { expiration = 150 });

        // Each key is the end tick minus 100, or -1 when the object has no timeout, trade request
        // or harvest request. Farm's 150 gives 50.
        Assert.Equal([300, 200, 100, -1, -1, -1, 50], objects.Select(o => (int)o.GetSortKey(SortMode.ExpirationTime, QuestTabType.Quests)));
        // Objects with a faction take its goodwill of 30, the player's own base takes 1000, and
        // objects with no faction take -1000.
        Assert.Equal([30, 30, -1000, -1000, 1000, -1000, 30], objects.Select(o => (int)o.GetSortKey(SortMode.Hostility, QuestTabType.Quests)));
        Assert.True(bumperCrop.IsQuest());
        Assert.Equal("Harvest request", bumperCrop.GetQuestLabel());
        // An expiration of 90 is already past at tick 100, so the farm stops counting as a quest.
        bumperCrop.GetComponent<WorldObjectComp_SettlementBumperCropComp>().expiration = 90;
        Assert.False(bumperCrop.IsQuest());
    }

    [Fact]
    public void JumpClosesTheTabAndSelectsTheRowsObject()
    {
        NewWorld();
        var tab = new QuestTabWindow();
        Find.WindowStack.Add(tab);

        // The second jump button belongs to Site, the row after Caravan request.
        Click.On("Jump to location", 2);
        Host.Draw(Find.WindowStack.WindowStackOnGUI);

        Assert.Empty(Find.WindowStack.Windows);
        Assert.Equal("Site", Find.WorldSelector.SingleSelectedObject.LabelCap);
        Assert.Equal(WorldRenderMode.Planet, Find.World.renderer.wantedMode);
    }

    /// <summary>
    /// Each QuestTab_ property replaces what the tab would otherwise work out from comps, factions
    /// and type.
    /// </summary>
    class OtherModSite : WorldObject
    {
        public string QuestTab_Label => "Signal";
        public int QuestTab_TicksLeft => 7;
        public int QuestTab_Hostility => 5;
        public bool QuestTab_IsQuest => true;
        public bool QuestTab_IsBase => true;
        public bool QuestTab_ShouldHide => label == "hidden";
        public string QuestTab_InspectString => "From another mod";
    }

    [Fact]
    public void OtherModsPropertiesOverrideHowAnObjectIsListed()
    {
        NewWorld();
        var site = Add(new OtherModSite(), "site", null, new TimeoutComp { timeoutEndTick = 900 });
        Add(new OtherModSite(), "hidden");
        var tab = new QuestTabWindow();

        // The properties win over the timeout's 800 ticks left and over the -1000 for having no
        // faction.
        Assert.Equal([7, 5], new[] { site.GetSortKey(SortMode.ExpirationTime, QuestTabType.Quests), site.GetSortKey(SortMode.Hostility, QuestTabType.Quests) });
        // The quest row shows Signal, and the object labelled hidden is left out.
        Assert.Equal(["Caravan request", "Signal", "Site"], Rows(tab));
        Assert.Contains("From another mod", Host.Draw(() => tab.DoWindowContents(TabRect)));
        tab.TabType = QuestTabType.Bases;
        // QuestTab_IsBase lists it among the bases, where its own label shows instead of the quest
        // label.
        Assert.Equal(["Bay", "Market", "site"], Rows(tab));
    }
}
