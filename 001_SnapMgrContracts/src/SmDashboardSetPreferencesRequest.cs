/*
 * Request contract carrying the list of SmDashboardPreference entries to apply. The constructor
 * starts the list empty so entries can be added straight away.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmDashboardSetPreferencesRequest : SMCoreContracts.SmRequest
    {
        public SmDashboardSetPreferencesRequest()
        {
            Preferences = new List<SmDashboardPreference>();
        }

        [DataMember]
        public List<SmDashboardPreference> Preferences { get; set; }
    }
}
