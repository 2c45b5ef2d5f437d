using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using SMCoreContracts.FCPManagement;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class SDGetFCPInitiatorRequest : SmRequestBase
    {
        /// <summary>
        /// Host Name
        /// </summary>
        [DataMember]
        public String HostName { get; set; }

        /// <summary>
        /// Default ctor
        /// </summary>
        public SDGetFCPInitiatorRequest()
        {
            this.HostName = null;
        }

        /// <summary>
        /// Ctor with Host Name
        /// </summary>
        /// <param name="hostName"></param>
        public SDGetFCPInitiatorRequest(String hostName)
        {
            this.HostName = hostName;
        }

        /// <summary>
        /// Renders as a command-line style argument, e.g. HostName "h1" gives " -HostName h1"; a
        /// null or empty name gives an empty string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Host Name
            if (!String.IsNullOrEmpty(HostName))
            {
                sb.AppendFormat(" -HostName {0}", HostName);
            }
            return sb.ToString();
        }

    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SDGetFCPInitiatorResponse
    {
        [DataMember]
        public SDMessage Message { get; set; }

        [DataMember]
        public List<FCFibrePortHBAAttribute> FCFibrePortHBAAttributes { get; set; }

        /// <summary>
        /// Leaves Message and the attribute list null, unlike the shadow copy responses that create
        /// a default message.
        /// </summary>
        public SDGetFCPInitiatorResponse() { }

        public SDGetFCPInitiatorResponse(SDMessage message, List<FCFibrePortHBAAttribute> FCFibrePortHBAAttributes)
        {
            this.Message = message;
            this.FCFibrePortHBAAttributes = FCFibrePortHBAAttributes;
        }
    }
}

namespace SMCoreContracts.FCPManagement
{
    /// <summary>
    /// Object for Host FCP Initiator Port HBA Attributes
    /// </summary>
    [Serializable]
    [DataContract]
    public class FCFibrePortHBAAttribute : IComparable<FCFibrePortHBAAttribute>
    {
        [DataMember]
        public string InstanceName { get; set; }

        [DataMember]
        public uint? HBAStatus { get; set; }

        [DataMember]
        public Boolean? Active { get; set; }

        [DataMember]
        public FCHBAPortAttribute FCHBAPortAttributes { get; set; }

        /// <summary>
        /// Compares Object to FCFibrePortHBAAttribute Ojbect
        /// On the basis of object property InstanceName
        /// </summary>
        /// <param name="fCFibrePortHBAAttribute"></param>
        /// <returns></returns>
        public int CompareTo(FCFibrePortHBAAttribute fCFibrePortHBAAttribute)
        {
            // Orders by InstanceName; throws when this InstanceName is null or the argument is
            // null, so all items must have a name before sorting.
            return InstanceName.CompareTo(fCFibrePortHBAAttribute.InstanceName);
        }

    }

    /// <summary>
    /// FCHBA Port Attributes
    /// </summary>
    [Serializable]
    [DataContract]
    public class FCHBAPortAttribute : IComparable<FCHBAPortAttribute>
    {
        [DataMember]
        public string PortWWN { get; set; }

        [DataMember]
        public string NodeWWN { get; set; }

        [DataMember]
        public uint? PortState { get; set; }

        [DataMember]
        public uint? PortType { get; set; }
        /// <summary>
        /// Compares Object to FCHBAPortAttribute Ojbect
        /// On the basis of object property PortWWN
        /// </summary>
        /// <param name="fCHBAPortAttribute"></param>
        /// <returns></returns>
        public int CompareTo(FCHBAPortAttribute fCHBAPortAttribute)
        {
            // Orders by PortWWN with culture-sensitive string comparison; a null PortWWN on this
            // object or a null argument throws.
            return PortWWN.CompareTo(fCHBAPortAttribute.PortWWN);
        }
    }
}
