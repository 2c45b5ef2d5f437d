namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    /// <summary>
    /// The context a storage connection setting is used in. There are two connection pools: the
    /// standalone one (command line, service calls without a user) and the RBAC one (calls made for
    /// a user through the server API), so the names of each context share the value of its pool.
    /// </summary>
    public enum SnapDriveMode
    {
        VolumeBackup = 0,

        Standalone = 1,
        CommandLine = Standalone,
        CLI = Standalone,
        Service = Standalone,

        Rbac = 2,
        Server = Rbac,
        API = Rbac,
        Application = Rbac
    }
}
