/*
 * Hands out one of two resolver instances, both created once in the static constructor: the
 * VDS-based one when WmiHelper reports the local machine as WS2008R2, and the SMAPI-based one
 * otherwise, checked on each read.
 */
using System;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;

namespace SnapDrive.Pelnetia.Core.Discovery
{
    public static class StorageResolverFactory
    {
        static StorageResolverFactory()
        {
            vdsToStorageResolver = new VdsToStorageResolver();
            smapiToStorageResolver = new SmapiToStorageResolver();
        }

        private static StorageResolver vdsToStorageResolver;
        private static StorageResolver smapiToStorageResolver;

        public static StorageResolver Resolver
        {
            get
            {
                if (WmiHelper.IsWS2008R2(Environment.MachineName))
                {
                    return vdsToStorageResolver;
                }
                else
                {
                    return smapiToStorageResolver;
                }
            }
        }
    }
}
