using System.Collections.Generic;
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core.Storage
{
    public class MountResourceRequest : SmRequestBase
    {
        /// <summary>
        /// Copies the shared base fields from an existing request so this message stays tied to the
        /// same operation.
        /// </summary>
        public MountResourceRequest(SmRequestBase smRequestBase) : base(smRequestBase)
        {
        }

        /// <summary>
        ///     Gets or sets the specified resource clone infos.
        /// </summary>
        /// <value>The specified resource clone infos.</value>
        public List<ResourceCloneInfo> ResourceCloneInfos { get; set; }

        /// <summary>
        ///     Gets or sets the mount clone information.
        /// </summary>
        /// <value>The mount clone information.</value>
        public MountCloneInfo MountCloneInfo { get; set; }

        /// <summary>
        /// A ConcurrentBag so several mount operations can add their results at once without a
        /// lock; it keeps no order, so results must not be matched to ResourceCloneInfos by
        /// position.
        /// </summary>
        public System.Collections.Concurrent.ConcurrentBag<SMCoreContracts.MountResult> MountResults { get; set; }

    }

    public class DismountResourceRequest : SmRequestBase
    {
        public DismountResourceRequest(SmRequestBase smRequestBase) : base(smRequestBase)
        {
        }

        /// <summary>
        ///     Gets or sets the specified resource clone infos.
        /// </summary>
        /// <value>The specified resource clone infos.</value>
        public List<ResourceCloneInfo> ResourceCloneInfos { get; set; }

        /// <summary>
        /// Thread-safe and unordered like the mount results; match each result by its content, not
        /// by its position in the bag.
        /// </summary>
        public System.Collections.Concurrent.ConcurrentBag<SMCoreContracts.MountResult> MountResults { get; set; }

        ///<summary>
        ///     To get or set StorageSystemId.
        ///</summary>
        ///<value>StorageSystemId.</value>
        public string StorageSystemId { get; set; }

    }

    public class CreateCloneResourcesRequest : SmRequestBase
    {
        public CreateCloneResourcesRequest()
        {
        }

        public CreateCloneResourcesRequest(SmRequestBase smRequestBase) : base(smRequestBase)
        {
        }

        /// <summary>
        /// Names the snapshot of ParentVolume that the clone volume is created from.
        /// </summary>
        public string SnapshotName { get; set; }
        public SDStorageVolume ParentVolume { get; set; }

        /// <summary>
        ///     Gets or sets the specified resource clone infos.
        /// </summary>
        /// <value>The specified resource clone infos.</value>
        public List<ResourceCloneInfo> ResourceCloneInfos { get; set; }

        /// <summary>
        ///     Gets or sets the mount clone information.
        /// </summary>
        /// <value>The mount clone information.</value>
        public MountCloneInfo MountCloneInfo { get; set; }

        ///<summary>
        ///     To get or set StorageSystemId.
        ///</summary>
        ///<value>StorageSystemId.</value>
        public string StorageSystemId { get; set; }
    }

    /// <summary>
    /// Derives from SmRequestBase, so a response can be built from the request and carry the same
    /// base fields back to the caller.
    /// </summary>
    public class CreateCloneResourcesResponse : SmRequestBase
    {
        public CreateCloneResourcesResponse()
        {
            // Initialized up front so a caller can read Result.SDError and Result.Message without
            // a null check; SDError 0 with an empty message is the starting state before any
            // failure is recorded.
            Result = new SDMessage();
            Result.SDError = 0;
            Result.Message = string.Empty;
        }

        public CreateCloneResourcesResponse(SmRequestBase smRequestBase) : base(smRequestBase)
        {
            // Same starting Result as the parameterless constructor, so both ways of building the
            // response begin with SDError 0 and an empty message.
            Result = new SDMessage();
            Result.SDError = 0;
            Result.Message = string.Empty;
        }

        public SDMessage Result { get; set; }
        public SDStorageVolume CloneVolume { get; set; }
    }

    public class DeleteCloneResourcesRequest : SmRequestBase
    {
        public DeleteCloneResourcesRequest()
        {
        }

        public DeleteCloneResourcesRequest(SmRequestBase smRequestBase) : base(smRequestBase)
        {
        }

        public SDStorageVolume CloneVolume { get; set; }

        /// <summary>
        ///     Gets or sets the specified resource clone infos.
        /// </summary>
        /// <value>The specified resource clone infos.</value>
        public List<ResourceCloneInfo> ResourceCloneInfos { get; set; }

        ///<summary>
        ///     To get or set StorageSystemId.
        ///</summary>
        ///<value>StorageSystemId.</value>
        public string StorageSystemId { get; set; }
    }
}
