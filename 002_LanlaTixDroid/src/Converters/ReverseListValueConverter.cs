/*
 * Binding converter that returns a sequence in reverse order, with a lazily created shared
 * instance for code that needs the converter object directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MvvmCross.Converters;

namespace LanlaTix.Droid.Converters
{
    public class ReverseListValueConverter<T> : MvxValueConverter<IEnumerable<T>, IEnumerable<T>>
    {
        static ReverseListValueConverter<T> _instance;
        /// <summary>
        /// Created on first access and reused afterwards; each closed generic type T gets its own
        /// instance, because static fields are per constructed type.
        /// </summary>
        public static ReverseListValueConverter<T> Instance =>
            _instance ?? (_instance = new ReverseListValueConverter<T>());

        protected override IEnumerable<T> Convert(IEnumerable<T> value, Type targetType, object parameter
            , CultureInfo culture)
        {
            // Enumerable.Reverse throws ArgumentNullException for a null value and buffers the
            // whole source once enumerated.
            return value.Reverse();
        }
    }
}
