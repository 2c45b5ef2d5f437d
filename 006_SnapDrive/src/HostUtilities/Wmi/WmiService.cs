using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Collections;

namespace SnapDrive.HostUtilities.Wmi
{
    // This class implements wrapper functions for WMI queries

    public class WmiService
    {
        // A query that should always return one object - only the first object in the result is accessible
        static private ManagementObject QueryObject(string query, ManagementScope scope)
        {
            ManagementObjectCollection queryResults = QueryCollection(query, scope);
            foreach (ManagementObject wmiResult in queryResults)
            {
                return wmiResult;
            }
            return null;
        }

        static public ManagementObjectCollection QueryCollection(string query, ManagementScope scope)
        {
            // The searcher is not disposed here; the caller owns the returned collection.
            var queryWmi = new ManagementObjectSearcher(scope, new ObjectQuery(query));
            return queryWmi.Get();
        }

        /// <summary>
        /// Gets all GaldaLor disks
        /// </summary>
        public IEnumerable<Win32_DiskDrive> GetGaldaLorDisks()
        {
            // Matches a Caption that contains the text, through the WQL like pattern with % on
            // both sides.
            var queryResults = QueryCollection("Select * from Win32_DiskDrive where Caption like '%GALDALOR%'", win32Scope);
            return Win32_DiskDrive.GetEnumerable(queryResults);
        }

        /// <summary>
        /// Get the volume name (drive letter, etc) for a given mount point
        /// </summary>
        public string GetVolNameByDeviceId(string deviceId)
        {
            // A null id becomes an empty string, and backslashes and single quotes are backslash-escaped so the
            // value stays inside the WQL string literal.
            string query = string.Format("Select Name from Win32_Volume where DeviceId='{0}'", (deviceId ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'"));
            var wmiResult = QueryObject(query, win32Scope);
            if (wmiResult != null)
            {
                return (string)wmiResult["Name"];
            }
            return null;
        }

        /// <summary>
        /// Returns a list of all objects of type T
        /// </summary>
        /// <typeparam name="T">The type of item returned</typeparam>
        public IEnumerable<T> GetInstances<T>() where T: WmiWrapper<T>, new()
        {
            return GetInstances<T>(null);
        }

        /// <summary>
        /// Returns a list of all objects of type T on the specified server
        /// </summary>
        /// <typeparam name="T">The type of item returned</typeparam>
        /// <param name="server">Name of server, or null to use the local scope</param>
        public IEnumerable<T> GetInstances<T>(string server) where T: WmiWrapper<T>, new()
        {
            // Always starts from the local path built by ClassPath and then only swaps the server.
            var wmiClass = new ManagementClass(WmiWrapper<T>.ClassPath);
            if (server != null)
            {
                // A null server keeps the local machine; an empty string is still assigned.
                wmiClass.Scope.Path.Server = server;
            }
            var queryResults = wmiClass.GetInstances();
            return WmiWrapper<T>.GetEnumerable(queryResults);
        }

        /// <summary>
        /// Gets all relationship of the given type in the specified namespace and returns the wrapped objects of type Relationship.
        /// </summary>
        public IEnumerable<Relationship> GetRelationships(string className, string classNamespace)
        {
            // The namespace and class name are joined as given into a local WMI path.
            var collectionWmi = new ManagementClass("\\\\.\\" + classNamespace + ":" + className);
            ManagementObjectCollection queryResults = collectionWmi.GetInstances();
            return Relationship.GetEnumerable(queryResults);
        }

        /// <summary>
        /// Local WMI scopes shared by the query helpers of this instance.
        /// </summary>
        private ManagementScope hypervScope = new ManagementScope(@"\\.\root\virtualization");
        private ManagementScope win32Scope = new ManagementScope(@"\\.\root\cimv2");
        private ManagementScope clusterScope = new ManagementScope(@"\\.\root\MSCluster");

        /// <summary>
        /// Returns a list of all VM resource allocation setting data objects on the specified server.
        /// This object contains ResourceSubType which returns string "Microsoft Virtual Hard Disk" and "Microsoft Physical Disk Drive"
        /// etc.
        /// </summary>
        /// <param name="server">Name of server, or null to use the local scope</param>
        public IEnumerable<Msvm_ResourceAllocationSettingData> GetVMDiskResources(string server)
        {
            string queryString = "Select * from Msvm_ResourceAllocationSettingData" +
                                    " where ResourceSubType='Microsoft Virtual Hard Disk'" +
                                    " or ResourceSubType='Microsoft Physical Disk Drive'";

            // Replace swaps the '.' for the server name, e.g. \\.\root\virtualization becomes
            // \\host1\root\virtualization; a dot inside the server name is not an issue because
            // only the scope string is changed.
            string scope = @"\\.\root\virtualization";

            // Null or empty server keeps the local scope.
            if (!string.IsNullOrEmpty(server))
            {
                scope = scope.Replace(".", server);
            }

            var managementObjectSearch = new ManagementObjectSearcher(scope, queryString);
            return Msvm_ResourceAllocationSettingData.GetEnumerable(managementObjectSearch.Get());
        }
    }
}
