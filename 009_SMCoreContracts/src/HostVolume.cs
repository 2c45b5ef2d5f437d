/*
 * Public fields describing a host volume. DriveLetter is a plain char, so if it is never set it
 * holds '\0' rather than null.
 */
namespace SMCoreContracts

{
    public class HostVolume
    {
        public string ObjectId;
        public char DriveLetter;
        public bool? IsCSV;
        public string CSVReparsePoint;
        public string Path;
        public ushort? HealthStatus;
        public string FileSystem;
        public string FileSystemLabel;
        public ulong? Size;
        public ulong? SizeRemaining;
        public uint? DriveType;
    }
}
