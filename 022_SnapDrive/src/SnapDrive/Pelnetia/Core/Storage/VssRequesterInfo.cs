using System;
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// This structure will have the vss GUID for the VSS shadow and VSS Snapshot Requestor. This
    /// structure was introduced to provide an element for GUID strings for client VSS.
    /// </summary>
    public struct VssRequesterInfo
    {
        public VssRequester VssRequestor;
        /// <summary>
        /// Holds the identifier as a string, not a Guid, paired with the requester in VssRequestor.
        /// </summary>
        public String szVssGuid;
    }
}
