using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.Security;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

namespace SMCoreContracts
{
	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[DebuggerStepThrough]
	public class SDDiscovery_v10Client : ClientBase<SDDiscovery_v10>, SDDiscovery_v10
	{
		public SDDiscovery_v10Client()
		{
		}

		public SDDiscovery_v10Client(string endpointConfigurationName) : base(endpointConfigurationName)
		{
		}

		public SDDiscovery_v10Client(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress)
		{
		}

		public SDDiscovery_v10Client(string endpointConfigurationName, EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress)
		{
		}

		public SDDiscovery_v10Client(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		SDDiscoveryBaseDeviceListInfoResponse SDDiscovery_v10.SDDiscoveryBaseDeviceListInfo(SDDiscoveryBaseDeviceListInfoRequest request)
		{
			return Channel.SDDiscoveryBaseDeviceListInfo(request);
		}

		public SDMessage SDDiscoveryBaseDeviceListInfo(string InitiatorName, string[] BaseDeviceNames, out SDBaseDevice[] BaseDevices)
		{
			SDDiscoveryBaseDeviceListInfoRequest request = new SDDiscoveryBaseDeviceListInfoRequest()
			{
				InitiatorName = InitiatorName,
				BaseDeviceNames = BaseDeviceNames
			};
			SDDiscoveryBaseDeviceListInfoResponse sDDiscoveryBaseDeviceListInfoResponse = ((SDDiscovery_v10)this).SDDiscoveryBaseDeviceListInfo(request);
			BaseDevices = sDDiscoveryBaseDeviceListInfoResponse.BaseDevices;
			return sDDiscoveryBaseDeviceListInfoResponse.Message;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		SDDiscoveryDiskGroupListInfoResponse SDDiscovery_v10.SDDiscoveryDiskGroupListInfo(SDDiscoveryDiskGroupListInfoRequest request)
		{
			return Channel.SDDiscoveryDiskGroupListInfo(request);
		}

		public SDMessage SDDiscoveryDiskGroupListInfo(bool Verbose, string[] DiskGroupNames, out SDDiskGroup[] DiskGroups)
		{
			SDDiscoveryDiskGroupListInfoRequest request = new SDDiscoveryDiskGroupListInfoRequest()
			{
				Verbose = Verbose,
				DiskGroupNames = DiskGroupNames
			};
			SDDiscoveryDiskGroupListInfoResponse sDDiscoveryDiskGroupListInfoResponse = ((SDDiscovery_v10)this).SDDiscoveryDiskGroupListInfo(request);
			DiskGroups = sDDiscoveryDiskGroupListInfoResponse.DiskGroups;
			return sDDiscoveryDiskGroupListInfoResponse.Message;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		SDDiscoveryFileSystemListInfoResponse SDDiscovery_v10.SDDiscoveryFileSystemListInfo(SDDiscoveryFileSystemListInfoRequest request)
		{
			return Channel.SDDiscoveryFileSystemListInfo(request);
		}

		public SDMessage SDDiscoveryFileSystemListInfo(string[] FileSystemNames, out SDFileSystem[] FileSystems)
		{
			SDDiscoveryFileSystemListInfoRequest request = new SDDiscoveryFileSystemListInfoRequest()
			{
				FileSystemNames = FileSystemNames
			};
			SDDiscoveryFileSystemListInfoResponse sDDiscoveryFileSystemListInfoResponse = ((SDDiscovery_v10)this).SDDiscoveryFileSystemListInfo(request);
			FileSystems = sDDiscoveryFileSystemListInfoResponse.FileSystems;
			return sDDiscoveryFileSystemListInfoResponse.Message;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		SDDiscoveryGetInfoResponse SDDiscovery_v10.SDDiscoveryGetInfo(SDDiscoveryGetInfoRequest request)
		{
			return Channel.SDDiscoveryGetInfo(request);
		}

		public SDMessage SDDiscoveryGetInfo(bool Verbose, out SDHost Host)
		{
			SDDiscoveryGetInfoRequest request = new SDDiscoveryGetInfoRequest()
			{
				Verbose = Verbose
			};
			SDDiscoveryGetInfoResponse sDDiscoveryGetInfoResponse = ((SDDiscovery_v10)this).SDDiscoveryGetInfo(request);
			Host = sDDiscoveryGetInfoResponse.Host;
			return sDDiscoveryGetInfoResponse.Message;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		SDDiscoveryInitiatorListInfoResponse SDDiscovery_v10.SDDiscoveryInitiatorListInfo(SDDiscoveryInitiatorListInfoRequest request)
		{
			return Channel.SDDiscoveryInitiatorListInfo(request);
		}

		public SDMessage SDDiscoveryInitiatorListInfo(string InitiatorName, bool GetInitiatorsFromClusterNodes, out HostInitiatorPorts[] initiators)
		{
			SDDiscoveryInitiatorListInfoRequest request = new SDDiscoveryInitiatorListInfoRequest()
			{
				InitiatorName = InitiatorName,
				GetInitiatorsFromClusterNodes = GetInitiatorsFromClusterNodes
			};
			SDDiscoveryInitiatorListInfoResponse sDDiscoveryInitiatorListInfoResponse = ((SDDiscovery_v10)this).SDDiscoveryInitiatorListInfo(request);
			initiators = sDDiscoveryInitiatorListInfoResponse.initiators;
			return sDDiscoveryInitiatorListInfoResponse.Message;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		SDDiscoveryInitiatorTargetListInfoResponse SDDiscovery_v10.SDDiscoveryInitiatorTargetListInfo(SDDiscoveryInitiatorTargetListInfoRequest request)
		{
			return Channel.SDDiscoveryInitiatorTargetListInfo(request);
		}

		public SDMessage SDDiscoveryInitiatorTargetListInfo(string InitiatorName, out SDTargetPort[] TargetPorts)
		{
			SDDiscoveryInitiatorTargetListInfoRequest request = new SDDiscoveryInitiatorTargetListInfoRequest()
			{
				InitiatorName = InitiatorName
			};
			SDDiscoveryInitiatorTargetListInfoResponse sDDiscoveryInitiatorTargetListInfoResponse = ((SDDiscovery_v10)this).SDDiscoveryInitiatorTargetListInfo(request);
			TargetPorts = sDDiscoveryInitiatorTargetListInfoResponse.TargetPorts;
			return sDDiscoveryInitiatorTargetListInfoResponse.Message;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		SDDiscoverySnapshotListInfoResponse SDDiscovery_v10.SDDiscoverySnapshotListInfo(SDDiscoverySnapshotListInfoRequest request)
		{
			return Channel.SDDiscoverySnapshotListInfo(request);
		}

		public SDMessage SDDiscoverySnapshotListInfo(SDStorageResource StorageResource, SnapshotLocator Snapshot, out SDStorageSnapshot[] Snapshots)
		{
			SDDiscoverySnapshotListInfoRequest request = new SDDiscoverySnapshotListInfoRequest()
			{
				StorageResource = StorageResource,
				Snapshot = Snapshot
			};
			SDDiscoverySnapshotListInfoResponse sDDiscoverySnapshotListInfoResponse = ((SDDiscovery_v10)this).SDDiscoverySnapshotListInfo(request);
			Snapshots = sDDiscoverySnapshotListInfoResponse.Snapshots;
			return sDDiscoverySnapshotListInfoResponse.Message;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		SDDiscoverSnapshotsResponse SDDiscovery_v10.SDDiscoverSnapshots(SDDiscoverSnapshotsRequest request)
		{
			return Channel.SDDiscoverSnapshots(request);
		}

		public SDMessage SDDiscoverSnapshots(SnapshotLocator[] Snapshots, bool? IsGetAllSnapshots, bool? IsGetSecondarySnapshots, out SDStorageSnapshot[] Snapshots1)
		{
			SDDiscoverSnapshotsRequest request = new SDDiscoverSnapshotsRequest()
			{
				Snapshots = Snapshots,
				IsGetAllSnapshots = IsGetAllSnapshots,
				IsGetSecondarySnapshots = IsGetSecondarySnapshots
			};
			SDDiscoverSnapshotsResponse sDDiscoverSnapshotsResponse = ((SDDiscovery_v10)this).SDDiscoverSnapshots(request);
			Snapshots1 = sDDiscoverSnapshotsResponse.Snapshots;
			return sDDiscoverSnapshotsResponse.Message;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		SDDiscoveryStorageResourceListInfoResponse SDDiscovery_v10.SDDiscoveryStorageResourceListInfo(SDDiscoveryStorageResourceListInfoRequest request)
		{
			return Channel.SDDiscoveryStorageResourceListInfo(request);
		}

		public SDMessage SDDiscoveryStorageResourceListInfo(SDStorageResource[] StorageResources, ResourceType? ResourceType, out SDStorageResourceInfo[] StorageResourcesInfo)
		{
			SDDiscoveryStorageResourceListInfoRequest request = new SDDiscoveryStorageResourceListInfoRequest()
			{
				StorageResources = StorageResources,
				ResourceType = ResourceType
			};
			SDDiscoveryStorageResourceListInfoResponse sDDiscoveryStorageResourceListInfoResponse = ((SDDiscovery_v10)this).SDDiscoveryStorageResourceListInfo(request);
			StorageResourcesInfo = sDDiscoveryStorageResourceListInfoResponse.StorageResourcesInfo;
			return sDDiscoveryStorageResourceListInfoResponse.Message;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		SDDiscoveryVolumeListInfoResponse SDDiscovery_v10.SDDiscoveryVolumeListInfo(SDDiscoveryVolumeListInfoRequest request)
		{
			return Channel.SDDiscoveryVolumeListInfo(request);
		}

		public SDMessage SDDiscoveryVolumeListInfo(string[] StorageResources, out SDHostVolume[] hostVolumes)
		{
			SDDiscoveryVolumeListInfoRequest request = new SDDiscoveryVolumeListInfoRequest()
			{
				StorageResources = StorageResources
			};
			SDDiscoveryVolumeListInfoResponse sDDiscoveryVolumeListInfoResponse = ((SDDiscovery_v10)this).SDDiscoveryVolumeListInfo(request);
			hostVolumes = sDDiscoveryVolumeListInfoResponse.hostVolumes;
			return sDDiscoveryVolumeListInfoResponse.Message;
		}

		public GetVserverInfoResponse GetStorageVirtualMachineInfo(GetVserverInfoRequest request)
		{
			return Channel.GetStorageVirtualMachineInfo(request);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		SDDiscoveryPartitionListInfoResponse SDDiscovery_v10.SDDiscoveryPartitionListInfo(SDDiscoveryPartitionListInfoRequest request)
		{
			return Channel.SDDiscoveryPartitionListInfo(request);
		}

		public SDMessage SDDiscoveryPartitionListInfo(string hostName, string clientName, out Partition[] partitions)
		{
			SDDiscoveryPartitionListInfoRequest request = new SDDiscoveryPartitionListInfoRequest()
			{
				HostName = hostName,
				ClientName = clientName
			};
			SDDiscoveryPartitionListInfoResponse sDDiscoveryPartitionListInfoResponse = ((SDDiscovery_v10)this).SDDiscoveryPartitionListInfo(request);
			partitions = sDDiscoveryPartitionListInfoResponse.partitions;
			return sDDiscoveryPartitionListInfoResponse.Message;
		}
	}

	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[DebuggerStepThrough]
	[Serializable]
	[DataContract(Namespace = "")]
	public class SDProvisionAddInitiatorRequest : SmRequestBase
	{
		[DataMember(Order = 0, IsRequired = false)]
		[MessageBodyMember(Order = 0)]
		[XmlElement(IsNullable = true)]
		public InitiatorParams InitiatorInfo;

		public SDProvisionAddInitiatorRequest()
		{
		}

		public SDProvisionAddInitiatorRequest(InitiatorParams InitiatorInfo)
		{
			this.InitiatorInfo = InitiatorInfo;
		}
	}

	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[DebuggerStepThrough]
	[Serializable]
	[DataContract(Namespace = "")]
	public class SDProvisionAddInitiatorResponse : SmResponseBase
	{
		[DataMember(Order = 0, IsRequired = false)]
		[MessageBodyMember(Order = 0)]
		[XmlElement(IsNullable = true)]
		public SDMessage Message;

		public SDProvisionAddInitiatorResponse()
		{
		}

		public SDProvisionAddInitiatorResponse(SDMessage Message)
		{
			this.Message = Message;
		}
	}

	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[DebuggerStepThrough]
	[Serializable]
	[DataContract(Namespace = "")]
	public class SDProvisionCancelOperationRequest : SmRequestBase
	{
		[DataMember(Order = 0, IsRequired = false)]
		[MessageBodyMember(Order = 0)]
		[XmlElement(IsNullable = true)]
		public string OperationTag;

		public SDProvisionCancelOperationRequest()
		{
		}

		public SDProvisionCancelOperationRequest(string OperationTag)
		{
			this.OperationTag = OperationTag;
		}
	}

	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[DebuggerStepThrough]
	[Serializable]
	[DataContract(Namespace = "")]
	public class SDProvisionCancelOperationResponse : SmResponseBase
	{
		[DataMember(Order = 0, IsRequired = false)]
		[MessageBodyMember(Order = 0)]
		[XmlElement(IsNullable = true)]
		public SDMessage Message;

		public SDProvisionCancelOperationResponse()
		{
		}

		public SDProvisionCancelOperationResponse(SDMessage Message)
		{
			this.Message = Message;
		}
	}

	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[DebuggerStepThrough]
	[Serializable]
	[DataContract(Namespace = "")]
	public class SDProvisionCanConnectStorageRequest : SmRequestBase
	{
		[DataMember(Order = 0, IsRequired = false)]
		[MessageBodyMember(Order = 0)]
		[XmlElement(IsNullable = true)]
		public string LunPath;

		[DataMember(Order = 1, IsRequired = false)]
		[XmlElement(IsNullable = true)]
		[MessageBodyMember(Order = 1)]
		public string StorageSystemName;

		public SDProvisionCanConnectStorageRequest()
		{
		}

		public SDProvisionCanConnectStorageRequest(string LunPath, string StorageSystemName)
		{
			this.LunPath = LunPath;
			this.StorageSystemName = StorageSystemName;
		}
	}

	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[DebuggerStepThrough]
	[Serializable]
	[DataContract(Namespace = "")]
	public class SDProvisionCanConnectStorageResponse : SmResponseBase
	{
		[XmlElement(IsNullable = true)]
		[DataMember(Order = 0, IsRequired = false)]
		[MessageBodyMember(Order = 0)]
		public SDMessage Message;

		[DataMember(Order = 1, IsRequired = false)]
		[XmlElement(IsNullable = true)]
		[MessageBodyMember(Order = 1)]
		public StorageConnectInfo StorageConnectInfo;

		public SDProvisionCanConnectStorageResponse()
		{
		}

		public SDProvisionCanConnectStorageResponse(SDMessage Message, StorageConnectInfo StorageConnectInfo)
		{
			this.Message = Message;
			this.StorageConnectInfo = StorageConnectInfo;
		}
	}

	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[DebuggerStepThrough]
	[Serializable]
	[DataContract(Namespace = "")]
	public class SDProvisionCanCreateStorageRequest : SmRequestBase
	{
		[XmlElement(IsNullable = true)]
		[DataMember(Order = 0, IsRequired = false)]
		[MessageBodyMember(Order = 0)]
		public string LunPath;

		[DataMember(Order = 1, IsRequired = false)]
		[MessageBodyMember(Order = 1)]
		[XmlElement(IsNullable = true)]
		public string StorageSystemName;

		[DataMember(Order = 2, IsRequired = false)]
		[MessageBodyMember(Order = 2)]
		public bool DiskGroupLun;

		[XmlElement(IsNullable = true)]
		[DataMember(Order = 3, IsRequired = false)]
		[MessageBodyMember(Order = 3)]
		public StorageSystemShare StorageShare;

		public SDProvisionCanCreateStorageRequest()
		{
		}

		public SDProvisionCanCreateStorageRequest(string LunPath, string StorageSystemName, bool DiskGroupLun, StorageSystemShare StorageShare)
		{
			this.LunPath = LunPath;
			this.StorageSystemName = StorageSystemName;
			this.DiskGroupLun = DiskGroupLun;
			this.StorageShare = StorageShare;
		}
	}

	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[DebuggerStepThrough]
	[Serializable]
	[DataContract(Namespace = "")]
	public class SDProvisionCanCreateStorageResponse : SmResponseBase
	{
		[DataMember(Order = 0, IsRequired = false)]
		[XmlElement(IsNullable = true)]
		[MessageBodyMember(Order = 0)]
		public SDMessage Message;

		[DataMember(Order = 1, IsRequired = false)]
		[MessageBodyMember(Order = 1)]
		[XmlElement(IsNullable = true)]
		public StorageCreationInfo StorageCreationInfo;

		public SDProvisionCanCreateStorageResponse()
		{
		}

		public SDProvisionCanCreateStorageResponse(SDMessage Message, StorageCreationInfo StorageCreationInfo)
		{
			this.Message = Message;
			this.StorageCreationInfo = StorageCreationInfo;
		}
	}

	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[DebuggerStepThrough]
	[Serializable]
	[DataContract(Namespace = "")]
	public class SDProvisionCanExpandStorageRequest : SmRequestBase
	{
		[MessageBodyMember(Order = 0)]
		[XmlElement(IsNullable = true)]
		[DataMember(Order = 0, IsRequired = false)]
		public StorageExpandInfo StorageExpandInfo;

		public SDProvisionCanExpandStorageRequest()
		{
		}

		public SDProvisionCanExpandStorageRequest(StorageExpandInfo StorageExpandInfo)
		{
			this.StorageExpandInfo = StorageExpandInfo;
		}
	}

	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[DebuggerStepThrough]
	[Serializable]
	[DataContract(Namespace = "")]
	public class SDProvisionCanExpandStorageResponse : SmResponseBase
	{
		[XmlElement(IsNullable = true)]
		[DataMember(Order = 0, IsRequired = false)]
		[MessageBodyMember(Order = 0)]
		public SDMessage Message;

		[XmlElement(IsNullable = true)]
		[DataMember(Order = 1, IsRequired = false)]
		[MessageBodyMember(Order = 1)]
		public StorageExpandInfo StorageExpandInfo;

		public SDProvisionCanExpandStorageResponse()
		{
		}

		public SDProvisionCanExpandStorageResponse(SDMessage Message, StorageExpandInfo StorageExpandInfo)
		{
			this.Message = Message;
			this.StorageExpandInfo = StorageExpandInfo;
		}
	}

	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[DebuggerStepThrough]
	[Serializable]
	[DataContract(Namespace = "")]
	public class SDProvisionConnectStorageRequest : SmRequestBase
	{
		[MessageBodyMember(Order = 0)]
		[DataMember(Order = 0, IsRequired = false)]
		[XmlArray(IsNullable = true)]
		public StorageConnectParams[] StorageConnectParams;

		[DataMember(Order = 1, IsRequired = false)]
		[MessageBodyMember(Order = 1)]
		public bool AbortOnError;

		[MessageBodyMember(Order = 2)]
		[DataMember(Order = 2, IsRequired = false)]
		public uint iConcurrencyLevel;

		[DataMember(Order = 3, IsRequired = false)]
		[MessageBodyMember(Order = 3)]
		public bool JustConnect;

		public SDProvisionConnectStorageRequest()
		{
		}

		public SDProvisionConnectStorageRequest(StorageConnectParams[] StorageConnectParams, bool AbortOnError, uint iConcurrencyLevel, bool JustConnect)
		{
			this.StorageConnectParams = StorageConnectParams;
			this.AbortOnError = AbortOnError;
			this.iConcurrencyLevel = iConcurrencyLevel;
			this.JustConnect = JustConnect;
		}
	}

	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[DebuggerStepThrough]
	[Serializable]
	[DataContract(Namespace = "")]
	public class SDProvisionConnectStorageResponse : SmResponseBase
	{
		[DataMember(Order = 0, IsRequired = false)]
		[MessageBodyMember(Order = 0)]
		[XmlElement(IsNullable = true)]
		public SDMessage Message;

		[DataMember(Order = 1, IsRequired = false)]
		[MessageBodyMember(Order = 1)]
		[XmlArray(IsNullable = true)]
		public ConnectedStorage[] ConnectedStorage;

		[DataMember(Order = 2, IsRequired = false)]
		[MessageBodyMember(Order = 2)]
		public uint OperationTag;

		public SDProvisionConnectStorageResponse()
		{
		}

		public SDProvisionConnectStorageResponse(SDMessage Message, ConnectedStorage[] ConnectedStorage, uint OperationTag)
		{
			this.Message = Message;
			this.ConnectedStorage = ConnectedStorage;
			this.OperationTag = OperationTag;
		}
	}

	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[DebuggerStepThrough]
	[Serializable]
	[DataContract(Namespace = "")]
	public class SDProvisionCreateStorageRequest : SmRequestBase
	{
		[XmlArray(IsNullable = true)]
		[DataMember(Order = 0, IsRequired = false)]
		[MessageBodyMember(Order = 0)]
		public StorageCreateParams[] StorageCreateParams;

		[DataMember(Order = 1, IsRequired = false)]
		[MessageBodyMember(Order = 1)]
		public bool AbortOnError;

		[MessageBodyMember(Order = 2)]
		[DataMember(Order = 2, IsRequired = false)]
		public uint iConcurrencyLevel;

		public SDProvisionCreateStorageRequest()
		{
		}

		public SDProvisionCreateStorageRequest(SmRequestBase smRequestBase = null) : base(smRequestBase)
		{
		}

		public SDProvisionCreateStorageRequest(StorageCreateParams[] StorageCreateParams, bool AbortOnError, uint iConcurrencyLevel)
		{
			this.StorageCreateParams = StorageCreateParams;
			this.AbortOnError = AbortOnError;
			this.iConcurrencyLevel = iConcurrencyLevel;
		}
	}

	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[DebuggerStepThrough]
	[Serializable]
	[DataContract(Namespace = "")]
	public class SDProvisionCreateStorageResponse : SmResponseBase
	{
		[MessageBodyMember(Order = 0)]
		[DataMember(Order = 0, IsRequired = false)]
		[XmlElement(IsNullable = true)]
		public SDMessage Message;

		[MessageBodyMember(Order = 1)]
		[DataMember(Order = 1, IsRequired = false)]
		[XmlArray(IsNullable = true)]
		public CreatedStorage[] CreatedStorage;

		public SDProvisionCreateStorageResponse()
		{
		}

		public SDProvisionCreateStorageResponse(SDMessage Message, CreatedStorage[] CreatedStorage)
		{
			this.Message = Message;
			this.CreatedStorage = CreatedStorage;
		}
	}

	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[DebuggerStepThrough]
	[Serializable]
	[DataContract(Namespace = "")]
	public class SDProvisionDeleteStorageRequest : SmRequestBase
	{
		[DataMember(Order = 0, IsRequired = false)]
		[MessageBodyMember(Order = 0)]
		[XmlArray(IsNullable = true)]
		public StorageDisconnectParams[] StorageDisconnectParams;

		[DataMember(Order = 1, IsRequired = false)]
		[MessageBodyMember(Order = 1)]
		public bool AbortOnError;

		[DataMember(Order = 2, IsRequired = false)]
		[MessageBodyMember(Order = 2)]
		public uint iConcurrencyLevel;

		[DataMember(Order = 3, IsRequired = false)]
		[MessageBodyMember(Order = 3)]
		public bool? IgnorePathContainVMPCheck;

		public SDProvisionDeleteStorageRequest()
		{
		}

		public SDProvisionDeleteStorageRequest(SmRequestBase smRequestBase = null) : base(smRequestBase)
		{
		}

		public SDProvisionDeleteStorageRequest(StorageDisconnectParams[] StorageDisconnectParams, bool AbortOnError, uint iConcurrencyLevel)
		{
			this.StorageDisconnectParams = StorageDisconnectParams;
			this.AbortOnError = AbortOnError;
			this.iConcurrencyLevel = iConcurrencyLevel;
		}
	}

	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[DebuggerStepThrough]
	[Serializable]
	[DataContract(Namespace = "")]
	public class SDProvisionDeleteStorageResponse : SmResponseBase
	{
		[MessageBodyMember(Order = 0)]
		[XmlElement(IsNullable = true)]
		[DataMember(Order = 0, IsRequired = false)]
		public SDMessage Message;

		public SDProvisionDeleteStorageResponse()
		{
		}

		public SDProvisionDeleteStorageResponse(SDMessage Message)
		{
			this.Message = Message;
		}
	}

	[GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[DebuggerStepThrough]
	[Serializable]
	[DataContract(Namespace = "")]
	public class SDProvisionDisconnectStorageRequest : SmRequestBase
	{
		[DataMember(Order = 0, IsRequired = false)]
		[MessageBodyMember(Order = 0)]
		[XmlArray(IsNullable = true)]
		public StorageDisconnectParams[] StorageDisconnectParams;

		[DataMember(Order = 1, IsRequired = false)]
		[MessageBodyMember(Order = 1)]
		public bool AbortOnError;

		[MessageBodyMember(Order = 2)]
		[DataMember(Order = 2, IsRequired = false)]
		public uint iConcurrencyLevel;

		[MessageBodyMember(Order = 3)]
		[DataMember(Order = 3, IsRequired = false)]
		public bool? IgnorePathContainVMPCheck;

		public SDProvisionDisconnectStorageRequest()
		{
		}

		public SDProvisionDisconnectStorageRequest(StorageDisconnectParams[] StorageDisconnectParams, bool AbortOnError, uint iConcurrencyLevel)
		{
			this.StorageDisconnectParams = StorageDisconnectParams;
			this.AbortOnError = AbortOnError;
			this.iConcurrencyLevel = iConcurrencyLevel;
		}
	}
}
