/*
 * Groups the storage resources tied to one footprint: a host resource plus lists of storage system
 * resources and virtual resources, and it is these lists that data contract serialization carries.
 * The single StorageSystemResource and VirtualResource properties are XML-ignored views over the
 * first entry of each list, and setting one replaces the whole list. Equality looks only at the
 * first storage system resource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable()]
    public class SDStorageFootprint : IEquatable<SDStorageFootprint>
    {
        [DataMember(Order = 0)]
        public SDStorageResource HostResource { get; set; }
     

        /// <summary>
        /// Reading returns the first list entry, or null when the list is null or empty; if the
        /// list holds two entries, the second is not visible through this property.
        /// </summary>
        [XmlIgnore]
        public SDStorageResource StorageSystemResource {
            get {
                if (StorageSystemResources != null && StorageSystemResources.Count > 0)
                {
                    return StorageSystemResources.FirstOrDefault();
                }
                return null;
            }

            // Assigning clears any existing entries, so a list of three becomes a one-item list,
            // or an empty list when the value is null; the list is created first if it is missing.
            set {
                if (StorageSystemResources == null)
                {
                    StorageSystemResources = new List<SDStorageResource>();
                }
                else
                {
                    StorageSystemResources.Clear();
                }
                if (value != null)
                {
                    StorageSystemResources.Add(value);
                }
            }
        }
        [DataMember(Order = 1)]
        public List<SDStorageResource> StorageSystemResources { get; set; }

        [XmlIgnore]
        public SDStorageResource VirtualResource {
            get
            {
                if (VirtualResources != null && VirtualResources.Count > 0)
                {
                    return VirtualResources.FirstOrDefault();
                }
                return null;
            }
            set
            {
                if (VirtualResources == null)
                {
                    VirtualResources = new List<SDStorageResource>();
                }
                else
                {
                    VirtualResources.Clear();
                }
                if (value != null)
                {
                    VirtualResources.Add(value);
                }

            }
        }

        [DataMember(Order = 2)]
        public List<SDStorageResource> VirtualResources { get; set; }

        /// <summary>
        /// Both lists end up empty but non-null after this constructor, so callers can Add to them
        /// without a null check.
        /// </summary>
        public SDStorageFootprint()
        {
            VirtualResource = null;
            HostResource = null;

            StorageSystemResources = new List<SDStorageResource>();
            VirtualResources = new List<SDStorageResource>();
        }    
        
        public SDStorageFootprint(SDStorageResource hostResource, SDStorageResource storageSystemResource = null)
        {
            HostResource = hostResource;
            // This goes through the setter, so StorageSystemResources becomes a one-item list, or
            // an empty list when no resource is given.
            StorageSystemResource = storageSystemResource;            
        }

        /// <summary>
        /// Appends only the parts that are set; for example, host h1 with storage system s1 yields
        /// "HostResource : h1 StorageSystemResource : s1".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (HostResource != null)
            {
                sb.AppendFormat("HostResource : {0} ", HostResource.ToString());
            }

            if (StorageSystemResource != null)
            {
                sb.AppendFormat("StorageSystemResource : {0}", StorageSystemResource.ToString());
            }

            if (VirtualResource != null)
            {
                sb.AppendFormat("VirtualResource : {0}", VirtualResource.ToString());
            }

            return sb.ToString();
        }

        public bool Equals(SDStorageFootprint storageFootprint)
        {
            if (storageFootprint == null)
            {
                return false;
            }
            // A footprint with an empty list has no storage system resource and is never equal.
            if (this.StorageSystemResource == null || storageFootprint.StorageSystemResource == null)
            {
                return false;
            }
            // Two footprints are equal when their first storage system resources share
            // ResourceType and ResourceName; the host resource, the virtual resources and any
            // later list entries play no part.
            if (this.StorageSystemResource.ResourceType == storageFootprint.StorageSystemResource.ResourceType &&
                this.StorageSystemResource.ResourceName.Equals(storageFootprint.StorageSystemResource.ResourceName))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
