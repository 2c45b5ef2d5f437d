namespace SnapManager.Client.PSModule
{
    /// <summary>
    /// Nouns of the Sm* commands named in their Cmdlet attributes.
    /// </summary>
    internal static class CmdletNouns
    {
        public const string SmBackup = "SmBackup";
    }
}
