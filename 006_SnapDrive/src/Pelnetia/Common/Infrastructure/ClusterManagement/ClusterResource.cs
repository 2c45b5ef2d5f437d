/*
 * Holds one cluster resource read from WMI. Initialize copies every top-level property into _props
 * and the properties of the embedded PrivateProperties object into _priv_props. From these maps it
 * then derives the name, owner, state and disk and volume GUIDs. GetResProperty and
 * GetPrivateProperty read from the maps afterwards, so they only find values once Initialize has
 * run; before that, the fields are empty strings and the state is Unknown. ClusterGroup turns a
 * group's state text into the same state enum.
 */
using System;
using System.Collections.Generic;
using System.Management;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure.CIM;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Common.Infrastructure.ClusterManagement
{
    /// <summary>
    /// A cluster resource read from an MSCluster_Resource instance, with its top-level and private
    /// properties.
    /// </summary>
    public class ClusterResource
    {
        protected string m_strMachine;
        public string strName;
        public string strOwner;
        public string strDiskGUID;
        public string strVolumeGUID;
        public SdClusterResourceState state;
        public Dictionary<string, CIMProperty> _props;
        public Dictionary<string, CIMProperty> _priv_props;

        public ClusterResource(string strMachine)
        {
            m_strMachine = strMachine;
            strName = string.Empty;
            strOwner = string.Empty;
            strDiskGUID = string.Empty;
            strVolumeGUID = string.Empty;
            state = SdClusterResourceState.ClusterResourceStateUnknown;
            // The case-insensitive comparer lets lookups such as "ownernode" match the "OwnerNode"
            // name that WMI reports.
            _props = new Dictionary<string, CIMProperty>(StringComparer.OrdinalIgnoreCase);
            _priv_props = new Dictionary<string, CIMProperty>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reads a property value; bPrivate picks the PrivateProperties map. Throws PelnetiaException for a
        /// missing or null value.
        /// </summary>
        public T GetResProperty<T>(string strProperty, bool bPrivate)
        {
            CIMProperty cprop;
            var map = bPrivate ? _priv_props : _props;
            // Every failure case, including an empty name or a stored null, ends in the same
            // logged exception, so callers never get a default value back.
            if (string.IsNullOrEmpty(strProperty) || !map.TryGetValue(strProperty, out cprop) || cprop == null || cprop.Value == null)
            {
                PelnetiaException ex = new PelnetiaException(string.Format("Failed to lookup property {0}", strProperty));
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            // This is a plain cast of the boxed value, so T must match the stored type exactly. A
            // value boxed as uint cannot be read as int and throws InvalidCastException.
            return (T)cprop.Value;
        }

        public T GetPrivateProperty<T>(string strProperty)
        {
            return GetResProperty<T>(strProperty, true);
        }

        /// <summary>
        /// Fills the resource from an MSCluster_Resource instance.
        /// </summary>
        public void Initialize(ManagementBaseObject pMObj)
        {
            if (pMObj == null)
            {
                PelnetiaException ex = new PelnetiaException("The Management Object passed for initialization is null/empty.");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }

            ManagementBaseObject privateProps = null;
            foreach (PropertyData p in pMObj.Properties)
            {
                // The indexer overwrites rather than throws on a repeated name, and
                // PrivateProperties itself is also kept in _props.
                _props[p.Name] = new CIMProperty(p.Name, p.Value, p.Type);
                if (string.Equals(p.Name, "PrivateProperties", StringComparison.OrdinalIgnoreCase))
                {
                    // The `as` cast yields null when the value is not an embedded object, and then
                    // _priv_props stays empty.
                    privateProps = p.Value as ManagementBaseObject;
                }
            }
            if (privateProps != null)
            {
                foreach (PropertyData p in privateProps.Properties)
                {
                    _priv_props[p.Name] = new CIMProperty(p.Name, p.Value, p.Type);
                }
            }

            strName = ValueOf(_props, "Name");
            strOwner = ValueOf(_props, "OwnerNode");
            CIMProperty stateProp;
            // If State is absent or null, the Unknown state from the constructor stays.
            // Convert.ToInt32 accepts any numeric CIM type, such as a boxed uint.
            if (_props.TryGetValue("State", out stateProp) && stateProp.Value != null)
            {
                state = (SdClusterResourceState)Convert.ToInt32(stateProp.Value);
            }

            // Physical disks carry the disk id ({GUID}) and, in DiskVolumeInfo after a 32-byte header, the
            // volume GUID.
            strDiskGUID = ValueOf(_priv_props, "DiskIdGuid").Trim('{', '}');
            // DiskIdGuid with its braces trimmed gives, for example, "{ab-cd}" becoming "ab-cd",
            // or an empty string when absent.
            CIMProperty volumeInfo;
            if (_priv_props.TryGetValue("DiskVolumeInfo", out volumeInfo))
            {
                byte[] bytes = volumeInfo.Value as byte[];
                // 48 is the 32-byte header plus the 16-byte GUID. A shorter or non-byte value
                // leaves strVolumeGUID empty.
                if (bytes != null && bytes.Length >= 48)
                {
                    byte[] guid = new byte[16];
                    Array.Copy(bytes, 32, guid, 0, 16);
                    // Guid.ToString() gives the lowercase hyphenated form without braces, the same
                    // shape as the trimmed disk id.
                    strVolumeGUID = new Guid(guid).ToString();
                }
            }
        }

        /// <summary>
        /// Returns an empty string rather than null, so the Trim call on the DiskIdGuid result
        /// cannot fail.
        /// </summary>
        private static string ValueOf(Dictionary<string, CIMProperty> map, string name)
        {
            CIMProperty prop;
            if (map.TryGetValue(name, out prop) && prop.Value != null)
            {
                return prop.Value.ToString();
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// A cluster group with its owner node and state.
    /// </summary>
    public class ClusterGroup
    {
        public string strName;
        public string strOwner;
        public SdClusterResourceState state;

        public ClusterGroup(string name, string owner)
        {
            strName = name;
            strOwner = owner;
            state = SdClusterResourceState.ClusterResourceStateUnknown;
        }

        /// <summary>
        /// Maps a group state as the cluster cmdlets print it (Online, Offline, Failed, Pending) to the
        /// resource state; any other text is unknown.
        /// </summary>
        public static SdClusterResourceState GetClusterGroupState(string state)
        {
            SdClusterResourceState result;
            // Text such as " Online " is trimmed and prefixed to "ClusterResourceOnline" before a
            // case-insensitive parse. IsDefined rejects combined values that comma-separated text
            // could parse to.
            if (!string.IsNullOrEmpty(state) &&
                Enum.TryParse("ClusterResource" + state.Trim(), true, out result) &&
                Enum.IsDefined(typeof(SdClusterResourceState), result))
            {
                return result;
            }
            return SdClusterResourceState.ClusterResourceStateUnknown;
        }
    }
}
