using System;
using System.Management;

namespace SnapDrive.HostUtilities.Wmi
{
    /// <summary>
    /// Cluster disk; Id and Signature decide whether the disk is treated as GPT.
    /// </summary>
    public class MSCluster_Disk : WmiWrapper<MSCluster_Disk>
    {
        public string Id { get; set; }
        /// <summary>
        /// Nullable because the property can come back null; GptGuid depends on that.
        /// </summary>
        public uint? Signature { get; set; }

        public override string WmiClassName => "MSCluster_Disk";

        //For all methods of MSCluster_Disk, use this namespace
        public override string WmiClassNamespace => @"root\MSCluster";

        // Return GUID if signature==null otherwise return null
        public Guid? GptGuid
        {
            get
            {
                // Without a signature the Id must parse as a GUID, otherwise the Guid constructor
                // throws.
                return Signature == null ? (Guid?)new Guid(Id) : null;
            }
        }
        
        // Have to do initialization since ManagementObject props access will cause API calls and can possibly fail, so breaking this
        // into separate method. We do not want to recover from such errors, it is better to fail
        protected override void initialize()
        {
            Id = (string)WrappedObject["ID"];
            Signature = (uint?)WrappedObject["Signature"];
        }

        /// <summary>
        /// Returns the first related MSCluster_Resource, or null when there is none.
        /// </summary>
        public MSCluster_Resource GetDiskResource()
        {
            var relatedCollection = WrappedObject.GetRelated("MSCluster_Resource");
            return MSCluster_Resource.GetFirstInstance(relatedCollection);
        }
    }
}
