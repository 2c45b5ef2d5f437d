using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SMCoreContracts
{
    [GeneratedCode("System.Xml", "4.0.30319.33440")]
    [SerializableAttribute]
    [DebuggerStepThroughAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    [DataContractAttribute(Name = "clusterMgmtInterfaceOutputType")]
    public class clusterMgmtInterfaceOutputType : baseDataType
    {

        [XmlElement("ip-address-v4", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        [DataMember]
        public string ipaddressv4
        {
            get;
            set;
        }

        [XmlElement("netmask-ipv4", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        [DataMember]
        public string netmaskipv4
        {
            get;
            set;
        }

        [XmlElement("gateway-address-ipv4", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        [DataMember]
        public string gatewayaddressipv4
        {
            get;
            set;
        }

        [XmlElement("ip-address-v6", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        [DataMember]
        public string ipaddressv6
        {
            get;
            set;
        }

        [XmlElement("netmask-ipv6", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        [DataMember]
        public string netmaskipv6
        {
            get;
            set;
        }

        [XmlElement("gateway-address-ipv6", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        [DataMember]
        public string gatewayaddressipv6
        {
            get;
            set;
        }
    }
    
    [GeneratedCode("System.Xml", "4.0.30319.33440")]
    [SerializableAttribute]
    [DebuggerStepThroughAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    [DataContractAttribute(Name = "systemServiceProcessorShowOutputType")]
    public class systemServiceProcessorShowOutputType : baseDataType
    {
        
        [XmlElement("ip-address", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        [DataMember]
        public string ipaddress
        {
            get;
            set;
        }
        
        [XmlElement("ipv6-address", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        [DataMember]
        public string ipv6address
        {
            get;
            set;
        }
        
        [XmlElement("mac-address", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        [DataMember]
        public string macaddress
        {
            get;
            set;
        }
        
        [XmlElement("fw-vers", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        [DataMember]
        public string fwvers
        {
            get;
            set;
        }
        
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        [DataMember]
        public int uptime
        {
            get;
            set;
        }
    }
    [GeneratedCode("System.Xml", "4.0.30319.33440")]
    [SerializableAttribute]
    [DebuggerStepThroughAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    [DataContractAttribute(Name = "iGroupCreateInputType")]
    public class iGroupCreateInputType : baseDataType
    {

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        [DataMember]
        public osTypeEnum ostype
        {
            get; set;
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        [DataMember]
        public string name
        {
            get;
            set;
        }

        [XmlElement("initiators", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        [DataMember]
        public List<string> initiators
        {
            get;
            set;
        }
    }
    
    [GeneratedCode("System.Xml", "4.0.30319.33440")]
    [SerializableAttribute]
    [DebuggerStepThroughAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    [DataContractAttribute(Name = "nameValueType")]
    public class nameValueType : baseDataType
    {

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        [DataMember]
        public string name
        {
            get;
            set;
        }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        [DataMember]
        public object value
        {
            get;
            set;
        }
    }
    [GeneratedCode("System.Xml", "4.0.30319.33440")]
    [SerializableAttribute]
    [DebuggerStepThroughAttribute]
    [DesignerCategoryAttribute("code")]
    [DataContractAttribute(Name = "simuContext")]
    public class simuContext : baseDataType
    {

        [XmlElement("args", IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        [DataMember]
        public List<string> args
        {
            get;
            set;
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        [DataMember]
        public bool error
        {
            get;
            set;
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        [DataMember]
        public string file
        {
            get;
            set;
        }

        private simuOption? _opt;
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        [DataMember]
        public simuOption opt
        {
            get { return (this._opt != null) ? (this._opt.Value) : (simuOption.gen); }
            set { this._opt = value; }
        }
        [XmlIgnoreAttribute()]
        [DataMember]
        public bool optSpecified
        {
            get { return (this._opt != null); }
            set { if (!value) _opt = null; }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.33440")]
    [SerializableAttribute]
    [DebuggerStepThroughAttribute]
    [DesignerCategoryAttribute("code")]
    [DataContractAttribute(Name = "contextType")]
    public class contextType : baseDataType
    {
        private restWSCmd? _restCmd;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        [DataMember]
        public string action { get; set; }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        [DataMember]
        public bool bulk { get; set; }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        [DataMember]
        public string clientId { get; set; }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        [DataMember]
        public string locale { get; set; }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        [DataMember]
        public string requestId { get; set; }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        [DataMember]
        public string resource { get; set; }
        
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
        [DataMember]
        public restWSCmd restCmd
        {
            get
            {
                return (this._restCmd != null) ? this._restCmd.Value : restWSCmd.GET;
            }
            set
            {
                this._restCmd = value;
            }
        }

        [XmlIgnoreAttribute()]
        [DataMember]
        public bool restCmdSpecified
        {
            get { return (this._restCmd != null); }
            set { if (value == false) { _restCmd = null;} }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
        [DataMember]
        public string session { get; set; }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        [DataMember]
        public simuContext simuContext { get; set; }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
        [DataMember]
        public string userAgent { get; set; }

        [XmlArray(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        [XmlArrayItem("entry", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        [DataMember]
        public List<contextTypeEntry> userProps { get; set; }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
        [DataMember]
        public string username { get; set; }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 12)]
        [DataMember]
        public number version { get; set; }

        public contextType()
        {
            this.userProps = new System.Collections.Generic.List<contextTypeEntry>();
            this.simuContext = new simuContext();
        }
    }
    
    [GeneratedCode("System.Xml", "4.0.30319.33440")]
    [SerializableAttribute]
    [DebuggerStepThroughAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    [DataContractAttribute(Name = "contextTypeEntry")]
    public class contextTypeEntry
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [DataMember]
        public string key
        {
            get;
            set;
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [DataMember]
        public string value
        {
            get;
            set;
        }
    }
    
    [GeneratedCode("System.Xml", "4.0.30319.33440")]
    [SerializableAttribute]
    [DebuggerStepThroughAttribute]
    [DesignerCategoryAttribute("code")]
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    [DataContractAttribute(Name = "nameValueDataType")]
    public class nameValueDataType
    {

      
        [XmlElement("items", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [DataMember]
        public List<nameValueType> items
        {
            get;
            set;
        }
        public nameValueDataType()
        {
            this.items = new System.Collections.Generic.List<nameValueType>();
        }

    }
}
namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    public class SDGetActiveStorageFileSystemsRequest : SmRequestBase
    {
        [DataMember]
        public string StorageSystem { get; set; }

        [DataMember]
        public string VolumeName { get; set; }

        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public string JunctionPath { get; set; }

        [DataMember]
        public string SnapShotName { get; set; }

        [DataMember]
        public string SnapPath { get; set; }

    } // The class has been declared as Serializable.

    [Serializable]
    [DataContract]
    public class SDGetActiveStorageFileSystemsResponse : SmResponseBase
    {
        [DataMember]
        public SDMessage Message { get; set; }

        [DataMember]
        public List<SDActiveFileSystem> SDFileSystem { get; set; }

    } // The class has been declared as Serializable. 

    [Serializable]
    [DataContract]
    public class SDActiveFileSystem
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public Nullable<decimal> Size { get; set; }

        [DataMember]
        public bool Ishidden { get; set; }

        [DataMember]
        public Nullable<UInt32> CreationTimestamp { get; set; }

        [DataMember]
        public Nullable<UInt32> AccessedTimestamp { get; set; }

        [DataMember]
        public Nullable<UInt32> ChangedTimestamp { get; set; }

        [DataMember]
        public string SnapPath { get; set; }

    } // The class has been declared as Serializable. 

}
namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class SDGetActiveStoragesRequest : SmRequestBase
    {
        public SDGetActiveStoragesRequest()
            : base()
        {
            this.ExcludeStorageFootprint = false;
            StorageSystems = new List<string>();
            GetMirrorInfo = false;
        }

        #region Constructors
        
        public SDGetActiveStoragesRequest(List<string> storagesystemlist, bool excludeStorageFootprint,string host)
        {

            StorageSystems = new List<string>();
            
            if (storagesystemlist != null)
            {
                StorageSystems.AddRange(storagesystemlist);
            }
            ExcludeStorageFootprint = excludeStorageFootprint;
            HostName = host;

        }
        #endregion

        #region Methods
        public void AddStorageSystems(List<string> storagesystem)
        {
            if (storagesystem != null && storagesystem.Count() > 0)
            {
                this.StorageSystems.AddRange(storagesystem);
            }
        }
        #endregion

        #region Members
        [DataMember]
        public List<string> StorageSystems { get; set; }

        [DataMember]
        public string HostName { get; set; }

        [DataMember]
        public bool? ExcludeStorageFootprint { get; set; }

        [DataMember]
        public bool? ExcludeAdminShare { get; set; }

        [DataMember]
        public bool? ExcludeSMB { get; set; }

        [DataMember]
        public bool? ExcludeSAN { get; set; }

        [DataMember]
        public bool? GetLicensingInfo { get; set; }

        [DataMember]
        public bool? GetMirrorInfo { get; set; }

        [DataMember]
        public bool? GetUnmanagedDisks { get; set; }

        [DataMember]
        public bool? GetFlexCloneLevel { get; set; }

        #endregion

        public override string ToString()
        {
            StringBuilder sbRequest = new StringBuilder();
            sbRequest.Append("SDGetActiveStoragesRequest :");
            if (!String.IsNullOrEmpty(HostName))
            {
                sbRequest.AppendFormat("\r\nHostName: {0}", HostName);
            }
            if (ExcludeStorageFootprint == true)
            { 
                sbRequest.Append("\r\nExcludeStorageFootprint is true");
            }
            else
            {

                sbRequest.AppendFormat("\r\nExcludeStorageFootprint is false");
               
            }
            
            if (this.StorageSystems != null && this.StorageSystems.Count() > 0){
            foreach (var fp in this.StorageSystems)
            {
                sbRequest.AppendFormat("\r\nStorage Systems: {0}",fp);
            }
            }else{
                 sbRequest.Append("\r\nAll storage systems");

            }

            return sbRequest.ToString();
        }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SDGetActiveStoragesResponse
    {
        #region Constructors
        public SDGetActiveStoragesResponse()
        {
        }

        public SDGetActiveStoragesResponse(IEnumerable<SDStorageObjectGraph> storageObjectGraphs)
        {
            if (storageObjectGraphs != null)
            {
                if (this.graphs == null)
                {
                    this.graphs = new List<SDStorageObjectGraph>();
                }
                this.graphs.AddRange(storageObjectGraphs);
            }
        }

        #endregion

        #region Methods
        public void AddGraph(SDStorageObjectGraph graph)
        {
            if (graph != null)
                graphs.Add(graph);
        }

        public void AddGraphs(IEnumerable<SDStorageObjectGraph> storageObjectGraphs)
        {
            if (storageObjectGraphs != null && storageObjectGraphs.Count() > 0)
            {
               graphs.AddRange(storageObjectGraphs); 
            }
        }
        #endregion
        #region Members
        [DataMember]
        public SDMessage Result { get; set; }

        public IEnumerable<SDStorageObjectGraph> StorageObjectGraphs
        {
            get { return this.graphs; }
        }
        [DataMember]
        public StorageLicenseInfo StorageLicenseInfoResponse { get; set; }

        [DataMember]
        private List<SDStorageObjectGraph> graphs = new List<SDStorageObjectGraph>();
        #endregion

        
        public override string ToString()
        {
            StringBuilder sbResponse = new StringBuilder();
            sbResponse.Append("SDGetActiveStoragesResponse : ");
            foreach (SDStorageObjectGraph sdStorageObj in graphs)
            {
                if (!string.IsNullOrEmpty(sdStorageObj.ErrorMessage) || sdStorageObj.ErrorCode != 0)
                {
                    sbResponse.AppendFormat("\r\n Error Message : {0}, Error Code : {1}", sdStorageObj.ErrorMessage, sdStorageObj.ErrorCode);
                }
                else
                {
                    foreach (SDStorageFootprint sdSF in sdStorageObj.Graph)
                        sbResponse.AppendFormat("\r\n\tStorage footprint : {0}", sdSF.ToString());
                }

            }

            return sbResponse.ToString();
        }
    }
}
namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    public class SendEmsAutoSupportRequest : SmRequestBase
    {
        #region Constructors
        
        public SendEmsAutoSupportRequest()
        {
            this.AutoSupport = false;
            this.LogLevel = 3;
        }
        
        public SendEmsAutoSupportRequest(string storageSystem, 
            string appVersion, 
            string eventSource,
            bool autoSupport,
            string category,
            string computerName,
            string eventDescription,
            int eventId,
            uint logLevel)
        {
            this.StorageSystem = storageSystem;
            this.ApplicationVersion = appVersion;
            this.EventSource = eventSource;
            this.AutoSupport = autoSupport;
            this.Category = category;
            this.ComputerName = computerName;
            this.EventDescription = eventDescription;
            this.EventId = eventId;
            this.LogLevel = logLevel;
        }
        #endregion

        #region Members
        
        [DataMember]
        public string StorageSystem { get; set; }

        [DataMember]
        public string ApplicationVersion { get; set; }

        [DataMember]
        public string EventSource { get; set; }

        [DataMember]
        public string Category { get; set; }

        [DataMember]
        public bool? AutoSupport { get; set; }

        [DataMember]
        public string ComputerName { get; set; }

        [DataMember]
        public string EventDescription { get; set; }

        [DataMember]
        public int? EventId { get; set; }

        [DataMember]
        public uint? LogLevel { get; set; }

        #endregion

        public override string ToString()
        {
            StringBuilder sbRequest = new StringBuilder();

            if (!String.IsNullOrEmpty(this.StorageSystem))
            {
                sbRequest.Append(" -StorageSystem " + this.StorageSystem);
            }
            if (!String.IsNullOrEmpty(this.ApplicationVersion))
            {
                sbRequest.Append(" -AppVersion " + this.ApplicationVersion);
            }

            if (!String.IsNullOrEmpty(this.EventSource))
            {
                sbRequest.Append(" -EventSource " + this.EventSource);
            }
            if (!String.IsNullOrEmpty(this.Category))
            {
                sbRequest.Append(" -Category " + this.Category);
            }
            if (!String.IsNullOrEmpty(this.ComputerName))
            {
                sbRequest.Append(" -ComputerName " + this.ComputerName);
            }
            if (!String.IsNullOrEmpty(this.EventDescription))
            {
                sbRequest.Append(" -EventDescription " + this.EventDescription);
            }
            sbRequest.Append(" -EventId " + this.EventId);
            sbRequest.Append(" -LogLevel " + this.LogLevel);
            sbRequest.Append(" -AutoSupport " + this.AutoSupport);

            return sbRequest.ToString();
        }
    }

    [DataContract(Namespace = "")]
    public class SendEmsAutoSupportResponse : SmResponseBase
    {

        #region Constructors
        
        public SendEmsAutoSupportResponse()
        {
            this.Result = new SDMessage();
        }
        public SendEmsAutoSupportResponse(SDMessage result)
        {
            this.Result = result;
        }
        #endregion

        #region Members

        [DataMember]
        public SDMessage Result { get; set; }

        [DataMember]
        public string StorageSystem { get; set; }

        #endregion


        public override string ToString()
        {

            StringBuilder sbResponse = new StringBuilder();
            if (this.Result.SDError != 0)
            {
                sbResponse.AppendFormat("Error Message: {0}, Error Code: {1}", this.Result.Message, this.Result.SDError);
            }
            else
            {
                sbResponse.AppendFormat("Success.");
            }
            return sbResponse.ToString();
        }
    }
}
namespace SMCoreContracts
{
    /// <summary>
    /// Wraps a message object in an Storage Delegate response
    /// </summary>
    public class GetSnapshotResponse : SmResponseBase
    {
        public GetSnapshotResponse()
        {
            this.Result = new SDMessage();
            this.Result.SDError = 0;
            this.SnapshotResults = new List<GetSnapshotResult>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetSnapshotResponse"/> class.
        /// </summary>
        /// <param name="result">The message.</param>
        /// <param name="listResults">The results of calling GetSnapshot, one per volume with the
        /// Snapshots for that volume</param>
        public GetSnapshotResponse(SDMessage result, IEnumerable<GetSnapshotResult> listResults)
        {
            this.Result = result;
            if (listResults == null)
            {
                this.SnapshotResults = new List<GetSnapshotResult>();
            }
            else
            {
                this.SnapshotResults = new List<GetSnapshotResult>(listResults);
            }
        }

        public SDMessage Result { get; set; }

        /// <summary>
        /// The results of calling GetSnapshot, one per volume with the
        /// Snapshots for that volume
        /// </summary>
        public List<GetSnapshotResult> SnapshotResults { get; set; }
    }

    public class GetSnapshotResult : SDMessage
    {
        public GetSnapshotResult()
        {
            this.SDError = 0;
            this.Snapshots = new List<SDSnapshot>();
        }
        public GetSnapshotResult(string volume)
        {
            this.SDError = 0;
            this.Volume = volume;
            this.Snapshots = new List<SDSnapshot>();
        }
        public GetSnapshotResult(string volume, IEnumerable<SDSnapshot> snapshots)
        {
            this.SDError = 0;
            this.Volume = volume;
            if (snapshots == null)
            {
                this.Snapshots = new List<SDSnapshot>();
            }
            else
            {
                this.Snapshots = new List<SDSnapshot>(snapshots);
            }
        }
        /// <summary>
        /// Volume Name
        /// </summary>
        public string Volume { get; set; }
        /// <summary>
        /// List of snapshots for this volume
        /// </summary>
        public List<SDSnapshot> Snapshots { get; set; }
    }

    public class GetSnapshotRequest : SmRequestBase
    {
        public GetSnapshotRequest()
        {
        }
        /// <summary>
        /// Prepares requests to get snapshots on the specified storage system
        /// </summary>
        public GetSnapshotRequest(string storageSystemId, SmRequestBase smRequestBase = null)
            : base(smRequestBase)
        {
            this.StorageSystemId = storageSystemId;
            StorageVolumes = new List<string>();
            SnapShotNames = new List<string>();
            SnapshotVersionUuids = new List<string>();
        }

        public GetSnapshotRequest(string storageSystemId, IEnumerable<string> volumes, SmRequestBase smRequestBase = null)
            : this(storageSystemId, smRequestBase)
        {
            if (volumes != null)
            {
                StorageVolumes.AddRange(volumes);
            }
        }

        /// <summary>
        /// Prepares requests to get specific snapshots for the specified volumes
        /// </summary>
        public GetSnapshotRequest(string storageSystemId, IEnumerable<string> volumes, string snapshot, SmRequestBase smRequestBase = null)
            : this(storageSystemId, smRequestBase)
        {
            if (!string.IsNullOrEmpty(snapshot))
            {
                SnapShotNames.Add(snapshot);
            }
            
            if (volumes != null)
            {
                StorageVolumes.AddRange(volumes);
            }
        }
        public GetSnapshotRequest(string storageSystemId, IEnumerable<string> volumes, string snapshot, string snapshotVersion, SmRequestBase smRequestBase = null)
            : this(storageSystemId, volumes, snapshot, smRequestBase)
        {
            if (!string.IsNullOrEmpty(snapshotVersion))
            {
                SnapshotVersionUuids.Add(snapshotVersion);
            }
        }

        /// <summary>
        /// Prepares requests to get specific snapshot IDs for the specified volumes
        /// </summary>
        public GetSnapshotRequest(string storageSystemId, IEnumerable<string> volumes, List<string> snapshots, List<string> snapshotVersions, SmRequestBase smRequestBase = null)
            : this(storageSystemId, volumes, smRequestBase)
        {
            if (snapshots != null)
            {
                SnapShotNames.AddRange(snapshots);
            }

            if (snapshotVersions != null)
            {
                SnapshotVersionUuids.AddRange(snapshotVersions);
            }
        }


        public string StorageSystemId { get; set; }

        /// <summary>
        /// List of volume Names
        /// </summary>
        public List<string> StorageVolumes { get; set; }
        /// <summary>
        /// List of snapshot names to query for. Optional.
        /// </summary>
        public List<string> SnapShotNames { get; set; }
        /// <summary>
        /// List of snapshot IDs(unique keys) to query for. Optional.
        /// </summary>
        public List<string> SnapshotVersionUuids { get; set; }

    }
}
namespace SMCoreContracts {
    [Serializable]
    [DataContract]
    public class GetVolumesResponse : SmResponseBase {
        #region Constructors
        public GetVolumesResponse() {
            this.Result = new SDMessage();
            GetVolumesResult = new List<GetVolumeResult>();
        }

        public GetVolumesResponse(SDMessage result, List<GetVolumeResult> listResults) {
            this.Result = result;
            this.GetVolumesResult = listResults;
        }

        #endregion

        #region Members
        [DataMember]
        public SDMessage Result {
            get;
            set;
        }

        [DataMember]
        public List<GetVolumeResult> GetVolumesResult {
            get;
            set;
        }

        #endregion
    }
}
