/*
 * Request contract naming one resource as an SmObject, which the constructor creates empty so
 * callers can set its fields.
 */
using System.Runtime.Serialization;
using SMCoreContracts;

#region Using Directives
#endregion

namespace SnapMgrContracts
{
    [DataContract]
    public class SmGetAppResourcesRequest : SmRequest
    {
        public SmGetAppResourcesRequest()
        {
            Resource = new SmObject();
        }

        [DataMember]
        public SmObject Resource { get; set; }
    }
}
