// Stand-in for the More Faction Interaction mod: a settlement's request for help with its harvest,
// active until its expiration tick.
using RimWorld.Planet;
using Verse;

namespace MoreFactionInteraction.World_Incidents
{
    public class WorldObjectComp_SettlementBumperCropComp : WorldObjectComp
    {
        public int expiration = -1;

        public bool ActiveRequest => expiration > Find.TickManager.TicksGame;
    }
}
