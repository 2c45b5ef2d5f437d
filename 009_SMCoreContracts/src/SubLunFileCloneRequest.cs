/*
 * Holds the six values that describe a file clone between LUN paths on one volume and storage
 * system; unlike the other requests, it does not derive from SmRequestBase.
 */
namespace SMCoreContracts
{
    public class SubLunFileCloneRequest
    {
        public string SourceFilePath { get; set; }
        public string DestinationFilePath { get; set; }
        public string SourceLunPath { get; set; }
        public string DestinationLunPath { get; set; }
        public string StorageVolume { get; set; }
        public string StorageSystem { get; set; }
        
        /// <summary>
        /// This is the only constructor, so every value must be supplied when the request is
        /// created.
        /// </summary>
        public SubLunFileCloneRequest(string srcFilePath, string destFilePath, string srcLunPath, string destLunPath, string volume, string storageSystem)
        {
            SourceFilePath = srcFilePath;
            DestinationFilePath = destFilePath;
            SourceLunPath = srcLunPath;
            DestinationLunPath = destLunPath;
            StorageVolume = volume;
            StorageSystem = storageSystem;
        }
    }
}
