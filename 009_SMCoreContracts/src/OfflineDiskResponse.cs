/*
 * Carries the status message of an offline-disk call. The parameterless constructor creates an
 * empty message, so Result is non-null on that path.
 */
using SMCoreContracts;

namespace SMCoreContracts
{
    public class OfflineDiskResponse
    {
        #region OfflineDisk response properties

        public SDMessage Result { get; set; }

        #endregion OfflineDisk response properties

        public OfflineDiskResponse()
        {
            this.Result = new SDMessage();
        }

        public OfflineDiskResponse(SDMessage result)
        {
            this.Result = result;
        }
    }
}
