/*
 * Declares a public class with no members, under using directives for the WMI, PowerShell
 * automation and SMCoreContracts namespaces.
 */
namespace SnapDrive.Pelnetia.Core.Host
{
    using System.Management;
    using System.Management.Automation;

    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;
    using SMCoreContracts;

    public class VolumeManagementHelper
    {
    }
}
