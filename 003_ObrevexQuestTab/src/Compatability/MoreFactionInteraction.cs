/*
 * Loads an optional assembly by name and, if that works, resolves one component type from it for
 * later component lookups on world objects. Any failure to load or resolve leaves the type null,
 * and callers treat null as the mod being absent.
 */
using System;
using System.Reflection;

namespace Obrevex.QuestTab.Compatability
{
    public static class MoreFactionInteraction
    {
        public const string AssemblyName = "MoreFactionInteraction";
        public const string SettlementBumperCropCompTypeName = "MoreFactionInteraction.World_Incidents.WorldObjectComp_SettlementBumperCropComp";

        /// <summary>
        /// Stays null until Load resolves it; a type name not found in the assembly also yields
        /// null.
        /// </summary>
        public static Type SettlementBumperCropComp { get; private set; }

        public static void Load()
        {
            try
            {
                // Assembly.Load throws when the assembly cannot be found, so the empty catch below
                // is what turns an absent mod into a silent no-op.
                var assembly = Assembly.Load(AssemblyName);
                if (assembly == null)
                {
                    return;
                }
                SettlementBumperCropComp = assembly.GetType(SettlementBumperCropCompTypeName);
            }
            catch { }
        }
    }
}
