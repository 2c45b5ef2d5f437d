/*
 * Defines the create-snapshot request and response contracts and extension methods on the shared
 * storage contracts. The validation extensions check that a storage resource has a name and, per
 * operation, an allowed resource type; the ToString overloads turn snapshot create, restore and
 * delete messages into CRLF-separated log text; and the connect helpers inspect SnapshotToConnect
 * entries to decide whether a request targets storage directly and which locator matches a given
 * resource.
 */
using System;
#region Common Includes
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
#endregion Common Includes

namespace SMCoreContracts
{
    #region Create Snapshot
    /// <summary>
    /// Namespace "" keeps the serialized element names free of a namespace.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class CreateSnapshotRequest : SmRequestBase
    {
        [DataMember]
        public List<string> StorageVolumes { get; set; }

        [DataMember]
        public string Snapshot { get; set; }

        [DataMember]
        public string StorageSystemId { get; set; }

        [DataMember]
        public bool NoCleanup { get; set; }

        public CreateSnapshotRequest()
        {
        }
        /// <summary>
        /// Leaves Snapshot null, so this overload sets no snapshot name.
        /// </summary>
        public CreateSnapshotRequest(List<string> storageVolumes, string storageSystemId)
        {
            this.StorageVolumes = storageVolumes;
            this.StorageSystemId = storageSystemId;
        }
   
        public CreateSnapshotRequest(List<string> storageVolumes, string snapshotName, string storageSystemId)
        {
            this.StorageVolumes = storageVolumes;
            this.Snapshot = snapshotName;
            this.StorageSystemId = storageSystemId;
        }
    }

    /// <summary>
    /// Data contract for CreateSnapshotResponse
    /// </summary>
    [Serializable]
    [DataContract(Namespace="")]
    public class CreateSnapshotResponse : SmResponseBase 
    {
        [DataMember]
        public SDMessage Result { get; set; }

        [DataMember]
        public List<CreateSnapshotResult> SnapshotResults { get; set; }

        /// <summary>
        /// Starts with an empty message and an empty result list; the other constructors leave any
        /// member they are not given null.
        /// </summary>
        public CreateSnapshotResponse()
        {
            this.Result = new SDMessage();
            this.SnapshotResults = new List<CreateSnapshotResult>();
        }

        public CreateSnapshotResponse(SDMessage result)
        {
            this.Result = result;
        }
        
        public CreateSnapshotResponse(List<CreateSnapshotResult> results, SDMessage result)
        {
            this.SnapshotResults = results;
            this.Result = result;
        }
    }

    /// <summary>
    /// This is the actual Result object that will hold the create snapshot result
    /// </summary>
    public class CreateSnapshotResult :SDMessage
    {
        public String StorageVolume { get; set; }
        public String Snapshot { get; set; }
        
        public CreateSnapshotResult()
        {}
        
        public CreateSnapshotResult(String storageVolume, String snapshotName)
        {
              StorageVolume = storageVolume;
              Snapshot = snapshotName;
        }
    }
    #endregion Create Snapshot

    /// <summary>
    /// Import this set of SDAPIExtensions into respective SD Common Contracts
    /// </summary> 
    public static class SDAPIExtensions
    {
        /// <summary>
        /// This is the StorageResource object validation extension
        /// </summary>
        static public bool IsValid(this SDStorageResource resource)
        {
            // Checks only presence and name; any ResourceType is accepted.
            if ((resource == null) || String.IsNullOrEmpty(resource.ResourceName))
            {
                return false;
            }

            return true;
        }
         /// <summary>
        /// This is the Backup Specific StorageResource object validation extension
        /// </summary>
        static public bool IsValidForBackup(this SDStorageResource resource)
        {
            // Accepts only SMB shares and file systems that have a non-empty name.
            if ((resource == null) || String.IsNullOrEmpty(resource.ResourceName) ||
                ((resource.ResourceType != ResourceType.SDSMBShare) && (resource.ResourceType != ResourceType.SDFileSystem)))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// This is the Restore Specific StorageResource object validation extension
        /// </summary>
        static public bool IsValidForRestore(this SDStorageResource resource) 
        {
            // Widens the backup rule to directories and files as well as shares and file systems.
            if ((resource == null) || String.IsNullOrEmpty(resource.ResourceName) ||
                ((resource.ResourceType != ResourceType.SDStorageDir)
                && (resource.ResourceType != ResourceType.SDStorageFile)
                && (resource.ResourceType != ResourceType.SDSMBShare)  //Only through File server snapshots do restore primitives exist
                && (resource.ResourceType != ResourceType.SDFileSystem)))
            {
                return false;
            }

            return true;
        }
         
         /// <summary>
	     /// Rename is similar to Backup
	     /// </summary>
        static public bool IsValidForRename(this SDStorageResource resource)
        {
            // A null resource is fine here because the extension call binds statically and
            // IsValidForBackup returns false for null.
            return resource.IsValidForBackup();
        }

         /// <summary>
        /// Connect is similar to Backup
        /// </summary>
        static public bool IsValidForConnect(this SDStorageResource resource)
        {
            // Applies the same condition as IsValidForBackup, written out separately, so the two
            // rules can be changed independently.
            if ((resource == null) || String.IsNullOrEmpty(resource.ResourceName) ||
                ((resource.ResourceType != ResourceType.SDSMBShare) && (resource.ResourceType != ResourceType.SDFileSystem)))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Because object.ToString() takes precedence over an extension method of the same name,
        /// these overloads are reached through SDAPIExtensions.ToString(x) rather than
        /// x.ToString(). Nothing is written unless a snapshot name is set; then one line follows
        /// per named resource.
        /// </summary>
        static public string ToString(this SDSnapshotCreateRequest request)
        {
            StringBuilder result = new StringBuilder();

            if ((request.SnapshotCreateParams != null) && (!String.IsNullOrEmpty(request.SnapshotCreateParams.SnapshotName)))
            {
                result.AppendFormat("Snapshot: {0}\r\n", request.SnapshotCreateParams.SnapshotName);

                foreach (var resource in request.SnapshotCreateParams.StorageResources)
                {
                    if (!String.IsNullOrEmpty(resource.ResourceName))
                    {
                        result.AppendFormat("Resource Name: {0} Type: {1}\r\n", resource.ResourceName, resource.ResourceType.ToString());
                    }
                }
            }

            return result.ToString();
        }

        static public string ToString(this SDSnapshotCreateResponse response)
        {
            StringBuilder result = new StringBuilder();

            // A null Message just omits the Result line.
            if (response.Message != null)
            {
                result.AppendFormat("Result: {0}\r\n", response.Message.Message);
            }

            if ((response.SnapshotsCreated != null) && (response.SnapshotsCreated.Count() > 0))
            {
                // Snapshot and Volume are written back to back with no separator, so snapshot s1
                // on volume v1 gives "Snapshot: s1Volume: v1" then CRLF; a snapshot with no volume
                // name gets no line break.
                foreach (var snap in response.SnapshotsCreated)
                {
                    if (!String.IsNullOrEmpty(snap.SnapshotName))
                    {
                        result.AppendFormat("Snapshot: {0}", snap.SnapshotName);
                    }
                    if (!String.IsNullOrEmpty(snap.StorageVolumeName))
                    {
                        result.AppendFormat("Volume: {0}\r\n", snap.StorageVolumeName);
                    }
                }
            }

            return result.ToString();
        }

        static public string ToString(this SDSnapshotRestoreRequest1 request)
        {
            StringBuilder result = new StringBuilder();

            // A parameter set contributes only when it has both snapshots and resources, and its
            // snapshots are listed before its resources.
            foreach (SnapshotRestoreParam1 param in request.SnapshotRestoreParams)
            {
                if ((param.Snapshots != null) && (param.StorageResources != null))
                {
                    foreach (var snap in param.Snapshots)
                    {
                        if (!String.IsNullOrEmpty(snap.SnapshotName))
                        {
                            result.AppendFormat("Snapshot: {0}", snap.SnapshotName);
                        }
                        if (!String.IsNullOrEmpty(snap.StorageVolumeName))
                        {
                            result.AppendFormat("Volume: {0}\r\n", snap.StorageVolumeName);
                        }
                    }
                    foreach (var resource in param.StorageResources)
                    {
                        if (!String.IsNullOrEmpty(resource.ResourceName))
                        {
                            result.AppendFormat("Resource Name: {0} Type: {1}\r\n", resource.ResourceName, resource.ResourceType.ToString());
                        }
                    }
                }
            }
            return result.ToString();
        }

        static public string ToString(this SDSnapshotRestoreResponse1 response)
        {
            StringBuilder result = new StringBuilder();

            // Writes only the message text, with no per-snapshot detail.
            result.AppendFormat("Restore Result: {0}\r\n", response.Message.Message);

            return result.ToString();
        }

        static public string ToString(this SDSnapshotsDeleteRequest request)
        {
            StringBuilder result = new StringBuilder();

            foreach(SnapshotDeleteParam param in request.inParams)
            {
                // Entries missing a locator, a volume name or a snapshot name are left out rather
                // than printed in part.
                if (param.SnapshotLocator != null && !String.IsNullOrEmpty(param.SnapshotLocator.StorageVolumeName) && !String.IsNullOrEmpty(param.SnapshotLocator.SnapshotName))
                {
                    result.AppendFormat("Volume: {0}, Snapshot: {1}\r\n", param.SnapshotLocator.StorageVolumeName, param.SnapshotLocator.SnapshotName);
                }
            }

            return result.ToString();
        }

        static public string ToString(this SDSnapshotsDeleteResponse response)
        {
            StringBuilder result = new StringBuilder();

            foreach (SnapshotDeleteResult deleteResult in response.deleteResults)
            {
                // Only results with both a volume name and message text are listed; the snapshot
                // name itself is not printed.
                if ((deleteResult.Snapshot != null) && (deleteResult.Message != null) && !String.IsNullOrEmpty(deleteResult.Snapshot.StorageVolumeName) && !String.IsNullOrEmpty(deleteResult.Message.Message))
                {
                    result.AppendFormat("Volume: {0}, Deletion Result: {1}\r\n", deleteResult.Snapshot.StorageVolumeName, deleteResult.Message.Message);
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Looks only at the first SnapshotToConnect entry: true when it names both a storage
        /// system and a volume, false when anything along the request chain is null or empty; later
        /// entries do not affect the answer.
        /// </summary>
        static public bool IsStorageContext(this SDSnapshotConnectRequest1 request)
        {
            if ((request == null) || (request.SnapshotConnectParams == null) || (request.SnapshotConnectParams.SnapshotToConnect == null) ||
                (request.SnapshotConnectParams.SnapshotToConnect.Count() <= 0)
                || (request.SnapshotConnectParams.SnapshotToConnect[0] == null)
                || String.IsNullOrEmpty(request.SnapshotConnectParams.SnapshotToConnect[0].StorageSystemName)
                || String.IsNullOrEmpty(request.SnapshotConnectParams.SnapshotToConnect[0].StorageVolumeName))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the first locator whose AccessPoint has a name and matches the resource, or null
        /// when the request has no locators or none match.
        /// </summary>
        public static SnapshotLocator GetSnapLocator(this SDSnapshotConnectRequest1 request, SDStorageResource resource)
        {
           
            // A missing resource or request, or an empty SnapshotToConnect, gives null before any
            // comparison.
            if ((resource == null) || (request == null) || (request.SnapshotConnectParams == null) ||
                (request.SnapshotConnectParams.SnapshotToConnect == null) || (request.SnapshotConnectParams.SnapshotToConnect.Count() <= 0))
            {
                return null;
            }

            // Locators that are null or lack a named AccessPoint are skipped, so locators that
            // carry only system and volume names never match here.
            foreach (SnapshotLocator snap in request.SnapshotConnectParams.SnapshotToConnect)
            {
                if ((snap != null) && (snap.AccessPoint != null) && (snap.AccessPoint.IsValid()))
                {
                    // The primary match compares names case-insensitively through ToLower and
                    // requires the same ResourceType.
                    if ((snap.AccessPoint.ResourceName.ToLower() == resource.ResourceName.ToLower()) &&
                         (snap.AccessPoint.ResourceType == resource.ResourceType))
                    {
                        return snap;
                    }
                    else if (snap.AccessPoint.ResourceType == ResourceType.SDFileSystem)
                    {
                        // For a file-system access point the fallback ignores the resource's type
                        // and compares names after trimming trailing backslashes and then colons:
                        // access point "D:\" and resource "d:" both reduce to "d" and match.
                        string apoint = snap.AccessPoint.ResourceName.TrimEnd('\\');
                        string lvalue = apoint.TrimEnd(':').ToLower();
                        string inputValue = resource.ResourceName.TrimEnd('\\');

                        if (lvalue == inputValue.TrimEnd(':').ToLower())
                        {
                            return snap;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// A snapshot name is always required; the storage system and volume names are required
        /// only when there is no AccessPoint, and an AccessPoint that is present is not itself
        /// checked.
        /// </summary>
        public static bool IsSnapLocatorValid(this SnapshotLocator snap)
        {
            if ((snap == null) || (String.IsNullOrEmpty(snap.SnapshotName)))
            {
                return false;
            }

            if (snap.AccessPoint == null)
            {
                if ((String.IsNullOrEmpty(snap.StorageSystemName) || String.IsNullOrEmpty(snap.StorageVolumeName)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True only for a non-null message whose SDError is Success.
        /// </summary>
        public static bool IsSDResultValid(this SDMessage result)
        {
            if ((result == null) || (result.SDError != SDError.Success))
            {
                return false;
            }
            return true;
        }

    }
}
