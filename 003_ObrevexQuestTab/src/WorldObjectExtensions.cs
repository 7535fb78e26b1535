/*
 * Sorts world objects into the tab's three views, picks their displayed label and inspect text,
 * and computes the key each sort mode orders by. Each question is answered first by the matching
 * property on the object's own type, if it has one. Only when that is missing does the code look
 * at built-in components, trade requests and then the optional mod's component. ShouldHide
 * overrides every classification. The window calls FilterByQuestTabType and then GetSortKey for
 * each listed object on every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obrevex.QuestTab.Compatability;
using Obrevex.QuestTab.MainTabWindow;
using RimWorld;
using RimWorld.Planet;
using UnityEngine;
using Verse;

namespace Obrevex.QuestTab
{
    public static class WorldObjectExtensions
    {
        public static object GetSortKey(this WorldObject worldObject, QuestTabWindow.SortMode mode, QuestTabWindow.QuestTabType tabType)
        {
            switch(mode)
            {
                case QuestTabWindow.SortMode.Alphabetical:
                    // The label that the row shows: quest labels on the Quests tab only.
                    return tabType == QuestTabWindow.QuestTabType.Quests ? worldObject.GetQuestLabel() : worldObject.LabelCap;
                case QuestTabWindow.SortMode.ExpirationTime:
                    // Precedence: own property, then timeout, then trade request, then the
                    // optional component; an object with none gets -1, so in ascending order it
                    // comes before any object with zero or more ticks left.
                    if (worldObject.InstanceHasProperty<int>(Standardized.TicksLeft, out int ticksLeft))
                    {
                        return ticksLeft;
                    }
                    var timeoutComp = worldObject.GetComponent<TimeoutComp>();
                    if (timeoutComp != null)
                    {
                        return timeoutComp.TicksLeft;
                    }
                    var tradeRequestComp = worldObject.GetComponent<TradeRequestComp>();
                    if (tradeRequestComp != null)
                    {
                        return tradeRequestComp.TicksLeft();
                    }
                    var mfiBumperCropComp = worldObject.GetMfiBumperCropComp();
                    if (mfiBumperCropComp != null)
                    {
                        return mfiBumperCropComp.MfiBumperCropComp_TicksLeft();
                    }
                    return -1;
                case QuestTabWindow.SortMode.Hostility:
                    // Default when the object has no such property: no faction gives -1000, the
                    // player's faction 1000, and any other faction its goodwill toward the player.
                    // In ascending order, objects with no faction therefore come first and player
                    // objects last. The default is computed even when the property exists.
                    return worldObject.GetInstancePropertyWithFallback(Standardized.Hostility,
                        worldObject.Faction == null ? -1000 : (worldObject.Faction == Find.FactionManager.OfPlayer ? 1000 : worldObject.Faction.GoodwillWith(Find.FactionManager.OfPlayer)));
                default:
                    throw new Exception($"Unknown soft mode {mode}.");
            }
        }

        /// <summary>
        /// The returned sequence is deferred, so the filter runs each time the window enumerates
        /// it.
        /// </summary>
        public static IEnumerable<WorldObject> FilterByQuestTabType(this WorldObjectsHolder holder, QuestTabWindow.QuestTabType questTabType)
        {
            var worldObjects = holder.AllWorldObjects;
            switch(questTabType)
            {
                case QuestTabWindow.QuestTabType.Quests:
                    return worldObjects.Where(IsQuest);
                case QuestTabWindow.QuestTabType.Bases:
                    return worldObjects.Where(IsBase);
                case QuestTabWindow.QuestTabType.AllWorldObjects:
                    return worldObjects.Where(IsDisplayableWorldObject);
                default:
                    throw new Exception($"Unknown tab type {questTabType}.");
            }
        }

        public static bool IsDisplayableWorldObject(this WorldObject worldObject)
        {
            // Hidden objects, caravans and objects with an empty label are left out of the
            // all-objects view.
            return !HideFromQuestTab(worldObject) && !(worldObject is Caravan) && !string.IsNullOrEmpty(worldObject.LabelCap);
        }

        public static WorldObjectComp GetMfiBumperCropComp(this WorldObject worldObject)
        {
            // Null whenever the optional type was not resolved at load; every caller in this class
            // checks for null before using the result.
            return MoreFactionInteraction.SettlementBumperCropComp == null ? null : worldObject.GetComponent(MoreFactionInteraction.SettlementBumperCropComp);
        }

        public static bool IsBase(this WorldObject worldObject)
        {
            if (HideFromQuestTab(worldObject))
            {
                return false;
            }
            if (worldObject.InstanceHasProperty<bool>(Standardized.IsBase, out bool value))
            {
                return value;
            }
            // Without the property, any SettlementBase or subclass counts as a base.
            return typeof(SettlementBase).IsAssignableFrom(worldObject.GetType());
        }

        public static bool HideFromQuestTab(this WorldObject worldObject)
        {
            // Objects without the property are shown.
            return worldObject.GetInstancePropertyWithFallback(Standardized.ShouldHide, false);
        }

        public static bool IsQuest(this WorldObject worldObject)
        {
            if (worldObject.HideFromQuestTab())
            {
                return false;
            }
            if (worldObject.InstanceHasProperty<bool>(Standardized.IsQuest, out bool isQuest))
            {
                return isQuest;
            }
            // Any object with a timeout component counts as a quest unless it is the abandoned
            // camp def, and that decision is final: later components are not checked.
            var timeoutComp = worldObject.GetComponent<TimeoutComp>();
            if (timeoutComp != null)
            {
                return worldObject.def.defName != SetUpCamp.AbandonedCampDefName;
            }
            var tradeRequestComp = worldObject.GetComponent<TradeRequestComp>();
            // A trade request component counts only while its request is active.
            if (tradeRequestComp?.ActiveRequest ?? false)
            {
                return true;
            }
            var mfiBumperCropComp = worldObject.GetMfiBumperCropComp();
            return mfiBumperCropComp?.MfiBumperCropComp_ActiveRequest() ?? false;
        }

        public static string GetQuestLabel(this WorldObject worldObject)
        {
            // Label precedence follows IsQuest's order: own property, then an active trade
            // request, then an active request on the optional component, then the normal label.
            if (worldObject.InstanceHasProperty<string>(Standardized.Label, out string value))
            {
                return value;
            }
            var tradeRequestComp = worldObject.GetComponent<TradeRequestComp>();
            if (tradeRequestComp?.ActiveRequest ?? false)
            {
                return "LetterLabelCaravanRequest".Translate();
            }
            var mfiBumperCropComp = worldObject.GetMfiBumperCropComp();
            if (mfiBumperCropComp?.MfiBumperCropComp_ActiveRequest() ?? false)
            {
                return "MFI_LetterLabel_HarvestRequest".Translate();
            }
            return worldObject.LabelCap;
        }

        public static string GetQuestInspectString(this WorldObject worldObject)
        {
            // Uses the object's own inspect text property when present, else the game's standard
            // inspect string.
            if (worldObject.InstanceHasProperty<string>(Standardized.InspectString, out string value))
            {
                return value;
            }
            return worldObject.GetInspectString();
        }
    }
}
