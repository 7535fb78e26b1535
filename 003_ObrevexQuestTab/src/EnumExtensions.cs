/*
 * Turns the tab window's three enums into display labels and into dropdown entries whose click
 * handler writes the chosen value back to the window. Each dropdown element pairs a float menu
 * option built from the label with the enum value as its payload. Writing through the window's
 * properties has effects defined there: choosing a tab type resets the sort to alphabetical, and
 * choosing a sort mode resets the direction to ascending.
 */
using System.Collections.Generic;
using Obrevex.QuestTab.MainTabWindow;
using RimWorld.Planet;
using UnityEngine;
using Verse;
using static Verse.Widgets;

namespace Obrevex.QuestTab
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Any value outside the three named cases gets "Unknown" instead of throwing.
        /// </summary>
        public static string GetLabel(this QuestTabWindow.QuestTabType type)
        {
            switch(type)
            {
                case QuestTabWindow.QuestTabType.Quests:
                    return "Quests";
                case QuestTabWindow.QuestTabType.Bases:
                    return "Bases";
                case QuestTabWindow.QuestTabType.AllWorldObjects:
                    return "All World Objects";
                default:
                    return "Unknown";
            }
        }

        public static string GetLabel(this QuestTabWindow.SortMode mode)
        {
            switch(mode)
            {
                case QuestTabWindow.SortMode.Alphabetical:
                    return "Alphabetical";
                case QuestTabWindow.SortMode.ExpirationTime:
                    return "Expiration Time";
                case QuestTabWindow.SortMode.Hostility:
                    return "Hostility";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Uses the member name as is, so the labels are "Ascending" and "Descending".
        /// </summary>
        public static string GetLabel(this QuestTabWindow.SortDirection direction)
        {
            return direction.ToString();
        }

        public static FloatMenuOption ToFloatMenuOption(this QuestTabWindow.QuestTabType type, QuestTabWindow window)
        {
            // The lambda captures both the type and the window, so a click goes through the
            // TabType setter, which also resets sort and direction.
            return new FloatMenuOption(type.GetLabel(), () => window.TabType = type);
        }

        public static DropdownMenuElement<QuestTabWindow.QuestTabType> ToDropDownMenuElement(this QuestTabWindow.QuestTabType type, QuestTabWindow window)
        {
            return new DropdownMenuElement<QuestTabWindow.QuestTabType>()
            {
                option = type.ToFloatMenuOption(window),
                payload = type,
            };
        }

        public static FloatMenuOption ToFloatMenuOption(this QuestTabWindow.SortMode mode, QuestTabWindow window)
        {
            // Goes through the Sort setter, so picking any mode, even the current one, resets
            // direction to ascending.
            return new FloatMenuOption(mode.GetLabel(), () => window.Sort = mode);
        }

        public static DropdownMenuElement<QuestTabWindow.SortMode> ToDropDownMenuElement(this QuestTabWindow.SortMode mode, QuestTabWindow window)
        {
            return new DropdownMenuElement<QuestTabWindow.SortMode>()
            {
                option = mode.ToFloatMenuOption(window),
                payload = mode,
            };
        }

        public static FloatMenuOption ToFloatMenuOption(this QuestTabWindow.SortDirection direction, QuestTabWindow window)
        {
            // Direction is a plain field, so this assignment changes nothing else.
            return new FloatMenuOption(direction.GetLabel(), () => window.Direction = direction);
        }

        public static DropdownMenuElement<QuestTabWindow.SortDirection> ToDropDownMenuElement(this QuestTabWindow.SortDirection direction, QuestTabWindow window)
        {
            return new DropdownMenuElement<QuestTabWindow.SortDirection>()
            {
                option = direction.ToFloatMenuOption(window),
                payload = direction,
            };
        }

        /// <summary>
        /// Indexes the window's static table directly; a value with no entry throws
        /// KeyNotFoundException.
        /// </summary>
        public static HashSet<QuestTabWindow.SortMode> GetSupportedSortModes(this QuestTabWindow.QuestTabType type)
        {
            return QuestTabWindow.SupportedSortModes[type];
        }
    }
}
