/*
 * Response contract returning one SmObject resource, created empty by the constructor so it starts
 * non-null.
 */
using SMCoreContracts;
using System.Runtime.Serialization;

#region Using Directives
#endregion

namespace SnapMgrContracts
{
    [DataContract]
    public class SmGetAppResourcesResponse : SmResponse
    {
        public SmGetAppResourcesResponse()
        {
            Resource = new SmObject();
        }

        [DataMember]
        public SmObject Resource { get; set; }
    }
}
