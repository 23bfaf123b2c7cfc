namespace Talbenor.WML.What3Words.Cache
{
    /// <summary>
    /// A cache of configuration object built by an IBuildCommand<T>.  
    /// </summary>
    public interface ICache<T>
    {
        /// <summary>
        /// CacheOrBuildFactory treats a null result from here as a miss and rebuilds.
        /// </summary>
        T Retrieve(string key);

        void Store(string key, T cachedObject);
    }
}
