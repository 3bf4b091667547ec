/*
 * Maps a difficulty level to its background color resource. Each named level has its own resource,
 * and any other enum value gets a shared "Other" color. The lookup goes through the current
 * activity's resources.
 */
using System;
using System.Globalization;
using Android.Content.Res;
using Android.Graphics;
using MvvmCross.Converters;
using LanlaTix.Core.UIModels;
using Xamarin.Essentials;
using Color = Android.Graphics.Color;

namespace LanlaTix.Droid.Converters
{
    public class LevelToBackgroundValueConverter : MvxValueConverter<DifficultyLevel, Color>
    {
        private Resources Resources => Platform.CurrentActivity.Resources;

        protected override Color Convert(DifficultyLevel value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values outside the named members, such as an integer cast to the enum, reach the
            // discard arm and get the Other color.
            return value switch
            {
                DifficultyLevel.None => Resources.GetColor(Resource.Color.DifficultyLevel_None_Color),
                DifficultyLevel.Beginner => Resources.GetColor(Resource.Color.DifficultyLevel_Beginner_Color),
                DifficultyLevel.Easy => Resources.GetColor(Resource.Color.DifficultyLevel_Easy_Color),
                DifficultyLevel.Medium => Resources.GetColor(Resource.Color.DifficultyLevel_Medium_Color),
                DifficultyLevel.Hard => Resources.GetColor(Resource.Color.DifficultyLevel_Hard_Color),
                DifficultyLevel.Experienced => Resources.GetColor(Resource.Color.DifficultyLevel_Experienced_Color),
                _ => Resources.GetColor(Resource.Color.DifficultyLevel_Other_Color),
            };
        }
    }
}
