/*
 * Holds the contracts for two steps on a LUN in a snapshot: looking up the target LUN for a source
 * LUN and snapshot, and creating that target LUN. TargetLunInfo is the type of both the lookup
 * response's LunInfo and the create request's LunInfo, so one result can be passed to the other.
 * The create response then reports NewTargetLunPath.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
	[Serializable]
	[DataContract]
	public class SDGetTargetLunInfoRequest
	{
		[DataMember]
		public LunLocation SourceLunLocation { get; set; }

		[DataMember]
		public string SnapshotName { get; set; }

		[DataMember]
		public bool WaitForSnapshot { get; set; }

		[DataMember]
		public bool EnableRecovery { get; set; }

		/// <summary>
		/// Neither constructor sets SourceLunLocation, so it stays null until a caller assigns it.
		/// WaitForSnapshot and EnableRecovery both default to false.
		/// </summary>
		public SDGetTargetLunInfoRequest()
		{
			SnapshotName = null;
            WaitForSnapshot = false;
			EnableRecovery = false;
		}
		public SDGetTargetLunInfoRequest(string snapshotName, bool waitForSnapshot, bool enableRecovery)
		{
			SnapshotName = snapshotName;
            WaitForSnapshot = waitForSnapshot;
			EnableRecovery = enableRecovery;
		}
	}

	[Serializable]
	[DataContract]
	public class SDGetTargetLunInfoResponse
	{
		[DataMember]
		public SDMessage Message { get; set; }

		[DataMember]
		public TargetLunInfo LunInfo { get; set; }

		/// <summary>
		/// Creates a no-error message, but LunInfo stays null until the handler fills it.
		/// </summary>
		public SDGetTargetLunInfoResponse()
		{
			Message = new SDMessage();
			Message.SDError = 0; //No Error
		}
		public SDGetTargetLunInfoResponse(SDMessage message)
		{
			Message = message;
		}
	}

	/// <summary>
	/// Identifies a LUN by its filer location together with its serial number, vendor id, product
	/// id and revision strings.
	/// </summary>
	[Serializable]
	[DataContract]
	public class TargetLunInfo
	{
	    public TargetLunInfo() { }

		[DataMember]
		public LunLocation lunLocation { get; set; }
        
		[DataMember]
		public string serialNumber { get; set; }

		[DataMember]
		public string vendorId { get; set; }

		[DataMember]
		public string productId { get; set; }

		[DataMember]
		public string productRevision { get; set; }
	}


	[Serializable]
	[DataContract]
	public class SDCreateTargetLunRequest
	{
		[DataMember]
		public LunLocation SourceLunLocation { get; set; }

		[DataMember]
		public string SnapshotName { get; set; }

		[DataMember]
		public TargetLunInfo LunInfo { get; set; }

		[DataMember]
		public int RecoveryContext { get; set; }

		/// <summary>
		/// RecoveryContext defaults to 0. SourceLunLocation and LunInfo are left null by both
		/// constructors.
		/// </summary>
		public SDCreateTargetLunRequest()
		{
			SnapshotName = null;
			RecoveryContext = 0;
		}
		public SDCreateTargetLunRequest(string snapshotName, int recoveryContext)
		{
			SnapshotName = snapshotName;
			RecoveryContext = recoveryContext;
		}
	}

	[Serializable]
	[DataContract]
	public class SDCreateTargetLunResponse
	{
		[DataMember]
		public SDMessage Message { get; set; }

		[DataMember]
		public string NewTargetLunPath { get; set; }

		/// <summary>
		/// NewTargetLunPath stays null until set, even when SDError is 0.
		/// </summary>
		public SDCreateTargetLunResponse()
		{
			Message = new SDMessage();
			Message.SDError = 0; //No Error
		}
		public SDCreateTargetLunResponse(SDMessage message)
		{
			Message = message;
		}
	}

}
