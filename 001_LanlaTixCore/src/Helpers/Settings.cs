/*
 * Exposes one persisted string setting through Xamarin.Essentials Preferences under a fixed key,
 * returning an empty string when nothing has been stored.
 */
using Xamarin.Essentials;

namespace LanlaTix.Core.Helpers
{
    public static class Settings
    {
        const string SettingsKey = "settings_key";
        static readonly string SettingsDefault = string.Empty;

        public static string GeneralSettings
        {
            get => Preferences.Get(SettingsKey, SettingsDefault);
            set => Preferences.Set(SettingsKey, value);
        }
    }
}
