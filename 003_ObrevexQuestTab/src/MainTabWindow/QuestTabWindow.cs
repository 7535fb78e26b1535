/*
 * Draws the quest tab: a row of three dropdowns for tab type, sort mode and direction, then a
 * scrolling list of world objects filtered by tab type and ordered by a per-object sort key. Each
 * frame rebuilds the list from the current world and draws every object as a label, an inspect
 * string and a jump button. The summed row height is stored so the next frame's scroll view can
 * size its content. The tab type and sort setters cascade resets so the sort mode stays one the
 * tab supports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obrevex.QuestTab.Compatability;
using RimWorld;
using RimWorld.Planet;
using UnityEngine;
using Verse;
using static Verse.Widgets;

namespace Obrevex.QuestTab.MainTabWindow
{
    public class QuestTabWindow : RimWorld.MainTabWindow
    {
        /// <summary>
        /// Height of the scroll content as measured on the previous frame; it starts at zero, so
        /// the first frame's content rect has no height until rows are measured.
        /// </summary>
        private float scrollViewHeight = 0f;
        private Vector2 scrollPosition = Vector2.zero;

        QuestTabType tabType = QuestTabType.Quests;
        SortMode sort = SortMode.Alphabetical;
        public SortDirection Direction = SortDirection.Ascending;

        public override Vector2 RequestedTabSize { get { return new Vector2(500f, 684f); } }

        /// <summary>
        /// Switching tabs resets sort to alphabetical, which every tab supports, and that setter in
        /// turn resets direction.
        /// </summary>
        public QuestTabType TabType
        {
            get
            {
                return tabType;
            }
            set
            {
                tabType = value;
                Sort = SortMode.Alphabetical;
            }
        }

        /// <summary>
        /// Any assignment resets direction to ascending, even re-selecting the current mode.
        /// </summary>
        public SortMode Sort
        {
            get
            {
                return sort;
            }
            set
            {
                sort = value;
                Direction = SortDirection.Ascending;
            }
        }

        public override void DoWindowContents(Rect fillRect)
        {
            base.DoWindowContents(fillRect);
            var rect = new Rect(0, 0, fillRect.width, fillRect.height);
            GUI.BeginGroup(rect);
            Text.Font = GameFont.Medium;
            GUI.color = Color.white;

            // The list begins 50 pixels down, below the dropdown row.
            var viewRect = new Rect(0f, 50f, rect.width, rect.height - 50);
            // The width is 16 pixels narrower than the view to leave room for the vertical
            // scrollbar.
            var scrollRect = new Rect(0, 0, rect.width - 16, this.scrollViewHeight);

            // Each call returns the right edge of its button, so the three buttons line up left to
            // right at y 0.
            var buttonPos = Dropdown(0f, 0f, GetQuestTypeDropdownMenuElements, TabType.GetLabel());
            buttonPos = Dropdown(buttonPos.x, buttonPos.y, GetSortModeDropdownMenuElements, Sort.GetLabel());
            Dropdown(buttonPos.x, buttonPos.y, GetSortDirectionDropDownMenuElements, Direction.GetLabel());

            Widgets.BeginScrollView(viewRect, ref scrollPosition, scrollRect);
            var rowY = 0f;

            // Objects are ordered ascending by the key from GetSortKey; descending order comes
            // from reversing that sequence, so tied objects also appear in reverse.
            IEnumerable<WorldObject> sites = Find.World.worldObjects.FilterByQuestTabType(TabType).OrderBy(wo => wo.GetSortKey(Sort, TabType));
            if (Direction == SortDirection.Descending)
            {
                sites = sites.Reverse();
            }
            foreach(var site in sites)
            {
                // A faint 20% alpha separator above each row; the color is reset so the row text
                // draws in full white.
                GUI.color = new Color(1f, 1f, 1f, 0.2f);
                Widgets.DrawLineHorizontal(0f, rowY, scrollRect.width);
                GUI.color = Color.white;

                DrawSiteRow(site, ref rowY, scrollRect);
            }

            // Stored for the next frame, since the scroll content rect was already built above
            // from the old value.
            this.scrollViewHeight = rowY;
            Widgets.EndScrollView();
            GUI.EndGroup();
        }

        /// <summary>
        /// Sizes the button to its label plus 20 pixels of padding and returns the point just to
        /// its right, where the next button starts.
        /// </summary>
        Vector2 Dropdown<TPayload>(float x, float y, Func<QuestTabWindow, IEnumerable<DropdownMenuElement<TPayload>>> menuGenerator, string buttonLabel)
        {
            var textSize = Text.CalcSize(buttonLabel);
            Widgets.Dropdown(new Rect(x, y, textSize.x + 20f, textSize.y), this, null, menuGenerator, buttonLabel);
            return new Vector2(x + textSize.x + 20f, y);
        }

        IEnumerable<DropdownMenuElement<QuestTabType>> GetQuestTypeDropdownMenuElements(QuestTabWindow tabWindow)
        {
            return Enum.GetValues(typeof(QuestTabType)).Cast<QuestTabType>().Select(q => q.ToDropDownMenuElement(tabWindow));
        }

        /// <summary>
        /// Throws if the current tab type has no entry in SupportedSortModes.
        /// </summary>
        public bool TabTypeCanSupportSortMode(SortMode s)
        {
            return SupportedSortModes[this.TabType].Contains(s);
        }

        IEnumerable<DropdownMenuElement<SortMode>> GetSortModeDropdownMenuElements(QuestTabWindow tabWindow)
        {
            // Only modes the current tab supports are offered; on the Bases tab, for example, that
            // is Alphabetical and Hostility.
            return Enum.GetValues(typeof(SortMode)).Cast<SortMode>().Where(s => tabWindow.TabTypeCanSupportSortMode(s)).Select(s => s.ToDropDownMenuElement(tabWindow));
        }

        /// <summary>
        /// Alphabetical is in every set, so resetting to it on a tab change always yields a listed
        /// mode.
        /// </summary>
        public static Dictionary<QuestTabType, HashSet<SortMode>> SupportedSortModes = new Dictionary<QuestTabType, HashSet<SortMode>>
        {
            { QuestTabType.Quests, new HashSet<SortMode> { SortMode.Alphabetical, SortMode.ExpirationTime } },
            { QuestTabType.Bases, new HashSet<SortMode> { SortMode.Alphabetical, SortMode.Hostility } },
            { QuestTabType.AllWorldObjects, new HashSet<SortMode> { SortMode.Alphabetical } },
        };

        IEnumerable<DropdownMenuElement<SortDirection>> GetSortDirectionDropDownMenuElements(QuestTabWindow tabWindow)
        {
            return Enum.GetValues(typeof(SortDirection)).Cast<SortDirection>().Select(s => s.ToDropDownMenuElement(tabWindow));
        }

        /// <summary>
        /// Adds the measured height of each part to rowY, so on return the caller's running total
        /// is the top of the next row. Each part is drawn in a fixed 165 pixel tall rect at x 35,
        /// but rowY advances by the measured text height, not by 165.
        /// </summary>
        protected void DrawSiteRow(WorldObject worldObject, ref float rowY, Rect fillRect)
        {
            float width = fillRect.width - 10f;

            Text.Font = GameFont.Medium;
            Text.Anchor = TextAnchor.UpperLeft;
            var siteLabel = worldObject.LabelCap;
            // On the Quests tab the label comes from GetQuestLabel, matching the key the
            // Alphabetical sort uses there.
            if (TabType == QuestTabType.Quests)
            {
                siteLabel = worldObject.GetQuestLabel();
            }

            rowY += DrawAndMeasureString(siteLabel, new Rect(35f, rowY, width, 165f));

            Text.Font = GameFont.Small;
            Text.Anchor = TextAnchor.UpperLeft;
            rowY += DrawAndMeasureString(worldObject.GetQuestInspectString(), new Rect(35f, rowY, width, 165f));
            rowY += DrawJumpLocationLabel(worldObject, new Rect(35f, rowY, width, 165f));
        }

        float DrawAndMeasureString(string s, Rect rect)
        {
            Widgets.Label(rect, s);
            // Measured at the same width it was drawn at, so the height matches the wrapped text.
            return Text.CalcHeight(s, rect.width);
        }

        protected float DrawJumpLocationLabel(WorldObject worldObject, Rect rect)
        {
            // The action closes the window before jumping the camera; OptOnGUI returns the height
            // the option used, which the caller adds to rowY.
            var jumpToSiteOption = new DiaOption("JumpToLocation".Translate());
            jumpToSiteOption.action = () =>
            {
                Close();
                CameraJumper.TryJumpAndSelect(new GlobalTargetInfo(worldObject));
            };
            return jumpToSiteOption.OptOnGUI(rect);
        }

        public enum QuestTabType
        {
            Quests,
            Bases,
            AllWorldObjects,
        }

        public enum SortMode
        {
            Alphabetical,
            ExpirationTime,
            Hostility,
        }

        public enum SortDirection
        {
            Ascending,
            Descending,
        }
    }
}
