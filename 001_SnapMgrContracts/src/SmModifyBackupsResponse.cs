/*
 * Response contract that adds no members to SmResponse.
 */
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmModifyBackupsResponse : SmResponse
    {
    }
}
