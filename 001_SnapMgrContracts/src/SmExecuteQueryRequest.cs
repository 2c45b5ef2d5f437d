/*
 * Request contract whose only added serialized member is the Query string.
 */
using System;
using System.Runtime.Serialization;
using SMCoreContracts;

#region Using Directives
#endregion

namespace SnapMgrContracts
{
	[DataContract]
    public class SmExecuteQueryRequest : SmRequest
	{
        [DataMember]
        public String Query { get; set; }
	}
}
