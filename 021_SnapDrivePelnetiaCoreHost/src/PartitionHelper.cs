/*
 * Converts the contract partition style enum into the internal partition style value, returned as
 * a ushort.
 */
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core.Host
{
    public class PartitionHelper
    {
        /// <summary>
        /// Gets partition style
        /// </summary>
        /// <param name="style"></param>
        /// <returns></returns>
        public static ushort GetPartitionStyle(PartitionStyle style)
        {
            // Any value other than MBR, including an unexpected one, maps to GPT.
            return style == PartitionStyle.MBR ? (ushort)PartitionStyleInternal.MBR : (ushort) PartitionStyleInternal.GPT;
        }
    }
}
