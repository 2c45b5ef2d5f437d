using System.Runtime.Serialization;

namespace SMCoreContracts
{
    public class VolumeProvisioningSettings : ProvisioningSettings
    {
        /// <summary>
        ///Settings to be used when creating the volume.
        /// </summary>
        [DataMember]
        public VolumeSettings VolumeSettings { get; set; }

        public VolumeProvisioningSettings() { }

        /// <summary>
        /// Stores the given settings reference. A null argument leaves VolumeSettings null.
        /// </summary>
        public VolumeProvisioningSettings(VolumeSettings settings) {
            this.VolumeSettings = settings;
        }
    }
}
