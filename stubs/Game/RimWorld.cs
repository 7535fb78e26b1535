// Stand-in for the game's own screens (namespace RimWorld): the main menu, the bottom bar of main
// buttons and their tab windows, factions and the camera jump.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using RimWorld.Planet;
using UnityEngine;
using Verse;

namespace RimWorld
{
    public class ListableOption
    {
        public string label;
        public Action action;

        public ListableOption(string label, Action action)
        {
            this.label = label;
            this.action = action;
        }
    }

    public static class MainMenuDrawer
    {
        /// <summary>Builds the main menu's options (local 2) and draws each as a button; a click runs its action.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DoMainMenuControls(Rect rect)
        {
            var buttonHeight = 45f;
            var buttonRect = new Rect(rect.x, rect.y, rect.width, buttonHeight);
            // Only Tutorial, New colony and Mod settings are listed here; RimWorld's main menu
            // also offers entries such as loading a game, options and quitting.
            var options = new List<ListableOption>();
            var tutorialLabel = "Tutorial".Translate();
            options.Add(new ListableOption(tutorialLabel, () => Find.StartNewGame()));
            // Here New colony starts a game at once; in RimWorld it opens the scenario selection
            // page first.
            options.Add(new ListableOption("NewColony".Translate(), () => Find.StartNewGame()));
            if (Startup.Mods.Any(m => !string.IsNullOrEmpty(m.SettingsCategory())))
            {
                options.Add(new ListableOption("ModSettings".Translate(), () => Find.WindowStack.Add(new Dialog_ModSettingsList())));
            }
            foreach (var option in options)
            {
                if (Widgets.ButtonText(buttonRect, option.label))
                {
                    option.action();
                }
                buttonRect.y += buttonHeight;
            }
        }
    }

    /// <summary>The game's list of mod settings: a button for each mod that names a settings category.</summary>
    public class Dialog_ModSettingsList : Window
    {
        public override void DoWindowContents(Rect inRect)
        {
            foreach (var mod in Startup.Mods.Where(m => !string.IsNullOrEmpty(m.SettingsCategory())))
            {
                if (Widgets.ButtonText(inRect, mod.SettingsCategory()))
                {
                    Close();
                    Find.WindowStack.Add(new Dialog_ModSettings(mod));
                }
            }
        }
    }

    public class Dialog_ModSettings : Window
    {
        readonly Mod mod;

        public Dialog_ModSettings(Mod mod)
        {
            this.mod = mod;
        }

        public override void DoWindowContents(Rect inRect)
        {
            Widgets.Label(inRect, mod.SettingsCategory());
            mod.DoSettingsWindowContents(inRect);
        }
    }

    public class MainButtonDef : Def
    {
        public Type tabWindowClass;
        public bool buttonVisible = true;
        MainTabWindow tabWindow;

        public MainTabWindow TabWindow => tabWindow ?? (tabWindow = (MainTabWindow)Activator.CreateInstance(tabWindowClass));
    }

    /// <summary>The bottom bar: a button for each visible MainButtonDef opens its tab window.</summary>
    public class MainButtonsRoot
    {
        public void MainButtonsOnGUI() => DoButtons();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoButtons()
        {
            foreach (var def in DefDatabase<MainButtonDef>.AllDefs.Where(d => d.buttonVisible).ToList())
            {
                if (Widgets.ButtonText(new Rect(), def.label))
                {
                    Find.WindowStack.Add(def.TabWindow);
                }
            }
        }
    }

    public abstract class MainTabWindow : Window
    {
        public virtual Vector2 RequestedTabSize => new Vector2(1010f, 640f);

        public override Vector2 InitialSize => RequestedTabSize;

        public override void DoWindowContents(Rect inRect) { }
    }

    public class Faction
    {
        public string Name;
        public Dictionary<Faction, int> goodwill = new Dictionary<Faction, int>();

        public int GoodwillWith(Faction other) => goodwill.TryGetValue(other, out var value) ? value : 0;
    }

    public class FactionManager
    {
        public Faction OfPlayer { get; } = new Faction { Name = "Player" };
    }

    public static class CameraJumper
    {
        /// <summary>Jumps to the world and selects the target's world object.</summary>
        public static void TryJumpAndSelect(GlobalTargetInfo target)
        {
            Find.World.renderer.wantedMode = WorldRenderMode.Planet;
            Find.WorldSelector.SingleSelectedObject = target.WorldObject;
        }
    }
}
