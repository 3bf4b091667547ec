// Stand-in for MvvmCross (IoC): a small working container written from this project's calls.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        static IMvxIoCProvider _ioc;

        // Created on first use; set it to null (or a new provider) to start from an empty container.
        public static IMvxIoCProvider IoCProvider
        {
            get => _ioc ??= new MvxIoCProvider();
            set => _ioc = value;
        }
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TType : class, TInterface;
        void LazyConstructAndRegisterSingleton<TInterface>(Func<TInterface> constructor);
        void RegisterSingleton<TInterface>(TInterface theObject);
        void RegisterType<TInterface, TType>() where TType : class, TInterface;
        T IoCConstruct<T>();
        object IoCConstruct(Type type);
        T Resolve<T>();
        bool CanResolve<T>();
        bool TryResolve<T>(out T resolved);
    }

    public class MvxIoCProvider : IMvxIoCProvider
    {
        readonly ConcurrentDictionary<Type, Func<object>> _resolvers = new ConcurrentDictionary<Type, Func<object>>();

        public MvxIoCProvider()
        {
            RegisterSingleton<IMvxIoCProvider>(this);
        }

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TType : class, TInterface
            => RegisterLazy(typeof(TInterface), () => IoCConstruct(typeof(TType)));

        public void LazyConstructAndRegisterSingleton<TInterface>(Func<TInterface> constructor)
            => RegisterLazy(typeof(TInterface), () => constructor());

        public void RegisterSingleton<TInterface>(TInterface theObject) => _resolvers[typeof(TInterface)] = () => theObject;

        // A new instance on every resolve.
        public void RegisterType<TInterface, TType>() where TType : class, TInterface
            => _resolvers[typeof(TInterface)] = () => IoCConstruct(typeof(TType));

        // Built once, on first resolve; a constructor that throws is retried on the next resolve.
        void RegisterLazy(Type type, Func<object> create)
        {
            object instance = null;
            var gate = new object();
            _resolvers[type] = () =>
            {
                lock (gate)
                    return instance ??= create();
            };
        }

        public T IoCConstruct<T>() => (T)IoCConstruct(typeof(T));

        // Uses the public constructor with the most parameters that can all be resolved.
        public object IoCConstruct(Type type)
        {
            var ctors = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).ToList();
            if (ctors.Count == 0)
                throw new InvalidOperationException($"IoC: {type} has no public constructor");
            var ctor = ctors.FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType) || p.HasDefaultValue)) ?? ctors[0];
            var args = ctor.GetParameters().Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType)
                : p.HasDefaultValue ? p.DefaultValue
                : throw new InvalidOperationException($"IoC: cannot resolve {p.ParameterType} to build {type}")).ToArray();
            return ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        /// <summary>
        /// An unregistered type throws InvalidOperationException in this stub, unlike MvvmCross,
        /// which throws its own MvxIoCResolveException.
        /// </summary>
        public object Resolve(Type type) => _resolvers.TryGetValue(type, out var f) ? f()
            : throw new InvalidOperationException($"IoC: {type} is not registered");

        public bool CanResolve<T>() => CanResolve(typeof(T));

        public bool CanResolve(Type type) => _resolvers.ContainsKey(type);

        public bool TryResolve<T>(out T resolved)
        {
            if (_resolvers.TryGetValue(typeof(T), out var f))
            {
                resolved = (T)f();
                return true;
            }
            resolved = default;
            return false;
        }
    }

    // Only referenced by LinkerPleaseInclude.
    public class MvxPropertyInjector
    {
    }
}
