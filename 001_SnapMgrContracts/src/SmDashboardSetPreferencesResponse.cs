/*
 * Response contract that adds no members beyond those SmResponse provides.
 */
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmDashboardSetPreferencesResponse : SmResponse
    {
    }
}
