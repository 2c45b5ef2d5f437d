using GaldaLor.Ontapi.Filer.C.Volume810;
using SMCoreContracts;
namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// Reads clone split status directly; problems are reported through sdMessage.
    /// </summary>
    public interface ISplitStatusImplementor
    {
        /// <summary>
        /// Get the status of filer volume split
        /// </summary>
        VolumeCloneSplitStatusResult SplitStatus(VolumeSplitStatusRequest request, out SDMessage sdMessage);
    }
}
