/*
 * Names the host whose disks are requested; the parameterless constructor leaves Host null.
 */
namespace SMCoreContracts
{
    public class GetHostDisksRequest
    {
        public string Host { get; set; }

        public GetHostDisksRequest()
        {
        }

        public GetHostDisksRequest(string host)
        {
            this.Host = host;
        }
    }

}
