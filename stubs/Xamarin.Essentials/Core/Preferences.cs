// Stand-in for Xamarin.Essentials (Preferences): values kept in memory for the life of the process.
using System.Collections.Concurrent;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly ConcurrentDictionary<string, string> _values = new ConcurrentDictionary<string, string>();

        public static string Get(string key, string defaultValue) => _values.TryGetValue(key, out var v) ? v : defaultValue;

        // A null value removes the key, so a later Get returns the default.
        public static void Set(string key, string value)
        {
            if (value == null)
                _values.TryRemove(key, out _);
            else
                _values[key] = value;
        }

        public static void Remove(string key) => _values.TryRemove(key, out _);

        public static void Clear() => _values.Clear();
    }
}
