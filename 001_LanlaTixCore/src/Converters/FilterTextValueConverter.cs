/*
 * Turns a bound filter item into display text by handing it to its ToTextDescription extension.
 * One lazily created shared instance serves every binding.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using LanlaTix.Core.UIModels;

namespace LanlaTix.Core.Converters
{
    public class FilterTextValueConverter : MvxValueConverter<UIFilterItem, string>
    {
        static FilterTextValueConverter _instance;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static FilterTextValueConverter Instance => _instance ?? (_instance = new FilterTextValueConverter());

        protected override string Convert(UIFilterItem filterItem, Type targetType, object parameter,
            CultureInfo culture)
        {
            return filterItem.ToTextDescription();
        }
    }
}
