/*
 * Stores and retrieves values in the ASP.NET application-wide state of the current request's
 * HttpContext, keyed by string.
 */
using System.Web;

namespace Talbenor.WML.What3Words.Cache
{
    public class HttpContextCache<T> : ICache<T>
    {
        public T Retrieve(string key)
        {
            return ((T)HttpContext.Current.Application[key]);
        }

        public void Store(string key, T cachedObject)
        {
            HttpContext.Current.Application[key] = cachedObject;
        }
    }
}
