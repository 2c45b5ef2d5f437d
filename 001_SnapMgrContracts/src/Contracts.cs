using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;
using System.ServiceModel.Activation;
using System.Runtime.Serialization;
using GaldaLor.SnapManager.Log;


namespace SnapMgrContracts
{
    /// <summary>
    /// Class to hold information about the vss component
    /// which will be backuped up as a part of preprocess
    /// request
    /// </summary>
    [Serializable]
    [DataContract]
    public class VssComponentInfoEx
    {
        //Example value when the component represents an instance
        //SQL\<instance-name>
        //Exch\<exch-ss-guid>
        [DataMember]
        public string sName;

        //Example value when the component represents an instance
        //Microsoft SQL Server Writer
        //Microsoft Exchange Writer
        [DataMember]
        public string sLogicalPath;

        //Not used for now
        [DataMember]
        public string sCaption;

        //full path of the backup
        [DataMember]
        public string sFullPath;

        //Writer GUID
        [DataMember]
        public string sWriterClassId;

        //if the backup fails for this component
        [DataMember]
        public bool bBackupFailed;

        /// <summary>
        /// List of all the files comprising this component
        /// Not used for now
        /// </summary>
        [DataMember]
        public List<VssFileInfoEx> FilesList;

        /// <summary>
        /// Database files comprising this component
        /// Not used for now
        /// </summary>
        [DataMember]
        public List<VssFileInfoEx> DatabaseFilesList;

        /// <summary>
        /// Log files comprising this component
        /// Not used for now
        /// </summary>
        [DataMember]
        public List<VssFileInfoEx> LogFilesList;

        /// <summary>
        /// All the volumes this component will have to backup.
        /// This should interesect with the volume menioned in
        /// the AutoSupport array
        /// </summary>
        [DataMember]
        public List<string> AffectedVolumesList;

        /// <summary>
        /// Public constructor
        /// </summary>
        public VssComponentInfoEx()
        {
            // Lists start empty so callers can add to them at once and a fresh object never
            // serializes them as null.
            FilesList = new List<VssFileInfoEx>();
            DatabaseFilesList = new List<VssFileInfoEx>();
            LogFilesList = new List<VssFileInfoEx>();
            AffectedVolumesList = new List<string>();
        }        
    }

    /// <summary>
    /// Class to hold information about the VSS
    /// backup which includes the snapshots etc
    /// VM backups as well as application backup will
    /// use this data structure
    /// </summary>
    [Serializable]
    [DataContract]
    public class VssBackupInfo
    {
        /// <summary>
        /// ssId for all the snapshots taken as
        /// a part of this backup
        /// </summary>
        [DataMember]
        public string sSnapshotSetId;

        /// <summary>
        /// List of the snapshots comprising this backup
        /// </summary>
        [DataMember]
        public List<VssSnapshotInfo> VolumeSnapshotsList;

        /// <summary>
        /// List of all the components which were backedup
        /// as a part of the backup
        /// </summary>
        [DataMember]
        public List<VssComponentInfo> BackedUpComponentsList;

        /// <summary>
        /// public constructor
        /// </summary>
        public VssBackupInfo()
        {
            // Both lists start empty, so a backup with no snapshots or components serializes as
            // empty lists.
            BackedUpComponentsList = new List<VssComponentInfo>();
            VolumeSnapshotsList = new List<VssSnapshotInfo>();
        }
    }

    /// <summary>
    /// Struct to return all the metdata information present in the
    /// writer metadata.
    /// </summary>
    [Serializable]
    [DataContract]
    public class VssWriterMetadata
    {
        /// <summary>
        /// Writer GUID
        /// </summary>
        [DataMember]
        public string sWriterId;

        /// <summary>
        /// Metadata string present in the Writer metadata
        /// </summary>
        [DataMember]
        public string sWriterMetadata;
    }

    /// <summary>
    /// Class holds the Vss metadata in 2 forms
    /// 1. Full xml as a string
    /// 2. Parsed metadata
    /// </summary>
    [Serializable]
    [DataContract]
    public class VssMetadata
    {
        /// <summary>
        /// Full metadta xml
        /// </summary>
        [DataMember]
        public string sReqMetadata = null;

        /// <summary>
        /// Parsed metadata structure
        /// For now, souble queries to the metdata are not supported
        /// in Vss Wrapper
        /// </summary>
        [DataMember]
        public List<VssWriterMetadata> writerMetadataList = null;

        /// <summary>
        /// Public constructor
        /// </summary>
        public VssMetadata()
        {
            // The parsed list starts empty even though the field initializer sets it to null, so a
            // new object never exposes a null list.
            writerMetadataList = new List<VssWriterMetadata>();
        }
    }


    #region WebService structures

    /// <summary>
    /// The web-service structures below describe the services and interface versions reported by
    /// the host. GetWebServiceVersionInfo reads them to pick a version.
    /// </summary>
    [DataContract]
    public class SMWebServiceInfo
    {
        [DataMember]
        public string ServiceName;
        [DataMember]
        public SMInterfaceInfo[] Interfaces;
    }

    [DataContract]
    public class SMInterfaceInfo
    {
        [DataMember]
        public string InterfaceName;
        [DataMember]
        public SMVersionInfo Version;
        [DataMember]
        public string[] URLForInterface;
        [DataMember]
        public string[] URLForWSDL;

    }

    [DataContract]
    public class SMVersionInfo
    {
        /// <summary>
        /// Each version part has a paired Specified flag. A part whose flag is false should not be
        /// read as a real zero.
        /// </summary>
        [DataMember]
        public UInt32 MajorVersion;
        [DataMember]
        public Boolean MajorVersionSpecified;
        [DataMember] public UInt32 MinorVersion;
        [DataMember]
        public Boolean MinorVersionSpecified;
        [DataMember] public UInt32 SubMinorVersion;
        [DataMember]
        public Boolean SubMinorVersionSpecified;
        [DataMember] public UInt32 BuildNumber;
        [DataMember]
        public Boolean BuildNumberSpecified;

        [DataMember]
        public string BuildName;


    }

    [DataContract]
    public class GetWebServicesInfoResponse
    {
        [DataMember]
        public SMVersionInfo SnapDriveVersion;
        [DataMember]
        public SMWebServiceInfo[] WebServicesInfo;

    }

    #endregion WebService structures

    /// <summary>
    /// This is the class which will hold the different web service  
    /// information which will be retrieved from SnapDrive Daemon
    /// This will be used by the SMHost to look for what web service version
    /// to use.
    /// </summary>

    public class WebServiceVersionProvider
    {
        //GetWebServiceInfoRetries retrevied from  SnapDrive Daemon
        private GetWebServicesInfoResponse webServiceInfo;
        #region Constructors

        /// <summary>
        /// Nothing in the shown code sets this to true, and webServiceInfo is never assigned here.
        /// GetWebServiceVersionInfo therefore falls back to version 10 and GetSnapDriveVersionInfo
        /// returns null.
        /// </summary>
        private Boolean bInitialized=false;

        /// <summary>
        /// Constructor
        /// </summary>
        public WebServiceVersionProvider()
        {
            return ;
        }

        /// <summary>
        /// Maps the two-digit number taken from a "/v_NN" URL to the enum. The hex values are 10 to
        /// 14, so 0x0B == 11 gives eWebServiceVersion_11. Any value outside 10 to 14, including 0
        /// or 15, maps to version 10.
        /// </summary>
        public static eWebServiceVersion ToeWebServiceVersion( UInt32 iVersion)
        {
            eWebServiceVersion eVersion = eWebServiceVersion.eWebServiceVersion_10; // Default is V1

            if (iVersion == 0x0A) // 10.0.x.x
            {
                eVersion = eWebServiceVersion.eWebServiceVersion_10;
            }
            else if (iVersion == 0x0B)
            {
                eVersion = eWebServiceVersion.eWebServiceVersion_11;
            }
            else if (iVersion == 0x0C)
            {
                eVersion = eWebServiceVersion.eWebServiceVersion_12;
            }
            else if (iVersion == 0x0D)
            {
                eVersion = eWebServiceVersion.eWebServiceVersion_13;
            }
            else if (iVersion == 0x0E)
            {
                eVersion = eWebServiceVersion.eWebServiceVersion_14;
            }

            return eVersion;
        }

        /// <summary>
        /// Get the Initialized variable.
        /// </summary>
        public Boolean Initialized
        {
            get { return bInitialized; }
        }

        public WebServiceVersionProvider(SnapManagerServer svr)
        {
     
        }

        /// <summary>
        /// Get the Web Service Version to use for a webservice.
        /// </summary>
        /// <param name="szServiceName">Service Name</param>
        /// <returns>Version to use.</returns>
        public eWebServiceVersion GetWebServiceVersionInfo(string szServiceName)
        {
            // This string.Format and the ones below only build a string and discard it, so nothing
            // is logged.
            string.Format( "WebServiceVersionProvider::GetWebServiceVersionInfo called for service = {0}", szServiceName  );

            eWebServiceVersion eVersionToReturn = eWebServiceVersion.eWebServiceVersion_10; // Default is V1

            try
            {
                // Without retrieved service info, every service is treated as version 10.
                if (bInitialized == false || webServiceInfo == null) //We could not retrieve Web Service Info, So return V1..
                {

                    return eWebServiceVersion.eWebServiceVersion_10;
                }

                // A null WebServicesInfo, Interfaces or URLForInterface throws here. The catch
                // below then keeps version 10 as the result.
                foreach (SMWebServiceInfo webInfo in webServiceInfo.WebServicesInfo)
                {

                    // The name match is exact and case-sensitive. If several entries share a name,
                    // the last match decides the version.
                    if (webInfo.ServiceName == szServiceName)
                    {

                        List<UInt32> VersionList = new List<UInt32>();

                        foreach ( SMInterfaceInfo iInfo in webInfo.Interfaces)
                        {
                            foreach (string address in iInfo.URLForInterface)
                            {

                                string sAddItem = address;
                                // Finds the version marker in the path, so http and https URLs are
                                // handled the same way. LastIndexOf uses the rightmost marker if
                                // more than one is present.
                                Int32 TestPosition = sAddItem.LastIndexOf("/v_"); // Supporting http as well as https based URL.
                                
                                string.Format("WebServiceAddress is {0} for interface name = {1} ", sAddItem, iInfo.InterfaceName  );
                                if (TestPosition != -1)
                                {
                                    // Takes exactly two characters after "/v_". For example,
                                    // ".../v_12/svc" gives "12". A URL that ends right after "v_1"
                                    // throws ArgumentOutOfRangeException, and non-digits throw
                                    // FormatException. Either exception abandons the whole lookup
                                    // and returns version 10.
                                    string sVersion = sAddItem.Substring(TestPosition+3, 2);

                                    VersionList.Add( Convert.ToUInt32(sVersion));
                                    string.Format("sVersion = {0}", sVersion);

                                    
                                }
                            }

                        }

                        // After an ascending sort, the last element is the highest version any
                        // interface advertises.
                        VersionList.Sort();

						foreach (UInt32 ver in VersionList)
						{ };

                        // Used when no URL carried a "/v_" marker.
                        UInt32 ClientVersion = 10; // Default is version 1.0

                        if (VersionList.Count  > 0) // Only valid list object
                        {
                            ClientVersion = VersionList[ VersionList.Count - 1 ]; //Last element in SORTED list is the latest version.
                            string.Format("Last Version from array is {0}", ClientVersion.ToString() );
                        }

                        eVersionToReturn = ToeWebServiceVersion(ClientVersion );

                    }

                }
            }
            catch (Exception ex)
            {
                string.Format( "WebServiceVersionProvider::GetWebServiceVersionInfo failed reason = {0} for service = {1}", ex.Message, szServiceName);
            }
            finally
            {   
                string.Format("WebServiceVersionProvider::GetWebServiceVersionInfo returned for service = {0} return value = {1}", szServiceName, eVersionToReturn.ToString() );

                
            }

            return eVersionToReturn;
        }

        public SMVersionInfo GetSnapDriveVersionInfo(string szServiceName)
        {

            string.Format("WebServiceVersionProvider::GetSnapDriveVersionInfo called for service = {0}", szServiceName);

            // Null when no daemon info was retrieved, so callers must handle a null version.
            if (webServiceInfo == null)
            {
                return null;
            }

            try
            {
                return webServiceInfo.SnapDriveVersion;
            }
            catch (Exception ex)
            {
                string.Format("WebServiceVersionProvider::GetSnapDriveVersionInfo failed reason = {0} for service = {1}", ex.Message, szServiceName);

                // Conservatively return null
                return null;
            }
            finally
            {
                string.Format("WebServiceVersionProvider::GetSnapDriveVersionInfo returned for service = {0}", szServiceName );
            }
        }
#endregion Constructors
    }

    /// <summary>
    /// The cluster and disk-owner messages below expose auto-properties. The protected fields next
    /// to them are never read or written by those properties, and only the properties are
    /// serialized.
    /// </summary>
    [DataContract]
    public class SmGetWindowsClusterInfoRequest : SmRequest
    {
        protected Boolean getOnlyActiveNodeInfo = false;

        [DataMember]
        public Boolean GetOnlyActiveNodeInfo
        {
            get;
            set;
        }
    }

    [DataContract]
    public class SmGetWindowsClusterInfoResponse : SmResponse
    {
        protected List<string> clusterNodes;
        protected string clusterName;
        protected Boolean isCluster = false;

        [DataMember]
        public List<string> Nodes
        {
            get;
            set;
        }

        [DataMember]
        public string ClusterName
        {
            get;
            set;
        }

        [DataMember]
        public Boolean IsCluster
        {
            get;
            set;
        }
    }

    [DataContract]
    public class SmGetClusterNodesStateRequest : SmRequest
    {
        protected string clusterName;

        [DataMember]
        public string ClusterName
        {
            get;
            set;
        }
    }

    [DataContract]
    public class SmGetClusterNodesStateResponse : SmResponse
    {
        protected List<SmHost> clusterNodes;

        [DataMember]
        public List<SmHost> Nodes
        {
            get;
            set;
        }
    }

    [DataContract]
    public class SmGetClusterNameOwnerRequest : SmRequest
    {
        protected string clusterName;

        [DataMember]
        public string ClusterName
        {
            get;
            set;
        }
    }

    [DataContract]
    public class SmGetClusterNameOwnerResponse : SmResponse
    {
        protected string clusterNameOwner;

        [DataMember]
        public string ClusterNameOwner
        {
            get;
            set;
        }
    }

    [DataContract]
    public class SmGetPhysicalDiskOwnerRequest : SmRequest
    {
        protected string uniqueVolumeName;

        [DataMember]
        public string UniqueVolumeName
        {
            get;
            set;
        }
    }

    [DataContract]
    public class SmGetPhysicalDiskOwnerResponse : SmResponse
    {
        protected string diskOwner;

        [DataMember]
        public string DiskOwner
        {
            get;
            set;
        }
    }
    /// <summary>
    /// this contains the args passed by the client as a itemsource for UI control
    /// </summary>
    public class WMIEventArrivedEventArgs
    {
        protected System.Management.EventArrivedEventArgs eventargs = null;
        protected string eventUniqueID = string.Empty;
        public WMIEventArrivedEventArgs(System.Management.EventArrivedEventArgs evt)
        {
            // The ID is the local time text at construction, not a unique key. Two events created
            // within the same displayed second get the same ID.
            eventUniqueID = DateTime.Now.ToString();
            eventargs = evt;
        }
        public string EventID
        {
            get { return eventUniqueID; }
        }

        public System.Management.EventArrivedEventArgs WMIEventArgs
        {
            get { return eventargs; }
        }
    }

    [Serializable]
    [DataContract]
    [KnownType(typeof(SmOperationData))]
    public class SmGetJobInfoRequest : SmRequest
    {
        [DataMember]
        public SmOperationData Filter
        {
            get { return m_filter; }
            set { m_filter = value; }
        }

        [DataMember]
        public SmOperationType Type
        {
            get { return m_opType; }
            set { m_opType = value; }
        }

        /// <summary>
        /// The filter starts non-null, but the operation type starts null until a caller sets it.
        /// </summary>
        protected SmOperationData m_filter = new SmOperationData();
        protected SmOperationType m_opType = null;
    }

    [Serializable]
    [DataContract]
    [KnownType(typeof(SmJobInfo))]
    public class SmGetJobInfoResponse : SmResponse
    {
        [DataMember]
        public List<SmJobInfo> Jobs
        {
            get { return m_lstJobs; }
            set { m_lstJobs = value; }
        }

        protected List<SmJobInfo> m_lstJobs = new List<SmJobInfo>();
    }

    [DataContract]
    public class SmGetAllJobStatusRequest : SmRequest
    {
        [DataMember]
        public SmOperationData Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

        protected SmOperationData m_Data = new SmOperationData();
    }

    /// <summary>
    ///     The recovery response information for all jobs on a host.
    /// </summary>
    [DataContract]
    [KnownType(typeof(SmJobInfo))]
    [KnownType(typeof(RestoreJobInfo))]
    public class SmGetAllJobStatusResponse : SmResponse
    {
        /// <summary>
        /// This property has no DataMember attribute. The job list is serialized only through the
        /// protected m_lstJobs field.
        /// </summary>
        public List<SmJobInfo> Jobs
        {
            get { return m_lstJobs; }
            set { m_lstJobs = value; }
        }

        [DataMember]
        protected List<SmJobInfo> m_lstJobs = new List<SmJobInfo>();
    }

    public static class ApplicationTypes
    {
        public const string _hv = "hyperv";
        public const string _exch = "exchange";
        public const string _sql = "sql";
    }

    public static class ApplicationContentTypes
    {
        public const string dataStore = "DataStore";
        public const string virtualmachine = "VirtualMachine";
        public const string database = "Database";
    }

    public static class BackupTypes
    {
        /// <summary>
        /// These display strings are stored data, and renaming them breaks matching against
        /// existing values.
        /// </summary>
        public const string _appconsistent = "Application Consistent";
        public const string _crashconsistent = "Crash Consistent";
    }

    public static class CommonDef
    {
        /// <summary>
        /// The job markers are built by appending "-ac" or "-cc" to "_[job]". Any string containing
        /// either composite marker also contains "_[job]", so code that checks for markers must
        /// test the longer ones first.
        /// </summary>
        public const string _seperator = "_[job]";
        public const string _OnDemand = "[ondemand]";
        public const string _app_consistent_backup_seperator = "_[job]" + "-ac";
        public const string _crash_consistent_backup_seperator = "_[job]" + "-cc";
    }

    public static class HostRegistrationData
    {
        /// <summary>
        /// File name of the host registration store. Changing it leaves previously registered hosts
        /// unread.
        /// </summary>
        public const string _host_reg_info = "SmHosts.xml";
    }
    public enum CONNECTION_STATUS
    {
        e_NOT_CONNECTED = 0,
        e_CONNECTED,
        e_ESTABLISHING_CONNECTION
    }
   
    public class SmRetentionSettings
    {

        public Double RetentionDays
        {
            get;
            set;
        }

        public Int32 RetentionCount
        {
            get;
            set;
        }
        public Boolean ApplyRetention
        {
            get;
            set;
        }
    }
     public class SmStatusInfo
    {
        public SmStatus Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }

        /// <summary>
        /// Cancelled, cancel-in-progress and aborted statuses all report as "Failed". Any status
        /// not listed, such as warnings, returns an empty string.
        /// </summary>
        public static String GetStatusStr(SmStatus status)
        {
            String strStatus = String.Empty;

            if (status == SmStatus.eSuccess)
            {
                strStatus = "Success";
            }
            else if (status == SmStatus.eError || status == SmStatus.eCancelled || status == SmStatus.eCancelOn || status == SmStatus.eExecutionError)
            {
                strStatus = "Failed";
            }
            else if (status == SmStatus.eExecutionOn)
            {
                strStatus = "Running";
            }

            return strStatus;
        }
	 /// <summary>
	 /// A new instance reports warnings until Status is set.
	 /// </summary>
	 protected SmStatus m_Status = SmStatus.eWarning;
    }


    #region Status

    public class SmStatusEventResponse : SmResponse
    {
       
    }
    #endregion Status


    #region JobManagement

    /// <summary>
    ///     Class that defines a specific operation type
    /// </summary>
    public class SmOperationType
    {
        /// <summary>
        ///     Unique id for the type.
        /// </summary>
        public String Type
        {
            get { return m_strType; }
            set { m_strType = value; }
        }

        public String Description
        {
            get { return m_strDescription; }
            set { m_strDescription = value; }

        }

        public String Id
        {
            get { return m_id; }
            set { m_id = value; }
        }
        
        protected String m_id;
        protected String m_strType = String.Empty;
        protected String m_strDescription = String.Empty;

    }

    public enum EnumSmeVerificationType{
        /**
          *Verification after backup
		 **/
        VerifyAfterBackup,
        /**
         *Asynchronus verification
		 **/
        VerifyDeffered
    };

    public enum EnumSmeBackupType{
        /**
         * Standard Full Backup of Databases and Logs
		 **/
        FullBackup,
        /**
         *Backup only DB files
		 **/
        CopyBackup
    };

    public enum EnumExchRole{
        /**
         *HubTransports Role
		 **/
        HubTransport,
        /**
         *Client Access Role
		 **/
        ClientAccess,
        /**
         *Edge Transport Role 
		 **/
        EdgeTransport,
        /**
         *Mail box Role 
		 **/
        Mailbox,
        /**
         *UM Role 
		 **/
        UnifiedMessaging

    };

    public enum EnumSmeRetentionType{
        /**
         * Normal retention
		 **/
        Normal,
        /**
         *Daily Retention
		 **/
        Daily,
        /**
         *Weekly Retention
		 **/
        Weekly,
        /**
         *Monthly Retention
		 **/
        Monthly
    };

    public enum EnumExchDBReplicaStatus{
        /// <summary>
        /// Member order sets the underlying values, with BROKEN = 0. Inserting or reordering
        /// members changes the meaning of stored or transmitted numbers.
        /// </summary>
        COPYSTATUS_BROKEN,
        /**
         * Seeding in progress
		 **/
        COPYSTATUS_SEEDING,
        /**
         *All Logs are consumed
		 **/
        COPYSTATUS_STOPPED,
        /**
         *Log copying in progress
		 **/
        COPYSTATUS_COPYING,
        /**
         *Normal status
		 **/
        COPYSTATUS_HEALTHY,
        /**
         *nt used
		 **/
        COPYSTATUS_MOUNTABLE,
        /**
         *Replica service is down
		 **/
        COPYSTATUS_SERVICEDOWN
    };
    /// <summary>
    ///     Job information
    /// </summary>
    /// 

    [Serializable]
    [DataContract]
    [KnownType(typeof(SmOperationType))]
    [KnownType(typeof(SmKeyValueCollection))]
    [KnownType(typeof(SmStatus))]
    public class SmJobInfo
    {
        public String ParentId
        {
            get { return m_ParentId; }
            set { m_ParentId = value; }
        }

        public SmStatus Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }

        public Boolean IsScheduleJob
        {
            get { return m_bScheduleJob; }
            set { m_bScheduleJob = value; }
        }

        public string JobType
        {
            get { return m_strType; }
            set { m_strType = value; }
        }

        public String Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        public SmOperationType Type
        {
            get { return m_opType; }
            set { m_opType = value; }
        }

        public SmKeyValueCollection Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

        public String Command
        {
            get { return m_strCommand; }
            set { m_strCommand = value; }
        }

        /// <summary>
        /// Only these protected fields carry DataMember, so the public properties above are
        /// serialized through them. Renaming a field changes the wire contract.
        /// </summary>
        [DataMember]
        protected String m_ParentId = String.Empty;
        [DataMember]
        protected String m_Id = String.Empty;
        [DataMember]
        protected SmKeyValueCollection m_Data = new SmKeyValueCollection();
        [DataMember]
        protected SmStatus m_Status = SmStatus.eWarning;
        [DataMember]
        protected String m_strCommand = String.Empty;
        [DataMember]
        protected String m_strType = String.Empty;
        [DataMember]
        protected SmOperationType m_opType = null;

        /// <summary>
        /// Schedule jobs are marked only through this flag, and it defaults to an on-demand job.
        /// </summary>
        [DataMember] private Boolean m_bScheduleJob = false;
    }

    #endregion JobManagement

    [Serializable]
    [DataContract]
    [KnownType(typeof(SmJobInfo))]
    [KnownType(typeof(SmReportInfo))]
    public class RestoreJobInfo : SmJobInfo
    {
        /// <summary>
        /// The restore request, response and reports travel with the job record, so status queries
        /// can return them.
        /// </summary>
        [DataMember]
        public SmRecoveryRequest request;
        [DataMember]
        public SmRecoveryResponse response;
        [DataMember]
        public SmReportInfo reports;
    }
}
