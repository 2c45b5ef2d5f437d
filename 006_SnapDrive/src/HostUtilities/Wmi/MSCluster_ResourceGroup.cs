namespace SnapDrive.HostUtilities.Wmi
{
    public class MSCluster_ResourceGroup : WmiWrapper<MSCluster_ResourceGroup>
    {
        public string Name { get; set; }

        public override string WmiClassName => "MSCluster_ResourceGroup";
        
        //For all methods of MSCluster_ResourceGroup, use this namespace
        public override string WmiClassNamespace => @"root\MSCluster";
        
        // Have to do initialization since ManagementObject props access will cause API calls and can possibly fail, so breaking this
        // into separate method. We do not want to recover from such errors, it is better to fail
        protected override void initialize()
        {
            Name = (string)WrappedObject["Name"];
        }
    }
}
