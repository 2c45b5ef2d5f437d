using System.Collections.Concurrent;

namespace SnapDrivePlugIn
{
    /// <summary>
    /// Keeps a value per key between two calls (a pre step stores it, the matching post step pops
    /// it). Pop gives the default value when nothing is stored for the key.
    /// </summary>
    public class ContextStore<TKey, TValue>
    {
        private readonly ConcurrentDictionary<TKey, TValue> store = new ConcurrentDictionary<TKey, TValue>();

        public void AddToContextStore(TKey key, TValue value)
        {
            store[key] = value;
        }

        public TValue PopFromContextStore(TKey key)
        {
            TValue value;
            store.TryRemove(key, out value);
            return value;
        }
    }
}
