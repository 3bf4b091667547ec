/*
 * Turns a filter item into a circular background drawable for binding. The "all" filter gets the
 * plain bg_circle shape. Any other item gets a fresh copy of that shape tinted with the color
 * resource for its difficulty level, starting from transparent for levels the switch does not
 * list. Resources come from whichever activity Xamarin.Essentials reports as current when Convert
 * runs.
 */
using System;
using System.Globalization;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.Core.Content.Resources;
using AndroidX.Core.Graphics.Drawable;
using MvvmCross.Converters;
using LanlaTix.Core;
using LanlaTix.Core.UIModels;
using Xamarin.Essentials;

namespace LanlaTix.Droid.Converters
{
    public class LevelToBackgroundIconValueConverter : MvxValueConverter<UIFilterItem, Drawable>
    {
        /// <summary>
        /// Read on each access, so it follows the current activity rather than the one present when
        /// the converter was created.
        /// </summary>
        private Resources Resources => Platform.CurrentActivity.Resources;

        protected override Drawable Convert(UIFilterItem value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.IsFilterAll)
            {
                return ResourcesCompat.GetDrawable(Resources, Resource.Drawable.bg_circle, null);
            }

            // Levels without a case, such as None, keep this transparent color, so with SrcIn
            // their circle is drawn invisible.
            var color = ResourcesCompat.GetColor(Resources, Android.Resource.Color.Transparent, null);
            switch (value.Level)
            {
                case DifficultyLevel.Beginner:
                    color = ResourcesCompat.GetColor(Resources, Resource.Color.DifficultyLevel_Beginner_Color, null);
                    break;
                case DifficultyLevel.Easy:
                    color = ResourcesCompat.GetColor(Resources, Resource.Color.DifficultyLevel_Easy_Color, null);
                    break;
                case DifficultyLevel.Medium:
                    color = ResourcesCompat.GetColor(Resources, Resource.Color.DifficultyLevel_Medium_Color, null);
                    break;
                case DifficultyLevel.Hard:
                    color = ResourcesCompat.GetColor(Resources, Resource.Color.DifficultyLevel_Hard_Color, null);
                    break;
                case DifficultyLevel.Experienced:
                    color = ResourcesCompat.GetColor(Resources, Resource.Color.DifficultyLevel_Experienced_Color, null);
                    break;
            }

            // Mutate gives this drawable its own state, so tinting it does not recolor other
            // bg_circle drawables that share the same constant state.
            var drawable = ResourcesCompat.GetDrawable(Resources, Resource.Drawable.bg_circle, null).Mutate();

            // SrcIn keeps the shape's alpha and replaces its color with the tint, so the circle
            // keeps its outline but takes the level color.
            var mode = PorterDuff.Mode.SrcIn;
            var wrappedDrawable = DrawableCompat.Wrap(drawable);
            DrawableCompat.SetTint(wrappedDrawable, color);   //If you use tint color to colorize your bubble
            DrawableCompat.SetTintMode(wrappedDrawable, mode);

            // The wrapper carries the tint, so it is the one returned.
            return wrappedDrawable;
        }
    }
}
