// Plays the host: starts the game stand-in on its data and the mod folders, in the game's order,
// then runs one short session that prints each job's result.
using HugsLib;
using MoreFactionInteraction.World_Incidents;
using Obrevex.QuestTab;
using RimWorld;
using RimWorld.Planet;
using UnityEngine;
using Verse;

var root = AppContext.BaseDirectory;
while (!Directory.Exists(Path.Combine(root, "stubs")))
{
    root = Path.GetDirectoryName(root);
}
// Startup.Run handles the packs in this order at each step, so a later folder's keyed string for
// the same key replaces an earlier one.
string[] folders = ["stubs/Core", "stubs/HugsLib", "001_ObrevexNoDirt", "002_ObrevexNoTutorialButton",
    "stubs/MoreFactionInteraction", "003_ObrevexQuestTab"];
// A new temporary config folder holds no settings file, so settings start at their defaults.
Startup.Run(Directory.CreateTempSubdirectory().FullName, folders.Select(f => Path.Combine(root, f)).ToArray());

Console.WriteLine("== Main menu (no Tutorial); clicking New colony starts a game");
// Click only matches buttons drawn after it is set; New colony's action creates the world, map and
// managers used below.
Click.On("New colony");
MainMenuDrawer.DoMainMenuControls(new Rect(0f, 0f, 170f, 400f));
Console.WriteLine($"game started: {Find.World != null}");

void OpenModSettings(string category)
{
    Click.On("Mod settings");
    // This pass adds the settings list. The next pass draws the list, which closes itself and adds
    // the mod's settings dialog. That dialog is drawn only on a later pass, because
    // WindowStackOnGUI loops over a copy of the window list.
    MainMenuDrawer.DoMainMenuControls(new Rect(0f, 0f, 170f, 400f));
    Click.On(category);
    Find.WindowStack.WindowStackOnGUI();
}

Console.WriteLine("\n== NoDirt: its settings screen, from Mod settings > HugsLib");
OpenModSettings("HugsLib");
Console.WriteLine("-- at first");
Find.WindowStack.WindowStackOnGUI();
Console.WriteLine("-- clicking the chance toggle's Show");
Click.On("Show");
Find.WindowStack.WindowStackOnGUI();
Console.WriteLine("-- clicking FilthDirt's Show");
// Picks the fourth Show: Click.Hits counts 4 down to 3, 2 and 1 on the first three matches and
// hits at 0.
Click.On("Show", 4);
Find.WindowStack.WindowStackOnGUI();
// Refused when no shown row has that name or its validator rejects the text; a taken value is
// saved to the pack's file.
void Type(string row, string text) => Console.WriteLine($"typing {text} into {row}: {(HugsLibMod.TypeInto(row, text) ? "taken" : "refused")}");
Type("FilthDirt_settings_in_home", "150");
Type("FilthDirt_settings_in_home", "100");
Type("FilthDirt_settings_outside_home", "0");
Find.WindowStack.Windows.Clear();

Console.WriteLine("\n== NoDirt: spawning FilthDirt 10 times in the home area and 10 times outside (dev mode on for the first outside)");
var map = Find.CurrentMap;
var home = new IntVec3(1, 0, 1);
map.areaManager.Home.ActiveCells.Add(home);
// Counts non-null GenSpawn.Spawn results, so a refused placement lowers the count; First throws
// for an unknown defName.
int Spawn(string defName, IntVec3 cell, int times) =>
    Enumerable.Range(0, times).Count(_ => GenSpawn.Spawn(new Thing { def = DefDatabase<ThingDef>.AllDefs.First(d => d.defName == defName) }, cell, map, new Rot4()) != null);
Console.WriteLine($"placed in home: {Spawn("FilthDirt", home, 10)} of 10");
Prefs.DevMode = true;
var outside = Spawn("FilthDirt", new IntVec3(5, 0, 5), 1);
Prefs.DevMode = false;
Console.WriteLine($"placed outside: {outside + Spawn("FilthDirt", new IntVec3(5, 0, 5), 9)} of 10");
Console.WriteLine($"Steel (not filth) placed outside: {Spawn("Steel", new IntVec3(5, 0, 5), 1)} of 1");

Console.WriteLine("\n== QuestTab: a small world at tick 1000");
// Timers read this tick: the Bandit camp ends at 3000, leaving 2000 ticks, the Abandoned camp
// leaves 1000, and the Union Market's request, due at 6000, shows 5000.
Find.TickManager.TicksGame = 1000;
var player = Find.FactionManager.OfPlayer;
var union = new Faction { Name = "Iron Union", goodwill = { [player] = 60 } };
var raiders = new Faction { Name = "Red Raiders", goodwill = { [player] = -80 } };
T Add<T>(T worldObject, string defName, string label, Faction faction, params WorldObjectComp[] comps) where T : WorldObject
{
    worldObject.def = new WorldObjectDef { defName = defName };
    worldObject.label = label;
    worldObject.Faction = faction;
    worldObject.comps.AddRange(comps);
    Find.World.worldObjects.AllWorldObjects.Add(worldObject);
    return worldObject;
}
Add(new SettlementBase(), "Settlement", "Homestead", player);
Add(new SettlementBase(), "Settlement", "Union Hold", union);
Add(new SettlementBase(), "Settlement", "Raider Den", raiders);
Add(new WorldObject(), "Site", "Bandit camp", raiders, new TimeoutComp { timeoutEndTick = 3000 });
Add(new WorldObject(), "AbandonedCamp", "Abandoned camp", null, new TimeoutComp { timeoutEndTick = 2000 });
Add(new SettlementBase(), "Settlement", "Union Market", union, new TradeRequestComp { expiration = 6000 });
Add(new SettlementBase(), "Settlement", "Union Farm", union, new WorldObjectComp_SettlementBumperCropComp { expiration = 4000 });
Add(new Caravan(), "Caravan", "Player caravan", player);
Add(new OtherModSite { QuestTab_Label = "Ancient signal", QuestTab_TicksLeft = 500, QuestTab_IsQuest = true, QuestTab_InspectString = "A signal from the stars" }, "OtherModSite", "Signal", null);
Add(new OtherModSite { QuestTab_ShouldHide = true }, "OtherModSite", "Hidden outpost", null);
foreach (var worldObject in Find.World.worldObjects.AllWorldObjects)
{
    // Inspect lines are joined with newlines, shown here as semicolons; an object with no faction
    // and no comps prints nothing after the colon.
    Console.WriteLine($"{worldObject.LabelCap} ({worldObject.GetType().Name}): {worldObject.GetInspectString().Replace("\n", "; ")}");
}

void BottomBar(string where, WorldRenderMode mode)
{
    Find.World.renderer.wantedMode = mode;
    Console.WriteLine($"-- bottom bar on the {where}:");
    new MainButtonsRoot().MainButtonsOnGUI();
}
Console.WriteLine("\n== QuestTab: the Quests button, with the setting off, then on");
BottomBar("map", WorldRenderMode.None);
BottomBar("world", WorldRenderMode.Planet);
Console.WriteLine("-- Mod settings > Quest Tab, clicking its checkbox");
OpenModSettings("Quest Tab");
Click.On("Hide tab when not on the world menu.");
// The first pass flips the checkbox through the pending click; the second prints its new state.
Find.WindowStack.WindowStackOnGUI();
Find.WindowStack.WindowStackOnGUI();
Find.WindowStack.Windows.Clear();
var questTabMod = Startup.Mods.OfType<QuestTabMod>().Single();
// GetSettings reads the saved file into a new object, so this shows only what was written.
Console.WriteLine($"read back by the next GetSettings: HideTabWhenNotOnWorldMenu = {questTabMod.GetSettings<QuestTabModSettings>().HideTabWhenNotOnWorldMenu}");
BottomBar("map", WorldRenderMode.None);
BottomBar("world", WorldRenderMode.Planet);

Console.WriteLine("\n== QuestTab: clicking Quests opens the tab");
Click.On("Quests");
new MainButtonsRoot().MainButtonsOnGUI();
Find.WindowStack.WindowStackOnGUI();
void Pick(string dropdown, string option)
{
    Console.WriteLine($"\n-- clicking {dropdown}, then {option} in its menu:");
    var output = Console.Out;
    // Output is muted so that the tab's redraw in the pass that clicks the dropdown, which adds
    // the FloatMenu, is not printed.
    Console.SetOut(TextWriter.Null);
    Click.On(dropdown);
    Find.WindowStack.WindowStackOnGUI();
    Console.SetOut(output);
    Click.On(option);
    // Draws only the newest window, the menu: its option runs and closes the menu, and the next
    // pass prints the tab. The dropdown argument must match that button's label as currently
    // drawn.
    Find.WindowStack.Windows.Last().DoWindowContents(new Rect(0f, 0f, 300f, 300f));
    Console.WriteLine("--");
    Find.WindowStack.WindowStackOnGUI();
}
Pick("Alphabetical", "Expiration Time");
Pick("Ascending", "Descending");
Pick("Quests", "All World Objects");
Pick("All World Objects", "Bases");
Pick("Alphabetical", "Hostility");

Console.WriteLine("\n-- clicking the second row's Jump to location");
var tab = Find.WindowStack.Windows.Single();
Click.On("Jump to location", 2);
Find.WindowStack.WindowStackOnGUI();
Console.WriteLine($"selected: {Find.WorldSelector.SingleSelectedObject.LabelCap}; world shown: {Find.World.renderer.wantedMode == WorldRenderMode.Planet}; tab open: {Find.WindowStack.Windows.Contains(tab)}");

/// <summary>A world object of another mod that tells the Quest tab how to list it.</summary>
class OtherModSite : WorldObject
{
    public string QuestTab_Label { get; set; }
    public int QuestTab_TicksLeft { get; set; }
    public bool QuestTab_IsQuest { get; set; }
    public bool QuestTab_ShouldHide { get; set; }
    public string QuestTab_InspectString { get; set; }
}
