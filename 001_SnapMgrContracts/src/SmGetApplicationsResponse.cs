/*
 * Response contract returning a list of SmAppType. Here DataMember marks the property, not the
 * field, and the list stays null until it is assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmGetApplicationsResponse : SmResponse
    {
        protected List<SmAppType> m_SmAppTypelist;

        [DataMember]
        public List<SmAppType> SmAppTypelist
        {
            get { return m_SmAppTypelist; }
            set { m_SmAppTypelist = value; }
        }
    }
}
