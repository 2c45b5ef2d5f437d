/*
 * Gathers the options for creating a partition on a given disk of a given host: an explicit or
 * maximum size, the offset, alignment, drive letter, MBR or GPT type, and the hidden and active
 * flags.
 */
namespace SMCoreContracts
{
    public class CreatePartionRequest
    {
        public Disk Disk { get; set; }
        public ulong Size { get; set; }
        public bool UseMaximumSize { get; set; }
        public ulong Offset { get; set; }
        public uint Alignment { get; set; }
        public string DriveLetter { get; set; }
        public bool AssignDriveLetter { get; set; }
        public ushort MbrType { get; set; }
        public string GptType { get; set; }
        public bool IsHidden { get; set; }
        public bool IsActive { get; set; }
        public string Host { get; set; }
    }
}
