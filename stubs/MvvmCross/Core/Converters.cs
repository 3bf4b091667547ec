// Stand-in for MvvmCross (value converters and their registry, small extensions): written from this project's calls.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;

namespace MvvmCross.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    // A value that is not a TFrom (or TTo going back) reaches the typed method as default.
    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert(value is TFrom from ? from : default, targetType, parameter, culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => ConvertBack(value is TTo to ? to : default, targetType, parameter, culture);

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();
    }

    public interface IMvxValueConverterRegistry
    {
        void Fill(Assembly assembly);
        IMvxValueConverter Find(string name);
    }

    public class MvxValueConverterRegistry : IMvxValueConverterRegistry
    {
        readonly ConcurrentDictionary<string, IMvxValueConverter> _converters = new ConcurrentDictionary<string, IMvxValueConverter>();

        public void AddOrOverwrite(string name, IMvxValueConverter converter) => _converters[name] = converter;

        // Registers every public concrete converter class with a public parameterless constructor,
        // named by its class name without the "ValueConverter" or "Converter" suffix.
        public void Fill(Assembly assembly)
        {
            foreach (var type in assembly.GetExportedTypes())
            {
                if (!type.IsClass || type.IsAbstract || type.ContainsGenericParameters
                    || !typeof(IMvxValueConverter).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                    continue;
                var name = type.Name;
                foreach (var suffix in new[] { "ValueConverter", "Converter" })
                {
                    if (name.EndsWith(suffix, StringComparison.Ordinal) && name.Length > suffix.Length)
                    {
                        name = name.Substring(0, name.Length - suffix.Length);
                        break;
                    }
                }
                AddOrOverwrite(name, (IMvxValueConverter)Activator.CreateInstance(type));
            }
        }

        public IMvxValueConverter Find(string name)
            => name != null && _converters.TryGetValue(name, out var converter) ? converter : null;
    }
}

namespace MvvmCross.Base
{
    public static class MvxObjectExtensions
    {
        public static void DisposeIfDisposable(this object thing) => (thing as IDisposable)?.Dispose();
    }
}

namespace MvvmCross.Binding.Extensions
{
    public static class MvxEnumerableExtensions
    {
        public static int Count(this IEnumerable items)
        {
            if (items is ICollection collection)
                return collection.Count;
            var count = 0;
            foreach (var _ in items)
                count++;
            return count;
        }
    }
}
