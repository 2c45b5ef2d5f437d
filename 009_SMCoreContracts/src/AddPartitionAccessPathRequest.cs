/*
 * Describes a request to add an access path to the partition on the disk with a given serial
 * number, on a target host.
 */
using System;

namespace SMCoreContracts
{
    public class AddPartitionAccessPathRequest
    {
        public string Host { get; set; }
        public string DiskSerialNumber { get; set; }
        public string AccessPath { get; set; }

        /// <summary>
        /// Without an explicit host, Host defaults to the NetBIOS name of the machine running this
        /// code, so the request targets the local computer.
        /// </summary>
        public AddPartitionAccessPathRequest()
        {
            this.Host = Environment.MachineName;
        }

        public AddPartitionAccessPathRequest(string diskSerialNumber, string accessPath)
        {
            this.Host = System.Environment.MachineName;
            this.DiskSerialNumber = diskSerialNumber;
            this.AccessPath = accessPath;
        }

        /// <summary>
        /// This overload aims the request at another host, and takes host exactly as given.
        /// </summary>
        public AddPartitionAccessPathRequest(string diskSerialNumber, string accessPath, string host)
        {
            this.Host = host;
            this.DiskSerialNumber = diskSerialNumber;
            this.AccessPath = accessPath;
        }
    }
}
