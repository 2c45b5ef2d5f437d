namespace SnapDrive.HostUtilities.Wmi
{
    /// <summary>
    /// The WMI class name comes from the type name, so renaming this class changes the class
    /// queried.
    /// </summary>
    class MSCluster_Node : WmiWrapper<MSCluster_Node>
    {
        public string Name { get; set; }

        //For all methods of MSCluster_Node, use this namespace
        public override string WmiClassNamespace => @"root\MSCluster";

        // Have to do initialization since ManagementObject props access will cause API calls and can possibly fail, so breaking this
        // into separate method. We do not want to recover from such errors, it is better to fail
        protected override void initialize()
        {
            Name = (string)WrappedObject["Name"];
        }
    }
}
