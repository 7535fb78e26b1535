/*
 * Mod entry point: the static constructor applies every Harmony patch in this assembly, and the
 * instance constructor loads the saved settings into a static property and probes the optional
 * assembly. The settings page draws one checkbox bound by ref to that settings object.
 */
using System.Reflection;
using HarmonyLib;
using Obrevex.QuestTab.Compatability;
using Obrevex.QuestTab.Patches;
using UnityEngine;
using Verse;

namespace Obrevex.QuestTab
{
    [StaticConstructorOnStartup]
    public class QuestTabMod : Mod
    {
        public static Harmony HarmonyInstance { get; } = new Harmony("Obrevex.QuestTab.QuestTabMod");

        public static QuestTabModSettings Settings { get; private set; }

        public override string SettingsCategory()
        {
            return "Quest Tab";
        }

        static QuestTabMod()
        {
            // Runs once per process, before the first instance is built, so patches are applied
            // only once.
            HarmonyInstance.PatchAll(Assembly.GetExecutingAssembly());
        }

        public QuestTabMod(ModContentPack content) : base(content)
        {
            Settings = GetSettings<QuestTabModSettings>();
            // A null result is only logged; the constructor still goes on to probe the optional
            // assembly.
            if (Settings == null)
            {
                Log.Error("Unable to load QuestTabModSettings.");
            }
            MoreFactionInteraction.Load();
        }

        public override void DoSettingsWindowContents(Rect inRect)
        {
            var listingStandard = new Listing_Standard();
            listingStandard.Begin(inRect);
            listingStandard.CheckboxLabeled("Hide tab when not on the world menu.", ref Settings.HideTabWhenNotOnWorldMenu);
            listingStandard.End();
            // This method runs on every draw of the settings page, so the settings are written
            // each time it is drawn.
            Settings.Write();
        }
    }

    public class QuestTabModSettings : ModSettings
    {
        /// <summary>
        /// False by default, so the tab shows everywhere; ExposeData saves it under the field's
        /// name, so renaming the field changes the saved key.
        /// </summary>
        public bool HideTabWhenNotOnWorldMenu = false;

        public override void ExposeData()
        {
            base.ExposeData();
            Scribe_Values.Look(ref HideTabWhenNotOnWorldMenu, nameof(HideTabWhenNotOnWorldMenu));
        }
    }
}
