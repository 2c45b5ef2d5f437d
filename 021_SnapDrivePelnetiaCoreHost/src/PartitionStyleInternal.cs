namespace SnapDrive.Pelnetia.Core.Host
{
    /// <summary>
    /// The partition style values of the Windows storage management classes (MSFT_Disk).
    /// </summary>
    public enum PartitionStyleInternal : ushort
    {
        Unknown = 0,
        MBR = 1,
        GPT = 2
    }
}
