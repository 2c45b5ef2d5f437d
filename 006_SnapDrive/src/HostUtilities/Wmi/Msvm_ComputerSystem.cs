using System.Management;

namespace SnapDrive.HostUtilities.Wmi
{
    /// <summary>
    /// Hyper-V virtual machine, read from the root\virtualization namespace.
    /// </summary>
    public class Msvm_ComputerSystem : WmiWrapper<Msvm_ComputerSystem>
    {
        public override string WmiClassName => "Msvm_ComputerSystem";

        // For all methods of Msvm_ComputerSystem, use this namespace
        public override string WmiClassNamespace => @"root\virtualization";
        
        // Have to do initialization since ManagementObject props access will cause API calls and can possibly fail, so breaking this
        // into separate method. We do not want to recover from such errors, it is better to fail
        protected override void initialize()
        {
            Description = (string)WrappedObject["Description"];
            ElementName = (string)WrappedObject["ElementName"];
            Name = (string)WrappedObject["Name"];
        }

        public string Name { get; set; }
        
        public string Description { get; set; }

        public string ElementName { get; set; }

        /// <summary>
        /// Returns the first related settings object only, or null when none is related.
        /// </summary>
        public Msvm_VirtualSystemSettingData GetSettings()
        {
            var relatedCollection = WrappedObject.GetRelated("Msvm_VirtualSystemSettingData");
            return Msvm_VirtualSystemSettingData.GetFirstInstance(relatedCollection);
        }
    }
}
