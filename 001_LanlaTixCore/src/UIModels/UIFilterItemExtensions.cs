/*
 * Labels a filter item. The "all levels" filter has its own localized string, while any other
 * filter reuses its level's description, so it reads exactly like that level.
 */
namespace LanlaTix.Core.UIModels
{
    public static class UIFilterItemExtensions
    {
        public static string ToTextDescription(this UIFilterItem filterItem)
        {
            if (!filterItem.IsFilterAll)
            {
                return filterItem.Level.ToTextDescription();
            }

            return LocalizedStrings.Filter_AllLevels;
        }
    }
}
