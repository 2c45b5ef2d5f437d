/*
 * Response contract whose serialized state is the protected resourceInfo field behind
 * ResourceInfo. The list starts null, so readers must check it before iterating.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmGetProtectionGroupResourceInfoResponse : SmResponse
    {

        [DataMember]
        protected List<SmObject> resourceInfo;
        public List<SmObject> ResourceInfo
        {
            get { return resourceInfo; }
            set { resourceInfo = value; }
        }
    }
}
