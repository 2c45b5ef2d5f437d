/*
 * Carries a request and response for getting a LUN's identity strings, held in VssLunInfo as a
 * serial number, vendor id, product id and revision.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
	[Serializable]
	[DataContract]
	public class SDGetVSSLunInfoRequest
	{
		public SDGetVSSLunInfoRequest() { }

		[DataMember]
		public LunLocation Location { get; set; }

		/// <summary>
		/// The request carries a VssLunInfo of its own as well as a Location. The response returns
		/// one in its LunInfo.
		/// </summary>
		[DataMember]
		public VssLunInfo LunInfo { get; set; }
	}

	[Serializable]
	[DataContract]
	public class SDGetVSSLunInfoResponse
	{
		[DataMember]
		public SDMessage Message { get; set; }

		[DataMember]
		public VssLunInfo LunInfo { get; set; }

		/// <summary>
		/// Only this constructor creates Message. The other stores whatever it is given, null
		/// included.
		/// </summary>
		public SDGetVSSLunInfoResponse()
		{
			Message = new SDMessage();
			Message.SDError = 0; //No Error
		}
		public SDGetVSSLunInfoResponse(SDMessage message)
		{
			Message = message;
		}
	}

	[Serializable]
	[DataContract]
	public class VssLunInfo
	{
		public VssLunInfo() { }
        
		[DataMember]
		public string serialNumber { get; set; }

		[DataMember]
		public string vendorId { get; set; }

		[DataMember]
		public string productId { get; set; }

		[DataMember]
		public string productRevision { get; set; }
	}

}
