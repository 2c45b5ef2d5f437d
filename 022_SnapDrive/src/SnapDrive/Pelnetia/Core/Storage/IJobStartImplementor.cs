/*
 * Starts a volume split job, returning the result plus an out SDMessage.
 */
using SMCoreContracts;
using DataONTAP.C.PowerShell.SDK.Cmdlets;

namespace SnapDrive.Pelnetia.Core.Storage
{
    public interface IJobStartImplementor
    {
        JobStartResult StartSplitJob(VolumeSplitStartRequest request, out SDMessage sdMessage);
    }

}
