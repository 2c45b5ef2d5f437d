/*
 * Returns the folders found, serialized through the protected field; new instances start with an
 * empty list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;
using System.ComponentModel.DataAnnotations;

namespace SnapMgrContracts
{
    [DataContractAttribute]
    public class SmGetHostFoldersResponse : SmResponse
    {
        public List<string> Folders
        {
            get { return m_Folders; }
            set { m_Folders = value; }
        }

        [DataMemberAttribute]
        protected List<string> m_Folders = new List<string>();


    }
}
