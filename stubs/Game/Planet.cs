// Stand-in for the game's world (namespace RimWorld.Planet): world objects, their comps, the
// renderer's mode and the selection.
using System;
using System.Collections.Generic;
using System.Linq;
using Verse;

namespace RimWorld.Planet
{
    public class World
    {
        public WorldObjectsHolder worldObjects = new WorldObjectsHolder();
        public WorldRenderer renderer = new WorldRenderer();
    }

    public enum WorldRenderMode
    {
        None,
        Planet,
    }

    public class WorldRenderer
    {
        public WorldRenderMode wantedMode;
    }

    public class WorldSelector
    {
        public WorldObject SingleSelectedObject { get; set; }
    }

    public class WorldObjectsHolder
    {
        public List<WorldObject> AllWorldObjects { get; } = new List<WorldObject>();
    }

    public class WorldObjectDef : Def { }

    public class WorldObject
    {
        public WorldObjectDef def;
        public string label;
        public List<WorldObjectComp> comps = new List<WorldObjectComp>();

        public Faction Faction { get; set; }

        /// <summary>
        /// Returns the label unchanged; RimWorld's LabelCap capitalizes its first letter.
        /// </summary>
        public string LabelCap => label;

        public T GetComponent<T>() where T : WorldObjectComp => comps.OfType<T>().FirstOrDefault();

        public WorldObjectComp GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>The faction, then each comp's line.</summary>
        public string GetInspectString() =>
            string.Join("\n", new[] { Faction == null ? null : "Faction: " + Faction.Name }.Concat(comps.Select(c => c.CompInspectStringExtra())).Where(s => !string.IsNullOrEmpty(s)));
    }

    public class SettlementBase : WorldObject { }

    public class Caravan : WorldObject { }

    public struct GlobalTargetInfo
    {
        public WorldObject WorldObject { get; }

        public GlobalTargetInfo(WorldObject worldObject)
        {
            WorldObject = worldObject;
        }
    }

    public class WorldObjectComp
    {
        public virtual string CompInspectStringExtra() => null;
    }

    public class TimeoutComp : WorldObjectComp
    {
        public int timeoutEndTick;

        public int TicksLeft => timeoutEndTick - Find.TickManager.TicksGame;

        public override string CompInspectStringExtra() => $"Leaves in {TicksLeft} ticks";
    }

    public class TradeRequestComp : WorldObjectComp
    {
        public int expiration = -1;

        public bool ActiveRequest => expiration > Find.TickManager.TicksGame;

        public override string CompInspectStringExtra() => ActiveRequest ? $"Trade request ends in {expiration - Find.TickManager.TicksGame} ticks" : null;
    }
}
