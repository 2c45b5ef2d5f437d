/*
 * Turns a VDS object enumerator into a lazy IEnumerable: it fetches one object per Next call until
 * Next reports none, and casts each object to T.
 */
using System;
using System.Collections.Generic;

namespace SnapDrive.HostUtilities.Vds
{
    class VdsEnumHelper<T>
    {
        public IEnumVdsObject Enumerator;

        public IEnumerable<T> Enumerate()
        {
            // Because this is an iterator, the check runs on the first MoveNext, not when
            // Enumerate is called.
            if (this.Enumerator == null)
            {
                throw new InvalidOperationException("VDS Enumerator has not been set");
            }

            object item;
            uint count;
            while (true)
            {
                Enumerator.Next(1, out item, out count);
                if (count == 0)
                {
                    break;
                }
                yield return (T)item;
            }
        }
    }
}
