/*
 * Stops a volume clone split through a job, returning the result plus an out SDMessage.
 */
using GaldaLor.Ontapi.Filer.C.Volume810;
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core.Storage
{
    public interface ISplitStopJobImplementor
    {
        VolumeCloneSplitStopResult  InvokeJobStopSplit(VolumeSplitStopRequest request, out SDMessage sdMessage);

    }
}
