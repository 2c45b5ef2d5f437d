/*
 * Pairs a storage system id with a volume, and gives a resource an Id, a Description and
 * IEquatable<T> equality.
 */
using System;

namespace SMCoreContracts
{
    public interface ISDStorageSystemResource
    {
        SDStorageSystemId StorageSystemId { get; set; }
        SDStorageVolume Volume { get; set; }
    }
    public interface ISdResource<T> : IEquatable<T>
    {
        string Id { get; set; }
        string Description { get; set; }
    }
}
