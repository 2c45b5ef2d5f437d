/*
 * Carries the request and response messages for listing, connecting to and disconnecting from
 * iSCSI targets on a host, each marked as a data contract and as [Serializable]. Requests hold
 * strings and a nullable port, and their ToString methods turn each non-empty field into a " -Name
 * value" switch. Responses pair an SDMessage with the iSCSIManagement objects that describe the
 * outcome. The connect request names a target by node address and portal, while the disconnect
 * request names it by session identifier and target node address.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SDGetiSCSITargetResponse : SmResponseBase
    {
        public SDGetiSCSITargetResponse()
        {
        }

        public SDGetiSCSITargetResponse(SDMessage message, List<iSCSIManagement.iSCSITarget> iSCSITargets)
        {
            Message = message;
            // Stores the caller's list reference itself, so later changes to that list show
            // through this response.
            this.iSCSITargets = iSCSITargets;
        }

        #region properties

        [DataMember]
        public SDMessage Message { get; set; }

        [DataMember] // used to list the iSCSI Targets disctivered by this host server
        public List<iSCSIManagement.iSCSITarget> iSCSITargets { get; set; }
        #endregion
    }

    [DataContract]
    [Serializable]
    public class SDConnectiSCSITargetRequest : SmRequestBase
    {
        /// <summary>
        /// Sets every field to null except the port, which becomes 0 rather than null; ToString
        /// treats a 0 port and a null port the same way.
        /// </summary>
        public SDConnectiSCSITargetRequest()
        {
            HostName = null;
            NodeAddress = null;
            TargetPortalAddress = null;
            TargetPortalPortNumber = 0;
            InitiatorPortalAddress = null;
            CHAPUserName = null;
            CHAPPassword = null;
        }

        public SDConnectiSCSITargetRequest(string hostName, string nodeAddress, string targetPortalAddress, ushort? targetPortalNumber, string initiatorPortalAddress, string cHAPUserName, string cHAPPassword)
        {
            HostName = hostName;
            NodeAddress = nodeAddress;
            TargetPortalAddress = targetPortalAddress;
            TargetPortalPortNumber = targetPortalNumber;
            InitiatorPortalAddress = initiatorPortalAddress;
            CHAPUserName = cHAPUserName;
            CHAPPassword = cHAPPassword;
        }
        public override string ToString()
        {
            var s = new StringBuilder();

            if (!string.IsNullOrEmpty(HostName))
            {
                s.AppendFormat(" -HostName {0}", HostName);
            }

            if (!string.IsNullOrEmpty(NodeAddress))
            {
                s.AppendFormat(" -NodeAddress {0}", NodeAddress);
            }

            if (!string.IsNullOrEmpty(TargetPortalAddress))
            {
                s.AppendFormat(" -TargetPortalAddress {0}", TargetPortalAddress);
            }

            // A null port makes the lifted comparison with 0 false, so a null port and a 0 port
            // both leave the switch out.
            if (TargetPortalPortNumber > 0)
            {
                s.AppendFormat(" -TargetPortalPortNumber {0}", TargetPortalPortNumber);
            }

            if (!string.IsNullOrEmpty(InitiatorPortalAddress))
            {
                s.AppendFormat(" -InitiatorPortalAddress {0}", InitiatorPortalAddress);
            }

            if (!string.IsNullOrEmpty(CHAPUserName))
            {
                s.AppendFormat(" -CHAPUserName {0}", CHAPUserName);
            }

            if (!string.IsNullOrEmpty(CHAPPassword))
            {
                s.AppendFormat(" -CHAPPassword {0}", CHAPPassword);
            }

            return s.ToString();
        }

        [DataMember]
        public string HostName { get; set; }

        [DataMember]
        public string NodeAddress { get; set; }

        [DataMember]
        public string TargetPortalAddress { get; set; }

        [DataMember]
        public ushort? TargetPortalPortNumber { get; set; }

        [DataMember]
        public string InitiatorPortalAddress { get; set; }

        [DataMember]
        public string CHAPUserName { get; set; }

        [DataMember]
        public string CHAPPassword { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SDConnectiSCSITargetResponse
    {
        public SDConnectiSCSITargetResponse()
        {
        }

        /// <summary>
        /// Stores both arguments as given, without checking either for null.
        /// </summary>
        public SDConnectiSCSITargetResponse(SDMessage message, iSCSIManagement.iSCSISession iSCSISession)
        {
            Message = message;
            this.iSCSISession = iSCSISession;
        }

        #region properties

        [DataMember]
        public SDMessage Message { get; set; }

        [DataMember]
        public iSCSIManagement.iSCSISession iSCSISession { get; set; }
        #endregion
    }

    [DataContract]
    [Serializable]
    public class SDDisconnectiSCSITargetRequest : SmRequestBase
    {
        public SDDisconnectiSCSITargetRequest()
        {
            HostName = null;
            SessionIdentifier = null;
            TargetNodeAddress = null;
        }

        public SDDisconnectiSCSITargetRequest(string hostName, string sessionIdentifier, string targetNodeAddress)
        {
            HostName = hostName;
            SessionIdentifier = sessionIdentifier;
            TargetNodeAddress = targetNodeAddress;
        }
        /// <summary>
        /// Follows the same pattern as the connect request. The explicit null-and-length test
        /// behaves like string.IsNullOrEmpty, so HostName "" adds nothing, and a request with only
        /// SessionIdentifier "s1" yields " -SessionIdentifier s1".
        /// </summary>
        public override string ToString()
        {
            var s = new StringBuilder();

            if (HostName != null && HostName.Length > 0)
            {
                s.AppendFormat(" -HostName {0}", HostName);
            }

            if (SessionIdentifier != null && SessionIdentifier.Length > 0)
            {
                s.AppendFormat(" -SessionIdentifier {0}", SessionIdentifier);
            }

            if (TargetNodeAddress != null && TargetNodeAddress.Length > 0)
            {
                s.AppendFormat(" -TargetNodeAddress {0}", TargetNodeAddress);
            }

            return s.ToString();
        }

        [DataMember]
        public string HostName { get; set; }

        [DataMember]
        public string SessionIdentifier { get; set; }

        [DataMember]
        public string TargetNodeAddress { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SDDisconnectiSCSITargetResponse
    {
        #region constructors

        public SDDisconnectiSCSITargetResponse()
        {
        }

        /// <summary>
        /// Carries only the outcome message, because no session or target data is returned on
        /// disconnect.
        /// </summary>
        public SDDisconnectiSCSITargetResponse(SDMessage message)
        {
            Message = message;
        }

        #endregion

        #region properties
        [DataMember]
        public SDMessage Message { get; set; }

        #endregion
    }
}
