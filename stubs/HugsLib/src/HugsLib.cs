// Stand-in for the HugsLib library mod: its ModBase classes, their settings packs and handles, the
// start-up that creates and patches them, and its screen in the game's mod settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using HarmonyLib;
using HugsLib.Settings;
using UnityEngine;
using Verse;

namespace HugsLib
{
    public abstract class ModBase
    {
        public abstract string ModIdentifier { get; }

        public ModSettingsPack Settings { get; internal set; }

        public virtual void DefsLoaded() { }
    }

    /// <summary>
    /// Creates each ModBase subclass of the loaded mods, gives it its settings pack, applies its
    /// assembly's Harmony patches under its identifier, then tells it that the defs have loaded.
    /// </summary>
    [StaticConstructorOnStartup]
    public static class HugsLibController
    {
        internal static readonly List<ModSettingsPack> Packs = new List<ModSettingsPack>();

        static HugsLibController()
        {
            var modTypes = Startup.RunningMods.SelectMany(pack => pack.Assemblies).SelectMany(a => a.GetTypes()).Where(t => t.IsSubclassOf(typeof(ModBase)) && !t.IsAbstract);
            foreach (var type in modTypes.ToList())
            {
                var mod = (ModBase)Activator.CreateInstance(type);
                Packs.Add(mod.Settings = new ModSettingsPack(mod.ModIdentifier));
                new Harmony(mod.ModIdentifier).PatchAll(type.Assembly);
                mod.DefsLoaded();
            }
        }
    }

    /// <summary>The settings screen: each pack's rows whose visibility predicate holds.</summary>
    public class HugsLibMod : Mod
    {
        public HugsLibMod(ModContentPack content) : base(content) { }

        public override string SettingsCategory() => "HugsLib";

        public override void DoSettingsWindowContents(Rect inRect)
        {
            foreach (var handle in HugsLibController.Packs.SelectMany(p => p.Handles).Where(IsShown))
            {
                Widgets.Label(inRect, handle.Title);
                if (handle.CustomDrawer != null)
                {
                    handle.CustomDrawer(inRect);
                }
                else
                {
                    Widgets.Label(inRect, handle.StringValue);
                }
            }
        }

        /// <summary>Types text into a shown row; its validator may refuse it. A value taken is saved.</summary>
        public static bool TypeInto(string settingName, string text)
        {
            var pack = HugsLibController.Packs.FirstOrDefault(p => p.Handles.Any(h => h.Name == settingName && IsShown(h)));
            var handle = pack?.Handles.First(h => h.Name == settingName);
            if (handle == null || handle.Validator?.Invoke(text) == false)
            {
                return false;
            }
            handle.StringValue = text;
            pack.Save();
            return true;
        }

        static bool IsShown(SettingHandle handle) => handle.VisibilityPredicate?.Invoke() ?? true;
    }
}

namespace HugsLib.Settings
{
    /// <summary>A mod's settings, saved to a file in the game's config folder and read back from it.</summary>
    public class ModSettingsPack
    {
        readonly string path;
        readonly Dictionary<string, string> stored = new Dictionary<string, string>();
        internal readonly List<SettingHandle> Handles = new List<SettingHandle>();

        internal ModSettingsPack(string modIdentifier)
        {
            path = Path.Combine(Startup.ConfigFolder, $"HugsLib_{modIdentifier}.xml");
            if (File.Exists(path))
            {
                foreach (var element in XElement.Load(path).Elements())
                {
                    stored[element.Name.LocalName] = element.Value;
                }
            }
        }

        /// <summary>The handle of that name; a new one starts at the stored value, else at the default.</summary>
        public SettingHandle<T> GetHandle<T>(string settingName, string title, string description, T defaultValue = default(T), Func<string, bool> validator = null)
        {
            var handle = (SettingHandle<T>)Handles.FirstOrDefault(h => h.Name == settingName);
            if (handle == null)
            {
                handle = new SettingHandle<T> { Name = settingName, Title = title, Description = description, Validator = validator, Value = defaultValue };
                if (stored.TryGetValue(settingName, out var text))
                {
                    handle.StringValue = text;
                }
                Handles.Add(handle);
            }
            return handle;
        }

        public string PeekValue(string settingName) => Handles.First(h => h.Name == settingName).StringValue;

        internal void Save() => new XElement("Settings", Handles.Where(h => !h.Unsaved).Select(h => new XElement(h.Name, h.StringValue))).Save(path);
    }

    public abstract class SettingHandle
    {
        public string Name { get; internal set; }
        public string Title { get; set; }
        public string Description { get; internal set; }
        public Func<string, bool> Validator { get; internal set; }
        public Func<bool> VisibilityPredicate { get; set; }
        /// <summary>Draws the row in place of its value; returns whether the value changed.</summary>
        public Func<Rect, bool> CustomDrawer { get; set; }
        /// <summary>Kept out of the saved settings.</summary>
        public bool Unsaved { get; set; }

        public abstract string StringValue { get; set; }
    }

    public class SettingHandle<T> : SettingHandle
    {
        public T Value { get; set; }

        public override string StringValue
        {
            get => Convert.ToString(Value, CultureInfo.InvariantCulture);
            set => Value = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}

namespace HugsLib.Utils
{
    public static class Validators
    {
        public static Func<string, bool> IntRangeValidator(int min, int max) =>
            text => int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) && value >= min && value <= max;
    }
}
