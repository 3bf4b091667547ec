// Stand-in for Xmf2.Commons (Unit, task/enumerable/command extensions, TTL cache): written from this project's calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xmf2.Commons
{
    public sealed class Unit
    {
    }
}

namespace Xmf2.Commons.Extensions
{
    public static class CommonsExtensions
    {
        // Returns the same task; a failure is observed so it never surfaces as unobserved.
        public static Task Forget(this Task task)
        {
            task?.ContinueWith(t => _ = t.Exception, CancellationToken.None,
                TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
            return task;
        }

        public static Task<T> Forget<T>(this Task<T> task)
        {
            Forget((Task)task);
            return task;
        }

        public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> source) => source ?? Enumerable.Empty<T>();

        // Executes only when CanExecute; tells whether it did.
        public static bool TryExecute(this ICommand command, object parameter = null)
        {
            if (command == null || !command.CanExecute(parameter))
                return false;
            command.Execute(parameter);
            return true;
        }
    }
}

namespace Xmf2.Commons.Caches
{
    public interface ICacheItem<T>
    {
        Task<T> Load(CancellationToken ct);
    }

    public static class CacheEngine
    {
        // The scope only names who the values belong to; nothing here clears it.
        public static ICacheItem<T> CreateCacheItem<T>(string cacheScope, TimeSpan ttl, Func<CancellationToken, Task<T>> loader)
        {
            return new CacheItem<T>(ttl, loader);
        }

        // Loads once and keeps the value for ttl; a failed load is not kept.
        sealed class CacheItem<T> : ICacheItem<T>
        {
            readonly TimeSpan _ttl;
            readonly Func<CancellationToken, Task<T>> _loader;
            readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);
            T _value;
            DateTime _expiresUtc = DateTime.MinValue;

            public CacheItem(TimeSpan ttl, Func<CancellationToken, Task<T>> loader)
            {
                _ttl = ttl;
                _loader = loader;
            }

            public async Task<T> Load(CancellationToken ct)
            {
                await _lock.WaitAsync(ct);
                try
                {
                    if (DateTime.UtcNow < _expiresUtc)
                        return _value;
                    var value = await _loader(ct);
                    _value = value;
                    _expiresUtc = DateTime.UtcNow + _ttl;
                    return value;
                }
                finally
                {
                    _lock.Release();
                }
            }
        }
    }
}
