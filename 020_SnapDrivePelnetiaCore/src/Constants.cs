namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// The LUN attribute that a backup sets on (FSConsistent "on") while it takes a file system
    /// consistent snapshot; a LUN in a snapshot carrying it is consistent.
    /// </summary>
    public static class Constants
    {
        public const string APP_CONSISTENT_ATTRIBUTE_NAME = "@Anvil@FSConsistent";
        public const string APP_CONSISTENT_ATTRIBUTE_VALUE = "on";
    }
}
