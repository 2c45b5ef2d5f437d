/*
 * Process entry point that hands one SnapDriveService instance to ServiceBase.Run, which blocks
 * while the service control manager drives it.
 */
namespace SnapDrive.Service
{
    static class SdServiceHost
    {
        static void Main(string[] args)
        {
            System.ServiceProcess.ServiceBase[] ServicesToRun;
            ServicesToRun = new System.ServiceProcess.ServiceBase[]
            {
                new SnapDriveService()
            };
            System.ServiceProcess.ServiceBase.Run(ServicesToRun);
        }
    }
}
