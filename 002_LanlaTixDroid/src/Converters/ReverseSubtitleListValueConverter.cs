/*
 * Reverses a subtitle sequence for binding, a non-generic form of the reverse converter tied to
 * VideoSubtitle.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MvvmCross.Converters;
using LanlaTix.Core.UIModels;

namespace LanlaTix.Droid.Converters
{
    public class ReverseSubtitleListValueConverter : MvxValueConverter<IEnumerable<VideoSubtitle>, IEnumerable<VideoSubtitle>>
    {
        /// <summary>
        /// Matches the name MvvmCross derives when it registers this class by dropping its
        /// ValueConverter suffix.
        /// </summary>
        public const string Name = "ReverseSubtitleList";

        protected override IEnumerable<VideoSubtitle> Convert(IEnumerable<VideoSubtitle> value, Type targetType, object parameter
            , CultureInfo culture)
        {
            return value.Reverse();
        }
    }
}
