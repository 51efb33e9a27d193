// Stand-in for the HP-Socket C# wrapper, over System.Net.Sockets: per-connection data store.
using System;
using System.Collections.Concurrent;

namespace HPSocketCS
{
    /// <summary>
    /// Thread-safe store of one value per connection id.
    /// </summary>
    public class Extra<T>
    {
        private readonly ConcurrentDictionary<IntPtr, T> dict = new ConcurrentDictionary<IntPtr, T>();

        /// <summary>
        /// The value of the connection, or default when none is stored.
        /// </summary>
        public T Get(IntPtr key)
        {
            return dict.TryGetValue(key, out T value) ? value : default(T);
        }

        /// <summary>
        /// Adds or replaces the value of the connection.
        /// </summary>
        public bool Set(IntPtr key, T newValue)
        {
            dict[key] = newValue;
            return true;
        }

        /// <summary>
        /// Removes the value; false when none was stored.
        /// </summary>
        public bool Remove(IntPtr key)
        {
            return dict.TryRemove(key, out _);
        }
    }
}
