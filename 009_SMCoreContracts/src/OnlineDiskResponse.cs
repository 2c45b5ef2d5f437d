/*
 * Carries the status message of an online-disk call. The other constructor stores the given
 * message, which may be null.
 */
using SMCoreContracts;

namespace SMCoreContracts
{
    public class OnlineDiskResponse
    {
        #region OnlineDisk response properties

        public SDMessage Result { get; set; }

        #endregion OnlineDisk response properties

        public OnlineDiskResponse()
        {
            this.Result = new SDMessage();
        }

        public OnlineDiskResponse(SDMessage result)
        {
            this.Result = result;
        }
    }
}
