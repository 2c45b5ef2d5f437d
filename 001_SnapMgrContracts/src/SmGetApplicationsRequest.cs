/*
 * Request contract with no members beyond SmRequest and an empty constructor.
 */
using SMCoreContracts;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmGetApplicationsRequest : SmRequest
    {
        public SmGetApplicationsRequest()
        {
        }
    }
}
