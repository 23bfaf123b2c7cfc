/*
 * Returns a configuration object for a key from the cache, building and storing it when the cache
 * has none. Get first reads the cache without locking. Only on a miss does Rebuild take a
 * per-instance lock, read again and then call the build command, so callers racing on one factory
 * build once per miss, provided the cache keeps the value. Errors from reading, building or
 * storing are wrapped in ConfigurationErrorsException. A null cache or null build command makes
 * that step yield null instead of throwing. A null build result is returned but never stored.
 */
using Talbenor.WML.What3Words.Cache;
using System;
using System.Configuration;

namespace Talbenor.WML.What3Words.Configuration
{
    public class CacheOrBuildFactory<T> where T : class
    {
        readonly object _getConfigLock;
        readonly ICache<T> _cache;

        public CacheOrBuildFactory(ICache<T> cache, IBuildCommand<T> buildCommand)
        {
            _cache = cache;
            this.BuildCommand = buildCommand;
            this._getConfigLock = new object();
        }

        public IBuildCommand<T> BuildCommand { get; set; }

        public T Get(string key)
        {
            T config =TryRetrieve(key);
            if (config == null)
            {
                config = Rebuild(key);
            }
            return config;
        }

        T Rebuild(string key)
        {
            lock (_getConfigLock)
            {
                // This second check inside the lock matters because another thread may have built
                // and stored the value while this one waited.
                T configuration = TryRetrieve(key);
                if (configuration == null)
                {
                    configuration = TryBuild();
                    TryStore(key, configuration);
                }
                return configuration;
            }
        }

        T TryRetrieve(string key)
        {
            try
            {
                return _cache?.Retrieve(key);
            }
            catch (Exception ex)
            {
                throw new ConfigurationErrorsException("Unable to retrieve from cache.", ex);
            }
        }

        T TryBuild()
        {
            try
            {
                return BuildCommand?.Build();
            }
            catch (Exception ex)
            {
                throw new ConfigurationErrorsException("Unable to build configuration.", ex);
            }
        }

        void TryStore(string key, T config)
        {
            if (config != null)
            {
                try
                {
                    _cache?.Store(key, config);
                }
                catch (Exception ex)
                {
                    throw new ConfigurationErrorsException("Unable to cache configuration.", ex);
                }
            }
        }
    }
}
