/*
 * Lets a strategy report whether work is needed before a SnapMirror update and carry out that work
 * on the update request.
 */
using SMCoreContracts;
namespace SnapDrive.Pelnetia.Core
{
    public interface IReplicationStrategy
    {
        bool PreReplicationProcessingNeeded { get; }

        /// <summary>
        /// Process before update mirror
        /// </summary>
        void PrepareForReplication(SDSnapmirrorUpdateRequest sdSnapmirrorUpdateRequest);
    }
}
