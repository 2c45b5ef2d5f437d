namespace SMCoreContracts
{
    /// <summary>
    /// Checks on network resource ids that may be missing.
    /// </summary>
    public static class NetworkResourceIdExtensions
    {
        /// <summary>
        /// True for an id that is set and valid.
        /// </summary>
        public static bool IsValidId(this SDNetworkResourceId networkResourceId)
        {
            return networkResourceId != null && networkResourceId.IsValid;
        }
    }
}
