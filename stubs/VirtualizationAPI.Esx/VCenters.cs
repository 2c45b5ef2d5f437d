// Stand-in for the vCenter (or ESX) servers that VirtualizationAPI talks to: each with its account,
// its ESX hosts, their VMFS datastores and the virtual machines they run (with the raw device
// mappings of their disks), kept in memory.
//
// What they hold is set by whoever starts the program: a starter points the environment variable
// VCENTER_STANDIN_CONFIG at an XML file (see VCenters.Load), read on first use and again whenever the
// variable names another file. With none configured no vCenter accepts an account and this machine
// is no VMware guest.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace VirtualizationAPI.StandIn
{
    public static class VCenters
    {
        public const string ConfigVariable = "VCENTER_STANDIN_CONFIG";

        private static readonly object sync = new object();
        private static readonly List<VCenter> vcenters = new List<VCenter>();
        private static string configPath;

        /// <summary>The vCenter of that name, or null.</summary>
        internal static VCenter Find(string name)
        {
            lock (sync)
            {
                ReadConfig();
                return vcenters.FirstOrDefault(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>The virtual machine of that name on an ESX host of any vCenter, or null.</summary>
        internal static VirtualMachine FindVirtualMachine(string name)
        {
            lock (sync)
            {
                ReadConfig();
                return vcenters.Select(v => v.FindVirtualMachine(name)).FirstOrDefault(vm => vm != null);
            }
        }

        private static void ReadConfig()
        {
            string path = Environment.GetEnvironmentVariable(ConfigVariable);
            if (path == configPath) return;
            configPath = path;
            vcenters.Clear();
            if (!string.IsNullOrEmpty(path)) Load(path);
        }

        /// <summary>
        /// Defines the vCenters an XML file describes (sizes in bytes):
        /// &lt;VCenters&gt;
        ///   &lt;VCenter Name="vcenter1" UserName="administrator@vsphere.local" Password="..."&gt;
        ///     &lt;EsxHost Name="esx1"&gt;
        ///       &lt;Datastore Name="ds1" Url="ds:///vmfs/volumes/ds1/" Capacity="107374182400" FreeSpace="53687091200"/&gt;
        ///       &lt;VirtualMachine Name="host1"&gt;  (this machine is a VMware guest when one has its name)
        ///         &lt;Rdm LunSerial="..." Datastore="ds1" [File="[ds1] host1/host1_1.vmdk"]/&gt;
        ///       &lt;/VirtualMachine&gt;
        ///     &lt;/EsxHost&gt;
        ///   &lt;/VCenter&gt;
        /// &lt;/VCenters&gt;
        /// </summary>
        private static void Load(string path)
        {
            foreach (XElement v in XElement.Load(path).Elements("VCenter"))
            {
                VCenter vcenter = new VCenter { Name = (string)v.Attribute("Name"), UserName = (string)v.Attribute("UserName"), Password = (string)v.Attribute("Password") };
                foreach (XElement h in v.Elements("EsxHost"))
                {
                    EsxHost host = new EsxHost();
                    foreach (XElement d in h.Elements("Datastore"))
                        host.Datastores.Add(new v_vs_DataStores
                        {
                            strDsName = (string)d.Attribute("Name"),
                            strDsUrl = (string)d.Attribute("Url"),
                            nTotalCapacity = (long?)d.Attribute("Capacity") ?? 0,
                            nFreeSpace = (long?)d.Attribute("FreeSpace") ?? 0,
                            eVMFileSystemType = VM_FILESYSTEM_TYPE.VM_FILESYSTEM_VMFS
                        });
                    foreach (XElement m in h.Elements("VirtualMachine"))
                    {
                        VirtualMachine vm = new VirtualMachine { Name = (string)m.Attribute("Name"), Host = host };
                        foreach (XElement r in m.Elements("Rdm"))
                            vm.Disks.Add(new RawDeviceMapping { LunSerial = (string)r.Attribute("LunSerial"), Datastore = (string)r.Attribute("Datastore"), File = (string)r.Attribute("File") });
                        host.VirtualMachines.Add(vm);
                    }
                    vcenter.Hosts.Add(host);
                }
                vcenters.Add(vcenter);
            }
        }
    }

    internal class VCenter
    {
        internal string Name;
        internal string UserName;
        internal string Password;
        internal readonly List<EsxHost> Hosts = new List<EsxHost>();

        /// <summary>True for this vCenter's account: the user name in any case, the password exactly.</summary>
        internal bool Accepts(string userName, string password)
        {
            return UserName != null && string.Equals(UserName, userName, StringComparison.OrdinalIgnoreCase) && string.Equals(Password, password, StringComparison.Ordinal);
        }

        internal VirtualMachine FindVirtualMachine(string name)
        {
            return Hosts.SelectMany(h => h.VirtualMachines).FirstOrDefault(vm => string.Equals(vm.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    internal class EsxHost
    {
        internal readonly List<v_vs_DataStores> Datastores = new List<v_vs_DataStores>();
        internal readonly List<VirtualMachine> VirtualMachines = new List<VirtualMachine>();
    }

    internal class VirtualMachine
    {
        internal string Name;
        internal EsxHost Host;
        internal readonly List<RawDeviceMapping> Disks = new List<RawDeviceMapping>();
    }

    internal class RawDeviceMapping
    {
        internal string LunSerial;
        internal string Datastore;
        internal string File;
    }
}
