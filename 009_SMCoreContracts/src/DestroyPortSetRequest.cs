/*
 * Request to destroy a named port set; ForceDestroy is nullable, so it can stay unset.
 */
using SMCoreContracts;

namespace SMCoreContracts
{
    public class DestroyPortSetRequest : SmRequestBase
    {
        public string PortSetName { get; set; }
        public bool? ForceDestroy { get; set; }
        public string StorageSystem { get; set; }
    }
}
