/*
 * Carries a volume name and a storage system id as strings, both null until set. The second
 * constructor passes an existing SmRequestBase to the base constructor.
 */
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core.Storage
{
    public class DeleteVolumeRequest : SmRequestBase
    {
        public DeleteVolumeRequest()
        {
        }
        public DeleteVolumeRequest(SmRequestBase smRequestBase)
            : base(smRequestBase)
        {
        }

        public string VolumeName
        {
            get; set;
        }

        public string StorageSystemId 
        {
            get; set;
        }
    }
}
