/*
 * Asks for the disks of a host. GetDiskOnVmdks stays false because neither constructor sets it.
 */
namespace SMCoreContracts
{
    public class GetDisksRequest
    {
        public string Host { get; set; }

        public bool GetDiskOnVmdks { get; set; }

        public GetDisksRequest()
        {
        }

        public GetDisksRequest(string host)
        {
            this.Host = host;
        }
    }

}
