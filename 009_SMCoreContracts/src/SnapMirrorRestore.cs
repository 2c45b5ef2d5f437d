using System.Collections.Generic;
using System.Linq;

namespace SMCoreContracts
{
    /// <summary>
    /// These properties carry no DataMember attributes, unlike the DataContract types in this
    /// namespace.
    /// </summary>
    public class SnapMirrorRestoreRequest : SmRequestBase
    {
        /// <summary>
        /// The storage system in which the source and destination volume lives
        /// </summary>
        public string StorageSystem { get; set; }

        /// <summary>
        /// The destination volume of the snapmirror relationship being restore FROM. The volume being restore TO.
        /// </summary>
        public string DestinationCluster { get; set; }
        /// <summary>
        /// Identifies the destination side together with DestinationCluster.
        /// </summary>
        public string DestinationVserver { get; set; }
        public string DestinationVolume { get; set; }

        /// <summary>
        /// The source volume of the mirror relationship being restore FROM. The volume being restored TO
        /// </summary>
        public string SourceCluster { get; set; }
        /// <summary>
        /// Identifies the source side together with SourceCluster.
        /// </summary>
        public string SourceVserver { get; set; }
        public string SourceVolume { get; set; }

        /// <summary>
        /// Specifies the source_snapshot option to SnapMirror initialize for SnapMirror volume restores. If specified, the SnapMirror source will make a transfer of the given snapshot.
        /// </summary>
        public string SourceSnapshot {get;set;}

        /// <summary>
        /// The maximum network transfer rate that should be utilized when transferring the volume.
        /// </summary> 
        public string MaxTransferRate { get; set; }

        /// <summary>
        /// The priority of the transfer (per connection between the destination and the source). Either normal or low. 
        /// </summary>
        public string TransferPriority { get; set; }
      
        /// <summary>
        /// The maximum number of times to attempt each manual or scheduled transfer for a SnapMirror relationship
        /// </summary>
        public int? Tries { get; set; }
 
        /// <summary>
        /// Unlimited number of tries
        /// </summary>
        public bool? UnlimitedTries { get; set; }
        /// <summary>
        /// Specifies whether ONTAP inline storage efficiency features must be disabled on a FlexVol volume. Storage efficiency features include inline aggregate deduplication, inline volume deduplication, and inline compression.
        /// </summary> 
        public bool? DisableStorageEfficiency { get; set; }
        /// <summary>
        /// A list of files to perform the restore from (volume restore only).
        /// </summary>
        public List<string> RestoreFileList { get; set; }

        /// <summary>
        /// Specifies whether the destination volume should be cleaned up in case of a transfer failure
        /// </summary>
        public bool? CleanUpFailure { get; set; }

        /// <summary>
        /// Specifies that transfer updates should not be created on the destination volume. They should only be created on the source.
        /// </summary>
        public bool? Passthru { get; set; }

        /// <summary>
        /// Specifies whether a restore checkpoint should be created
        /// </summary>
        public bool? CreateCheckSnapshot { get; set; }

        /// <summary>
        /// Specifies whether network compression should be used during the transfer.
        /// </summary>
        public bool? UseNetworkCompression { get; set; }

        /// <summary>
        /// Leaves every option null, so nothing is set beyond what the base constructor sets.
        /// </summary>
        public SnapMirrorRestoreRequest() : base()
        {
        }

        /// <summary>
        /// Sets only the storage system; all restore options remain null.
        /// </summary>
        public SnapMirrorRestoreRequest(string storageSystem) : base()
        {
            StorageSystem = storageSystem;
        }        
    }

    /// <summary>
    /// Encapsulates the fields needed to in order to respond to an NMC Start Snap Mirror Restore API.  The NMC API   
    /// can respond in a few possible ways depending on the options passed into the request and whether or not the restore
    /// operation is still running after the request exceeds its optional timeout period.
    /// 
    /// The following fields will be populated when the Restore operation does not timeout:
    /// 
    ///     Result, either Indeterminate/Passed/Failed
    ///     SnapMirrorInfo
    ///     JobResult
    ///     
    /// The following fields will be populated when the Restore operation timesout and NMC returns awaiting job completion:
    ///     Result = Indeterminate
    ///     JobResult.OperationId
    ///     JobResult.Status = Awaiting job completion    
    /// 
    /// The following fields will be populated if the Restore operation does not timeout and maxwait = 0 is specified:  
    ///     Result = Indeterminate
    ///     JobResult.OperationId
    ///     JobResult.Status = Job Id has been returned     
    /// </summary>
    public class SnapMirrorRestoreResponse : SmResponseBase
    {
        /// <summary>
        /// The high-level result of the SnapMirror restore operation.  Possible values include:
        ///  * Passed - the operation completed succesfully
        ///  * Failed - the operation failed
        ///  * Indeterminate - the operation  may still be running or maxwait = 0 was specified
        /// </summary>
        public SDMessage Result { get; set; }

        /// <summary>
        /// The SnapMirrorInfo that results from the restore operation if the operation succeeds.   This field will 
        /// not be populated if the operation is still running and NMC starts the job and then times out.  
        /// </summary>
        public SnapMirrorInfo SnapMirrorInfo { get; set; }

        /// <summary>
        /// An enclosing class that wraps the NMC Restore API.  The fields included in this class may or may not be
        /// populated,  depending on whether or not the NMC operation timed out.  Examples of fields that may be populated include:
        ///  * OperationId - the job ID of the NMC operation
        ///  * Status - Job Id has been returned, Awaiting job completion
        ///  * ErrorCode
        ///  * ErrorCodeMessage
        ///  * JobId - the internal NMC job ID, may not be present.  Do not use this field
        /// </summary>
        public SnapMirrorRestoreJobResult JobResult { get; set; }

        /// <summary>
        /// Result starts as an empty message so callers never see it null; SnapMirrorInfo and
        /// JobResult stay null until filled in.
        /// </summary>
        public SnapMirrorRestoreResponse() : base()
        {
            Result = new SDMessage();
        }

        /// <summary>
        /// The result is stored as given, so it may be null here, unlike with the default
        /// constructor.
        /// </summary>
        public SnapMirrorRestoreResponse(SDMessage result) : base()
        {
            Result = result;
        }

        /// <summary>
        /// Used when the restore finished and mirror details are available; JobResult is left null.
        /// </summary>
        public SnapMirrorRestoreResponse(SDMessage result, SnapMirrorInfo mirror) : base()
        {
            Result = result;
            SnapMirrorInfo = mirror;
        }
    }

    /// <summary>
    /// The NMC Start Restore API can return an error or a status.   This class encapsulates those fields which
    /// are returned if NMC times out and the restore job is still running.   Possible values for the Status  field include:
    ///     Passed
    ///     Failed
    ///     Job Id has been returned.  Job will not be monitored for completion. Please query the job with ID {jobId} for availability.
    ///     Awaiting job completion.  Only operation id returned. Please query the SnapMirror job with the returned ID for completion status.   
    /// </summary>
    public class SnapMirrorRestoreJobResult
    {
        /// <summary>
        /// NMC Error Code indicating why the NMC operation did not complete or is still running
        /// </summary>
        public long? ErrorCode { get; set; }

        /// <summary>
        /// Error Message indicating why the NMC operation did not complete or is still running
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Not used.   The JobId does not corresponds to the OperationId.   The JobId is the internal NMC job Id
        /// which is never presented to the user, thus it is not useful in generating a request to find the status of a
        /// SnapMirror restore.
        /// </summary>
        public decimal? JobId { get; set; }

        /// <summary>
        /// A job ID the can be used to find the status of a StartRestore operation
        /// </summary>
        public string OperationId { get; set; }

        /// <summary>
        /// The status of the SnapMirror Restore being issued.   The NMC Aapi can either return that the job is still running,
        /// or that the job has timed out and thus the status can not be ascertained.
        /// Possible values include:
        ///    Job Id has been returned.  Job will not be monitored for completion. Please query the job with ID {jobId} for availability.
        ///    Awaiting job completion.  Only operation id returned. Please query the SnapMirror job with the returned ID for completion status.   
        ///    Passed
        ///    Failed
        ///    Timed Out
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// All fields start null; which of them get populated depends on whether the operation
        /// timed out.
        /// </summary>
        public SnapMirrorRestoreJobResult()
        {
        }
    }
}
