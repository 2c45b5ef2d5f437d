/*
 * Carries the host whose drives are requested; the Host setter turns null into an empty string.
 */
using System.Runtime.Serialization;
using SMCoreContracts;
using System.ComponentModel.DataAnnotations;

namespace SnapMgrContracts
{
    [DataContractAttribute]
    public class SmGetHostDrivesRequest : SmResponse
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
        /// The serializer writes this field directly, so a deserialized value bypasses the setter's
        /// null rule.
        /// </summary>
        [DataMemberAttribute]
        protected string m_Host = string.Empty;

    }
}
