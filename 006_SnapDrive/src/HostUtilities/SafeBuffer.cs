using System;
using System.Runtime.InteropServices;
using SnapDrive.Pelnetia.Common.Infrastructure;

namespace SnapDrive.HostUtilities
{
    /// <summary>
    /// class encapsulating an allocated region of memory with size
    /// </summary>
    public class SafeBuffer : PelnetiaDisposableBase
    {
        /// <summary>
        /// Pointer to Allocated buffer
        /// </summary>
        public IntPtr Buffer = IntPtr.Zero;

        /// <summary>
        /// Allocated Buffer size
        /// </summary>
        public uint BufferSize;

        /// <summary>
        /// API calls that call winapi will modify this variable, you can query it after a call and see
        /// how many bytes were needed by all data that needs to be referenced when using the buffer
        /// </summary>
        public uint UsedSize;


        /// <summary>
        /// Tracking variable that indicates whether buffer was pre-allocated or created internally.
        /// </summary>
        private bool _bufferPreallocated;

        /// <summary>
        /// Constructor for allocating buffers with a specific size
        /// The buffer is deallocated when the object is disposed.
        /// </summary>
        /// <param name="sizeInBytes">Size in bytes</param>
        public SafeBuffer(uint sizeInBytes)
        {
            // Sizes above int.MaxValue overflow the cast and cannot be allocated.
            Buffer = Marshal.AllocHGlobal((int)sizeInBytes);
            BufferSize = sizeInBytes;
            // UsedSize starts equal to BufferSize and is expected to be overwritten by the native
            // call that fills the buffer.
            UsedSize = sizeInBytes;
            _bufferPreallocated = false;
        }

        /// <summary>
        /// Alternative constructor that allows assigning an already allocated buffer. You are responsible
        /// for making sure that the buffer is deallocated when no longer needed. The allocated buffer
        /// must be of at least the specified size and the buffer must be allocated unmanaged memory (from HGlobal).
        /// </summary>
        /// <param name="preallocatedBuffer">Preallocated Buffer</param>
        /// <param name="sizeInBytes">Size in bytes of the buffer.</param>
        public SafeBuffer(IntPtr preallocatedBuffer, uint sizeInBytes)
        {
            Buffer = preallocatedBuffer;
            BufferSize = sizeInBytes;
            UsedSize = sizeInBytes;
            _bufferPreallocated = true;
        }

        #region Destructor

        protected override void DisposeManaged()
        {
        }

        protected override void DisposeUnManaged()
        {
            // Memory supplied by the caller is never freed here; only memory allocated by this
            // object is.
            if (Buffer != IntPtr.Zero && !_bufferPreallocated)
                Marshal.FreeHGlobal(Buffer);

            // Fields are cleared so a second dispose cannot free the same pointer twice.
            Buffer = IntPtr.Zero;
            BufferSize = 0;
            UsedSize = 0;
        }

        /// <summary>
        /// Reallocates a buffer to a new size. Note this method doesn't work with
        /// preallocated buffers since we don't know the allocation state of the buffer. Any buffer
        /// that was previously preallocated externally will not get a new allocation - instead
        /// you need to reallocate the buffer itself manually and then re-assign it height the new pointer.
        /// </summary>
        /// <param name="sizeInBytes"></param>
        /// <param name="preserve"></param>
        public void Reallocate(uint sizeInBytes, bool preserve)
        {
            if (_bufferPreallocated)
            {
                throw new InvalidOperationException("Preallocated buffers can not be reallocated");
            }

            if (preserve)
            {
                // ReAllocHGlobal keeps the existing bytes up to the smaller of the old and new
                // sizes; the pointer may move, so any pointer into the old buffer becomes invalid.
                Buffer = Marshal.ReAllocHGlobal(Buffer, (IntPtr)sizeInBytes);
            }
            else
            {
                // Without preserve the contents are dropped, and the new block starts out
                // uninitialised.
                Marshal.FreeHGlobal(Buffer);
                Buffer = Marshal.AllocHGlobal((int)sizeInBytes);
            }

            BufferSize = sizeInBytes;
            UsedSize = sizeInBytes;
            _bufferPreallocated = false;
        }

        #endregion

        #region Properties

        public bool BufferPreallocated
        {
            get { return _bufferPreallocated; }
        }

        #endregion

        #region helper methods

        public static SafeBuffer FromUInt32(uint value)
        {
            var Result = new SafeBuffer(sizeof(uint));
            unsafe
            {
                uint* pBuffer = (uint*)Result.Buffer;
                *pBuffer = value;
            }
            return Result;
        }

        /// <summary>
        /// Creates a wide or standard pointer string buffer from a .NET string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static SafeBuffer FromWString(string value)
        {
            // The appended terminator makes the byte size (length + 1) * 2; "ab" takes 6 bytes.
            string sValue = value + '\0';
            var Result = new SafeBuffer((uint)(sValue.Length * 2));
            Marshal.Copy(sValue.ToCharArray(), 0, Result.Buffer, sValue.Length);
            return Result;
        }

        /// <summary>
        /// Returns a Wide char string value from the pointer.
        /// </summary>
        /// <returns>string</returns>
        public string ToWStringValue()
        {
            unsafe
            {
                // Reads up to the first null character; a buffer without a terminator is read past
                // its end.
                return new string((char*)Buffer.ToPointer());
            }
        }

        #endregion
    }
}
