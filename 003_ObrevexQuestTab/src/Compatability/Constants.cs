/*
 * String keys shared across the mod: the def name of a world object that quest detection leaves
 * out, and the names of properties a world object type can expose to supply its own label, timing,
 * hostility, classification, hiding or inspect text.
 */
namespace Obrevex.QuestTab.Compatability
{
    public static class SetUpCamp
    {
        public const string AbandonedCampDefName = "AbandonedCamp";
    }

    public static class Standardized
    {
        public const string Label = "QuestTab_Label";
        public const string TicksLeft = "QuestTab_TicksLeft";
        public const string Hostility = "QuestTab_Hostility";
        public const string IsQuest = "QuestTab_IsQuest";
        public const string IsBase = "QuestTab_IsBase";
        public const string ShouldHide = "QuestTab_ShouldHide";
        public const string InspectString = "QuestTab_InspectString";
    }
}
