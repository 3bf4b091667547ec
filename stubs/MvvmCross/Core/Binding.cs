// Stand-in for MvvmCross (data binding: contexts, fluent sets, layout binding text, target bindings): written from this project's calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;

namespace MvvmCross.Binding
{
    // One clause of a layout binding: "Target Path", "Target Converter(Path)" or "Target Converter(Path, param)"; "." is the data context.
    public class MvxBindingDescription
    {
        public string TargetName { get; set; }
        public string SourcePath { get; set; }
        public string ConverterName { get; set; }
        public object ConverterParameter { get; set; }

        // Clauses are separated by ';'.
        public static List<MvxBindingDescription> Parse(string text)
        {
            var result = new List<MvxBindingDescription>();
            foreach (var raw in Split(text ?? string.Empty, ';'))
            {
                var clause = raw.Trim();
                if (clause.Length == 0)
                    continue;
                var space = clause.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
                var description = new MvxBindingDescription { TargetName = space < 0 ? clause : clause.Substring(0, space) };
                var main = space < 0 ? string.Empty : clause.Substring(space + 1).Trim();
                var open = main.IndexOf('(');
                if (open > 0 && main.EndsWith(")"))
                {
                    description.ConverterName = main.Substring(0, open).Trim();
                    var args = Split(main.Substring(open + 1, main.Length - open - 2), ',');
                    main = args[0].Trim();
                    if (args.Count > 1)
                        description.ConverterParameter = ParseLiteral(args[1]);
                }
                description.SourcePath = main == "." ? string.Empty : main;
                result.Add(description);
            }
            return result;
        }

        // true/false, int, floating point (double), 'text' or "text"; anything else stays the trimmed text.
        public static object ParseLiteral(string text)
        {
            text = text.Trim();
            if (text.Length >= 2 && (text[0] == '\'' || text[0] == '"') && text[text.Length - 1] == text[0])
                return text.Substring(1, text.Length - 2);
            if (bool.TryParse(text, out var b))
                return b;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i))
                return i;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d))
                return d;
            return text;
        }

        // Splits at top-level separators, ignoring those inside quotes or parentheses.
        static List<string> Split(string text, char separator)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            char quote = '\0';
            var depth = 0;
            foreach (var c in text)
            {
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                }
                else if (c == '\'' || c == '"')
                    quote = c;
                else if (c == '(')
                    depth++;
                else if (c == ')')
                    depth--;
                else if (c == separator && depth == 0)
                {
                    parts.Add(current.ToString());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            parts.Add(current.ToString());
            return parts;
        }
    }

    // Two-way hook: returns a subscription that calls onChanged when the target's named value changes,
    // or null when the target has no such change notification.
    public static class MvxTargetEventRegistry
    {
        public static Func<object, string, Action, IDisposable> Subscribe;
    }

    internal static class MvxBindingReflection
    {
        // Walks up the hierarchy so a member hidden with 'new' resolves to the most derived one.
        public static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                    return property;
            }
            return null;
        }

        public static EventInfo FindEvent(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var evt = t.GetEvent(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (evt != null)
                    return evt;
            }
            return null;
        }

        // False when the value cannot become a targetType (e.g. null to a non-nullable value type).
        public static bool TryCoerce(object value, Type targetType, out object result)
        {
            result = value;
            if (targetType == null || targetType == typeof(object))
                return true;
            var underlying = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (value == null)
                return !targetType.IsValueType || underlying != targetType;
            if (underlying.IsInstanceOfType(value))
                return true;
            try
            {
                if (underlying == typeof(string))
                    result = System.Convert.ToString(value, CultureInfo.CurrentCulture);
                else if (underlying.IsEnum)
                    result = value is string s ? Enum.Parse(underlying, s, true) : Enum.ToObject(underlying, value);
                else if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(underlying))
                    result = System.Convert.ChangeType(value, underlying, CultureInfo.CurrentCulture);
                else
                    return false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    // One live binding: source path on the data context -> optional converter -> target.
    internal sealed class MvxBinding : IDisposable
    {
        readonly object _target;
        readonly string _targetName;
        readonly string[] _path;
        readonly IMvxValueConverter _converter;
        readonly object _converterParameter;
        readonly IMvxTargetBinding _customTarget;
        readonly PropertyInfo _targetProperty;
        readonly EventInfo _targetEvent;
        readonly Delegate _eventHandler;
        readonly IDisposable _targetSubscription;
        readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> _subscriptions = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        readonly object _gate = new object();
        object _source;
        bool _busy;
        bool _disposed;

        public MvxBinding(object target, string targetName, string sourcePath, IMvxValueConverter converter, object converterParameter, bool? twoWay)
        {
            _target = target;
            _targetName = targetName;
            _path = string.IsNullOrWhiteSpace(sourcePath) || sourcePath.Trim() == "." ? new string[0] : sourcePath.Trim().Split('.');
            _converter = converter;
            _converterParameter = converterParameter;
            if (target == null)
                return;

            if (Mvx.IoCProvider.TryResolve<IMvxTargetBindingFactoryRegistry>(out var registry)
                && registry.TryCreateBinding(target, targetName, out var custom))
                _customTarget = custom;
            else
            {
                var property = MvxBindingReflection.FindProperty(target.GetType(), targetName);
                if (property != null && property.CanWrite)
                    _targetProperty = property;
                else if ((_targetEvent = MvxBindingReflection.FindEvent(target.GetType(), targetName)) != null)
                {
                    try
                    {
                        var method = typeof(MvxBinding).GetMethod(nameof(OnTargetEvent), BindingFlags.NonPublic | BindingFlags.Instance);
                        _eventHandler = Delegate.CreateDelegate(_targetEvent.EventHandlerType, this, method);
                        _targetEvent.AddEventHandler(target, _eventHandler);
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine($"MvxBind: cannot subscribe to {target.GetType().Name}.{targetName}: {ex.Message}");
                        _targetEvent = null;
                    }
                }
                else
                    Debug.WriteLine($"MvxBind: {target.GetType().Name} has no target '{targetName}'");
            }

            if (twoWay != false && _targetEvent == null && MvxTargetEventRegistry.Subscribe != null
                && MvxBindingReflection.FindProperty(target.GetType(), targetName)?.CanRead == true)
                _targetSubscription = MvxTargetEventRegistry.Subscribe(target, targetName, OnTargetChanged);
        }

        Type TargetType => _customTarget?.TargetType ?? _targetProperty?.PropertyType ?? typeof(object);

        public void SetSource(object source)
        {
            lock (_gate)
            {
                _source = source;
                Rewire();
            }
            UpdateTarget();
        }

        // Subscribes to every notifying object along the path; a change at level i re-walks the path.
        void Rewire()
        {
            Unsubscribe();
            if (_disposed)
                return;
            var current = _source;
            for (var i = 0; i < _path.Length && current != null; i++)
            {
                if (current is INotifyPropertyChanged notifying)
                {
                    var name = _path[i];
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                            OnSourceChanged();
                    };
                    notifying.PropertyChanged += handler;
                    _subscriptions.Add((notifying, handler));
                }
                if (i < _path.Length - 1)
                    current = GetMember(current, _path[i]);
            }
        }

        void Unsubscribe()
        {
            foreach (var (source, handler) in _subscriptions)
                source.PropertyChanged -= handler;
            _subscriptions.Clear();
        }

        void OnSourceChanged()
        {
            lock (_gate)
                Rewire();
            UpdateTarget();
        }

        static object GetMember(object obj, string name)
            => obj == null ? null : MvxBindingReflection.FindProperty(obj.GetType(), name)?.GetValue(obj);

        // The object holding the last path member (null when the chain is broken); the value is null then too.
        object ReadSource(out object leafOwner)
        {
            leafOwner = null;
            var current = _source;
            for (var i = 0; i < _path.Length; i++)
            {
                if (current == null)
                    return null;
                if (i == _path.Length - 1)
                    leafOwner = current;
                current = GetMember(current, _path[i]);
            }
            return current;
        }

        void UpdateTarget()
        {
            if (_disposed || _busy || _targetEvent != null || (_customTarget == null && _targetProperty == null))
                return;
            try
            {
                _busy = true;
                var value = ReadSource(out _);
                if (_converter != null)
                    value = _converter.Convert(value, TargetType, _converterParameter, CultureInfo.CurrentUICulture);
                if (_customTarget != null)
                    _customTarget.SetValue(value);
                else if (MvxBindingReflection.TryCoerce(value, _targetProperty.PropertyType, out var coerced))
                    _targetProperty.SetValue(_target, coerced);
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"MvxBind: setting {_target.GetType().Name}.{_targetName} failed: {(ex as TargetInvocationException)?.InnerException ?? ex}");
            }
            finally
            {
                _busy = false;
            }
        }

        // Two-way: the target changed, write its value back into the source's last path member.
        void OnTargetChanged()
        {
            if (_disposed || _busy || _path.Length == 0)
                return;
            try
            {
                _busy = true;
                ReadSource(out var owner);
                var sourceProperty = owner == null ? null : MvxBindingReflection.FindProperty(owner.GetType(), _path[_path.Length - 1]);
                if (sourceProperty == null || !sourceProperty.CanWrite)
                    return;
                var value = MvxBindingReflection.FindProperty(_target.GetType(), _targetName).GetValue(_target);
                if (_converter != null)
                    value = _converter.ConvertBack(value, sourceProperty.PropertyType, _converterParameter, CultureInfo.CurrentUICulture);
                if (MvxBindingReflection.TryCoerce(value, sourceProperty.PropertyType, out var coerced))
                    sourceProperty.SetValue(owner, coerced);
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"MvxBind: reading back {_target.GetType().Name}.{_targetName} failed: {(ex as TargetInvocationException)?.InnerException ?? ex}");
            }
            finally
            {
                _busy = false;
            }
        }

        // Event target (e.g. Click): runs the bound command when it can execute.
        void OnTargetEvent(object sender, EventArgs args)
        {
            if (!_disposed && ReadSource(out _) is ICommand command && command.CanExecute(null))
                command.Execute(null);
        }

        public void Dispose()
        {
            lock (_gate)
            {
                _disposed = true;
                Unsubscribe();
            }
            if (_eventHandler != null)
                _targetEvent.RemoveEventHandler(_target, _eventHandler);
            _targetSubscription?.Dispose();
            _customTarget?.Dispose();
        }
    }
}

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext : IDisposable
    {
        object DataContext { get; set; }
        void Add(object target, string bindingText);
        void AddBinding(object target, string targetName, string sourcePath, IMvxValueConverter converter, object converterParameter, bool? twoWay);
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    public class MvxBindingContext : IMvxBindingContext
    {
        readonly List<MvxBinding> _bindings = new List<MvxBinding>();
        object _dataContext;

        public MvxBindingContext()
        {
        }

        // Setting it (even to the same object) re-evaluates every binding.
        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                MvxBinding[] bindings;
                lock (_bindings)
                    bindings = _bindings.ToArray();
                foreach (var binding in bindings)
                    binding.SetSource(value);
            }
        }

        // Layout binding text, e.g. "Text Login; Click LoginCommand; Text VideoLevel(Level, true)".
        public void Add(object target, string bindingText)
        {
            foreach (var d in MvxBindingDescription.Parse(bindingText))
                AddBinding(target, d.TargetName, d.SourcePath, FindConverter(d.ConverterName), d.ConverterParameter, null);
        }

        // By name in the IoC-registered IMvxValueConverterRegistry; a missing one binds without converter.
        internal static IMvxValueConverter FindConverter(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            IMvxValueConverter converter = null;
            if (Mvx.IoCProvider.TryResolve<IMvxValueConverterRegistry>(out var registry))
                converter = registry.Find(name);
            if (converter == null)
                Debug.WriteLine($"MvxBind: converter '{name}' not found");
            return converter;
        }

        // twoWay: null = two-way when MvxTargetEventRegistry gives a change subscription for the target, false = one-way.
        public void AddBinding(object target, string targetName, string sourcePath, IMvxValueConverter converter, object converterParameter, bool? twoWay)
        {
            var binding = new MvxBinding(target, targetName, sourcePath, converter, converterParameter, twoWay);
            lock (_bindings)
                _bindings.Add(binding);
            binding.SetSource(_dataContext);
        }

        public void Dispose()
        {
            MvxBinding[] bindings;
            lock (_bindings)
            {
                bindings = _bindings.ToArray();
                _bindings.Clear();
            }
            foreach (var binding in bindings)
                binding.Dispose();
        }
    }

    /// <summary>
    /// Nothing is overridden, so this class behaves exactly as MvxBindingContext does. MvvmCross's
    /// class of this name updates its bindings through tasks rather than within the DataContext
    /// setter.
    /// </summary>
    public class MvxTaskBasedBindingContext : MvxBindingContext
    {
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TOwningTarget, TSource> CreateBindingSet<TOwningTarget, TSource>(this TOwningTarget self)
            where TOwningTarget : class, IMvxBindingContextOwner
            => new MvxFluentBindingDescriptionSet<TOwningTarget, TSource>(self);
    }

    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> where TOwningTarget : class, IMvxBindingContextOwner
    {
        readonly TOwningTarget _owner;
        readonly List<Action<IMvxBindingContext>> _descriptions = new List<Action<IMvxBindingContext>>();

        public MvxFluentBindingDescriptionSet(TOwningTarget owner)
        {
            _owner = owner;
        }

        public MvxFluentBindingDescription<TTarget, TSource> Bind<TTarget>(TTarget target)
        {
            var description = new MvxFluentBindingDescription<TTarget, TSource>(target);
            _descriptions.Add(description.ApplyTo);
            return description;
        }

        // Adds every described binding to the owner's BindingContext.
        public void Apply()
        {
            var context = _owner.BindingContext;
            foreach (var apply in _descriptions)
                apply(context);
            _descriptions.Clear();
        }
    }

    // Without For the target is "Text"; without To the source is the data context itself.
    public class MvxFluentBindingDescription<TTarget, TSource>
    {
        readonly object _target;
        /// <summary>
        /// "Text" is used for every view type. MvvmCross instead takes the default binding name
        /// registered for the target's type. Here, a view without a writable Text property or a
        /// Text event binds to nothing and only writes a debug line.
        /// </summary>
        string _targetName = "Text";
        string _sourcePath = string.Empty;

        public MvxFluentBindingDescription(TTarget target)
        {
            _target = target;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty) => For(PathOf(targetProperty));

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetName)
        {
            _targetName = targetName;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty) => To(PathOf(sourceProperty));

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePath)
        {
            _sourcePath = sourcePath;
            return this;
        }

        internal void ApplyTo(IMvxBindingContext context)
            => context.AddBinding(_target, _targetName, _sourcePath, null, null, null);

        // x => x.A.B (boxing conversions allowed) gives "A.B".
        static string PathOf(LambdaExpression expression)
        {
            var body = expression.Body;
            while (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                body = unary.Operand;
            var names = new List<string>();
            while (body is MemberExpression member)
            {
                names.Insert(0, member.Member.Name);
                body = member.Expression;
            }
            if (!(body is ParameterExpression))
                throw new ArgumentException($"Unsupported binding expression: {expression}");
            return string.Join(".", names);
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target
{
    public interface IMvxTargetBinding : IDisposable
    {
        Type TargetType { get; }
        void SetValue(object value);
    }

    public abstract class MvxConvertingTargetBinding : IMvxTargetBinding
    {
        protected MvxConvertingTargetBinding(object target)
        {
            Target = target;
        }

        protected object Target { get; private set; }

        public abstract Type TargetType { get; }

        protected abstract void SetValueImpl(object target, object value);

        // A value that cannot become TargetType (e.g. null for a value type) is skipped.
        public void SetValue(object value)
        {
            if (MvxBindingReflection.TryCoerce(value, TargetType, out var coerced))
                SetValueImpl(Target, coerced);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
                Target = null;
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public interface IMvxTargetBindingFactoryRegistry
    {
        void RegisterCustomBindingFactory<TView>(string customName, Func<TView, IMvxTargetBinding> creator) where TView : class;
        bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding);
    }

    // The same name and view type registered again replaces the earlier creator; with several matches
    // the one for the most derived view type wins.
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        readonly List<Factory> _factories = new List<Factory>();

        record struct Factory(string Name, Type ViewType, Func<object, IMvxTargetBinding> Creator);

        public void RegisterCustomBindingFactory<TView>(string customName, Func<TView, IMvxTargetBinding> creator) where TView : class
        {
            lock (_factories)
            {
                _factories.RemoveAll(f => f.Name == customName && f.ViewType == typeof(TView));
                _factories.Add(new Factory(customName, typeof(TView), view => creator((TView)view)));
            }
        }

        public bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding)
        {
            binding = null;
            if (target == null)
                return false;
            Factory best = default;
            lock (_factories)
            {
                foreach (var factory in _factories)
                {
                    if (factory.Name == targetName && factory.ViewType.IsInstanceOfType(target)
                        && (best.ViewType == null || best.ViewType.IsAssignableFrom(factory.ViewType)))
                        best = factory;
                }
            }
            binding = best.Creator?.Invoke(target);
            return binding != null;
        }
    }
}
