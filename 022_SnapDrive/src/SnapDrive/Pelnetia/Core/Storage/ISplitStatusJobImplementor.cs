/*
 * Gets a volume clone split status through a job, plus an out SDMessage.
 */
using GaldaLor.Ontapi.Filer.C.Volume810;
using SMCoreContracts;
namespace SnapDrive.Pelnetia.Core.Storage
{
    public interface ISplitStatusJobImplementor
    {
        VolumeCloneSplitStatusResult GetJobSplitStatus(VolumeSplitStatusRequest request, out SDMessage sdMessage);
    }
}
