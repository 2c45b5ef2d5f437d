/*
 * Defines the contract for snapshotting drives named by wszVLD, plus the LUN location and
 * clone-pair types that travel with it. Validate should run before GetSDSnapshotCreateRequest,
 * because that method reads DriveInput.DriveInfo without checking for null.
 * GetSDSnapshotCreateRequest turns each drive entry into a file-system storage resource and copies
 * the snapshot name and SnapMirror flag into SnapshotCreateParams. The response can be built from
 * an SDMessage, from the lower-level SDSnapshotCreateResponse or from an exception, so success, a
 * passed-on result and a failure can all come back as one SDMessage.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract]
    
    public class LunLocation
    {
	    public LunLocation() {}
        
        [DataMember]
        public string filerName { get; set; }

        [DataMember]
        public string lunPath { get; set; }
    }


[Serializable]
[DataContract]
public class SDCreateSnapshot1Request
{
	[DataMember]
	public SnapshotDriveInput DriveInput { get; set; }

	[DataMember]
	public List<LunClonePair> LunClonePairs { get; set; }

	[DataMember]
	public string SnapshotName { get; set; }

	[DataMember]
	public bool InitiateSnapMirrorUpdate { get; set; }

	[DataMember]
	public VssBackupType BackupType { get; set; }

	[DataMember]
	public string ExcludeString { get; set; }


	public SDCreateSnapshot1Request()
	{
		SnapshotName = null;
		InitiateSnapMirrorUpdate = false;
		ExcludeString = null;
	}
	public SDCreateSnapshot1Request(string snapshotName, bool initiateSnapMirrorUpdate, string excludeString)
	{
		SnapshotName = snapshotName;
		InitiateSnapMirrorUpdate = initiateSnapMirrorUpdate;
		ExcludeString = excludeString;
	}
	public SDCreateSnapshot1Request(SnapshotDriveInput driveInput, string snapshotName, bool initiateSnapMirrorUpdate, string excludeString)
	{
		DriveInput = driveInput;
		SnapshotName = snapshotName;
		InitiateSnapMirrorUpdate = initiateSnapMirrorUpdate;
		ExcludeString = excludeString;
	}
	/// <summary>
	/// Builds one SDStorageResource of type SDFileSystem for each DriveInfo entry, named by its
	/// wszVLD. For two drives, StorageResources has two entries in DriveInfo order. BackupType,
	/// ExcludeString, LunClonePairs and the bFailOneAbort and bSnapSiblings flags are not copied
	/// into the result.
	/// </summary>
	public SDSnapshotCreateRequest GetSDSnapshotCreateRequest()
	{
		SDStorageResource resource;
		List<SDStorageResource> dataresource = new List<SDStorageResource>();
		foreach (SnapshotDriveInfo info in DriveInput.DriveInfo)
		{
			resource = new SDStorageResource();
			resource.ResourceType = ResourceType.SDFileSystem;
			resource.ResourceName = info.wszVLD;
			dataresource.Add(resource);
		}
		SDSnapshotCreateRequest createRequest = new SDSnapshotCreateRequest();
		createRequest.SnapshotCreateParams = new SnapshotCreateParams();
		createRequest.SnapshotCreateParams.StorageResources = dataresource.ToArray();
		createRequest.SnapshotCreateParams.SnapshotName = SnapshotName;
		//Important: this member needs to be "false" to avoid disk removal from cluster
		createRequest.SnapshotCreateParams.DeleteAllOnOneFailure = false;
		// Each Specified flag is set to true so that XmlSerializer writes the paired value, a
		// false one included, when the params are serialized.
		createRequest.SnapshotCreateParams.DeleteAllOnOneFailureSpecified = true;
		createRequest.SnapshotCreateParams.UpdateSnapmirrorSpecified = true;
		createRequest.SnapshotCreateParams.UpdateSnapmirror = InitiateSnapMirrorUpdate;
		return createRequest;
	}
	/// <summary>
	/// Throws a PelnetiaException when DriveInput is null, when DriveInfo is null or empty, or when
	/// SnapshotName is null or empty. A request with one drive and a name passes.
	/// </summary>
	public void Validate()
	{
		if (DriveInput == null || DriveInput.DriveInfo == null || DriveInput.DriveInfo.Count() <= 0 ||
							string.IsNullOrEmpty(SnapshotName))
		{
			PelnetiaException ex = new PelnetiaException("Invalid input specified for snapshot creation");
			throw ex;
		}
	}
}

[Serializable]
[DataContract]
public class SDCreateSnapshot1Response
{
	[DataMember]
	public SDMessage Message { get; set; }

	public SDCreateSnapshot1Response()
	{
		Message = new SDMessage();
		Message.SDError = 0; //No Error
	}
	public SDCreateSnapshot1Response(SDMessage message)
	{
		Message = message;
	}

	/// <summary>
	/// A null response leaves Message null, unlike the parameterless constructor, which creates a
	/// no-error message.
	/// </summary>
	public SDCreateSnapshot1Response(SDSnapshotCreateResponse response)
	{
		if (response != null)
		{
			Message = response.Message;
		}
	}

	/// <summary>
	/// An PelnetiaException converts straight to SDMessage. Any other exception is wrapped in a new
	/// PelnetiaException first, then converted.
	/// </summary>
	public SDCreateSnapshot1Response(Exception ex)
	{
		if (ex is PelnetiaException)
		{
			Message = (SDMessage)(ex as PelnetiaException);
			return;
		}
		// Assigning a PelnetiaException to Message relies on an implicit conversion from
		// PelnetiaException to SDMessage.
		Message = new PelnetiaException(ex);
	}
}
[Serializable]
[DataContract]

public class SnapshotDriveInput
{
	public SnapshotDriveInput()
	{
	}

	/// <summary>
	/// These flags are nullable so that a missing value can be told apart from false after
	/// deserialization.
	/// </summary>
	[DataMember]
	public bool? bFailOneAbort { get; set; }

	[DataMember]
	public bool? bSnapSiblings { get; set; }

	[DataMember]
	public List<SnapshotDriveInfo> DriveInfo { get; set; }
}

[Serializable]
[DataContract]
public class SnapshotDriveInfo
{
	public SnapshotDriveInfo()
	{
	}
	[DataMember]
	public string wszVLD { get; set; }

	[DataMember]
	public bool? bSnapshotOK { get; set; }
}

/// <summary>
/// Pairs a source LUN on a filer with the path and device id of its clone, plus the snapshot
/// attributes. The request carries a list of these in LunClonePairs.
/// </summary>
[Serializable]
[DataContract]
public class LunClonePair
{
	public LunClonePair() { }
    
	[DataMember]
	public string filerName { get; set; }

	[DataMember]
	public string lunPath { get; set; }

	[DataMember]
	public string lunClonePath { get; set; }

	[DataMember]
	public string lunCloneDeviceId { get; set; }

	[DataMember]
	public VssSnapShotAttr snapshotAttr { get; set; }

}

}
