/*
 * Response contract with no members of its own, so only SmResponse's data is carried.
 */
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmDeleteHostBackupRespone : SmResponse
    {
    }
}
