using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SMCoreContracts {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class SDProvisionDisconnectStorageResponse : SmResponseBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ConnectedStorage[] DisconnectedStorage;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public uint OperationTag;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="message", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public SDMessage message1;
        
        public SDProvisionDisconnectStorageResponse() {
        }
        
        public SDProvisionDisconnectStorageResponse(SDMessage Message, ConnectedStorage[] DisconnectedStorage, uint OperationTag, SDMessage message1) {
            this.Message = Message;
            this.DisconnectedStorage = DisconnectedStorage;
            this.OperationTag = OperationTag;
            this.message1 = message1;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "")]
    public class SDProvisionExpandStorageRequest : SmRequestBase
    {
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Order = 0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        [System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public StorageExpandParams StorageExpandParams;

        /// <remarks/>
        public SDProvisionExpandStorageRequest()
        {
        }

        /// <remarks/>
        public SDProvisionExpandStorageRequest(StorageExpandParams StorageExpandParams)
        {
            this.StorageExpandParams = StorageExpandParams;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class SDProvisionExpandStorageResponse : SmResponseBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ConnectedStorage ExpandedStorage;
        
        public SDProvisionExpandStorageResponse() {
        }
        
        public SDProvisionExpandStorageResponse(SDMessage Message, ConnectedStorage ExpandedStorage) {
            this.Message = Message;
            this.ExpandedStorage = ExpandedStorage;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class SDProvisionGetOperationResultsRequest : SmRequestBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public uint OperationTag;
        
        public SDProvisionGetOperationResultsRequest() {
        }
        
        public SDProvisionGetOperationResultsRequest(uint OperationTag) {
            this.OperationTag = OperationTag;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class SDProvisionGetOperationResultsResponse : SmResponseBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public uint OperationTag;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ConnectedStorage[] ConnectedStorage;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public SDMessage Message;
        
        public SDProvisionGetOperationResultsResponse() {
        }
        
        public SDProvisionGetOperationResultsResponse(uint OperationTag, ConnectedStorage[] ConnectedStorage, SDMessage Message) {
            this.OperationTag = OperationTag;
            this.ConnectedStorage = ConnectedStorage;
            this.Message = Message;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class SDProvisionGetOperationStatusRequest : SmRequestBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public uint OperationTag;
        
        public SDProvisionGetOperationStatusRequest() {
        }
        
        public SDProvisionGetOperationStatusRequest(uint OperationTag) {
            this.OperationTag = OperationTag;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class SDProvisionGetOperationStatusResponse : SmResponseBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public SDMessage Message;
        
        public SDProvisionGetOperationStatusResponse() {
        }
        
        public SDProvisionGetOperationStatusResponse(SDMessage Message) {
            this.Message = Message;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class SDProvisionGetResizeDiskLimitRequest : SmRequestBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public string MountPath { get; set; }
        
		[System.ServiceModel.MessageBodyMemberAttribute(Order = 1)]
		[System.Xml.Serialization.XmlElementAttribute()]
		[System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
		public bool ResourceOwnerNode { get; set; }

        public SDProvisionGetResizeDiskLimitRequest() {
        }
        
		public SDProvisionGetResizeDiskLimitRequest(string MountPath) {
            this.MountPath = MountPath;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="")]
    public class SDProvisionGetResizeDiskLimitResponse : SmResponseBase {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ulong MinSize { get; set; }
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Xml.Serialization.XmlElementAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public ulong MaxSize { get; set; }

        public SDProvisionGetResizeDiskLimitResponse() {
        }
        
        public SDProvisionGetResizeDiskLimitResponse(SDMessage Message, ulong MinSize, ulong MaxSize) {
            this.Message = Message;
            this.MaxSize = MaxSize;
            this.MinSize = MinSize;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDProvisionNotification", IsWrapped=true)]
    public class SDProvisionNotification {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        public uint OperationTag;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        public SDProvisionNotification() {
        }
        
        public SDProvisionNotification(uint OperationTag, SDMessage Message) {
            this.OperationTag = OperationTag;
            this.Message = Message;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDProvisionRemoveInitiator", IsWrapped=true)]
    public class SDProvisionRemoveInitiatorRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public HostInitiatorPorts[] Initiators;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string LunPath;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string StorageSystemName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string LunSerialNo;
        
        public SDProvisionRemoveInitiatorRequest() {
        }
        
        public SDProvisionRemoveInitiatorRequest(HostInitiatorPorts[] Initiators, string LunPath, string StorageSystemName, string LunSerialNo) {
            this.Initiators = Initiators;
            this.LunPath = LunPath;
            this.StorageSystemName = StorageSystemName;
            this.LunSerialNo = LunSerialNo;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDProvisionRemoveInitiatorResponse", IsWrapped=true)]
    public class SDProvisionRemoveInitiatorResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute()]
        public HostInitiatorPorts[] InitiatorsRemoved;
        
        public SDProvisionRemoveInitiatorResponse() {
        }
        
        public SDProvisionRemoveInitiatorResponse(SDMessage Message, HostInitiatorPorts[] InitiatorsRemoved) {
            this.Message = Message;
            this.InitiatorsRemoved = InitiatorsRemoved;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDProvisionValidateConnectStorage", IsWrapped=true)]
    public class SDProvisionValidateConnectStorageRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public StorageConnectParams[] StorageConnectParams;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public bool AbortOnError;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        public uint iConcurrencyLevel;
        
        public SDProvisionValidateConnectStorageRequest() {
        }
        
        public SDProvisionValidateConnectStorageRequest(StorageConnectParams[] StorageConnectParams, bool AbortOnError, uint iConcurrencyLevel) {
            this.StorageConnectParams = StorageConnectParams;
            this.AbortOnError = AbortOnError;
            this.iConcurrencyLevel = iConcurrencyLevel;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDProvisionValidateConnectStorageResponse", IsWrapped=true)]
    public class SDProvisionValidateConnectStorageResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public SDMessage Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public ConnectedStorage[] ConnectedStorage;
        
        public SDProvisionValidateConnectStorageResponse() {
        }
        
        public SDProvisionValidateConnectStorageResponse(SDMessage Message, ConnectedStorage[] ConnectedStorage) {
            this.Message = Message;
            this.ConnectedStorage = ConnectedStorage;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDCreateStorageVolume", IsWrapped=true)]
    public class CreateStorageVolumeRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        public string StorageSystemName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public string StorageVolumeName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=2)]
        public string StorageSystemAggregateName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=3)]
        public string VolumeSize;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=4)]
        public SpaceReserve SpaceReserve;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=5)]
        public Try_first Try_first;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=6)]
        public string Language;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=7)]
        [System.Xml.Serialization.XmlElementAttribute("UTF-8")]
        public bool UTF8;

        [System.ServiceModel.MessageBodyMemberAttribute(Order = 8)]
        public bool IsSnaplock;

        [System.ServiceModel.MessageBodyMemberAttribute(Order = 9)]
        public ulong MaxWriteAllocBlocks;

        [System.ServiceModel.MessageBodyMemberAttribute(Order = 10)]
        public string RemoteLocation;

        [System.ServiceModel.MessageBodyMemberAttribute(Order = 11)]
        public SnaplockType SnaplockType;

        [System.ServiceModel.MessageBodyMemberAttribute(Order = 12)]
        public ushort FractionalReserve;

        [System.ServiceModel.MessageBodyMemberAttribute(Order = 13)]
        public ushort SnapReserve;

		public CreateStorageVolumeRequest()
		{
		}

		public CreateStorageVolumeRequest(string StorageSystemName, string StorageVolumeName, string StorageSystemAggregateName,
			string VolumeSize, SpaceReserve SpaceReserve, Try_first Try_first, string Language, bool UTF8,
			bool IsSnaplock, ulong MaxWriteAllocBlocks, string RemoteLocation, SnaplockType SnaplockType,
			ushort FractionalReserve, ushort SnapReserve)
		{
			this.StorageSystemName = StorageSystemName;
			this.StorageVolumeName = StorageVolumeName;
			this.StorageSystemAggregateName = StorageSystemAggregateName;
			this.VolumeSize = VolumeSize;
			this.SpaceReserve = SpaceReserve;
			this.Try_first = Try_first;
			this.Language = Language;
			this.UTF8 = UTF8;
			this.IsSnaplock = IsSnaplock;
			this.MaxWriteAllocBlocks = MaxWriteAllocBlocks;
			this.RemoteLocation = RemoteLocation;
			this.SnaplockType = SnaplockType;
			this.FractionalReserve = FractionalReserve;
			this.SnapReserve = SnapReserve;
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ServiceModel.MessageContractAttribute(WrapperName = "SDCreateStorageVolumeResponse", IsWrapped = true)]
	public class CreateStorageVolumeResponse
	{
		[System.ServiceModel.MessageBodyMemberAttribute(Order = 0)]
		[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
		public SDMessage Message;

		public CreateStorageVolumeResponse()
		{
		}

		public CreateStorageVolumeResponse(SDMessage Message)
		{
			this.Message = Message;
		}
	}
}
