/*
 * Holds input for a mirror query: storage volumes, a mode string and the request base, which only
 * the constructor sets.
 */
using SnapDrive.Resources;

using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core
{
    public class GetMirrorInputData
    {
        public StorageVolume[] storageVolumes { get; set; }
        public string Mode { get; set; }

        public SmRequestBase RequestBase  { get; set; }

        public GetMirrorInputData(SmRequestBase smRequestBase)
        {
            this.RequestBase = smRequestBase;
        }
    }

}
