/*
 * Request contract carrying one SmObject through a serialized protected field and its AppObject
 * property.
 */
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmGetVMResourcesBackupsRequest : SmRequest
    {
        [DataMember]
        protected SmObject appObject;

        public SmObject AppObject { get { return appObject; } set { appObject = value; } }
    }
}
