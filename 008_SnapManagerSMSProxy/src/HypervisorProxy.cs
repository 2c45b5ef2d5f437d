/*
 * Exposes the hypervisor operations as one-line forwards: resource discovery, backup metadata, the
 * three restore phases, host info, and clone create, check, delete and lock release. Each method
 * hands its request and an operation name string to the generic Invoke helper. Invoke is typed
 * with the matching request and response contracts, and the method returns whatever Invoke
 * returns.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapManager.SMSProxy
{
    public partial class HypervisorProxy : IHypervisor
    {

        #region IHypervisor Members

        /// <summary>
        /// The operation name string is what distinguishes the remote call; in every member here it
        /// matches the method name.
        /// </summary>
        public SmDiscoverResourcesResponse DiscoverResources(SmDiscoverResourcesRequest request)
        {
            return Invoke<SmDiscoverResourcesRequest, SmDiscoverResourcesResponse>(request, "DiscoverResources");
        }

        public SmGetMetadataResponse GetBackupMetadata(SmGetMetadataRequest request)
        {
            return Invoke<SmGetMetadataRequest, SmGetMetadataResponse>(request, "GetBackupMetadata");
        }

        /// <summary>
        /// PreRestore, Restore and PostRestore are separate calls that this proxy does not chain,
        /// so their order is up to the caller.
        /// </summary>
        public SmPreRestoreResponse PreRestore(SmPreRestoreRequest request)
        {
            return Invoke<SmPreRestoreRequest, SmPreRestoreResponse>(request, "PreRestore");
        }

        public SmRestoreResponse Restore(SmRestoreRequest request)
        {
            return Invoke<SmRestoreRequest, SmRestoreResponse>(request, "Restore");
        }

        public SmPostRestoreResponse PostRestore(SmPostRestoreRequest request)
        {
            return Invoke<SmPostRestoreRequest, SmPostRestoreResponse>(request, "PostRestore");
        }

        public SmCreateCloneResponse CreateClone(SmCreateCloneRequest request)
        {

            return Invoke<SmCreateCloneRequest, SmCreateCloneResponse>(request, "CreateClone");

        }

        public SmDeleteCloneResponse DeleteClone(SmDeleteCloneRequest request)
        {
            return Invoke<SmDeleteCloneRequest, SmDeleteCloneResponse>(request, "DeleteClone");
        }

        public SmGetHostInfoResponse GetHostInfo(SmGetHostInfoRequest request)
        {
            return Invoke<SmGetHostInfoRequest, SmGetHostInfoResponse>(request, "GetHostInfo");
        }

        /// <summary>
        /// Reuses SmCreateCloneRequest, so one request object can be sent to CanClone and then to
        /// CreateClone; only the operation name and response type differ.
        /// </summary>
        public SmCanCloneResponse CanClone(SmCreateCloneRequest request)
        {
            return Invoke<SmCreateCloneRequest, SmCanCloneResponse>(request, "CanClone");
        }

        public SmReleaseCloneLockResponse ReleaseCloneLock(SmReleaseCloneLockRequest request)
        {
            return Invoke<SmReleaseCloneLockRequest, SmReleaseCloneLockResponse>(request, "ReleaseCloneLock");
        }

        #endregion


    }
}
