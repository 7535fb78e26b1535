/*
 * Checks that the main menu, patched by a transpiler from the no-tutorial mod, draws without
 * Tutorial and keeps the button after it.
 */
using HarmonyLib;
using RimWorld;
using UnityEngine;
using Verse;
using Xunit;

public class NoTutorialButtonTests
{
    [Fact]
    public void MainMenuLosesTutorialAndKeepsTheOptionsAfterIt()
    {
        Host.Start();
        var world = Find.World;
        // The queued click is taken during the drawing pass below and starts a new world.
        Click.On("New colony");

        var lines = Host.Draw(() => MainMenuDrawer.DoMainMenuControls(new Rect(0f, 0f, 170f, 400f)));

        Assert.Equal(["[New colony]", "[Mod settings]"], lines);
        Assert.DoesNotContain("[Tutorial]", lines);
        Assert.NotSame(world, Find.World);
        var patches = Harmony.GetPatchInfo(AccessTools.Method(typeof(MainMenuDrawer), nameof(MainMenuDrawer.DoMainMenuControls)));
        Assert.Contains(patches.Transpilers, p => p.owner == "Obrevex.NoTutorialButton");
    }
}
