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
            name = prefix + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            StorageSystem system = StorageSystems.Define(name, User, Password);
            system.AddAggregate(Aggregate, 1024 * GB);
            var password = new SecureString();
            foreach (char c in Password) password.AppendChar(c);
            StorageSystemManager.AddStorageSystem(new SettingStorageConnection(name, User, password, 443, ConnectProtocol.Https, 60000));
            return system;
        }
    }
}
