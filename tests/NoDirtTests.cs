using System.Xml.Linq;
using HugsLib;
using Obrevex.NoDirt;
using UnityEngine;
using Verse;
using Xunit;

public class NoDirtTests
{
    static ThingDef Def(string defName) => DefDatabase<ThingDef>.AllDefs.First(d => d.defName == defName);

    [Fact]
    public void FilthSpawnsByItsChanceInAndOutsideHome()
    {
        Host.Start();
        Find.StartNewGame();
        var map = Find.CurrentMap;
        var home = new IntVec3(1, 0, 1);
        var outside = new IntVec3(9, 0, 9);
        // Only this cell is in the home area. Blood gets 100 there and 0 elsewhere, so every spawn
        // inside passes and every spawn outside is blocked, whatever the roll.
        map.areaManager.Home.ActiveCells.Add(home);
        NoDirt.NoDirtSettings.GetHandle<int>("FilthBlood_settings_in_home", null, null).Value = 100;
        NoDirt.NoDirtSettings.GetHandle<int>("FilthBlood_settings_outside_home", null, null).Value = 0;

        var inHome = Enumerable.Range(0, 10).Count(_ => GenSpawn.Spawn(new Thing { def = Def("FilthBlood") }, home, map, new Rot4()) != null);
        Prefs.DevMode = true;
        // With dev mode on, the blocked spawn prints one line: a number, the outside chance 0 and
        // False.
        var log = Host.Draw(() => Assert.Null(GenSpawn.Spawn(new Thing { def = Def("FilthBlood") }, outside, map, new Rot4())));
        Prefs.DevMode = false;
        var steel = GenSpawn.Spawn(new Thing { def = Def("Steel") }, outside, map, new Rot4());

        Assert.Equal(10, inHome);
        Assert.Matches(@"^NoDirt => FilthBlood: \d+ / 0 => False$", Assert.Single(log));
        Assert.Same(steel, map.spawnedThings.Last());
        // Eleven is the ten blood filths plus the steel, because the blocked spawn added nothing.
        Assert.Equal(11, map.spawnedThings.Count);
    }

    [Fact]
    public void SettingsRowsShowAsTheirTogglesAreClickedAndOnlyValuesAreSaved()
    {
        Host.Start();
        var screen = Startup.Mods.OfType<HugsLibMod>().Single();
        string[] Draw() => Host.Draw(() => screen.DoSettingsWindowContents(new Rect(0f, 0f, 500f, 500f)));

        // Only the header and its toggle show at first, and typing into a row that is not shown
        // returns false.
        Assert.Equal(["Filth spawn chances", "[Show]"], Draw());
        Assert.False(HugsLibMod.TypeInto("FilthDirt_settings_in_home", "50"));
        Click.On("Show");
        Assert.Equal(["Filth spawn chances", "[Show]", "FilthAsh", "[Show]", "FilthBlood", "[Show]", "FilthDirt", "[Show]"], Draw());
        // The fourth Show button is the one after FilthDirt, and its two chance rows then appear
        // below it at 0.
        Click.On("Show", 4);
        Assert.Equal(["FilthDirt", "[Show]", "FilthDirt chance in home", "0", "FilthDirt chance outside home", "0"], Draw()[6..]);

        // 150 lies outside 0 to 100 and is refused, so the stored value stays 0.
        Assert.False(HugsLibMod.TypeInto("FilthDirt_settings_in_home", "150"));
        Assert.Equal("0", NoDirt.NoDirtSettings.PeekValue("FilthDirt_settings_in_home"));
        Assert.True(HugsLibMod.TypeInto("FilthDirt_settings_in_home", "40"));
        Assert.Equal(40, NoDirt.GetChance("FilthDirt", true));
        Assert.Equal("Chance in percent (0 to 100) that FilthDirt spawns outside home.",
            NoDirt.NoDirtSettings.GetHandle<int>("FilthDirt_settings_outside_home", null, null).Description);
        // Only the chance values are written, not the header or the per-def toggle rows.
        var saved = XElement.Load(Path.Combine(Startup.ConfigFolder, "HugsLib_Obrevex.NoDirt.xml"));
        Assert.Equal("40", saved.Element("FilthDirt_settings_in_home").Value);
        Assert.Null(saved.Element("settings_chance_label"));
        Assert.Null(saved.Element("FilthDirt"));
    }
}
