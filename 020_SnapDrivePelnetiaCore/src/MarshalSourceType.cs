namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// The encryption type that a storage connection password is marshalled with, by where it
    /// goes: to or from the server it is the SnapDrive form (2).
    /// </summary>
    public static class MarshalSourceType
    {
        public const int Server = 2;
    }
}

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// The encryption type of a storage connection password that the server keeps (2, as in
    /// MarshalSourceType.Server).
    /// </summary>
    public static class ConfigurationModeType
    {
        public const int EncryptServerPassword = MarshalSourceType.Server;
    }
}
