/*
 * Stops a volume clone split, returning the stop result plus an out SDMessage.
 */
using GaldaLor.Ontapi.Filer.C.Volume810;
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core.Storage
{
    public interface ISplitStopImplementor
    {
        VolumeCloneSplitStopResult StopSplit(VolumeSplitStopRequest request, out SDMessage sdMessage);
    }
}
