/*
 * Names a host and a folder for a folder listing request; both setters turn null into an empty
 * string.
 */
using System.Runtime.Serialization;
using SMCoreContracts;
using System.ComponentModel.DataAnnotations;

namespace SnapMgrContracts
{
    [DataContractAttribute]
    public class SmGetHostFoldersRequest : SmResponse
    {
        public string Host
        {
            get { return m_Host; }
            set
            {
                if (null == value)
                {
                    m_Host = string.Empty;
                }
                else
                {
                    m_Host = value;
                }

            }
        }

        /// <summary>
        /// Serialized through this field, so a deserialized value does not pass through the Host
        /// setter's null check.
        /// </summary>
        [DataMemberAttribute]
        protected string m_Host = string.Empty;

        public string FolderName
        {
            get { return m_FolderName; }
            set
            {
                if (null == value)
                {
                    m_FolderName = string.Empty;
                }
                else
                {
                    m_FolderName = value;
                }
            }
        }


        /// <summary>
        /// Like m_Host, the serializer sets this directly rather than through FolderName.
        /// </summary>
        [DataMemberAttribute]
        protected string m_FolderName = string.Empty;


    }
}
