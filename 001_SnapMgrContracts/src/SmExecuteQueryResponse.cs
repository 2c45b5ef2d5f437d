/*
 * Response contract with no members of its own beyond SmResponse.
 */
using SMCoreContracts;
using System.Runtime.Serialization;

#region Using Directives
#endregion

namespace SnapMgrContracts
{
    [DataContract]
    public class SmExecuteQueryResponse : SmResponse
	{

	}
}
