/*
 * Two-level map from a string key, to a second string key, to a list of SmObject entries. The
 * outer dictionary starts empty, and the setter replaces it wholesale.
 */
using System;
using System.Collections.Generic;
using SMCoreContracts;

#region Using Directives

#endregion

namespace SnapMgrContracts
{
    public class SmProtectionGroupTopology
    {
        public Dictionary<String, Dictionary<String, List<SmObject>>> Topology
        {
            get { return m_topology; }
            set { m_topology = value; }
        }
         private Dictionary<String, Dictionary<String, List<SmObject>>> m_topology = new Dictionary<String, Dictionary<String, List<SmObject>>>();
        
    }    
}
