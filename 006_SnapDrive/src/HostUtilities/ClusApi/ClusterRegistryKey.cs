/*
 * Wraps a cluster registry key handle and offers typed writes, creating, opening and deleting
 * child keys, deleting values, and lazy enumeration of subkey names and values, each through a
 * ClusterInvoke native call. Writes and key operations turn any non-zero return code into an
 * Exception that wraps a Win32Exception. The enumerations instead stop silently at the first
 * non-zero code. Child keys come back as new instances that own their own handles, and each
 * instance closes its handle when disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using SnapDrive.Pelnetia.Common.Infrastructure;

namespace SnapDrive.HostUtilities.ClusApi
{
    /// <summary>
    /// Provides methods for reading and modifying a clustered registry key, similar to the 
    /// classes in the <see cref="Microsoft.Win32"/> namespace.
    /// </summary>
    public class ClusterRegistryKey : PelnetiaDisposableBase
    {
        /// <summary>
        /// Native handle owned by this instance; it is closed and zeroed on disposal.
        /// </summary>
        private IntPtr _hKey;

        /// <summary>
        /// Takes ownership of hKey, which is closed when this instance is disposed.
        /// </summary>
        public ClusterRegistryKey(IntPtr hKey)
        {
            this._hKey = hKey;
        }

        public void SetValue(string name, string value)
        {
            // The size is the UTF-16 length in bytes with no terminator counted, so "abc" gives 6.
            int retval = ClusterInvoke.ClusterRegSetValue(_hKey, name, (uint)ClusterRegistryDataType.String, value, (uint)(value.Length * 2));

            if (retval != 0)
            {
                throw new Exception("Unable to set registry value " + name,
                    new Win32Exception(retval));
            }
        }

        unsafe public void SetValue(string name, int value)
        {
            // Passes the address of the parameter's own copy, which stays valid for the duration
            // of the call; an Int32 is 4 bytes.
            int retval = ClusterInvoke.ClusterRegSetValue(_hKey, name, (uint)ClusterRegistryDataType.Int32, new IntPtr(&value), 4);

            if (retval != 0)
            {
                throw new Exception("Unable to set registry value " + name,
                    new Win32Exception(retval));
            }
        }

        unsafe public void SetValue(string name, Int64 value)
        {
            int retval = ClusterInvoke.ClusterRegSetValue(_hKey, name, (uint)ClusterRegistryDataType.Int64, new IntPtr(&value), 8);

            if (retval != 0)
            {
                throw new Exception("Unable to set registry value " + name,
                    new Win32Exception(retval));
            }
        }

        public void SetValue(string name, IList<string> value)
        {
            // Multi-string data is null-separated and ends with an extra null, so ["a","b"]
            // becomes "a\0b\0" and the marshalled terminator supplies the final null; its size is
            // 10 bytes counting that terminator.
            string strData = string.Join("\0", value.ToArray()) + '\0';

            int retval = ClusterInvoke.ClusterRegSetValue(_hKey, name, (uint)ClusterRegistryDataType.MultiString, strData, (uint)((strData.Length + 1) * 2));

            if (retval != 0)
            {
                throw new Exception("Unable to set registry value " + name,
                    new Win32Exception(retval));
            }
        }

        public ClusterRegistryKey CreateOrOpenKey(string name)
        {
            IntPtr hChildKey;
            uint disposition;
            // The disposition output is received but never used.
            int retval = ClusterInvoke.ClusterRegCreateKey(_hKey, name, 0, ClusterRegistryRights.All,
                IntPtr.Zero, out hChildKey, out disposition);

            if (retval != 0)
            {
                throw new Exception("Unable to create registry key " + name,
                    new Win32Exception(retval));
            }

            // The caller owns the returned key and must dispose it to close the child handle.
            return new ClusterRegistryKey(hChildKey);
        }

        public ClusterRegistryKey OpenKey(string name)
        {
            IntPtr hChildKey;

            uint retVal = ClusterInvoke.ClusterRegOpenKey(_hKey, name, ClusterRegistryRights.All, out hChildKey);

            if (retVal != 0)
                throw new Exception("Unable to open registry key " + name,
                    new Win32Exception((int)retVal));

            return new ClusterRegistryKey(hChildKey);
        }

        public IEnumerable<string> GetSubKeyNames()
        {
            string name;
            uint retVal;
            uint i = 0;
            StringBuilder nameBuffer = new StringBuilder(512);

            // This is a lazy iterator, so no native call runs until enumeration starts, and this
            // key must stay undisposed meanwhile. Indices run from 0, and the loop ends at the
            // first non-zero return, whether that is the end of the keys or an error.
            for (; ; )
            {
                // Reset on every pass because the call overwrites byteCount.
                uint byteCount = (uint)nameBuffer.Capacity;

                retVal = ClusterInvoke.ClusterRegEnumKey(_hKey, i, nameBuffer, ref byteCount, IntPtr.Zero);

                if (retVal != 0)
                    break;

                name = nameBuffer.ToString();
                yield return name;
                i++;
            }
        }

        public IEnumerable<ClusterRegistryValue> GetValues()
        {
            ClusterRegistryValue value;

            // One 4096-byte buffer is reused for every value and freed when enumeration completes
            // or the enumerator is disposed.
            using (SafeBuffer dataBuffer = new SafeBuffer(4096))
            {
                StringBuilder nameBuffer;
                uint retVal, nameBufferCount, byteCount, regType;
                uint i = 0;

                nameBuffer = new StringBuilder(512);

                for (; ; )
                {
                    nameBufferCount = (uint)nameBuffer.Capacity;
                    byteCount = dataBuffer.BufferSize;

                    retVal = ClusterInvoke.ClusterRegEnumValue(_hKey, i, nameBuffer, ref nameBufferCount, out regType, dataBuffer.Buffer, ref byteCount);

                    // When a value needs more space, the buffer grows to twice the reported size
                    // and the same index is retried, because i has not been incremented yet. For
                    // example, 5000 reported bytes gives a 10000-byte buffer.
                    if (byteCount > dataBuffer.BufferSize)
                    {
                        dataBuffer.Reallocate(byteCount * 2, false);
                        retVal = 0;
                        continue;
                    }

                    // Applies the same grow-and-retry step when a name is longer than the buffer's
                    // capacity.
                    if ((ulong)nameBufferCount > (ulong)nameBuffer.Capacity)
                    {
                        nameBuffer.Capacity = (int)nameBufferCount * 2;
                        retVal = 0;
                        continue;
                    }

                    // Incremented before the error check; once the loop breaks, i is not used
                    // again.
                    i += 1;

                    if (retVal != 0)
                        break;

                    // CreateValue copies the data out of the buffer, so each yielded value
                    // survives the next native call overwriting it.
                    value = CreateValue(dataBuffer, nameBuffer, byteCount, regType);

                    yield return value;
                }
            }
        }

        public void DeleteSubKey(string subKeyName)
        {
            int retval = ClusterInvoke.ClusterRegDeleteKey(_hKey, subKeyName);

            if (retval != 0)
            {
                throw new Exception("Unable to delete registry key " + subKeyName,
                    new Win32Exception(retval));
            }
        }

        public void DeleteValue(string valueName)
        {
            int retval = ClusterInvoke.ClusterRegDeleteValue(_hKey, valueName);

            if (retval != 0)
            {
                throw new Exception("Unable to delete registry value " + valueName,
                    new Win32Exception(retval));
            }
        }

        /// <summary>
        /// Converts the raw buffer according to its type. String types are read as byteCount/2
        /// UTF-16 chars with nulls trimmed at both ends. Integers are read from the start of the
        /// buffer. Binary and big-endian data are copied into a byte array. Any other type leaves
        /// Value null.
        /// </summary>
        private static ClusterRegistryValue CreateValue(SafeBuffer dataBuffer, StringBuilder nameBuffer, uint byteCount, uint regType)
        {
            ClusterRegistryValue value = new ClusterRegistryValue();
            value.Name = nameBuffer.ToString();

            value.DataType = (ClusterRegistryDataType)regType;

            switch (value.DataType)
            {
                case ClusterRegistryDataType.String:
                case ClusterRegistryDataType.ExpandString:
                case ClusterRegistryDataType.MultiString:
                    value.Value = Marshal.PtrToStringUni(dataBuffer.Buffer, (int)byteCount / 2).Trim('\0');
                    break;

                case ClusterRegistryDataType.Int32:
                    value.Value = Marshal.ReadInt32(dataBuffer.Buffer);
                    break;

                case ClusterRegistryDataType.Int64:
                    value.Value = Marshal.ReadInt64(dataBuffer.Buffer);
                    break;

                case ClusterRegistryDataType.Binary:
                case ClusterRegistryDataType.BigEndianInt32:
                    value.Value = new byte[byteCount];
                    Marshal.Copy(dataBuffer.Buffer, (byte[])value.Value, 0, (int)byteCount);
                    break;
            }

            if (value.DataType == ClusterRegistryDataType.MultiString)
            {
                // Multi-strings become a string[]. For example, "a\0b\0\0" (10 bytes) reads as 5
                // chars, trims to "a\0b", and then splits into ["a","b"].
                value.Value = ((string)value.Value).Split('\0');
            }

            return value;
        }

        /// <summary>
        /// Releases all managed resources used by this instance.
        /// </summary>
        protected override void DisposeManaged()
        {
        }

        /// <summary>
        /// Releases all unmanaged resources used by this instance.
        /// </summary>
        protected override void DisposeUnManaged()
        {
            // Zeroing the handle after closing it makes repeated disposal a no-op.
            if (this._hKey != IntPtr.Zero)
            {
                ClusterInvoke.ClusterRegCloseKey(this._hKey);
                this._hKey = IntPtr.Zero;
            }
        }
    }
}
