/*
 * Returns a status message and a list of SdDisk entries for a host. The parameterless constructor
 * creates a message with SDError 0 and leaves Disks null.
 */
using SMCoreContracts.Virtualization;
using System.Collections.Generic;
using SMCoreContracts;

namespace SMCoreContracts
{
    public class GetHostDisksResponse
    {
        public SDMessage Result { get; set; }

        public List<SdDisk> Disks { get; set; }


        public GetHostDisksResponse()
        {
            Result = new SDMessage();
            Result.SDError = 0;
        }

        public GetHostDisksResponse(SDMessage result)
        {
            Result = result;
        }
    }
}
