namespace SnapDrive.HostUtilities.Wmi
{
    /// <summary>
    /// Physical disk from root\cimv2; Index and Size are read in initialize.
    /// </summary>
    public class Win32_DiskDrive : WmiWrapper<Win32_DiskDrive>
    {
        public override string WmiClassName => "Win32_DiskDrive";

        //For all methods of Win32_DiskDrive, use this namespace
        public override string WmiClassNamespace => @"root\cimv2";

        // Have to do initialization since ManagementObject props access will cause API calls and can possibly fail, so breaking this
        // into separate method. We do not want to recover from such errors, it is better to fail
        protected override void initialize()
        {
            DeviceId = (string)WrappedObject["DeviceID"];
            // Unboxed as non-nullable, so a null Index throws and the wrapper is not created.
            Index = (uint)WrappedObject["Index"];
            Size = (ulong?)WrappedObject["Size"];
            // SerialNumber is the only property whose read failure is tolerated; it is left null
            // then.
            try
            {
                SerialNumber = (string) WrappedObject["SerialNumber"];
            }
            catch
            {
                // In the case of Windows 2012-based Hyper-V virtual disks
                //  SerialNumber this value may not be accessible, and will 
                //  throw an exception.  In this case, we'll just ignore it.
            }
        }

        public string DeviceId { get; set; }
        public uint Index { get; set; }
        public ulong? Size { get; set; }
        public string SerialNumber { get; set; }
    }
}
