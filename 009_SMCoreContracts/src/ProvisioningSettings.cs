/*
 * Data contracts that describe what to provision. A ProvisioningSettings base holds the settings
 * name and target type, and its subclasses wrap either CIFS share settings or LUN settings.
 * Callers pass a subclass through a ProvisioningSettings reference. The KnownType attributes on
 * the base let DataContractSerializer write and read the concrete subclass in its place, and the
 * XmlInclude attributes do the same for XmlSerializer. These contracts set no Namespace, unlike
 * the Sm contracts, so their data contract namespace comes from the CLR namespace.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace SMCoreContracts
{
	/// <summary>
	/// A new subclass needs both a KnownType and an XmlInclude here, or the serializer that lacks
	/// the attribute cannot handle that subclass.
	/// </summary>
	[DataContract]
	[Serializable]
	[KnownType(typeof(VolumeProvisioningSettings))]
	[KnownType(typeof(CIFSShareProvisioningSettings))]
	[XmlInclude(typeof(VolumeProvisioningSettings))]
	[XmlInclude(typeof(CIFSShareProvisioningSettings))]
	[KnownType(typeof(LunProvisioningSettings))]
	[XmlInclude(typeof(LunProvisioningSettings))]
	public class ProvisioningSettings
	{
		[DataMember]
		public string SettingsName { get; set; }
		[DataMember]
		public string TargetType { get; set; }
	}

	[DataContract]
	[Serializable]
	public class CIFSShareProvisioningSettings : ProvisioningSettings
	{
		[DataMember]
		public CIFSShareSettings CIFSShareSettings { get; set; }

		/// <summary>
		/// XmlSerializer needs this public parameterless constructor once the one-argument
		/// constructor exists.
		/// </summary>
		public CIFSShareProvisioningSettings() { }
		public CIFSShareProvisioningSettings( CIFSShareSettings settings ) { this.CIFSShareSettings = settings; }
	}

	[DataContract]
	[Serializable]
	public class CIFSShareSettings
	{
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string Path { get; set; }
		[DataMember]
		public List<string> ShareProperties { get; set; }
		[DataMember]
		public List<string> SymlinkProperties { get; set; }
		/// <summary>
		/// Null means no file umask was given, which is different from a umask of zero.
		/// </summary>
		[DataMember]
		public int? FileUmask { get; set; }
		[DataMember]
		public int? DirUmask { get; set; }
		[DataMember]
		public string Comment { get; set; }
		[DataMember]
		public int? AttributeCacheTtl { get; set; }
		[DataMember]
		public string StorageSystem { get; set; }
		[DataMember]
		public string CIFSServer { get; set; }
	}

	public class HostFileSystemProvisioningSettings
	{
        public HostFileSystemProvisioningSettings() { }
	}

	public class HostFileSystemSettings
	{

        public HostFileSystemSettings() { }
	}
	[DataContract]
	[Serializable]
	public class  LunSettings
	{
		[DataMember]
		public string Path { get; set; }
		[DataMember]
		public string Size { get; set; }
		[DataMember]
		public string SourceFile { get; set; }
		[DataMember]
		public string OsType { get; set; }
		[DataMember]
		public bool Unreserved { get; set; }
		[DataMember]
		public Int64? PrefixSize { get; set; }
	}

	[DataContract]
	[Serializable]
	public class LunProvisioningSettings : ProvisioningSettings
	{
		[DataMember]
		public LunSettings LunSettings {get; set;}

		public LunProvisioningSettings() { }
		public LunProvisioningSettings(LunSettings settings) { this.LunSettings = settings; }
	}
}
