/*
 * Base wrapper for a VDS provider. The constructor stores the COM interface and reads its
 * properties once, the pass-through properties read that snapshot, and Refresh replaces it.
 * VdsSwProvider builds on this class by casting Instance back to the software provider interface.
 */
using System;

namespace SnapDrive.HostUtilities.Vds
{
    public class VdsProvider
    {
        internal ProviderProperties Properties;

        public Guid Id
        {
            get
            {
                return Properties.Id;
            }
        }

        public string Name
        {
            get
            {
                return Properties.Name;
            }
        }

        public Guid VersionId
        {
            get
            {
                return Properties.VersionId;
            }
        }

        public string Version
        {
            get
            {
                return Properties.Version;
            }
        }

        public ProviderType Type
        {
            get
            {
                return Properties.Type;
            }
        }

        public ProviderFlags Flags
        {
            get
            {
                return Properties.Flags;
            }
        }

        public uint StripeSizeFlags
        {
            get
            {
                return Properties.StripeSizeFlags;
            }
        }

        public short RebuildPriority
        {
            get
            {
                return Properties.RebuildPriority;
            }
        }

        /// <summary>
        /// Typed as the general provider interface; subclasses cast it to a richer interface, which
        /// throws InvalidCastException if the object lacks it.
        /// </summary>
        internal IVdsProvider Instance { get; set; }

        internal VdsProvider(IVdsProvider instance)
        {
            this.Instance = instance;
            this.Refresh();
        }

        public void Refresh()
        {
            ProviderProperties tempVar;
            tempVar = new ProviderProperties();
            // The properties are filled into a local first, so a failing call leaves the previous
            // snapshot in place.
            this.Instance.GetProperties(out tempVar);
            this.Properties = tempVar;
        }
    }
}
