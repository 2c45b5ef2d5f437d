/*
 * Names the storage system whose iSCSI targets are requested, and renders that name as a
 * command-line parameter fragment.
 */
namespace SMCoreContracts
{
    using System;
    using System.Text;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class SDGetiSCSITargetRequest: SmRequestBase
    {
        /// <summary>
        /// The Read/write friendly name of the iscsi target storage system
        /// </summary>
        [DataMember]
        public string StorageSystemName { get; set; }

        public SDGetiSCSITargetRequest()
        {
            this.StorageSystemName = null;
        }

        public SDGetiSCSITargetRequest(string storageSystemName)
        {
            this.StorageSystemName = storageSystemName;
        }

        /// <summary>
        /// Returns an empty string when the name is null or empty. Otherwise it returns a fragment
        /// with a leading space, ready to append to a command: for example, "fs1" gives "
        /// -StorageSystemName fs1".
        /// </summary>
        public override string ToString()
        {
            var psCommand = new StringBuilder();
            if (!string.IsNullOrEmpty(this.StorageSystemName))
            {
                psCommand.AppendFormat(" -StorageSystemName {0}", this.StorageSystemName);
            }
            return psCommand.ToString();
        }
    }
}
