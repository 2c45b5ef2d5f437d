/*
 * Response contract returning a list of SmObject. The field has no initializer, so ResourceList is
 * null until it is set.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmGetVMResourcesBackupsResponse : SmResponse
    {
        [DataMember]
        protected List<SmObject> resourceList;

        public List<SmObject> ResourceList { get { return resourceList; } set { resourceList = value; } }
    }
}
