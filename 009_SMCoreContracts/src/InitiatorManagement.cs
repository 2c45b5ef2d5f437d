using System.Collections.Generic;

namespace SMCoreContracts
{
    /// <summary>
    /// Service for host initiators
    /// </summary>
    public interface InitiatorManagement
    {
        /// <summary>
        /// Gets the host initiators.
        /// </summary>
        /// <param name="host">The host.</param>
        List<Initiator> GetHostInitiators(string host);
    }
}
