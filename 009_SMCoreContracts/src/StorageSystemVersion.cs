using System;
using SMCoreContracts;

namespace SMCoreContracts
{
    //
    // Summary:
    //     Version of the SAN filer.
    public class StorageSystemVersion
    {
        //
        // Summary:
        //     Major version number (FCP = 7)
        public int? MajorVersion;
        //
        // Summary:
        //     Minor version number (FCP = 0)
        public int? MinorVersion;

    }
}
