/*
 * Returns a host's drive list, serialized through the protected field; new instances start with an
 * empty list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;
using System.ComponentModel.DataAnnotations;

namespace SnapMgrContracts
{
    [DataContractAttribute]
    public class SmGetHostDrivesResponse : SmResponse
    {
        public List<string> Drives
        {
            get { return m_Drives; }
            set { m_Drives = value; }
        }

        [DataMemberAttribute]
        protected List<string> m_Drives = new List<string>();


    }
}
