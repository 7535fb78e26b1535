// Plays the host: starts the game stand-in on its data and the mod folders, in the game's order,
// then runs one short session that prints each job's result.
using HugsLib;
using RimWorld;
using UnityEngine;
using Verse;

var root = AppContext.BaseDirectory;
while (!Directory.Exists(Path.Combine(root, "stubs")))
{
    root = Path.GetDirectoryName(root);
}
string[] folders = ["stubs/Core", "stubs/HugsLib", "001_ObrevexNoDirt", "002_ObrevexNoTutorialButton"];
Startup.Run(Directory.CreateTempSubdirectory().FullName, folders.Select(f => Path.Combine(root, f)).ToArray());

Console.WriteLine("== Main menu (no Tutorial); clicking New colony starts a game");
Click.On("New colony");
MainMenuDrawer.DoMainMenuControls(new Rect(0f, 0f, 170f, 400f));
Console.WriteLine($"game started: {Find.World != null}");

Console.WriteLine("\n== NoDirt: its settings screen, from Mod settings > HugsLib");
Click.On("Mod settings");
MainMenuDrawer.DoMainMenuControls(new Rect(0f, 0f, 170f, 400f));
Click.On("HugsLib");
Find.WindowStack.WindowStackOnGUI();
Console.WriteLine("-- at first");
Find.WindowStack.WindowStackOnGUI();
Console.WriteLine("-- clicking the chance toggle's Show");
Click.On("Show");
Find.WindowStack.WindowStackOnGUI();
Console.WriteLine("-- clicking FilthDirt's Show");
Click.On("Show", 4);
Find.WindowStack.WindowStackOnGUI();
Find.WindowStack.Windows.Clear();
Console.WriteLine($"type 150 into FilthDirt in home: {(HugsLibMod.TypeInto("FilthDirt_settings_in_home", "150") ? "taken" : "refused")}");
Console.WriteLine($"type 100 into FilthDirt in home: {(HugsLibMod.TypeInto("FilthDirt_settings_in_home", "100") ? "taken" : "refused")}");
Console.WriteLine($"type 0 into FilthDirt outside home: {(HugsLibMod.TypeInto("FilthDirt_settings_outside_home", "0") ? "taken" : "refused")}");

Console.WriteLine("\n== NoDirt: spawning FilthDirt 10 times in the home area and 10 times outside (dev mode on for the first outside)");
var map = Find.CurrentMap;
var home = new IntVec3(1, 0, 1);
map.areaManager.Home.ActiveCells.Add(home);
int Spawn(string defName, IntVec3 cell, int times) =>
    Enumerable.Range(0, times).Count(_ => GenSpawn.Spawn(new Thing { def = DefDatabase<ThingDef>.AllDefs.First(d => d.defName == defName) }, cell, map, new Rot4()) != null);
Console.WriteLine($"placed in home: {Spawn("FilthDirt", home, 10)} of 10");
Prefs.DevMode = true;
var outside = Spawn("FilthDirt", new IntVec3(5, 0, 5), 1);
Prefs.DevMode = false;
Console.WriteLine($"placed outside: {outside + Spawn("FilthDirt", new IntVec3(5, 0, 5), 9)} of 10");
Console.WriteLine($"Steel (not filth) placed outside: {Spawn("Steel", new IntVec3(5, 0, 5), 1)} of 1");
