/*
 * Returns a status message and a list of VDInfo disks. The parameterless constructor sets SDError
 * to 0 and leaves Disks null.
 */
using System.Collections.Generic;
using SMCoreContracts;

namespace SMCoreContracts
{
    public class GetDisksResponse
    {
        public SDMessage Result { get; set; }

        public List<VDInfo> Disks { get; set; }


        public GetDisksResponse()
        {
            Result = new SDMessage();
            Result.SDError = 0;
        }

        public GetDisksResponse(SDMessage result)
        {
            Result = result;
        }
    }

}
