using System.Threading;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// A number that grows by one on each read in this process, so that names made in the same
    /// millisecond still differ.
    /// </summary>
    public static class SdSequence
    {
        private static long current;

        public static long Next
        {
            get { return Interlocked.Increment(ref current); }
        }
    }
}
