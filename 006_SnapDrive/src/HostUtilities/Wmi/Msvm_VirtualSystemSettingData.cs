using System.Collections.Generic;

namespace SnapDrive.HostUtilities.Wmi
{
    /// <summary>
    /// initialize reads nothing; the object only serves as the anchor for related queries.
    /// </summary>
    public class Msvm_VirtualSystemSettingData : WmiWrapper<Msvm_VirtualSystemSettingData>
    {
        public override string WmiClassName => "Msvm_VirtualSystemSettingData";

        // For all methods of Msvm_VirtualSystemSettingData, use this namespace
        public override string WmiClassNamespace => @"root\virtualization";

        // Have to do initialization since ManagementObject props access will cause API calls and can possibly fail, so breaking this
        // into separate method. We do not want to recover from such errors, it is better to fail
        protected override void initialize()
        {            
        }

        /// <summary>
        /// Lazy sequence; the related objects are wrapped only while it is enumerated.
        /// </summary>
        public IEnumerable<Msvm_ResourceAllocationSettingData> GetResourceAllocationSettings()
        {
            var relatedCollection = WrappedObject.GetRelated("Msvm_ResourceAllocationSettingData");
            return Msvm_ResourceAllocationSettingData.GetEnumerable(relatedCollection);
        }

    }
}
