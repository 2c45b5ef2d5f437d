/*
 * Holds an aggregate's name and its available size for a vserver. The size is kept as a string,
 * not a number.
 */
namespace SMCoreContracts
{
	using System.Runtime.Serialization;

	[DataContract]
	public class VserverAggregateInfo
	{
		[DataMember]
		public string AggrAvailableSize { get; set; }

		[DataMember]
		public string AggrName { get; set; }

		public VserverAggregateInfo(string size, string name) {
			AggrAvailableSize = size;
			AggrName = name;
		}

		public VserverAggregateInfo() {
		}
	}
}
