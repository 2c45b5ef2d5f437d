namespace SMCoreContracts
{
    using System;
    using System.Text;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract(Namespace = "")]
    public class SDGetiSCSIInitiatorRequest : SmRequestBase
    {
        [DataMember]
        public string HostName { get; set; }

        /// <summary>
        /// A null HostName makes ToString emit no -HostName argument.
        /// </summary>
        public SDGetiSCSIInitiatorRequest()
        {   
            this.HostName = null;
        }
        /// <summary>
        /// Constructor with all member initialization above.
        /// </summary>
        public SDGetiSCSIInitiatorRequest(string hostName)
        {
            this.HostName = hostName;
        }

        /// <summary>
        /// To string will generate the powershell command corresponding to the
        /// required values. It could be used to do any command logging or
        /// required on host command line execution
        /// </summary>
        public override String ToString()
        {
            StringBuilder psCommand = new StringBuilder();
            if (this.HostName != null && this.HostName.Length > 0)
            {
                psCommand.AppendFormat(" -HostName {0}", this.HostName);
            }
            return psCommand.ToString();
        }
    }
}
