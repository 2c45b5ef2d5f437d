using System;
using System.Security;
using DataONTAP.StandIn;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Core.Storage;

namespace SnapManager.Tests.P020
{
    /// <summary>Puts storage systems into the core's storage system cache, as a connection setting would.</summary>
    internal static class CoreStorageSystems
    {
        public const string User = "vsadmin";
        public const string Password = "P020#secret";

        public static string UniqueName(string prefix)
        {
            return prefix + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>An ONTAP system defined in the toolkit stand-in and added to the core's cache.</summary>
        public static StorageSystem AddOntap(string name)
        {
            StorageSystem system = StorageSystems.Define(name, User, Password);
            Add(name, null);
            return system;
        }

        /// <summary>A system whose setting says FlashRay; nothing answers at its address.</summary>
        public static void AddFlashray(string name)
        {
            Add(name, StorageSystemOSType.Flashray);
        }

        private static void Add(string name, StorageSystemOSType? osType)
        {
            var password = new SecureString();
            foreach (char c in Password) password.AppendChar(c);
            var setting = new SettingStorageConnection(name, User, password, 443, ConnectProtocol.Https, 60000);
            if (osType.HasValue) setting.Data.StorageSystemOSType = osType;
            StorageSystemManager.AddStorageSystem(setting);
        }
    }
}
