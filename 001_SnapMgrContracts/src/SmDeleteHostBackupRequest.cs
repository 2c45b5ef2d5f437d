/*
 * Request contract carrying one host SmObject through its serialized field and the HostObject
 * property.
 */
using System.Runtime.Serialization;
using SMCoreContracts;
namespace SnapMgrContracts
{
    [DataContract]
    public class SmDeleteHostBackupRequest : SmRequest
    {
        [DataMember]
        protected SmObject hostObject;

        public SmObject HostObject { get { return hostObject; } set { hostObject = value; } }
    }
}
