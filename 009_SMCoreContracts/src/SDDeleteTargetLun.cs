/*
 * Carries a request to delete the target LUN at TargetLunLocation, and a response wrapping an
 * SDMessage that starts with SDError 0 unless a message is passed in.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
	[Serializable]
	[DataContract]
	public class SDDeleteTargetLunRequest
	{
		public SDDeleteTargetLunRequest() { }

		[DataMember]
		public LunLocation TargetLunLocation { get; set; }
	}

	[Serializable]
	[DataContract]
	public class SDDeleteTargetLunResponse
	{
		[DataMember]
		public SDMessage Message { get; set; }

		public SDDeleteTargetLunResponse()
		{
			Message = new SDMessage();
			Message.SDError = 0; //No Error
		}
		public SDDeleteTargetLunResponse(SDMessage message)
		{
			Message = message;
		}
	}
}
