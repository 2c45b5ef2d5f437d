/*
 * Describes a virtual machine query: which machines by name or GUID, which computers, and which
 * extra details to gather (storage footprint, disks, controllers, node or all machines,
 * snapshots). The parameterless constructor applies defaults, and the full constructor copies
 * every argument as given. ToString renders the request as a command-line-like argument string for
 * logging.
 */
namespace SMCoreContracts.Virtualization
{
    using System;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using System.Text;

    [Serializable]
    [DataContract]
    public class SDGetVirtualMachinesRequest
    {
        #region "Service Data Contract Members"
        
        /// <summary>
        /// Gets Or Sets the NameOrGUID field
        /// </summary>
        [DataMember]
        public string[] NameOrGUID { get; set; }

        /// <summary>
        /// Gets Or Sets the ComputerName field
        /// </summary>
        [DataMember]
        public string[] ComputerName { get; set; }

        /// <summary>
        /// Gets Or Sets the GetVMStorageFootPrint field
        /// </summary>
        [DataMember]
        public bool GetVMStorageFootPrint { get; set; }


        /// <summary>
        /// Gets Or Sets the GetVMDisk field
        /// </summary>
        [DataMember]
        public bool GetVMDisk { get; set; }


        /// <summary>
        /// Gets Or Sets the GetVMController field
        /// </summary>
        [DataMember]
        public bool GetVMController { get; set; }

        /// <summary>
        /// Gets Or Sets the GetNodeVMs field
        /// </summary>
        [DataMember]
        public bool GetNodeVMs { get; set; }

        /// <summary>
        /// Gets Or Sets the GetAllVMs field
        /// </summary>
        [DataMember]
        public bool GetAllVMs { get; set; }

        /// <summary>
        /// Gets or sets the GetSnapshots.
        /// Defaults to false
        /// </summary>
        /// <value>The get snap shots.</value>
        [DataMember]
        public bool GetSnapShots { get; set; }

        #endregion "Service Data Contract Members"

        #region Constructors

        /// <summary>
        /// By default there is no name or computer filter. Storage footprint, disks, node VMs and
        /// all VMs are on; controllers are off. These values apply only to objects built in code,
        /// because DataContractSerializer does not run this constructor, so members missing from an
        /// incoming message stay null or false.
        /// </summary>
        public SDGetVirtualMachinesRequest()
        {
            this.NameOrGUID = null;
            this.ComputerName = null;
            this.GetVMStorageFootPrint = true;
            this.GetVMDisk = true;
            this.GetVMController = false;
            this.GetNodeVMs = true;
            this.GetAllVMs = true;
            this.GetSnapShots = false;
        }

        /// <summary>
        /// Does no validation or defaulting: null arrays are stored as null and every flag is taken
        /// as passed.
        /// </summary>
        public SDGetVirtualMachinesRequest(string[] nameOrGUID, string[] computerName, bool getVMStorageFootPrint, bool getVMDisk, bool getVMController, bool getNodeVMs, bool getAllVMs, bool getSnapShots)
        {
            this.NameOrGUID = nameOrGUID;
            this.ComputerName = computerName;
            this.GetVMStorageFootPrint = getVMStorageFootPrint;
            this.GetVMDisk = getVMDisk;
            this.GetVMController = getVMController;
            this.GetNodeVMs = getNodeVMs;
            this.GetAllVMs = getAllVMs;
            this.GetSnapShots = getSnapShots;
        }

        #endregion Constructors
        #region public Methods

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // A filter switch is written only when its array has at least one entry, so null and
            // empty arrays both leave it out.
            if (this.NameOrGUID != null && this.NameOrGUID.Length > 0)
            {
                sb.AppendFormat(" -NameOrGUID");
                foreach ( string name in NameOrGUID )
                {
                    sb.AppendFormat(" {0}", name);
                }
            }

            if (this.ComputerName != null && this.ComputerName.Length > 0)
            {
                sb.AppendFormat(" -ComputerName");
                foreach (string name in ComputerName)
                {
                    sb.AppendFormat(" {0}", name);
                }
            }

            // The six flags are always written, in a fixed order, and bool.ToString yields True or
            // False. Example: NameOrGUID {"vm1","vm2"}, no computer names and the defaults give "
            // -NameOrGUID vm1 vm2 -GetVMStorageFootPrint = True -GetVMDisk = True -GetVMController
            // = False -GetNodeVMs = True -GetAllVMs = True -GetSnapShots = False".
            sb.AppendFormat(" -GetVMStorageFootPrint = {0}", this.GetVMStorageFootPrint.ToString());
            sb.AppendFormat(" -GetVMDisk = {0}", this.GetVMDisk.ToString());
            sb.AppendFormat(" -GetVMController = {0}", this.GetVMController.ToString());
            sb.AppendFormat(" -GetNodeVMs = {0}", this.GetNodeVMs.ToString());
            sb.AppendFormat(" -GetAllVMs = {0}", this.GetAllVMs.ToString());
            sb.AppendFormat(" -GetSnapShots = {0}", this.GetSnapShots.ToString());

            return sb.ToString();
        }

        #endregion public Methods

        
    }
}
