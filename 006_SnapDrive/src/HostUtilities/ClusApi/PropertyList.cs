using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SnapDrive.HostUtilities.ClusApi
{
    /// <summary>
    /// All pointer fields overlay the same address, so advancing one moves the cursor for every
    /// view of it.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct CLUSPROP_BUFFER_HELPER
    {
        [FieldOffset(0)]
        unsafe public byte* bytePtr;
        [FieldOffset(0)]
        public IntPtr Position;
        [FieldOffset(0)]
        unsafe public uint* dwordPtr;
        [FieldOffset(0)]
        unsafe public CLUSPROP_VALUE* valuePtr;
        /// <summary>
        /// Value data follows the 8-byte header of a 4-byte Syntax and a 4-byte ByteLength.
        /// </summary>
        unsafe public byte* dataPtr { get { return bytePtr + 8; } }
    }
    [StructLayout(LayoutKind.Explicit)]
    public struct CLUSPROP_VALUE
    {
        [FieldOffset(0)]
        public uint Syntax;
        [FieldOffset(0)]
        public UInt16 ShortFormat;
        [FieldOffset(2)]
        public UInt16 ShortType;

        [FieldOffset(4)]
        public uint ByteLength;

        public CLUSTER_PROPERTY_FORMAT Format { get { return (CLUSTER_PROPERTY_FORMAT)ShortFormat; } }
        public CLUSTER_PROPERTY_TYPE PropertyType { get { return (CLUSTER_PROPERTY_TYPE)ShortType; } }

        /// <summary>
        /// Returns Complete Size of the Item/Prop Buffer to the next value item
        /// This size includes the Syntax/Format etc. Aligned value data and padding bytes.
        /// </summary>
        public uint ItemLength
        {
            get
            {
                // An end marker has a Syntax of zero and takes up only its four-byte syntax field.
                if (Syntax == 0)
                    return sizeof(uint);
                const int TableSize = sizeof(uint) * 2;
                // Header plus data rounded up to a multiple of four; for ByteLength 5 this gives 8 +
                // 5 + 3 = 16 bytes.
                uint padding = (ByteLength + 3) / 4 * 4;
                return TableSize + padding;
            }

        }

    }

    /// <summary>
    /// Property list buffer: a leading count DWORD, then for each property a name value, its data
    /// value and an end marker, then a final end marker.
    /// </summary>
    public class PropertyList : SafeBuffer
    {
        private CLUSPROP_BUFFER_HELPER _helper;

        public PropertyList(uint Size)
            : base(Size)
        {
            Reset();
        }
        public PropertyList(IntPtr allocatedBuffer, uint bufferSize)
            : base(allocatedBuffer, bufferSize)
        {
            Reset();
        }

        /// <summary>
        /// Reads the entry under the cursor, so the cursor must be inside the buffer.
        /// </summary>
        public unsafe bool IsEndmarker
        {
            get { return _helper.valuePtr->Syntax == 0; }
        }

        public unsafe void SetEndMarker()
        {
            EnsureSpace(sizeof(uint));
            _helper.valuePtr->Syntax = 0;
        }

        /// <summary>
        /// Count of properties
        /// </summary>
        public unsafe uint Count
        {
            get
            {
                // The count is the first DWORD in the buffer, whatever the cursor position.
                uint* count = (uint*)Buffer;
                return (*count);
            }
            protected set
            {
                int* count = (int*)Buffer;
                *count = (int)value;
            }
        }

        public unsafe CLUSTER_PROPERTY_TYPE PropertyType
        {
            get { return _helper.valuePtr->PropertyType; }
        }

        public unsafe CLUSTER_PROPERTY_FORMAT Format
        {
            get { return _helper.valuePtr->Format; }
        }

        public void SetProperties(IList<ClusterProperty> properties)
        {
            Reset();

            // The count must be written before SkipCount moves the cursor past it.
            Count = (uint)properties.Count;
            SkipCount();
            foreach (var prop in properties)
            {
                // Always include Cluspro_Type_Name property first
                SetValue(CLUSTER_PROPERTY_FORMAT.FormatSz, CLUSTER_PROPERTY_TYPE.CLUSPROP_TYPE_NAME, prop.Name);
                // MoveNextGrow can move the buffer, so the cursor is rebased on every step rather
                // than held as a raw pointer.
                MoveNextGrow();
                SetValue(prop.PropertyFormat, prop.PropertyType, prop.Value);
                MoveNextGrow();
                SetEndMarker();
                MoveNextGrow();
            }

            // End Marker
            SetEndMarker();
            MoveNextGrow();
        }

        public IList<ClusterProperty> GetProperties()
        {
            var propDict = new List<ClusterProperty>();

            Reset();
            SkipCount();

            int i = 0;
            // Stops at the first end marker or after Count properties, whichever comes first.
            while (!IsEndmarker && i < Count)
            {
                string name = (string)GetValue(); // propname

                var nameAdded = false;
                // Records only the first value of each property; any later values are skipped
                // until the property's end marker.
                while (MoveNext()) // move to value
                {
                    if (!nameAdded)
                    {
                        propDict.Add(new ClusterProperty()
                        {
                            Name = name,
                            PropertyFormat = this.Format,
                            Value = GetValue(),
                            PropertyType = this.PropertyType
                        });
                        nameAdded = true;
                    }
                }
                ++i;
                // Steps over the property's end marker to the next property's name.
                MoveNext(); // move past marker
            }

            return propDict;
        }

        /// <summary>
        /// Skips the Count (first) value in the buffer
        /// </summary>
        public unsafe void SkipCount()
        {
            _helper.dwordPtr++;
        }

        /// <summary>
        /// Navigates to the next value item in the buffer. Returns false
        /// when its navigated past the end of the buffer
        /// </summary>
        /// <returns></returns>
        public unsafe bool MoveNext()
        {
            // Advances by the current item's full length, including the header and padding.
            _helper.bytePtr += _helper.valuePtr->ItemLength;
            // Reaching or passing the buffer end returns false before the next header is read.
            if (_helper.bytePtr >= ((byte*)Buffer + BufferSize))
                return false;

            return _helper.valuePtr->Syntax != 0;
        }


        /// <summary>
        /// Moves to the next item and grows the buffer if in editing mode by sizeByBlock when buffer is past the end.
        /// Note this method only grows and modifies UsedBuffer not BufferSize
        /// </summary>
        public unsafe void MoveNextGrow()
        {
            // This is the byte offset of the end of the current item, not an item length; the
            // buffer grows when that offset reaches BufferSize.
            var itemLength = ((uint)((_helper.bytePtr - (byte*)Buffer) / sizeof(byte))) + _helper.valuePtr->ItemLength;
            if (itemLength >= this.BufferSize)
            {
                // The offset is saved before reallocating because the cursor pointer is invalid
                // once the buffer moves.
                long offset = _helper.bytePtr - (byte*)Buffer;
                // Grows to 1024 bytes past the current item's end and keeps the contents written
                // so far.
                this.Reallocate(itemLength + 1024, true);
                _helper.bytePtr = (byte*)Buffer + offset;
            }

            _helper.bytePtr += _helper.valuePtr->ItemLength;

            // Update the used size of the buffer
            this.UsedSize = itemLength;
        }

        /// <summary>
        /// Grows the buffer, keeping its contents and the cursor's offset, when size bytes from the
        /// cursor would run past its end.
        /// </summary>
        private unsafe void EnsureSpace(long size)
        {
            long offset = _helper.bytePtr - (byte*)Buffer;
            if (offset + size > this.BufferSize)
            {
                this.Reallocate((uint)(offset + size + 1024), true);
                _helper.bytePtr = (byte*)Buffer + offset;
            }
        }

        /// <summary>
        /// Returns a value from the value under the cursor.
        /// To determine what type the value is check ValueType
        /// </summary>
        /// <returns></returns>
        public unsafe object GetValue()
        {
            if (_helper.valuePtr->Syntax == 0)
                return null;

            // Rejects values whose data would run past the buffer end after the 8-byte header.
            if (_helper.valuePtr->ByteLength > (BytesRemaining - 8))
                throw new ArgumentOutOfRangeException("Property List Buffer");

            switch (_helper.valuePtr->Format)
            {
                case CLUSTER_PROPERTY_FORMAT.Dword:
                    return *(uint*)_helper.dataPtr;
                case CLUSTER_PROPERTY_FORMAT.LargeInteger:
                    return *(long*)_helper.dataPtr;
                case CLUSTER_PROPERTY_FORMAT.Long:
                    return *(int*)_helper.dataPtr;
                case CLUSTER_PROPERTY_FORMAT.ULargeInteger:
                    return (ulong)(*(long*)_helper.dataPtr);
                case CLUSTER_PROPERTY_FORMAT.WordArray:
                    break;
                case CLUSTER_PROPERTY_FORMAT.Word:
                    break;
                case CLUSTER_PROPERTY_FORMAT.FormatSz:
                case CLUSTER_PROPERTY_FORMAT.ExpandSz:
                case CLUSTER_PROPERTY_FORMAT.ExpandedSz:
                    int Length = (int)(_helper.valuePtr->ByteLength / 2);
                    // Reads up to the first null character, not ByteLength bytes.
                    return new string((char*)_helper.dataPtr);
                case CLUSTER_PROPERTY_FORMAT.MultiSz:
                    // One character is dropped from the length for the list's final terminator
                    // before splitting on nulls.
                    int Count = (int)(_helper.valuePtr->ByteLength / 2) - 1;
                    var data = new String((char*)_helper.dataPtr, 0, Count); // ignore last null terminating double chars
                    return data.TrimEnd(new char[] { '\0' }).Split(new char[] { '\0' });
                case CLUSTER_PROPERTY_FORMAT.Security:
                    break;
            }

            // Word, WordArray, Security and any unknown formats are returned as their raw bytes.
            byte[] bdata = new byte[_helper.valuePtr->ByteLength];
            Marshal.Copy(new IntPtr(_helper.dataPtr), bdata, 0, (int)_helper.valuePtr->ByteLength);
            return bdata;
        }

        /// <summary>
        /// Sets the value of the Property in the buffer
        /// </summary>
        /// <param name="format"></param>
        /// <param name="type"></param>
        /// <param name="value"></param>
        public unsafe void SetValue(CLUSTER_PROPERTY_FORMAT format, CLUSTER_PROPERTY_TYPE type, object value)
        {
            // The buffer grows before the header and each value are written, so neither runs past
            // its end; the header and a fixed-size value take at most 16 bytes.
            EnsureSpace(8 + sizeof(long));
            _helper.valuePtr->ShortFormat = (UInt16)format;
            _helper.valuePtr->ShortType = (UInt16)type;

            switch (format)
            {
                case CLUSTER_PROPERTY_FORMAT.Dword:
                    *(int*)_helper.dataPtr = (int)((uint)value);
                    _helper.valuePtr->ByteLength = sizeof(int);
                    break;
                case CLUSTER_PROPERTY_FORMAT.LargeInteger:
                    *(long*)_helper.dataPtr = (long)value;
                    _helper.valuePtr->ByteLength = sizeof(long);
                    break;
                case CLUSTER_PROPERTY_FORMAT.Long:
                    *(int*)_helper.dataPtr = (int)value;
                    _helper.valuePtr->ByteLength = sizeof(int);
                    break;
                case CLUSTER_PROPERTY_FORMAT.ULargeInteger:
                    *(long*)_helper.dataPtr = (long)((ulong)(value));
                    _helper.valuePtr->ByteLength = sizeof(long);
                    break;
                case CLUSTER_PROPERTY_FORMAT.FormatSz:
                case CLUSTER_PROPERTY_FORMAT.ExpandSz:
                case CLUSTER_PROPERTY_FORMAT.ExpandedSz:
                    var sz = (string)value + '\0';
                    EnsureSpace(8 + sz.Length * 2);
                    Marshal.Copy(sz.ToCharArray(), 0, (IntPtr)_helper.dataPtr, sz.Length);
                    // ByteLength counts UTF-16 bytes including the terminator; "ab" gives 6.
                    _helper.valuePtr->ByteLength = (uint)sz.Length * 2;
                    break;
                case CLUSTER_PROPERTY_FORMAT.MultiSz:
                    if (value is string)
                        value = new string[] { (string)value };

                    // Entries are joined with nulls and end with a double null; {"a","b"} becomes
                    // a\0b\0\0, which is 10 bytes.
                    var multSz = string.Join("\0", (string[])value) + "\0\0";
                    EnsureSpace(8 + multSz.Length * 2);
                    Marshal.Copy(multSz.ToCharArray(), 0, (IntPtr)_helper.dataPtr, multSz.Length);
                    _helper.valuePtr->ByteLength = (uint)multSz.Length * 2;
                    break;
                default:
                    byte[] btvalue = (byte[])value;
                    EnsureSpace(8 + btvalue.Length);
                    Marshal.Copy(btvalue, 0, (IntPtr)_helper.dataPtr, btvalue.Length);
                    _helper.valuePtr->ByteLength = (uint)btvalue.Length;
                    break;
            }
        }

        /// <summary>
        /// Reads the value in the Data/Value section as a struct
        /// and returns it to you.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public unsafe T GetValueStruct<T>() where T : struct
        {
            return (T)Marshal.PtrToStructure(new IntPtr(_helper.dataPtr), typeof(T));
        }

        /// <summary>
        /// Resets the current buffer to the start
        /// </summary>
        public void Reset()
        {
            // Sets the cursor back to the start of the buffer, at the count DWORD.
            _helper.Position = Buffer;

        }

        public unsafe long BytesRemaining
        {
            get { return BufferSize - (((_helper.bytePtr - (byte*)Buffer) / sizeof(byte))); }
        }
    }

    public class ClusterProperty
    {
        public string Name;
        public object Value;
        public CLUSTER_PROPERTY_FORMAT PropertyFormat;
        public CLUSTER_PROPERTY_TYPE PropertyType;
    }

}
