/*
 * Describes a partition whose style-specific values come out as nullable properties. Each GPT
 * accessor returns a value only when Style is Gpt, and each MBR accessor only when Style is Mbr;
 * otherwise each returns null.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;
using System.Security;


namespace SnapDrive.HostUtilities.Vds
{
    public struct PartitionProperties
    {
        public PartitionStyle Style;
        public PartitionFlags Flags;
        public uint PartitionNumber;
        public ulong Offset;
        public ulong Size;
        /// <summary>
        /// Holds the style-specific data, so read it through the accessors below, which check Style
        /// first.
        /// </summary>
        internal PartitionInfo Info;

        public Guid? GptPartitionType
        {
            get
            {
                if (Style != PartitionStyle.Gpt)
                {
                    return null;
                }

                return Info.Gpt.PartitionType;
            }
        }

        public Guid? GptPartitionId
        {
            get
            {
                if (Style != PartitionStyle.Gpt)
                {
                    return null;
                }

                return Info.Gpt.PartitionId;
            }
        }

        public ulong? GptAttributes
        {
            get
            {
                if (Style != PartitionStyle.Gpt)
                {
                    return null;
                }

                return Info.Gpt.Attributes;
            }
        }

        public string GptName
        {
            get
            {
                if (Style != PartitionStyle.Gpt)
                {
                    return null;
                }

                return Info.Gpt.Name;
            }
        }

        public byte? MbrPartitionType
        {
            get
            {
                if (Style != PartitionStyle.Mbr)
                {
                    return null;
                }

                return Info.Mbr.PartitionType;
            }
        }

        public uint? BootIndicator
        {
            get
            {
                if (Style != PartitionStyle.Mbr)
                {
                    return null;
                }

                // The cast makes the result a nullable uint whatever the stored field type is.
                return (uint)Info.Mbr.BootIndicator;
            }
        }
    }
}
