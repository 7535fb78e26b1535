/*
 * Before the main button bar draws, sets this mod's tab button to visible, or, when the setting is
 * on, visible only while the world renderer's wanted mode is the planet view.
 */
using System.Linq;
using HarmonyLib;
using RimWorld;
using RimWorld.Planet;
using Verse;

namespace Obrevex.QuestTab.Patches
{
    [HarmonyPatch(typeof(MainButtonsRoot), "DoButtons")]
    public static class MainButtonsRoot_DoButtons
    {
        public static void Prefix()
        {
            var desiredVisible = true;
            if (QuestTabMod.Settings.HideTabWhenNotOnWorldMenu)
            {
                desiredVisible = (Find.World.renderer.wantedMode == WorldRenderMode.Planet);
            }
            // First throws if no button def with this name is loaded.
            DefDatabase<MainButtonDef>.AllDefs.First(d => d.defName == "Obrevex_QuestTab_MainButtonDef_Quests").buttonVisible = desiredVisible;
        }
    }
}
