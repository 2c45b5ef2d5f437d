/*
 * Carries the status message of a set-disk-attributes call. The parameterless constructor creates
 * an empty message; the other stores the one given.
 */
using SMCoreContracts;

namespace SMCoreContracts
{
    public class SetDiskAttributesResponse
    {
        #region SetDiskAttributes response properties

        public SDMessage Result { get; set; }


        #endregion SetDiskAttributes response properties

        public SetDiskAttributesResponse()
        {
            this.Result = new SDMessage();
        }

        public SetDiskAttributesResponse(SDMessage result)
        {
            this.Result = result;
        }
    }
}
