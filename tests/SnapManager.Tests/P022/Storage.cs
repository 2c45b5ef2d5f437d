using System;
using System.Security;
using DataONTAP.StandIn;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Core.Storage;

namespace SnapManager.Tests.P022
{
    /// <summary>
    /// A storage system of the toolkit stand-in (one aggregate) that the core reaches through a
    /// storage connection setting, as Set-SdStorageConnectionSetting leaves it.
    /// </summary>
    internal static class Storage
    {
        public const string User = "vsadmin";
        public const string Password = "P022#secret";
        public const string Aggregate = "aggr1";
        public const long GB = 1024L * 1024 * 1024;

        public static StorageSystem Connect(string prefix, out string name)
        {
            return Add(prefix + "-" + Guid.NewGuid().ToString("N").Substring(0, 8), out name);
        }

        /// <summary>A system named by an address of this machine, so that the name resolves as the core requires for some calls.</summary>
        public static StorageSystem ConnectByAddress(out string name)
        {
            byte[] b = Guid.NewGuid().ToByteArray();
            return Add(string.Format("127.{0}.{1}.{2}", b[0], b[1], 1 + b[2] % 254), out name);
        }

        private static StorageSystem Add(string systemName, out string name)
        {
            name = systemName;
            StorageSystem system = StorageSystems.Define(name, User, Password);
            system.AddAggregate(Aggregate, 1024 * GB);
            var password = new SecureString();
            foreach (char c in Password) password.AppendChar(c);
            StorageSystemManager.AddStorageSystem(new SettingStorageConnection(name, User, password, 443, ConnectProtocol.Https, 60000));
            return system;
        }
    }
}
