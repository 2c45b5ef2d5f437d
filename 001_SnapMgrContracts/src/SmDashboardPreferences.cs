/*
 * Defines the request and response for reading dashboard preferences. The request carries nothing
 * beyond SmRequest.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMCoreContracts;
using GaldaLor.SnapManager.Log;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmDashboardGetPreferencesRequest : SmRequest
    {
    }
     
    [DataContract]
    public class SmDashboardGetPreferencesResponse : SmResponse
    {
        public SmDashboardGetPreferencesResponse()
        {
            // Starts the list empty so callers can add to it or enumerate it without a null check.
            Preferences = new List<SmDashboardPreference>();

        }

        [DataMember]
        public List<SmDashboardPreference> Preferences { get; set; }
    }
    
}
