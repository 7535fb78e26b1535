/*
 * Builds the mod's settings page once defs are loaded, and serves the filth spawn chances that the
 * spawn prefix reads. For each filth def, sorted by name, it registers a toggle button and two
 * integer chances, one for home cells and one for outside, keyed as defName_area. A top-level
 * button and the per-filth buttons flip in-memory flags, and visibility predicates read those
 * flags. A chance shows only while both the global flag and that filth's flag are on.
 */
using HugsLib;
using HugsLib.Settings;
using HugsLib.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Verse;

namespace Obrevex.NoDirt {
    [StaticConstructorOnStartup]
    public class NoDirt : ModBase {
        const string STR_Settings_In_Home = "settings_in_home";
        const string STR_Settings_Outside_Home = "settings_outside_home";
        const string STR_Settings_Chance_Label = "settings_chance_label";
        const string STR_Settings_Filth_Label = "settings_filth_label";
        const string STR_Settings_Filth_Desc = "settings_filth_desc";
        const string STR_Settings_Filth_Title = "settings_filth_title";
        const string STR_Setting_ShowToggles_Btn = "setting_showToggles_btn";

        public static ModSettingsPack NoDirtSettings { get; private set; }
        public override string ModIdentifier { get => "Obrevex.NoDirt"; }

        /// <summary>
        /// Expanded flag for each filth, keyed by defName. Each key is set before that filth's
        /// settings are made, so the predicates that index it find it.
        /// </summary>
        Dictionary<string, bool> showFilthMap = new Dictionary<string, bool>();
        bool showSettings = false;
        private void toggleShowSettings() => showSettings = !showSettings;
        private bool getShowSettings() => showSettings;

        /// <summary>
        /// For defName Foo and a home cell, this reads key Foo_settings_in_home and parses it.
        /// NoDirtSettings must already be assigned by DefsLoaded.
        /// </summary>
        public static int GetChance(string defName, bool isHome) =>
            int.Parse(NoDirtSettings.PeekValue(defName + "_" + (isHome ? STR_Settings_In_Home : STR_Settings_Outside_Home)));

        public override void DefsLoaded() {
            base.DefsLoaded();

            // Stored statically so the static GetChance can reach the settings without a mod
            // instance.
            NoDirtSettings = Settings;

            var allFilth = from td in DefDatabase<ThingDef>.AllDefs
                           where td.IsFilth
                           let defName = td.defName
                           orderby defName
                           select defName;

            makeSettingsCategoryToggle(STR_Settings_Chance_Label, toggleShowSettings);

            foreach (var filthName in allFilth) {
                showFilthMap[filthName] = false;

                // Each filth's button shows only while the top-level toggle is on. The lambda
                // takes the foreach variable, which is fresh on every iteration.
                makeSettingsCategoryToggle(filthName, () => toggleFilth(filthName), filthName)
                    .VisibilityPredicate = getShowSettings;

                makeFilthSetting(filthName, STR_Settings_In_Home);
                makeFilthSetting(filthName, STR_Settings_Outside_Home);
            }
        }

        void makeFilthSetting(string filthName, string area) {
            // The default of 0 means a filth with no saved value never spawns. The validator keeps
            // values within 0 to 100.
            var handle = Settings.GetHandle<int>(
                $"{filthName}_{area}",
                Translator.Translate(STR_Settings_Filth_Label, filthName, Translator.Translate(area)),
                Translator.Translate(STR_Settings_Filth_Desc, filthName, Translator.Translate(area)),
                0,
                Validators.IntRangeValidator(0, 100));

            handle.VisibilityPredicate = () => showFilthMap[filthName] && showSettings;
            handle.Title = Translator.Translate(STR_Settings_Filth_Title, filthName, Translator.Translate(area));
        }

        void toggleFilth(string filthName) {
            showFilthMap[filthName] = !showFilthMap[filthName];
        }

        SettingHandle makeSettingsCategoryToggle(string labelId, Action buttonAction, string label = null) {
            var handle = Settings.GetHandle(labelId, label ?? Translator.Translate(labelId), null, false);

            // These are unsaved button rows. The drawer replaces the default control and returns
            // false, so the handle's value does not change.
            handle.Unsaved = true;
            handle.CustomDrawer = (Rect rect) => {
                if (Widgets.ButtonText(rect, Translator.Translate(STR_Setting_ShowToggles_Btn))) buttonAction();
                return false;
            };

            return handle;
        }
    }
}
