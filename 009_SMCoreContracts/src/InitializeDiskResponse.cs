/*
 * Returns the initialized disk, extended status text, a status message and a numeric error code.
 * The parameterless constructor sets SDError to 0, and ErrorCode starts at 0 by default.
 */
using SMCoreContracts;

namespace SMCoreContracts
{
    public class InitializeDiskResponse
    {
        public Disk Disk { get; set; }

        public string ExtendedStatus { get; set; }

        public SDMessage Result { get; set; }


        public uint ErrorCode { get; set; }


        public InitializeDiskResponse()
        {
            Result = new SDMessage();
            Result.SDError = 0;
        }

        public InitializeDiskResponse(SDMessage result)
        {
            Result = result;
        }
    }
}
