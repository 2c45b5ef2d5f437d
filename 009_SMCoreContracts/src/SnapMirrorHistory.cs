using System.Collections.Generic;
using System.Linq;

namespace SMCoreContracts
{
    /// <summary>
    /// Null filter arrays mean that filter is not applied.
    /// </summary>
    public class SnapMirrorHistoryRequest : SmRequestBase
    {
        /// <summary>
        /// The storage system in which the volume lives
        /// </summary>
        public string StorageSystem { get; set; }

        /// <summary>
        /// Optional, if the operation IDs are specified then only those jobs matching the IDs will be returned.
        /// </summary>
        public string[] OperationIds { get; set; }

        /// <summary>
        /// The optional SnapMirror relation to filter out the history from, will only return the history for the given relation
        /// leaving it off will return all history
        /// </summary>
        public string[] Destinations { get; set; }

        /// <summary>
        /// Optional, leaving these off will return all history
        /// </summary>
        public string[] Sources { get; set; }

        /// <summary>
        /// No storage system is set; callers must assign StorageSystem before sending.
        /// </summary>
        public SnapMirrorHistoryRequest() : base()
        {
        }

        public SnapMirrorHistoryRequest(string storageSystem) : base()
        {
            StorageSystem = storageSystem;
        }        
    }

    /// <summary>
    /// SnapMirrorHistoryInfoList stays null unless it is supplied, so callers must check for null.
    /// </summary>
    public class SnapMirrorHistoryResponse : SmResponseBase
    {
        public SDMessage Result { get; set; }

        public List<SnapMirrorHistoryInfo> SnapMirrorHistoryInfoList { get; set; }

        /// <summary>
        /// Only Result is initialized here; the history list is not.
        /// </summary>
        public SnapMirrorHistoryResponse() : base()
        {
            Result = new SDMessage();
        }

        public SnapMirrorHistoryResponse(SDMessage result) : base()
        {
            Result = result;
        }

        public SnapMirrorHistoryResponse(SDMessage result, List<SnapMirrorHistoryInfo> mirrorHistories) : base()
        {
            Result = result;
            SnapMirrorHistoryInfoList = mirrorHistories;
        }
    }

    /// <summary>
    /// One history entry. EndTime and StartTime are typed as object, so callers must check the
    /// runtime type before use.
    /// </summary>
    public class SnapMirrorHistoryInfo
    {
        public string Result { get; set; }
        public string OperationId { get; set; }
        public string OperationType { get; set; }
        public string AdditionalInfo { get; set; }
        public string DestinationLocation { get; set; }
        public string DestinationVolume { get; set; }
        public string DestinationVserver { get; set; }
        public string SourceLocation { get; set; }
        public string SourceVolume { get; set; }
        public string SourceVserver { get; set; }
        public string RelationshipGroupType { get; set; }
        public string RelationshipId { get; set; }
        public object EndTime { get; set; }
        public object StartTime { get; set; }
        /// <summary>
        /// TransferSize is an int, so values above int.MaxValue cannot be held.
        /// </summary>
        public int TransferSize { get; set; }
    }
}
