/*
 * Holds a base URI and an accepted media type together as one settable pair.
 */
using System;
using System.Net.Http.Headers;

namespace SnapDrive.Client.PSModule
{
    internal class WebApiUrlConfiguration
    {

        public Uri BaseAddress
        {
            get;
            set;
        }
        public MediaTypeWithQualityHeaderValue MediaType 
        { 
            get; 
            set; 
        }
    }
}
