/*
 * Holds the filter bar's fixed set of six entries as static instances. They can only be built
 * here, through the private constructor, and FilterAll starts selected. Because the instances are
 * static, a selection made on one screen shows on every binding to the same item and lasts for the
 * whole process.
 */
using MvvmCross.ViewModels;

namespace LanlaTix.Core.UIModels
{
    /// <summary>
    /// One entry of the filter bar: "all levels" or one level. The static items are shared, so
    /// their Selected flag is too.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class UIFilterItem : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// FilterAll reuses VeryBeginner as its Level, so tell it apart by IsFilterAll, not by
        /// comparing Level with VeryBeginner.
        /// </summary>
        public static readonly UIFilterItem FilterAll = new UIFilterItem(DifficultyLevel.VeryBeginner, true);
        public static readonly UIFilterItem FilterLevel1 = new UIFilterItem(DifficultyLevel.Level1);
        public static readonly UIFilterItem FilterLevel2 = new UIFilterItem(DifficultyLevel.Level2);
        public static readonly UIFilterItem FilterLevel3 = new UIFilterItem(DifficultyLevel.Level3);
        public static readonly UIFilterItem FilterLevel4 = new UIFilterItem(DifficultyLevel.Level4);
        public static readonly UIFilterItem FilterLevel5 = new UIFilterItem(DifficultyLevel.Level5);

        public bool IsFilterAll { get; }
        public DifficultyLevel Level { get; }

        private bool _selected;
        public bool Selected
        {
            get => _selected;
            set => SetProperty(ref _selected, value);
        }

        private UIFilterItem(DifficultyLevel level, bool isFilterAll = false)
        {
            Level = level;
            IsFilterAll = isFilterAll;
        }
    }
}
