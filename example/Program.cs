// Plays the host: starts the game stand-in on its data and the mod folders, in the game's order,
// then runs one short session that prints each job's result.
using RimWorld;
using UnityEngine;
using Verse;

var root = AppContext.BaseDirectory;
while (!Directory.Exists(Path.Combine(root, "stubs")))
{
    root = Path.GetDirectoryName(root);
}
string[] folders = ["stubs/Core", "002_ObrevexNoTutorialButton"];
Startup.Run(Directory.CreateTempSubdirectory().FullName, folders.Select(f => Path.Combine(root, f)).ToArray());

Console.WriteLine("== Main menu (no Tutorial); clicking New colony starts a game");
Click.On("New colony");
MainMenuDrawer.DoMainMenuControls(new Rect(0f, 0f, 170f, 400f));
Console.WriteLine($"game started: {Find.World != null}");
