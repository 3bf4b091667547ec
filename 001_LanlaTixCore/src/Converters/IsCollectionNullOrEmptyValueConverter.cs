/*
 * Tells a view whether a bound sequence has no items, for example to show an empty-state message.
 * The converter is shared through a lazily created instance.
 */
using System;
using System.Collections;
using System.Globalization;
using MvvmCross.Binding.Extensions;
using MvvmCross.Converters;

namespace LanlaTix.Core.Converters
{
    public class IsCollectionNullOrEmptyValueConverter : MvxValueConverter<IEnumerable, bool>
    {
        static IsCollectionNullOrEmptyValueConverter _instance;
        public static IsCollectionNullOrEmptyValueConverter Instance => _instance ?? (_instance = new IsCollectionNullOrEmptyValueConverter());

        protected override bool Convert(IEnumerable value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null sequence counts as empty. The non-generic Count extension accepts any
            // IEnumerable, so lists of any element type can be bound.
            return value == null || value.Count() == 0;
        }
    }
}
