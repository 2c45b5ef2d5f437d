/*
 * Request and response for asking a storage system for its version. The request names the system.
 * The response echoes that name and adds a status message plus nullable major and minor numbers,
 * so null means no number was supplied.
 */
namespace SMCoreContracts
{
    public class GetStorageSystemVersionRequest : SmRequestBase
    {
        public string StorageSystem { get; set; }

        public GetStorageSystemVersionRequest()
        {
        }

        public GetStorageSystemVersionRequest(string storageSystem) : base()
        {
            StorageSystem = storageSystem;
        }
    }

    public class GetStorageSystemVersionResponse : SmResponseBase
    {
        public SDMessage Result { get; set; }
        public int? MajorVersion { get; set; }
        public int? MinorVersion { get; set; }
        public string StorageSystem { get; set; }

        public GetStorageSystemVersionResponse() : base()
        {
            // The default response starts with an empty status message rather than null.
            Result = new SDMessage();
        }
        public GetStorageSystemVersionResponse(SDMessage result, int? major, int? minor, string storageSystem)
        {
            Result = result;
            MajorVersion = major;
            MinorVersion = minor;
            StorageSystem = storageSystem;
        }
    }
}
