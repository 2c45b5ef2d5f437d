using System.Management;

namespace SnapDrive.HostUtilities.Wmi
{
    /// <summary>
    /// Cluster resource; Type is the resource type string reported by the cluster.
    /// </summary>
    public class MSCluster_Resource : WmiWrapper<MSCluster_Resource>
    {
        // These members are created as props

        public string Name { get; set; }
        public string Type { get; set; }

        public override string WmiClassName => "MSCluster_Resource";

        //For all methods of MSCluster_Resource, use this namespace
        public override string WmiClassNamespace => @"root\MSCluster";

        // Have to do initialization since ManagementObject props access will cause API calls and can possibly fail, so breaking this
        // into separate method. We do not want to recover from such errors, it is better to fail
        protected override void initialize()
        {
            Name = (string)WrappedObject["Name"];
            Type = (string)WrappedObject["Type"];
        }

        /// <summary>
        /// Returns only the first related resource group, or null when there is none.
        /// </summary>
        public MSCluster_ResourceGroup GetResourceGroup()
        {
            var relatedCollection = WrappedObject.GetRelated("MSCluster_ResourceGroup");
            return MSCluster_ResourceGroup.GetFirstInstance(relatedCollection);
        }
    }
}
