/*
 * Maps a difficulty level to its display text, upper-cased on request, through the level's
 * ToTextDescription extension. The binding parameter carries the upper-case choice.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using LanlaTix.Core.UIModels;

namespace LanlaTix.Core.Converters
{
    public class VideoLevelValueConverter : MvxValueConverter<DifficultyLevel, string>
    {
        static VideoLevelValueConverter _instance;
        public static VideoLevelValueConverter Instance => _instance ?? (_instance = new VideoLevelValueConverter());

        protected override string Convert(DifficultyLevel level, Type targetType, object paramToUpperCase, CultureInfo culture)
        {
            // Only a boxed bool can turn upper-casing on: passing true gives upper-case text,
            // while null, the string "true" or any other type falls back to false.
            var toUpperCase = paramToUpperCase != null && paramToUpperCase is bool ? (bool)paramToUpperCase : false;
            return level.ToTextDescription(toUpperCase);
        }

        public struct Parameters
        {
            public bool ToUpperCase { get; set; }
        }
    }
}
