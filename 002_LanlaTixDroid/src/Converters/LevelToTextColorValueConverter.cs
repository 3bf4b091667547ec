/*
 * Maps a difficulty level to a text color. None has its own color, the five named levels share one
 * text color, and any other value gets the same Other color that the background converter uses for
 * unknown levels.
 */
using System;
using System.Globalization;
using Android.Content.Res;
using Android.Graphics;
using MvvmCross.Converters;
using LanlaTix.Core.UIModels;
using Xamarin.Essentials;

namespace LanlaTix.Droid.Converters
{
    public class LevelToTextColorValueConverter : MvxValueConverter<DifficultyLevel, Color>
    {
        private Resources Resources => Platform.CurrentActivity.Resources;

        protected override Color Convert(DifficultyLevel value, Type targetType, object parameter, CultureInfo culture)
        {
            // The five named levels all resolve to DifficultyLevel_Text_Color, so giving one level
            // a different text color means adding a separate resource and arm here.
            return value switch
            {
                DifficultyLevel.None => Resources.GetColor(Resource.Color.DifficultyLevel_None_Text_Color),
                DifficultyLevel.Beginner => Resources.GetColor(Resource.Color.DifficultyLevel_Text_Color),
                DifficultyLevel.Easy => Resources.GetColor(Resource.Color.DifficultyLevel_Text_Color),
                DifficultyLevel.Medium => Resources.GetColor(Resource.Color.DifficultyLevel_Text_Color),
                DifficultyLevel.Hard => Resources.GetColor(Resource.Color.DifficultyLevel_Text_Color),
                DifficultyLevel.Experienced => Resources.GetColor(Resource.Color.DifficultyLevel_Text_Color),
                _ => Resources.GetColor(Resource.Color.DifficultyLevel_Other_Color),
            };
        }
    }
}
