using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// Stores an snapshot removal request across a storage system.
    /// </summary>
    public class RemoveTaskInputData
    {
        public string StorageSystemId { get; set; }
        public ResourceType ResourceType { get; set; }
        public string SnapshotName { get; set; }
        public List<string> Volumes { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RemoveTaskInputData()
        { }

        /// <summary>
        /// Parameterized constructor.
        /// </summary>
        /// <param name="storageSystemId">Storage system to act upon.</param>
        /// <param name="snapshot">snapshot name to act upon.</param>
        public RemoveTaskInputData(string storageSystemId, ResourceType resourcetype, string snapshot, List<string> volumes)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                StorageSystemId = storageSystemId;
                ResourceType = resourcetype;
                SnapshotName = snapshot;
                // The list is stored by reference, so it is the same list held in the grouping
                // dictionary.
                Volumes = volumes;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Provides RemoveSnapshotRequest out of current SnapshotTask object.
        /// </summary>
        /// <returns>RemoveSnapshotRequest</returns>
        public RemoveSnapshotRequest GetRemoveSnapshotRequest()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Throws if Volumes is null. This happens when the default constructor was used
                // and Volumes was never set.
                PelnetiaLogger.LogTrace(String.Format("Total volumes = {0}", Volumes.Count()));
                RemoveSnapshotRequest removeSMCoreRequest =
                    new RemoveSnapshotRequest(Volumes, SnapshotName, StorageSystemId);
                return removeSMCoreRequest;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
