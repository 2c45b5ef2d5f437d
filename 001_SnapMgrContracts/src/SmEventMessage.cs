/*
 * Event message data contract that adds a text message and a status on top of SmMessage, whose
 * constructor receives the host and id.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmEventMessage : SmMessage
    {
        protected string m_strMessage = String.Empty;

        /// <summary>
        /// New messages default to empty text and SmStatus.eUnknown; only the four-argument
        /// constructor sets a status.
        /// </summary>
        protected SMCoreContracts.SmStatus m_Status = SMCoreContracts.SmStatus.eUnknown;

        /// <summary>
        /// Leaves both fields at their defaults and passes no host or id to the base.
        /// </summary>
        public SmEventMessage()
        {
        }

        public SmEventMessage(string strHost, string strId, string strMessage)
            : base(strHost, strId)
        {
            m_strMessage = strMessage;
        }
        public SmEventMessage(string strHost, string strId, string strMessage, SMCoreContracts.SmStatus status)
            : base(strHost, strId)
        {
            m_strMessage = strMessage;
            m_Status = status;
        }

        [DataMember]
        public string Message
        {
            get { return m_strMessage; }
            set { m_strMessage = value; }
        }
        [DataMember]
        public SMCoreContracts.SmStatus Status
        {
            get
            {
                return m_Status;
            }
            set
            {
                m_Status = value;
            }
        }

    }
}
