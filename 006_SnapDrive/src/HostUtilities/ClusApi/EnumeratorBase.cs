/*
 * Turns a native enumeration handle into a lazy sequence of named items; subclasses supply count,
 * fetch by index and close, GetItems walks indices from zero, and disposal closes the handle once.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SnapDrive.Pelnetia.Common.Infrastructure;

namespace SnapDrive.HostUtilities.ClusApi
{
    public abstract class EnumeratorBase : PelnetiaDisposableBase
    {
        protected IntPtr hEnumerator;

        protected EnumeratorBase(IntPtr hEnum)
        {
            hEnumerator = hEnum;
        }

        protected abstract uint Enumerate(ref uint nameLength, StringBuilder objName, uint index,
            out int objType);
        protected abstract uint GetCount();
        protected abstract uint Close();

        public IEnumerable<Item> GetItems()
        {
            // The count is read once at the start; the loop stops at the first non-success status,
            // so fewer items than the count may be produced.
            uint count = GetCount();

            uint nameLength = 256;

            StringBuilder objBuffer = new StringBuilder((int)nameLength);

            for (uint i = 0; i < count; i++)
            {
                int objType;
                objBuffer.Length = 0;
                // Reset on every pass because the native call writes the actual name length back
                // into it.
                nameLength = 255;

                uint ret = Enumerate(ref nameLength, objBuffer, i, out objType);

                if (ret != ControlCodes.ERROR_SUCCESS)
                {
                    break;
                }

                yield return new Item { Name = objBuffer.ToString(), ObjectType = objType };
            }
        }

        protected override void DisposeManaged()
        {
        }

        protected override void DisposeUnManaged()
        {
            if (hEnumerator != IntPtr.Zero)
            {
                Close();
            }

            hEnumerator = IntPtr.Zero;
        }

        #region Classes
        public class Item
        {
            public int ObjectType;
            public string Name;
        }
        #endregion
    }
}
