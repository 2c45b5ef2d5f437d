/*
 * Declares two error code values and several data-contract classes describing writers, components,
 * snapshots and files, with no behaviour beyond list setup.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SnapMgrContracts
{
    public class VssReqErrorCodes
    {
        /// <summary>
        /// The hex literals exceed int.MaxValue, so unchecked keeps their bit pattern and stores
        /// them as negative ints; both fields are static and not readonly.
        /// </summary>
        public static int RETRYABLE_ERROR = unchecked((int)0xC101011D);
        public static int PARTIAL_ERROR = unchecked((int)0xC1010124);
    }

    public class VSSOptions
    {

    }

    [DataContract]
    [Serializable]
    public class VssWriterComponentInfo
    {
        /// <summary>
        /// Fields are public and marked both DataMember and Serializable, so either serializer
        /// writes them under these field names.
        /// </summary>
        [DataMember]
        public string sWriterId;

        [DataMember]
        public string sComponentPathName;
    }

    [DataContract]
    [Serializable]
    public class VssSnapshotInfo
    {
        [DataMember]
        public string sVolumePath;

        [DataMember]
        public string sSnapshotId;

        [DataMember]
        public string sSnapshotDeviceObj;

        [DataMember]
        public string sRemote_snapshot_id;

        [DataMember]
        public string sHost_snapshot_set_id;

        [DataMember]
        public string sRemote_snapshot_set_id;
    }

    [DataContract]
    [Serializable]
    public class VssComponentInfo
    {
        [DataMember]
        public string sName;

        [DataMember]
        public string sLogicalPath;

        [DataMember]
        public string sCaption;

        [DataMember]
        public string sFullPath;

        [DataMember]
        public string sWriterClassId;

        [DataMember]
        public bool bBackupFailed;

        [DataMember]
        public List<string> FilesList;

        [DataMember]
        public List<string> DatabaseFilesList;

        [DataMember]
        public List<string> LogFilesList;

        [DataMember]        
        public List<string> AffectedVolumesList;

        /// <summary>
        /// Each list starts empty, so code building a component can add to it at once.
        /// Data-contract deserialization skips constructors, so a received instance has only the
        /// lists the payload sent, possibly null.
        /// </summary>
        public VssComponentInfo()
            :base()
        {
            FilesList = new List<string>();
            DatabaseFilesList = new List<string>();
            LogFilesList = new List<string>();
            AffectedVolumesList = new List<string>();
        }
        
    }

    [DataContract]
    [Serializable]
    public class VssFileInfoEx
    {
        [DataMember]
        public string filePath;

        [DataMember]
        public bool isRecursive;
    }

}
