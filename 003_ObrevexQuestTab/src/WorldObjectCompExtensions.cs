/*
 * Reads expiration data from trade request components and, by reflection, from the optional mod's
 * component, giving remaining time as the expiration tick minus the current game tick.
 */
using RimWorld;
using RimWorld.Planet;
using Verse;

namespace Obrevex.QuestTab
{
    public static class WorldObjectCompExtensions
    {
        public static bool MfiBumperCropComp_ActiveRequest(this WorldObjectComp settlementBumperCropComp)
        {
            // Requires the component to have a bool ActiveRequest property; otherwise the read or
            // the cast throws.
            return (bool)settlementBumperCropComp.GetInstanceProperty("ActiveRequest");
        }

        public static int MfiBumperCropComp_Expiration(this WorldObjectComp settlementBumperCropComp)
        {
            return (int)settlementBumperCropComp.GetInstanceField("expiration");
        }

        public static int MfiBumperCropComp_TicksLeft(this WorldObjectComp settlementBumperCropComp)
        {
            // Example: expiration 60000 at game tick 45000 gives 15000; an expiration already
            // passed gives a negative value.
            return settlementBumperCropComp.MfiBumperCropComp_Expiration() - Find.TickManager.TicksGame;
        }

        public static int TicksLeft(this TradeRequestComp tradeRequestComp)
        {
            return tradeRequestComp.expiration - Find.TickManager.TicksGame;
        }
    }
}
