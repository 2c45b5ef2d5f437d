/*
 * Holds the inputs for IgroupHelper.IdentifyIgroup: SAN mount settings, target storage system,
 * primary LUN path and the LUN manager used for the mapping fallback.
 */
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core.Storage
{
    public class IdentifyIgroupRequest : SmRequestBase
    {
        public IdentifyIgroupRequest(SmRequestBase smRequestBase)
            : base(smRequestBase)
        {

        }
        public SANMountInfo SanMountInfo { get; set; }
        public string StorageSystemName { get; set; }
        public string PrimaryLunPath { get; set; }
        public LunManagement LunManager { get; set; }
    }
}
