namespace SnapDrive.HostUtilities.Vds
{
    using System;
    using System.Collections.Generic;


    /// <summary>
    /// Represents a <see cref="VdsVolume"/> plex
    /// </summary>
    public class VdsVolumePlex
    {
        /// <summary>
        /// Properties is a snapshot taken at construction and whenever Refresh is called.
        /// </summary>
        IVdsVolumePlex Instance;
        VolumePlexProperties Properties;


        /* ==================== */

        /// <summary>
        /// Returns the Plex's UUID
        /// </summary>
        public Guid Id
        {
            get { return Properties.Id; }
        }

        /// <summary>
        /// Returns the Plex's type
        /// </summary>
        public VolumePlexType Type
        {
            get { return Properties.Type; }
        }

        /// <summary>
        /// Returns the Plex's status
        /// </summary>
        public VolumePlexStatus Status
        {
            get { return Properties.Status; }
        }

        /// <summary>
        /// Returns the Plex's health
        /// </summary>
        public Health Health
        {
            get { return Properties.Health; }
        }

        /// <summary>
        /// Returns the Plex's transition state
        /// </summary>
        public TransitionState TransitionState
        {
            get { return Properties.TransitionState; }
        }

        /// <summary>
        /// Returns the Plex's size
        /// </summary>
        public ulong Size
        {
            get { return Properties.Size; }
        }

        /// <summary>
        /// Returns the Plex's stripe size
        /// </summary>
        public uint StripeSize
        {
            get { return Properties.StripeSize; }
        }

        /// <summary>
        /// Returns the Plex's number of members
        /// </summary>
        public uint NumberOfMembers
        {
            get { return Properties.NumberOfMembers; }
        }


        /* ================== */

        internal VdsVolumePlex(IVdsVolumePlex instance)
        {
            Instance = instance;
            Refresh();
        }

        /// <summary>
        /// Refreshes the Plex's properties
        /// </summary>
        public void Refresh()
        {
            VolumePlexProperties properties = new VolumePlexProperties();
            Instance.GetProperties(out properties);

            Properties = properties;
        }

        /// <summary>
        /// The extents are read live from VDS on each call and are not cached.
        /// </summary>
        public IList<DiskExtent> GetExtents()
        {
            return DiskExtent.GetExtents(Instance.QueryExtents);
        }

    }
}
