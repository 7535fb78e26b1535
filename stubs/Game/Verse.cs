// Stand-in for the game's core (namespace Verse): its start-up, defs, keyed strings and mods.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using RimWorld;
using RimWorld.Planet;
using UnityEngine;

namespace Verse
{
    /// <summary>The start-up runs the class constructor of each type that carries this.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class StaticConstructorOnStartupAttribute : Attribute { }

    /// <summary>
    /// Starts the game on the given mod folders, in their order: loads each folder's assemblies,
    /// creates each Mod subclass, loads Defs and keyed strings, then runs the static constructors.
    /// </summary>
    public static class Startup
    {
        public static string ConfigFolder { get; private set; }
        public static List<ModContentPack> RunningMods { get; } = new List<ModContentPack>();
        public static List<Mod> Mods { get; } = new List<Mod>();

        public static void Run(string configFolder, params string[] modFolders)
        {
            ConfigFolder = Directory.CreateDirectory(configFolder).FullName;
            RunningMods.AddRange(modFolders.Select(folder => new ModContentPack(folder)));
            foreach (var pack in RunningMods)
            {
                pack.Assemblies.AddRange(Files(pack.RootDir, "Assemblies", "*.dll").Select(Assembly.LoadFrom));
            }
            foreach (var pack in RunningMods)
            {
                var modTypes = pack.Assemblies.SelectMany(a => a.GetTypes()).Where(t => t.IsSubclassOf(typeof(Mod)) && !t.IsAbstract);
                Mods.AddRange(modTypes.Select(t => (Mod)Activator.CreateInstance(t, pack)));
            }
            foreach (var file in RunningMods.SelectMany(pack => Files(pack.RootDir, "Defs", "*.xml")))
            {
                foreach (var element in XElement.Load(file).Elements())
                {
                    LoadDef(element);
                }
            }
            foreach (var file in RunningMods.SelectMany(pack => Files(pack.RootDir, "Languages/English/Keyed", "*.xml")))
            {
                foreach (var element in XElement.Load(file).Elements())
                {
                    Translator.keyed[element.Name.LocalName] = element.Value;
                }
            }
            foreach (var type in RunningMods.SelectMany(pack => pack.Assemblies).SelectMany(a => a.GetTypes()))
            {
                if (type.IsDefined(typeof(StaticConstructorOnStartupAttribute), false))
                {
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                }
            }
        }

        static IEnumerable<string> Files(string rootDir, string folder, string pattern)
        {
            var path = Path.Combine(rootDir, folder);
            return Directory.Exists(path) ? Directory.GetFiles(path, pattern, SearchOption.AllDirectories).OrderBy(f => f) : Enumerable.Empty<string>();
        }

        /// <summary>The element's name is the def class; each child element sets the field of its name.</summary>
        static void LoadDef(XElement element)
        {
            var def = (Def)Activator.CreateInstance(typeof(Def).Assembly.GetTypes().First(t => t.Name == element.Name.LocalName));
            foreach (var child in element.Elements())
            {
                var field = def.GetType().GetField(child.Name.LocalName);
                field.SetValue(def, field.FieldType == typeof(Type) ? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(child.Value)).First(t => t != null)
                    : field.FieldType.IsEnum ? Enum.Parse(field.FieldType, child.Value)
                    : Convert.ChangeType(child.Value, field.FieldType, CultureInfo.InvariantCulture));
            }
            typeof(DefDatabase<>).MakeGenericType(def.GetType()).GetMethod("Add").Invoke(null, new object[] { def });
        }
    }

    /// <summary>A mod folder: its About/About.xml and the assemblies loaded from its Assemblies/.</summary>
    public class ModContentPack
    {
        public string RootDir { get; }
        public string PackageId { get; }
        public List<Assembly> Assemblies { get; } = new List<Assembly>();

        public ModContentPack(string rootDir)
        {
            RootDir = rootDir;
            var about = XElement.Load(Path.Combine(rootDir, "About", "About.xml"));
            PackageId = about.Element("packageId").Value;
        }
    }

    public abstract class Mod
    {
        public ModContentPack Content { get; }

        public Mod(ModContentPack content)
        {
            Content = content;
        }

        /// <summary>The mod's settings category in the game's list; none when empty.</summary>
        public virtual string SettingsCategory() => "";

        public virtual void DoSettingsWindowContents(Rect inRect) { }

        /// <summary>New settings, read back from the file that their last Write saved.</summary>
        public T GetSettings<T>() where T : ModSettings, new()
        {
            // Each call here builds a fresh instance and reads the file again, so a change shows
            // only after Write; RimWorld's Mod.GetSettings creates the instance once and returns
            // that same object on later calls.
            var settings = new T { path = Path.Combine(Startup.ConfigFolder, $"Mod_{Content.PackageId}_{typeof(T).Name}.xml") };
            if (File.Exists(settings.path))
            {
                Scribe_Values.saving = false;
                Scribe_Values.node = XElement.Load(settings.path);
                settings.ExposeData();
            }
            return settings;
        }
    }

    public abstract class ModSettings
    {
        internal string path;

        public virtual void ExposeData() { }

        public void Write()
        {
            Scribe_Values.saving = true;
            Scribe_Values.node = new XElement("SettingsBlock");
            ExposeData();
            Scribe_Values.node.Save(path);
        }
    }

    public static class Scribe_Values
    {
        internal static bool saving;
        internal static XElement node;

        /// <summary>Saves the value under its label, or loads it back (the default when it is missing).</summary>
        public static void Look<T>(ref T value, string label, T defaultValue = default(T))
        {
            if (saving)
            {
                // Writes every value, even one equal to defaultValue; RimWorld's
                // Scribe_Values.Look leaves out a value that equals its default unless it is
                // forced.
                node.Add(new XElement(label, value));
                return;
            }
            var element = node.Element(label);
            value = element == null ? defaultValue : (T)Convert.ChangeType(element.Value, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    public class Def
    {
        public string defName;
        public string label;
    }

    public enum ThingCategory
    {
        Item,
        Filth,
    }

    public class ThingDef : Def
    {
        public ThingCategory category;

        public bool IsFilth => category == ThingCategory.Filth;
    }

    public static class DefDatabase<T> where T : Def
    {
        static readonly List<T> defs = new List<T>();

        public static IEnumerable<T> AllDefs => defs;

        public static void Add(T def) => defs.Add(def);
    }

    public static class Translator
    {
        internal static readonly Dictionary<string, string> keyed = new Dictionary<string, string>();

        /// <summary>A key with no keyed string stays as it is.</summary>
        public static string Translate(this string key) => keyed.TryGetValue(key, out var text) ? text : key;

        /// <summary>The keyed string, formatted with the args.</summary>
        public static string Translate(this string key, params object[] args) => string.Format(key.Translate(), args);
    }

    public static class Log
    {
        public static void Message(string text) => Console.WriteLine(text);

        public static void Error(string text) => Console.WriteLine("Error: " + text);
    }

    public static class Prefs
    {
        public static bool DevMode { get; set; }
    }

    public static class Rand
    {
        static readonly Random random = new Random();

        /// <summary>From min up to max, max excluded.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public struct IntVec3
    {
        public int x, y, z;

        public IntVec3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Rot4 { }

    public class Thing
    {
        public ThingDef def;
        public IntVec3 Position;
    }

    public class Map
    {
        public AreaManager areaManager = new AreaManager();
        public List<Thing> spawnedThings = new List<Thing>();
    }

    public class AreaManager
    {
        public Area Home { get; } = new Area();
    }

    public class Area
    {
        public List<IntVec3> ActiveCells { get; } = new List<IntVec3>();
    }

    public static class GenSpawn
    {
        /// <summary>Places the thing on the map at loc and returns it.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Thing Spawn(Thing newThing, IntVec3 loc, Map map, Rot4 rot, bool respawningAfterLoad = false)
        {
            // Always places and returns the thing with no bounds check; RimWorld's GenSpawn.Spawn
            // logs an error and returns null for a cell outside the map.
            newThing.Position = loc;
            map.spawnedThings.Add(newThing);
            return newThing;
        }
    }

    public class TickManager
    {
        public int TicksGame { get; set; }
    }

    /// <summary>The running game's parts; the main menu's New colony starts a new one.</summary>
    public static class Find
    {
        public static WindowStack WindowStack { get; } = new WindowStack();
        public static TickManager TickManager { get; private set; }
        public static FactionManager FactionManager { get; private set; }
        public static World World { get; private set; }
        public static WorldSelector WorldSelector { get; private set; }
        public static Map CurrentMap { get; private set; }

        public static void StartNewGame()
        {
            TickManager = new TickManager();
            FactionManager = new FactionManager();
            World = new World();
            WorldSelector = new WorldSelector();
            CurrentMap = new Map();
        }
    }
}
