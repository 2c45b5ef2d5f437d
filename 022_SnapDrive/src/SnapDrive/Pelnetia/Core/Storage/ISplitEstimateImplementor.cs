/*
 * Gets a clone split estimate for a volume, plus an out SDMessage.
 */
using SMCoreContracts;
using DataONTAP.C.Types.Volume;

namespace SnapDrive.Pelnetia.Core.Storage
{
    public interface ISplitEstimateImplementor
    {
        CloneSplitEstimateInfo GetSplitEstimate(VolumeSplitEstimateRequest request, out SDMessage sdMessage);
    }
}
