/*
 * Lets filth spawn only by chance: a Harmony prefix on GenSpawn.Spawn rolls a number and compares
 * it with the filth's chance setting for home or outside cells.
 */
using HarmonyLib;
using System.Linq;
using UnityEngine;
using Verse;

namespace Obrevex.NoDirt {
    [HarmonyPatch(typeof(GenSpawn), "Spawn", new System.Type[] { typeof(Thing), typeof(IntVec3), typeof(Map), typeof(Rot4), typeof(bool) })]
    class GenSpawn_Spawn_Patch {
        public static bool Prefix(ref Thing newThing, ref IntVec3 loc, ref Map map) {
            if (!newThing.def.IsFilth) return true;

            var roll = Rand.Range(0, 100);
            var isHome = map.areaManager.Home.ActiveCells.Contains(loc);
            var chance = NoDirt.GetChance(newThing.def.defName, isHome);

            if (Prefs.DevMode) {
                Log.Message(string.Format("NoDirt => {0}: {1} / {2} => {3}", newThing.def.defName, roll, chance, (roll < chance)));
            }
            // Returning false skips the original Spawn. A chance of 0 blocks every roll, since no
            // roll is below 0.
            return (roll < chance);
        }
    }
}
