/*
 * Carries the parameters for connecting a disk, identified by serial number, at an access path on
 * a host, with optional cluster membership. The constructors without a host argument fill Host
 * from the local machine name, so such a request targets the machine that builds it.
 */
using System;
using System.Collections.Generic;

namespace SMCoreContracts
{
    public class ConnectDiskRequest
    {
        #region ConnectDisk request 
        public string Host
        {
            get;
            set;
        }

        public string DiskSerialNumber
        {
            get;
            set;
        }

        public string AccessPath
        {
            get;
            set;
        }

        public bool IsCluster
        {
            get;
            set;
        }

        public List<string> Nodes
        {
            get;
            set;
        }

        #endregion ConnectDisk request 

        public ConnectDiskRequest()
        {
            this.Host = System.Environment.MachineName;
        }

        public ConnectDiskRequest(string serialNumber, string accessPath)
        {
            this.Host = System.Environment.MachineName;
            this.DiskSerialNumber = serialNumber;
            this.AccessPath = accessPath;
        }

        public ConnectDiskRequest(string host, string serialNumber, string accessPath)
        {
            this.Host = host;
            this.DiskSerialNumber = serialNumber;
            this.AccessPath = accessPath;
        }

        /// <summary>
        /// Only this overload sets IsCluster and Nodes; the others leave IsCluster false and Nodes
        /// null. The list reference is stored as passed, so later changes by the caller show up in
        /// the request.
        /// </summary>
        public ConnectDiskRequest(string host, string serialNumber, string accessPath, bool cluster, List<string>nodes)
        {
            this.Host = host;
            this.DiskSerialNumber = serialNumber;
            this.AccessPath = accessPath;
            this.IsCluster = cluster;
            this.Nodes = nodes;
        }
    }
}
