/*
 * Carries what is needed to start a SnapMirror update on one storage system: the system id, the
 * relationship and an optional snapshot name. GetUpdateRequest turns it into an
 * UpdateSnapMirrorRequest for that system, passing itself as the base request.
 */
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core
{
    public class UpdateMirrorTaskRequest:SMCoreContracts.SmRequestBase
    {
        /// <summary>
        /// Leaves StorageSystemId and SnapMirror null; both must be set before GetUpdateRequest,
        /// which dereferences them.
        /// </summary>
        public UpdateMirrorTaskRequest()
        {
        }

        public UpdateMirrorTaskRequest(SMCoreContracts.SDStorageSystemId id, SMCoreContracts.SnapMirrorInfo mirror, SmRequestBase requestBase)
            : base(requestBase)
        {
            SnapMirror = mirror;
            StorageSystemId = id;
        }


        /// <summary>
        /// Constructor of UpdateMirrorTaskRequest
        /// </summary>
        /// <param name="id"></param>
        /// <param name="mirror"></param>
        /// <param name="snapshot"></param>
        /// <param name="requestBase"></param>
        public UpdateMirrorTaskRequest(SMCoreContracts.SDStorageSystemId id, SMCoreContracts.SnapMirrorInfo mirror, string snapshot, SmRequestBase requestBase)
            : base(requestBase)
        {
            SnapMirror = mirror;
            StorageSystemId = id;
            this.Snapshot = snapshot; //snapshot or NULL
        }

        #region "Properties"

        public SMCoreContracts.SDStorageSystemId StorageSystemId
        {
            get;
            set;
        }

        public SMCoreContracts.SnapMirrorInfo SnapMirror
        {
            get;
            set;
        }

        string mSnapshot;
        public string Snapshot
        {
            get
            {
                return mSnapshot;
            }
            set
            {
                mSnapshot = value;
            }
        }
        #endregion

        /// <summary>
        /// Copies the eight source and destination fields from SnapMirror one to one.
        /// SourceSnapshot is assigned only for a non-empty Snapshot, so null or "" leaves the
        /// request's own default.
        /// </summary>
        public SMCoreContracts.UpdateSnapMirrorRequest GetUpdateRequest()
        {
            SMCoreContracts.UpdateSnapMirrorRequest request = new SMCoreContracts.UpdateSnapMirrorRequest(StorageSystemId.Identity, this);
            request.Destination = SnapMirror.Destination;
            request.DestinationCluster = SnapMirror.DestinationCluster;
            request.DestinationVolume = SnapMirror.DestinationVolume;
            request.DestinationVserver = SnapMirror.DestinationVserver;
            request.Source = SnapMirror.Source;
            request.SourceCluster = SnapMirror.SourceCluster;
            request.SourceVolume = SnapMirror.SourceVolume;
            request.SourceVserver = SnapMirror.SourceVserver;

            if (string.IsNullOrEmpty(this.Snapshot) == false)
            {
                request.SourceSnapshot = this.Snapshot;
            }

            return request;
        }
    }
}
