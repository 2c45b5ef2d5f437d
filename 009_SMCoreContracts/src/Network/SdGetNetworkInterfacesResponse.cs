/*
 * Bundles per-interface results into one response with a separate Result message, and prints every
 * result on its own line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SMCoreContracts.Network
{
    public class SDGetNetworkInterfacesResponse : SmResponseBase
    {
        /// <summary>
        /// This list is never null. It starts empty, and the constructor replaces it only with a
        /// non-null list, so GetNetworkInterfacesResults can be enumerated without a check.
        /// </summary>
        private List<SDGetNetworkInterfacesResult> results = new List<SDGetNetworkInterfacesResult>();

        private SDMessage result = new SDMessage();

        public SDMessage Result
        {
            get
            {
                return result;
            }

            set
            {
                result = value;
            }
        }

        public IEnumerable<SDGetNetworkInterfacesResult> GetNetworkInterfacesResults 
        {
            get
            {
                return results;
            }
        }

        /// <summary>
        /// Keeps the caller's list itself rather than a copy, so later changes the caller makes to
        /// that list show through GetNetworkInterfacesResults.
        /// </summary>
        public SDGetNetworkInterfacesResponse(List<SDGetNetworkInterfacesResult> results)
        {
            if (results != null)
            {
                this.results = results;
            }
        }

        /// <summary>
        /// Leaves the empty results list and the default SDMessage in place.
        /// </summary>
        public SDGetNetworkInterfacesResponse()
        {
        }

        public override string ToString()
        {
               // Results are joined with Environment.NewLine, so two results print on two lines
               // after the label. With no results, it prints "null".
               return string.Format("SDGetNetworkInterfacesResponse : {0}", result != null && results.Count() != 0 ? results.Select(resultElement => resultElement.ToString()).Aggregate((resultElement, resultElementAppend) => resultElement + Environment.NewLine + resultElementAppend) : "null");
        }

    }
}
