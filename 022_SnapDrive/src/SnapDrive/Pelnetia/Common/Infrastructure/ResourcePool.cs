using System;
using System.Collections.Generic;
using SnapDrive.Pelnetia.Common.Configuration;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    /// <summary>
    /// Keeps the free resources of each identity. A resource is taken from the free list, or made
    /// by the configured initializor when none is free, and comes back to the list when its handle
    /// is disposed.
    /// </summary>
    public class ResourcePool<I, T> : IResourcePool<I, T>
    {
        protected readonly Dictionary<I, List<T>> pool = new Dictionary<I, List<T>>();
        private readonly HashSet<T> staleResources = new HashSet<T>();
        private readonly Dictionary<T, I> lentResources = new Dictionary<T, I>();
        protected readonly PoolConfigurationSettings<I, T> configSettings;
        protected readonly SnapDriveMode poolContext;

        public ResourcePool(PoolConfigurationSettings<I, T> configSettings, SnapDriveMode poolContext)
        {
            this.configSettings = configSettings;
            this.poolContext = poolContext;
        }

        public PelnetiaPooledObjectHandle<I, T> GetResource(I identity)
        {
            T resource = default(T);
            bool found = false;
            lock (pool)
            {
                List<T> free;
                if (pool.TryGetValue(identity, out free) && free.Count > 0)
                {
                    resource = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                    found = true;
                }
            }
            if (!found)
            {
                resource = configSettings.Initializor(identity);
            }
            lock (pool)
            {
                if (resource != null)
                {
                    lentResources[resource] = identity;
                }
            }
            return new PelnetiaPooledObjectHandle<I, T>(identity, resource, this);
        }

        PelnetiaObjectHandle<T> IResourcePool<I, T>.GetResource(I identity)
        {
            return GetResource(identity);
        }

        public void ReleaseResource(PelnetiaPooledObjectHandle<I, T> handle)
        {
            if (handle == null || !handle.IsValid())
            {
                return;
            }
            lock (pool)
            {
                lentResources.Remove(handle.Instance);
                if (staleResources.Remove(handle.Instance))
                {
                    DisposeResource(handle.Instance);
                    return;
                }
                List<T> free;
                if (!pool.TryGetValue(handle.Identity, out free))
                {
                    free = new List<T>();
                    pool.Add(handle.Identity, free);
                }
                free.Add(handle.Instance);
                List<T> kept = new List<T>(free);
                TrimExtraElements(kept);
                foreach (T resource in free)
                {
                    if (!kept.Contains(resource))
                    {
                        DisposeResource(resource);
                    }
                }
                pool[handle.Identity] = kept;
            }
        }

        /// <summary>
        /// Drops the free resources of the identity.
        /// </summary>
        public void RemoveResources(I identity)
        {
            lock (pool)
            {
                List<T> free;
                if (pool.TryGetValue(identity, out free))
                {
                    pool.Remove(identity);
                    foreach (T resource in free)
                    {
                        DisposeResource(resource);
                    }
                }
            }
        }

        /// <summary>
        /// The resources of the identity that are lent out now are not taken back when their
        /// handles are disposed; they are disposed instead.
        /// </summary>
        public void MarkStaleResources(I identity)
        {
            lock (pool)
            {
                foreach (KeyValuePair<T, I> lent in lentResources)
                {
                    if (EqualityComparer<I>.Default.Equals(lent.Value, identity))
                    {
                        staleResources.Add(lent.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Leaves at most MaxElementCount free resources (a negative count keeps all), the newest
        /// ones at the end of the list.
        /// </summary>
        protected virtual void TrimExtraElements(List<T> listObjects)
        {
            if (configSettings.MaxElementCount >= 0 && listObjects.Count > configSettings.MaxElementCount)
            {
                listObjects.RemoveRange(0, listObjects.Count - configSettings.MaxElementCount);
            }
        }

        private void DisposeResource(T resource)
        {
            IDisposable disposable = resource as IDisposable;
            if (configSettings.DisposeResource && disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
