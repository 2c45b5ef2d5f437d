using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Management.Automation;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Xml.Serialization;
namespace SMCoreContracts
{
	/// <summary>
	/// KnownType and XmlInclude let derived ids travel where this base type is declared.
	/// </summary>
	[KnownType(typeof(SDStorageSystemId))]
	[DataContract(Namespace="")]
	[KnownType(typeof(SDCifsServerId))]
	[XmlInclude(typeof(SDCifsServerId))]
	[XmlInclude(typeof(SDStorageSystemId))]
	[Serializable]
	public class SDNetworkResourceId : IEquatable<SDNetworkResourceId>
	{
		/// <summary>
		/// Suffix appended to the first label of a host name to form the failover names added as
		/// aliases.
		/// </summary>
		private const string mcSuffix = "-mc";
		private List<string> aliases = new List<string>();
		/// <summary>
		/// Gets or sets the Aliases
		/// </summary>
		[DataMember(Order=0)]
		public List<string> Aliases
		{
			get
			{
				return this.aliases;
			}
			// DataContractSerializer runs no constructors or field initializers, so the field can
			// be null while deserializing. A non-null value is appended to the current list rather
			// than replacing it, and null sets the list to null.
			set
			{
				if (value == null)
				{
					this.aliases = null;
					return;
				}
				if (this.aliases != null)
				{
					this.aliases.AddRange(value);
					return;
				}
				this.aliases = new List<string>(value);
			}
		}
		/// <summary>
		/// Gets or sets the Serializable IPAddresses
		/// </summary>
		[DataMember(Order=1)]
		public List<SmIPAddress> SmIPAddresses
		{
			// Returns a new list of SmIPAddress copies on each call, so changing the returned list
			// does not change this instance.
			get
			{
				if (this.ipAddresses == null)
				{
					this.ipAddresses = new List<IPAddress>();
				}
				return (
					from ipAddress in this.ipAddresses
					select new SmIPAddress(ipAddress.ToString())).ToList<SmIPAddress>();
			}
			// Entries whose text does not parse as an address are skipped without error. Parsed
			// addresses not already in the list are appended to it.
			set
			{
				if (value == null)
				{
					return;
				}
				if (this.ipAddresses == null)
				{
					this.ipAddresses = new List<IPAddress>();
				}
				IPAddress parsedAddress = null;
				foreach (SmIPAddress ipAddress in value)
				{
					parsedAddress = null;
					if (!IPAddress.TryParse(ipAddress.IPAddress, out parsedAddress) || parsedAddress == null)
					{
						continue;
					}
					if (!this.ipAddresses.Contains(parsedAddress))
					{
						this.ipAddresses.Add(parsedAddress);
					}
				}
			}
		}
		private List<IPAddress> ipAddresses = new List<IPAddress>();
		/// <summary>
		/// Gets or sets the IPAddresses
		/// </summary>
		[DataMember]
		[XmlIgnore]
		public List<IPAddress> IPAddresses
		{
			get
			{
				return this.ipAddresses;
			}
			// Unlike Aliases, a null value is ignored here and the current list is kept.
			set
			{
				if (value == null)
				{
					return;
				}
				if (this.ipAddresses != null)
				{
					this.ipAddresses.AddRange(value);
					return;
				}
				this.ipAddresses = new List<IPAddress>(value);
			}
		}
		private string name;
		/// <summary>
		/// Gets or sets the name representing the resource name that was requested
		/// </summary>
		[DataMember(Order=2)]
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}
		/// <summary>
		/// Determines whether the resource has been resolved to an actual resource
		/// </summary>
		public bool IsResolved
		{
			get
			{
				if (this.ipAddresses != null && this.ipAddresses.Count > 0)
				{
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// Determines whether the request had sufficient input to be able to resolve the network resource
		/// </summary>
		public bool IsValid
		{
			// Valid when at least one of name, addresses or aliases is non-empty.
			get
			{
				if (string.IsNullOrEmpty(this.name))
				{
					if (this.ipAddresses == null || this.ipAddresses.Count <= 0)
					{
						if (this.aliases == null || this.aliases.Count <= 0)
						{
							return false;
						}
					}
				}
				return true;
			}
		}
		/// <summary>
		/// Gets the identity of the resource
		/// If name exists, then it is the identity of resource otherwise tries to use ipaddresses and aliases
		/// </summary>
		public string Identity
		{
			// Precedence is name, then the first address, then the first alias. The result is an
			// empty string when all three are empty.
			get
			{
				string identity = string.Empty;
				if (!string.IsNullOrEmpty(this.name))
				{
					identity = this.name;
				}
				else if (this.ipAddresses != null && this.ipAddresses.Count > 0)
				{
					identity = this.ipAddresses[0].ToString();
				}
				else if (this.aliases != null && this.aliases.Count > 0)
				{
					identity = this.aliases[0];
				}
				return identity;
			}
		}
		private void InitializeFromHostEntry(IPHostEntry hostEntry)
		{
			if (hostEntry != null)
			{
				this.name = hostEntry.HostName;
				if (hostEntry.Aliases != null && hostEntry.Aliases.Count<string>() != 0)
				{
					this.aliases.AddRange(hostEntry.Aliases);
				}
				// This runs on every host entry, even when the resolved name already ends in
				// "-mc", unlike the string and copy constructors, which check IsMccSwitchOverSVM
				// first.
				this.AddFailoverMCServerNameInAliase(this.name);
				if (hostEntry.AddressList != null && hostEntry.AddressList.Count<IPAddress>() != 0)
				{
					this.ipAddresses.AddRange(hostEntry.AddressList);
				}
			}
		}
		/// <summary>
		/// Adds the "-mc" failover names derived from a host name to the aliases. For
		/// "host.example.com" it adds "host-mc.example.com", "host" and "host-mc"; for "host" it
		/// adds only "host-mc". IP literals and empty names add nothing, and Contains here is
		/// case-sensitive.
		/// </summary>
		private void AddFailoverMCServerNameInAliase(string primaryServerName)
		{
			if (string.IsNullOrEmpty(primaryServerName))
			{
				return;
			}
			IPAddress parsedAddress = null;
			if (IPAddress.TryParse(primaryServerName, out parsedAddress) && parsedAddress != null)
			{
				return;
			}
			string stripedDomainMCServerName = primaryServerName;
			string fullDomainMCServerName = primaryServerName;
			int firstIndexOfDot = primaryServerName.IndexOf('.');
			if (firstIndexOfDot != -1)
			{
				fullDomainMCServerName = primaryServerName.Insert(firstIndexOfDot, mcSuffix);
				stripedDomainMCServerName = primaryServerName.Substring(0, firstIndexOfDot);
			}
			else
			{
				fullDomainMCServerName = string.Format("{0}{1}", primaryServerName, mcSuffix);
			}
			if (!this.aliases.Contains(fullDomainMCServerName))
			{
				this.aliases.Add(fullDomainMCServerName);
			}
			if (firstIndexOfDot != -1 && !this.aliases.Contains(stripedDomainMCServerName))
			{
				this.aliases.Add(stripedDomainMCServerName);
			}
			if (firstIndexOfDot != -1)
			{
				fullDomainMCServerName = string.Format("{0}{1}", stripedDomainMCServerName, mcSuffix);
				if (!this.aliases.Contains(fullDomainMCServerName))
				{
					this.aliases.Add(fullDomainMCServerName);
				}
			}
		}
		/// <summary>
		/// Checks whether the given server name is an IP address or a host name ending with the "-mc" suffix
		/// </summary>
		/// <param name="primaryServerName"></param>
		/// <returns></returns>
		private bool IsMccSwitchOverSVM(string primaryServerName)
		{
			if (string.IsNullOrEmpty(primaryServerName))
			{
				return false;
			}
			IPAddress parsedAddress = null;
			if (IPAddress.TryParse(primaryServerName, out parsedAddress) && parsedAddress != null)
			{
				return true;
			}
			string serverNameToCompare = primaryServerName;
			int firstIndexOfDot = primaryServerName.IndexOf('.');
			if (firstIndexOfDot != -1)
			{
				serverNameToCompare = primaryServerName.Substring(0, firstIndexOfDot);
			}
			if (serverNameToCompare.EndsWith(mcSuffix, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Creates a *new* instance of an IPInfo object
		/// </summary>
		public SDNetworkResourceId()
		{
		}
		/// <summary>
		/// Copies the name, aliases and addresses, then derives failover aliases from the name
		/// unless it is already a failover name or an IP literal. The address list is new, but the
		/// IPAddress objects in it are shared with the source.
		/// </summary>
		public SDNetworkResourceId(SDNetworkResourceId networkResourceId)
		{
			if (networkResourceId == null)
			{
				return;
			}
			this.name = networkResourceId.Name;
			if (networkResourceId.Aliases != null)
			{
				this.aliases.AddRange(networkResourceId.Aliases);
			}
			if (!this.IsMccSwitchOverSVM(this.name))
			{
				this.AddFailoverMCServerNameInAliase(this.name);
			}
			if (networkResourceId.IPAddresses != null)
			{
				this.ipAddresses.AddRange(networkResourceId.IPAddresses);
			}
		}
		/// <summary>
		/// Creates a *new* instance of an IPInfo object
		/// </summary>
		/// <param name="originalHostName">The hostname that was initially used to resolve</param>
		/// <param name="hostEntry">The DNS host-entry from which the information about the resource should be populated with</param>
		public SDNetworkResourceId(string originalHostName, IPHostEntry hostEntry)
		{
			// A null host entry leaves the name null and adds only the original host name as an
			// alias.
			this.InitializeFromHostEntry(hostEntry);
			// The requested name is kept as an alias, so later Equals calls still match on the
			// name the caller used.
			if (!this.aliases.Contains(originalHostName))
			{
				this.aliases.Add(originalHostName);
			}
		}
		/// <summary>
		/// Creates a *new* instance of an IPInfo object
		/// </summary>
		/// <param name="originalIPAddress">The ip address that was initially used to resolve</param>
		/// <param name="hostEntry">The DNS host-entry from which the information about the resource should be populated with</param>
		public SDNetworkResourceId(IPAddress originalIPAddress, IPHostEntry hostEntry)
		{
			this.InitializeFromHostEntry(hostEntry);
			if (!this.ipAddresses.Contains(originalIPAddress))
			{
				this.ipAddresses.Add(originalIPAddress);
			}
		}
		/// <summary>
		/// Creates a *new* instance of an IPInfo object
		/// </summary>
		/// <param name="hostName">The hostname that was initially used to resolve</param>
		public SDNetworkResourceId(string hostName)
		{
			// An IP literal is kept as the name and also added as an address.
			this.name = hostName;
			IPAddress parsedAddress = null;
			if (IPAddress.TryParse(hostName, out parsedAddress) && parsedAddress != null)
			{
				this.ipAddresses.Add(parsedAddress);
			}
			if (!this.IsMccSwitchOverSVM(hostName))
			{
				this.AddFailoverMCServerNameInAliase(hostName);
			}
		}
		/// <summary>
		/// Creates a *new* instance of an IPInfo object
		/// </summary>
		/// <param name="ipAddress">The ip address that was initially used to resolve</param>
		public SDNetworkResourceId(IPAddress ipAddress)
		{
			// A null address leaves the instance empty, and IsValid then returns false.
			if (ipAddress != null && !this.ipAddresses.Contains(ipAddress))
			{
				this.ipAddresses.Add(ipAddress);
				this.name = ipAddress.ToString();
			}
		}
		/// <summary>
		/// Adds the alias if not already added
		/// </summary>
		/// <param name="alias"></param>
		public void AddAlias(string alias)
		{
			string str = alias;
			// Null or empty aliases are skipped, and duplicates are checked ignoring case.
			if (!(string.IsNullOrEmpty(str)) && !(this.aliases.Contains(str, StringComparer.OrdinalIgnoreCase)))
            {
                this.aliases.Add(str);
            }
		}
		/// <summary>
		/// Adds the IPAddress if not already added
		/// </summary>
		/// <param name="ipAddress"></param>
		public void AddIPAdress(IPAddress ipAddress)
		{
			IPAddress address = ipAddress;
			// Duplicate detection uses IPAddress equality, so the same address given as a
			// different object is not added twice.
			if (address != null && !this.ipAddresses.Contains(address))
			{
                    this.ipAddresses.Add(address);
            }
		}
		/// <summary>
		/// Updates the current IPInfo with the aliases and IP addresses from the given IPInfo
		/// </summary>
		/// <param name="sdNetworkResourceId"></param>
		public void Update(SDNetworkResourceId sdNetworkResourceId)
		{
			// The argument must not be null. Aliases and addresses are merged without duplicates.
			foreach (string alias in sdNetworkResourceId.aliases)
			{
				this.AddAlias(alias);
			}
			foreach (IPAddress ipAddress in sdNetworkResourceId.ipAddresses)
			{
				this.AddIPAdress(ipAddress);
			}
			// The name is replaced only when this instance already has one; an unnamed instance
			// stays unnamed.
			if (!string.IsNullOrEmpty(this.name) && !string.IsNullOrEmpty(sdNetworkResourceId.name))
			{
				this.name = sdNetworkResourceId.name;
			}
		}
		/// <summary>
		/// Compares two network resource IDs
		/// </summary>
		/// <param name="other">The network resource ID to compare with</param>
		/// <returns>True if either the canonical name, aliases or ipaddresses match</returns>
		public bool Equals(SDNetworkResourceId other)
		{
			SDNetworkResourceId compareTo = other;
			if (compareTo == null)
			{
				return false;
			}
			if (!string.IsNullOrEmpty(this.Name) && !string.IsNullOrEmpty(compareTo.Name))
			{
				if (string.Compare(this.Name, compareTo.Name, true) == 0)
				{
					return true;
				}
			}
			if (this.Aliases.Select((string hostNameAlias) => hostNameAlias.ToString()).Count((string hostNameAlias) => 0 == string.Compare(hostNameAlias, compareTo.Name, true)) != 0)
			{
				return true;
			}
			if (compareTo.aliases.Select((string compareToAlias) => compareToAlias.ToString()).Count((string compareToAlias) => 0 == string.Compare(compareToAlias, this.Name, true)) != 0)
			{
				return true;
			}
			if (compareTo.IPAddresses.Select((IPAddress ipAddress) => ipAddress.ToString()).Count((string ipAddress) => 0 == string.Compare(ipAddress, this.Name, true)) != 0)
			{
				return true;
			}
			if (this.IPAddresses != null && this.IPAddresses.Count<IPAddress>() > 0)
			{
				IEnumerable<string> ownAddresses = this.IPAddresses.Select((IPAddress ipAddress) => ipAddress.ToString());
				if (ownAddresses.Count((string ipAddress) => 0 == string.Compare(ipAddress, compareTo.Name, true)) != 0)
				{
					return true;
				}
				foreach (IPAddress address in compareTo.IPAddresses)
				{
					IPAddress compareToAddress = address;
					if (ownAddresses.Count((string ipAddress) => 0 == string.Compare(ipAddress, compareToAddress.ToString(), true)) != 0)
					{
						return true;
					}
				}
			}
			foreach (string alias in compareTo.Aliases)
			{
				string compareToAlias = alias;
				if (this.Aliases.Select((string hostNameAlias) => hostNameAlias.ToString()).Count((string hostNameAlias) => 0 == string.Compare(hostNameAlias, compareToAlias, true)) != 0)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Determines whether the IPInfo objects match (i.e the represent the same resource)
		/// </summary>
		/// <param name="obj">The object to compare</param>
		/// <returns>True if the IP information matches</returns>
		public override bool Equals(object obj)
		{
			bool result;
			if (obj == null)
			{
				// For a null argument this returns false.
				result = base.Equals(obj);
			}
			else
			{
				SDNetworkResourceId ipInfo = obj as SDNetworkResourceId;
				if (ipInfo != null)
				{
					result = this.Equals(ipInfo);
				}
				else
				{
					result = false;
				}
			}
			return result;
		}
		/// <summary>
		/// Equality can hold through any one shared name, alias or address, so no field gives a
		/// hash that all equal instances share. A constant keeps GetHashCode consistent with
		/// Equals, at the cost of every instance sharing one hash bucket.
		/// </summary>
		public override int GetHashCode()
		{
			return 0;
		}
		/// <summary>
		/// Determines whether two IPInfo objects are equal
		/// </summary>
		/// <param name="resourceId1"></param>
		/// <param name="resourceId2"></param>
		/// <returns></returns>
		public static bool operator ==(SDNetworkResourceId resourceId1, SDNetworkResourceId resourceId2)
		{
			// If either is null, they are equal only when both are null.
			if (((object)resourceId1) == null || ((object)resourceId2) == null)
			{
				return object.Equals(resourceId1, resourceId2);
			}
			return resourceId1.Equals(resourceId2);
		}
		/// <summary>
		/// Determines whether two IPInfo objects are not equal
		/// </summary>
		/// <param name="resourceId1"></param>
		/// <param name="resourceId2"></param>
		/// <returns></returns>
		public static bool operator !=(SDNetworkResourceId resourceId1, SDNetworkResourceId resourceId2)
		{
			// If either is null, they differ unless both are null.
			if (((object)resourceId1) == null || ((object)resourceId2) == null)
			{
				return !object.Equals(resourceId1, resourceId2);
			}
			return !resourceId1.Equals(resourceId2);
		}
		/// <summary>
		/// Overrides the default to string to return something meaningful
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// One field per line with CRLF endings. Empty alias or address lists are left out.
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("Name : [{0}]\r\n", this.name);
			if (this.aliases != null && this.aliases.Count != 0)
			{
				sb.AppendFormat("Aliases :\r\n", new object[0]);
				foreach (string alias in this.aliases)
				{
					sb.AppendFormat(" Alias : [{0}]\r\n", alias);
				}
			}
			if (this.ipAddresses != null && this.ipAddresses.Count != 0)
			{
				sb.AppendFormat("IPAddresses :\r\n", new object[0]);
				foreach (IPAddress ipAddress in this.ipAddresses)
				{
					sb.AppendFormat(" Address : [{0}]\r\n", ipAddress);
				}
			}
			return sb.ToString();
		}
	}
	/// <summary>
	/// Represents a cifs server
	/// </summary>
	public class SDCifsServerId : SDNetworkResourceId, IEquatable<SDCifsServerId>
	{
		public SDCifsServerId()
		{
		}
		public SDCifsServerId(SDNetworkResourceId networkResourceId) : base(networkResourceId)
		{
		}
		/// <summary>
		/// SDCifsServerId
		/// </summary>
		/// <param name="hostName"></param>
		public SDCifsServerId(string hostName) : base(hostName)
		{
		}
		/// <summary>
		/// SDCifsServerId
		/// </summary>
		/// <param name="ipAddress"></param>
		public SDCifsServerId(IPAddress ipAddress) : base(ipAddress)
		{
		}
		public bool Equals(SDCifsServerId other)
		{
			return base.Equals(other);
		}
	}
	[DataContract(Namespace="")]
	[Serializable]
	[XmlType(Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
	public class SDFilesystem : SDStorageResource, ICloneable
	{
		/// <summary>
		/// Mount the folder under which the host volume is mounted
		/// </summary>
		[DataMember(Order=0)]
		public string Volume
		{
			get;
			set;
		}
		/// <summary>
		/// DiskSerialNumber
		/// </summary>
		[DataMember(Order=1)]
		public string DiskSerialNumber
		{
			get;
			set;
		}
		/// <summary>
		/// Port Number
		/// </summary>
		[DataMember(Order=2)]
		public int? PortNumber
		{
			get;
			set;
		}
		/// <summary>
		/// Bus
		/// </summary>
		[DataMember(Order=3)]
		public int? BusNumber
		{
			get;
			set;
		}
		/// <summary>
		/// Target
		/// </summary>
		[DataMember(Order=4)]
		public int? TargetID
		{
			get;
			set;
		}
		/// <summary>
		/// Logical Unit Number
		/// </summary>
		[DataMember(Order=5)]
		public int? Lun
		{
			get;
			set;
		}
		/// <summary>
		/// Disk ID
		/// </summary>
		[DataMember(Order=6)]
		public int? DiskID
		{
			get;
			set;
		}
		/// <summary>
		/// Mount points
		/// </summary>
		[DataMember(Order=7)]
		public string[] Mount
		{
			get;
			set;
		}
		/// <summary>
		/// Indicates this is a CSV Disk
		///true if cluster shared volume;
		///false if not cluster shared volume.
		/// </summary>
		[DataMember(Order=8)]
		public bool? CSVDisk
		{
			get;
			set;
		}
		/// <summary>
		///CSVReparsePoint(if any of volume paths exists as CSV reparse point)
		///Absolute path relative to VolumeName (e.g. "Cluster Shared Volumes\volume1").
		///If not a cluster shared volume, then the return value is empty
		/// </summary>
		[DataMember(Order=9)]
		public string CSVReparsePoint
		{
			get;
			set;
		}
		/// <summary>
		/// Whether Hyper-V pass-through or not 
		/// </summary>
		[DataMember(Order=10)]
		public bool? HyperVPassthrough
		{
			get;
			set;
		}
		/// <summary>
		/// Indicates GaldaLor Disk
		/// true when disk is GaldaLor disk
		/// false when disk is not GaldaLor disk 
		/// </summary>
		[DataMember(Order=11)]
		public bool? GaldaLorDisk
		{
			get;
			set;
		}
		/// <summary>
		/// Indicates Snapshot
		/// </summary>
		[DataMember(Order=12)]
		public bool? Snapshot
		{
			get;
			set;
		}
		/// <summary>
		/// Indicates BootOrSystemDisk
		/// </summary>
		[DataMember(Order=13)]
		public bool? BootOrSystemDisk
		{
			get;
			set;
		}
		/// <summary>
		/// Indicates VolumeHasRWSFiles
		/// </summary>
		[DataMember(Order=14)]
		public bool? VolumeHasRWSFiles
		{
			get;
			set;
		}
		/// <summary>
		/// Indicates Shared
		/// </summary>
		[DataMember(Order=15)]
		public bool? Shared
		{
			get;
			set;
		}
		/// <summary>
		/// Indicates whether the volume has mount points
		/// </summary>
		[DataMember(Order=16)]
		public bool? VolumeHasMountPoints
		{
			get;
			set;
		}
		/// <summary>
		/// Indicates whether the volume has NTFS
		/// </summary>
		[DataMember(Order=17)]
		public bool? HasNTFS
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets a value indicating whether is virtual disk file
		/// </summary>
		[DataMember(Order=18)]
		public bool? IsVMDKBased
		{
			get;
			set;
		}
		/// <summary>
		/// Cluster resource name for the disk
		/// </summary>
		[DataMember(Order=19)]
		public string ClusterResourceName
		{
			get;
			set;
		}
		/// <summary>
		/// Group name owner for the disk
		/// </summary>
		[DataMember(Order=20)]
		public string ClusterResourceOwnerGroup
		{
			get;
			set;
		}
		/// <summary>
		/// Owner node name for the disk
		/// </summary>
		[DataMember(Order=21)]
		public string ClusterResourceOwnerNode
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets a DataStoreName
		/// </summary>
		[DataMember(Order=22)]
		public string DataStoreName
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets a RdmFileName
		/// </summary>
		[DataMember(Order=23)]
		public string RdmFileName
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets a IsRawDeviceMapping
		/// </summary>
		[DataMember(Order=24)]
		public bool? IsRawDeviceMapping
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets a PartitionType
		/// </summary>
		[DataMember(Order=25)]
		public PartitionStyle? PartitionType
		{
			get;
			set;
		}
		/// <summary>
		/// Gets the DiskInstanceName
		/// </summary>
		[DataMember(Order=26)]
		public string DiskInstanceName { get; set; }
		/// <summary>
		/// Initializes a new instance of an SDFilesystem object
		/// </summary>
		public SDFilesystem()
		{
			// PartitionType starts as UNKNOWN, not null, so consumers see an explicit unknown
			// style.
			base.ResourceType = SMCoreContracts.ResourceType.SDFileSystem;
			this.PartitionType = new PartitionStyle?(PartitionStyle.UNKNOWN);
		}
		/// <summary>
		/// Initializes an instance of an SDFileSystem object and populates it from
		/// ans existing storage resource
		/// </summary>
		/// <param name="storageResource">The storage resource from which to 
		/// populate the new storage resource</param>
		public SDFilesystem(SDStorageResource storageResource)
		{
			// For a null source or one that is not a file system this returns early. ResourceType
			// then keeps the base default and PartitionType stays null, unlike the parameterless
			// constructor.
			if (storageResource == null)
			{
				return;
			}
			if (SMCoreContracts.ResourceType.SDFileSystem != storageResource.ResourceType)
			{
				return;
			}
			base.Ranges = storageResource.Ranges;
			base.ResourceName = storageResource.ResourceName;
			base.ResourceType = storageResource.ResourceType;
			this.PartitionType = new PartitionStyle?(PartitionStyle.UNKNOWN);
		}
		/// <summary>
		/// Initializes an instance of an SDFileSystem object and populates it from
		/// ans existing filesystem resource
		/// </summary>
		/// <param name="storageResource">The filesystem from which to 
		/// populate the new storage resource</param>
		public SDFilesystem(SDFilesystem storageResource)
		{
			if (storageResource == null)
			{
				return;
			}
			if (SMCoreContracts.ResourceType.SDFileSystem != storageResource.ResourceType)
			{
				return;
			}
			// The Mount array is shared with the source, not copied. IsVMDKBased, the cluster,
			// datastore, RDM and DiskInstanceName fields are not assigned here and keep their
			// defaults.
			this.Volume = storageResource.Volume;
			this.DiskSerialNumber = storageResource.DiskSerialNumber;
			this.PortNumber = storageResource.PortNumber;
			this.BusNumber = storageResource.BusNumber;
			this.TargetID = storageResource.TargetID;
			this.Lun = storageResource.Lun;
			this.DiskID = storageResource.DiskID;
			this.Mount = storageResource.Mount;
			this.CSVDisk = storageResource.CSVDisk;
			this.CSVReparsePoint = storageResource.CSVReparsePoint;
			this.HyperVPassthrough = storageResource.HyperVPassthrough;
			base.Ranges = storageResource.Ranges;
			base.ResourceName = storageResource.ResourceName;
			base.ResourceType = storageResource.ResourceType;
			this.GaldaLorDisk = storageResource.GaldaLorDisk;
			this.Snapshot = storageResource.Snapshot;
			this.BootOrSystemDisk = storageResource.BootOrSystemDisk;
			this.VolumeHasRWSFiles = storageResource.VolumeHasRWSFiles;
			this.Shared = storageResource.Shared;
			this.VolumeHasMountPoints = storageResource.VolumeHasMountPoints;
			this.HasNTFS = storageResource.HasNTFS;
			this.PartitionType = storageResource.PartitionType;
		}
		/// <summary>
		/// Converts the resource object to a string
		/// </summary>
		/// <returns>The string representing the  object</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("{0}", base.ResourceName);
			return sb.ToString();
		}
		public object Clone()
		{
			// The parameterless constructor sets ResourceType and PartitionType, and both are
			// overwritten below. Ranges, the cluster, datastore, RDM and DiskInstanceName fields
			// are not carried over.
			SDFilesystem fileSystem = new SDFilesystem();
			fileSystem.BootOrSystemDisk = this.BootOrSystemDisk;
			fileSystem.BusNumber = this.BusNumber;
			fileSystem.CSVDisk = this.CSVDisk;
			fileSystem.CSVReparsePoint = this.CSVReparsePoint;
			fileSystem.DiskID = this.DiskID;
			fileSystem.DiskSerialNumber = this.DiskSerialNumber;
			fileSystem.HasNTFS = this.HasNTFS;
			fileSystem.HyperVPassthrough = this.HyperVPassthrough;
			fileSystem.IsVMDKBased = this.IsVMDKBased;
			fileSystem.Lun = this.Lun;
			if (this.Mount != null)
			{
				// The array is cloned so that edits to the clone's mount list do not reach this
				// instance. The strings themselves are shared.
				fileSystem.Mount = this.Mount.Clone() as string[];
			}
			fileSystem.GaldaLorDisk = this.GaldaLorDisk;
			fileSystem.PortNumber = this.PortNumber;
			fileSystem.ResourceName = base.ResourceName;
			fileSystem.ResourceType = base.ResourceType;
			fileSystem.Shared = this.Shared;
			fileSystem.Snapshot = this.Snapshot;
			fileSystem.TargetID = this.TargetID;
			fileSystem.Volume = this.Volume;
			fileSystem.VolumeHasMountPoints = this.VolumeHasMountPoints;
			fileSystem.VolumeHasRWSFiles = this.VolumeHasRWSFiles;
			fileSystem.PartitionType = this.PartitionType;
			return fileSystem;
		}
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
	[DataContract]
	[Serializable]
	public class SDFlushBufferRequest : SmRequestBase
	{
		/// <summary>
		/// Gets or sets the filesystem
		/// </summary>
		[DataMember]
		public List<SDFilesystem> fileSystems { get; set; }
		/// <summary>
		/// Initializes a new instance of the SDFlushBufferRequest class.
		/// </summary>
		public SDFlushBufferRequest()
		{
			this.fileSystems = new List<SDFilesystem>();
		}
		/// <summary>
		/// Initializes a new instance of the SDFlushBufferRequest class.
		/// </summary>
		/// <param name="fileSystems"></param>
		public SDFlushBufferRequest(List<SDFilesystem> fileSystems)
		{
			// Stores the caller's list itself, so later changes by the caller show up in the
			// request. A null list stays null.
			this.fileSystems = fileSystems;
		}
	}
	[Serializable]
	[DataContract]
	public class SDFlushBufferResponse : SmResponseBase
	{
		/// <summary>
		/// Gets or sets the SDMessage
		/// </summary>
		[DataMember]
		public SDMessage Message { get; set; }
		/// <summary>
		/// Initializes a new instance of the SDFlushBufferResponse class.
		/// </summary>
		public SDFlushBufferResponse()
		{
			// The default constructor gives an empty message rather than null, so callers can read
			// it without a null check.
			this.Message = new SDMessage();
		}
		/// <summary>
		/// Initializes a new instance of the SDFlushBufferResponse class.
		/// </summary>
		/// <param name="message"></param>
		public SDFlushBufferResponse(SDMessage message)
		{
			this.Message = message;
		}
	}
	[DataContract]
	[Serializable]
	public class SDDismountVolumeAndUninstallDeviceRequest : SmRequestBase
	{
		/// <summary>
		/// Gets or sets the filesystem
		/// </summary>
		[DataMember]
		public List<SDFilesystem> fileSystems { get; set; }
		/// <summary>
		/// Initializes a new instance of the SDDismountVolumeAndUninstallDeviceRequest class.
		/// </summary>
		public SDDismountVolumeAndUninstallDeviceRequest()
		{
			this.fileSystems = new List<SDFilesystem>();
		}
		/// <summary>
		/// Initializes a new instance of the SDDismountVolumeAndUninstallDeviceRequest class.
		/// </summary>
		/// <param name="fileSystems"></param>
		public SDDismountVolumeAndUninstallDeviceRequest(List<SDFilesystem> fileSystems)
		{
			// Stores the caller's list itself, so later changes by the caller show up in the
			// request. A null list stays null.
			this.fileSystems = fileSystems;
		}
	}
	[Serializable]
	[DataContract]
	public class SDDismountVolumeAndUninstallDeviceResponse : SmResponseBase
	{
		/// <summary>
		/// Gets or sets the SDMessage
		/// </summary>
		[DataMember]
		public SDMessage Message { get; set; }
		/// <summary>
		/// Initializes a new instance of the SDDismountVolumeAndUninstallDeviceResponse class.
		/// </summary>
		public SDDismountVolumeAndUninstallDeviceResponse()
		{
			this.Message = new SDMessage();
		}
		/// <summary>
		/// Initializes a new instance of the SDDismountVolumeAndUninstallDeviceResponse class.
		/// </summary>
		/// <param name="message"></param>
		public SDDismountVolumeAndUninstallDeviceResponse(SDMessage message)
		{
			this.Message = message;
		}
	}
	/// <summary>
	/// Represents an IP address
	/// </summary>
	[DataContract(Namespace="")]
	[Serializable]
	public class SmIPAddress
	{
		/// <summary>
		/// Gets or sets the IP address value
		/// </summary>
		[DataMember]
		public string IPAddress { get; set; }
		/// <summary>
		/// Creates a new instance of the SmIPAddress class
		/// </summary>
		public SmIPAddress()
		{
		}
		/// <summary>
		/// Creates a new instance of the SmIPAddress class
		/// </summary>
		/// <param name="ipAddress"></param>
		public SmIPAddress(string ipAddress)
		{
			this.IPAddress = ipAddress;
		}
	}
	/// <summary>
	/// Represents a PELNETIA Exception
	/// </summary>
	public class PelnetiaException : Exception
	{
		/// <summary>
		/// Resolution of Error
		/// </summary>
		public string ErrorResolution { get; set; }
		/// <summary>
		/// Error code
		/// </summary>
		public int ErrorCode { get; set; }

		/// <summary>
		/// Indictae the construction of the PELNETIA exception object
		/// </summary>
		/// <returns></returns>
		public PelnetiaException()
		{
		}

		/// <summary>
		/// Indictae the construction of the PELNETIA exception object
		/// </summary>
		/// <param name="errorMessage"></param>
		/// <returns></returns>
		public PelnetiaException(string errorMessage) : base(errorMessage)
		{
		}
		
		/// <summary>
		/// Indictae the construction of the PELNETIA exception object
		/// </summary>
		/// <param name="errorMessage"></param>
		/// <param name="errorResolution"></param>
		/// <returns></returns>
		public PelnetiaException(string errorMessage, string errorResolution) : base(errorMessage)
		{
			this.ErrorResolution = errorResolution;
		}
		
		/// <summary>
		/// Indictae the construction of the PELNETIA exception object
		/// </summary>
		/// <param name="errorMessage"></param>
		/// <param name="errorResolution"></param>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		public PelnetiaException(string errorMessage, string errorResolution, int errorCode) : base(errorMessage)
		{
			this.ErrorResolution = errorResolution;
			this.ErrorCode = errorCode;
		}

		/// <summary>
		/// Indictae the construction of the PELNETIA exception object
		/// </summary>
		/// <param name="ex"></param>
		/// <returns></returns>
		public PelnetiaException(Exception ex) : base(ex.Message, ex)
		{
			this.HelpLink = ex.HelpLink;
			this.Source = ex.Source;
		}

		/// <summary>
		/// Indictae the construction of the PELNETIA exception object
		/// </summary>
		/// <param name="errorMessage"></param>
		/// <param name="ex"></param>
		/// <returns></returns>
		public PelnetiaException(string errorMessage, Exception ex) : base(errorMessage, ex)
		{
			this.HelpLink = ex.HelpLink;
			this.Source = ex.Source;
		}

		/// <summary>
		/// Indictae the construction of the PELNETIA exception object
		/// </summary>
		/// <param name="errorMessage"></param>
		/// <param name="ex"></param>
		/// <param name="resolution"></param>
		/// <returns></returns>
		public PelnetiaException(string errorMessage, Exception ex, string resolution) : base(errorMessage, ex)
		{
			this.HelpLink = ex.HelpLink;
			this.Source = ex.Source;
			this.ErrorResolution = resolution;
		}
		
		/// <summary>
		/// Indictae the construction of the PELNETIA exception object
		/// </summary>
		/// <param name="errorMessage"></param>
		/// <param name="ex"></param>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		public PelnetiaException(string errorMessage, Exception ex, int errorCode) : base(errorMessage, ex)
		{
			this.HelpLink = ex.HelpLink;
			this.Source = ex.Source;
			this.ErrorCode = errorCode;
		}
		
		/// <summary>
		/// Indictae the construction of the PELNETIA exception object
		/// </summary>
		/// <param name="errorMessage"></param>
		/// <param name="ex"></param>
		/// <param name="resolution"></param>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		public PelnetiaException(string errorMessage, Exception ex, string resolution, int errorCode) : base(errorMessage, ex)
		{
			this.HelpLink = ex.HelpLink;
			this.Source = ex.Source;
			this.ErrorResolution = resolution;
			this.ErrorCode = errorCode;
		}
		
		/// <summary>
		/// To string method
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return Description;
		}

		/// <summary>
		/// Returns the detailed description of the exception
		/// </summary>
		public string Description
		{
			get
			{
				// Order is the message with one level of inner exception, then the resolution,
				// then any details a derived class adds.
				string strDescription = GetErrorDescriptionEx(this);
				if (!string.IsNullOrEmpty(ErrorResolution))
				{
					strDescription += string.Format("Error Resolution: {0}",ErrorResolution) + Environment.NewLine;
				}
				// We need to see if there are additional exception details that need to be captured
				string exceptionDetails = GetExceptionDetails();
				if (!string.IsNullOrEmpty(exceptionDetails))
				{
					strDescription += exceptionDetails;
				}
				return strDescription;
			}
		}

		/// <summary>
		/// Implicit operator to convert a PELNETIA exception into an SDMessage
		/// </summary>
		/// <param name="pelnetiaError"></param>
		/// <returns></returns>
		public static implicit operator SDMessage(PelnetiaException pelnetiaError)
		{
			// The argument must not be null. An unset code of 0 is sent as -1, so the message
			// never carries 0.
			SDMessage message = new SDMessage
			{
				Message = pelnetiaError.Description,
				Source = pelnetiaError.Source,
				SDError = (pelnetiaError.ErrorCode != 0) ? pelnetiaError.ErrorCode : -1
			};
			return message;
		}

		/// <summary>
		/// Overriden method for some derived classes to have additional information to be stored in the exception
		/// </summary>
		/// <returns></returns>
		public virtual string GetExceptionDetails()
		{
			return string.Empty;
		}

		/// <summary>
		/// Returns the description of the exception passed in
		/// </summary>
		/// <param name="ex"></param>
		/// <returns></returns>
		public static string GetErrorDescription(Exception ex, bool detailed = false)
		{
			string strDescription = string.Empty;
			if(ex == null)
			{
				// Null gives "Unknown Error" with no trailing newline. Every other piece ends with
				// a newline.
				strDescription += "Unknown Error";
				return strDescription;
			}

			if(!string.IsNullOrEmpty(ex.Message))
			{
				strDescription += ex.Message + Environment.NewLine;
			}

			// Stack trace, source and help link are added only when detailed is set.
			if(detailed)
			{
				if(!string.IsNullOrEmpty(ex.StackTrace))
				{
					strDescription += string.Format("StackTrace: {0}", ex.StackTrace) + Environment.NewLine;
				}

				if(!string.IsNullOrEmpty(ex.Source))
				{
					strDescription += string.Format("Source: {0}", ex.Source) + Environment.NewLine;
				}

				if(!string.IsNullOrEmpty(ex.HelpLink))
				{
					strDescription += string.Format("Help Link: {0}", ex.HelpLink) + Environment.NewLine;
				}
			}
			return strDescription;
		}
		/// <summary>
		/// Method to Get a Error Description
		/// Associated with another Exception
		/// </summary>
		/// <param name="ex"></param>
		/// <param name="detailed"></param>
		/// <returns></returns>
		public static string GetErrorDescriptionEx(Exception ex, bool detailed = false)
		{
			string strDescription = string.Empty;
			strDescription = GetErrorDescription(ex, detailed);
			if(ex.InnerException == null)
			{
				return strDescription;
			}
			string desc = GetErrorDescription(ex.InnerException, detailed);
			if(string.IsNullOrEmpty(desc))
			{
				return strDescription; 
			}
			// For message "A" with inner message "B" the result is "A", a newline, a newline, then
			// " B" and a final newline. The leading space comes from the format string.
			strDescription += string.Format("{0} {1}", Environment.NewLine, desc);
			
			return strDescription;
		}

		/// <summary>
		/// Processes a powershell exception to retrieve the error message and extract the inner exception that may have details
		/// </summary>
		/// <param name="ex"></param>
		/// <returns></returns>
		public static PelnetiaException ProcessPstException(Exception ex, string message = "")
		{
			string errorMessage = string.Empty;
			string actualErrorMessage = string.Empty;
			if (ex.InnerException != null && 
				ex.InnerException.InnerException != null && 
				!string.IsNullOrEmpty(ex.InnerException.InnerException.Message))
			{
				actualErrorMessage = ex.InnerException.InnerException.Message;
			}
			else if ((ex.InnerException != null) && !string.IsNullOrEmpty(ex.InnerException.Message))
			{
				actualErrorMessage = ex.InnerException.Message;
			}
			else
			{
				actualErrorMessage = ex.Message;
			}

			// For message "Failed to mount" and an inner-inner message "Access denied", the result
			// is "Failed to mount", a newline, then "Access denied". With no message given, the
			// text starts with a newline.
			if(!string.IsNullOrEmpty(message))
			{
				errorMessage = message;
			}
			if(!string.IsNullOrEmpty(actualErrorMessage))
			{
				errorMessage += Environment.NewLine + actualErrorMessage;
			}
			// Only the text is kept. The original exception is not attached as the inner
			// exception, and ErrorCode stays 0.
			return new PelnetiaException(errorMessage);
		}

	}


	/// <summary>
	/// Represents an exception related to cluster disk
	/// </summary>
	public class PelnetiaClusterDiskException : PelnetiaException
	{
		/// <summary>
		/// The inner exception must not be null. The fixed message is prefixed to whatever it
		/// describes.
		/// </summary>
		public PelnetiaClusterDiskException(Exception ex) : base("Failed to add cluster Disk", ex)
		{
		}
	}
	[DataContract()]
	public class SDGetInstallConfigurationRequest
	{
		/// <summary>
		/// Initializes a new instance of the SDGetInstallConfigurationRequest class.
		/// </summary>
		public SDGetInstallConfigurationRequest()
		{

		}
	}

}
