/*
 * Converts strings and string arrays between managed code and native COM memory, and turns native
 * virtual-disk info buffers into managed lists. StringMarshaler's ManagedTo* methods allocate
 * native memory, and the matching CleanUp* methods free it, so each allocation needs its own
 * cleanup call. VDInfoMarshaler walks a native buffer header, passes each entry to its shared
 * instance's MarshalNativeToManaged and collects the results; separate calls free the native
 * entries. SDConnection's disposal calls CoUninitialize through SDPSmartMarshaler.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Common;
using SnapDrive.Pelnetia.Common.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Runtime.InteropServices;

namespace SDAdaptor
{
    using HD_HANDLE = IntPtr;

    public class SDConnection : IDisposable
    {
        #region Fields

        private string _serverName;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Runs only from Dispose(true), so CoUninitialize is reached only on an explicit Dispose
        /// and not from the garbage collector.
        /// </summary>
        private void Finalized()
        {
            SDPSmartMarshaler.CoUninitialize();
        }

        #endregion Constructors and Destructors

        #region Public Properties

        /// <summary>
        ///     Gets the server name.
        /// </summary>
        public string ServerName
        {
            get
            {
                return this._serverName;
            }
        }

        #endregion

        #region Methods

        private void Connect(string serverName)
        {
        }

        private void Disconnect()
        {
        }
        #endregion

        #region IDisposable Members

        protected virtual void Dispose(bool Disposing)    // Takes one paramater, true or false
        {
            if (Disposing)    // If Disposing = true that means that the object is being disposed purposely
            {

                this.Finalized();
            }
        }

        /// <summary>
        /// SuppressFinalize after Dispose(true) stops a second cleanup pass from the finalizer
        /// queue for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
    
    /// <summary>
    /// GetDisks returns null for every request, so callers get no disk list unless a subclass
    /// overrides it.
    /// </summary>
    public class HostDiskManagementServiceProvider : HostDiskManagement
    {
        #region Public Methods and Operators

        public virtual GetDisksResponse GetDisks(GetDisksRequest request) { return null; }

        #endregion
    }
    /// <summary>
    /// StringMarshaler
    /// </summary>
    public class StringMarshaler
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Converts Managed String to Native Unicode wide character string
        /// </summary>
        /// <param name="strCLR">
        ///     The managed string.
        /// </param>
        /// <returns>
        ///     The System.UInt16*.
        /// </returns>
        public static unsafe ushort* ManagedToNativeComString(string strCLR)
        {
            // A null managed string maps to a null native pointer, and CleanUpNativeComString
            // accepts that null without freeing anything.
            if (strCLR == null)
            {
                return null;
            }
            else
            {
                // The copy is allocated with the COM task allocator and null-terminated, so it
                // must be freed with CleanUpNativeComString (CoTaskMemFree), not SysFreeString.
                IntPtr strBStr = Marshal.StringToCoTaskMemUni(strCLR);
                return (ushort*)strBStr.ToPointer();
            }
        }

        /// <summary>
        ///     Unallocate the Native memory
        /// </summary>
        /// <param name="strNative">
        ///     The str native.
        /// </param>
        public static unsafe void CleanUpNativeComString(ushort* strNative)
        {
            if (strNative != null)
            {
                SDPSmartMarshaler.CoTaskMemFree((void*)strNative);            
            }
        }

        /// <summary>
        ///     ManagedToNativeComStringArray
        /// </summary>
        public static unsafe ushort** ManagedToNativeComStringArray(string[] strClrArray)
        {
            if (strClrArray == null)
            {
                return null;
            }
            else
            {
                // Allocates one pointer slot per string: three strings on a 64-bit process need 3
                // * 8 = 24 bytes. Free the result with CleanUpNativeComStringArray using the same
                // length.
                ushort** ppwzNative = (ushort**)SDPSmartMarshaler.CoTaskMemAlloc((uint)(strClrArray.Length * sizeof(ushort*)));

                for (int i = 0; i < strClrArray.Length; i++)
                {
                    // A null element becomes a null slot, which CleanUpNativeComStringArray skips
                    // before freeing the outer block.
                    ppwzNative[i] = StringMarshaler.ManagedToNativeComString(strClrArray[i]);
                }

                return ppwzNative;
            }
        }

        public static unsafe string[] NativeComToManagedStringArray(ushort** pNativeData, int nCount)
        {
            // A count of zero returns null rather than an empty array, so callers must treat null
            // as "no strings".
            if (nCount == 0)
            {
                return null;
            }
            if (pNativeData == null)
            {
                return null;
            }
            ArrayList ret = new ArrayList();

            for(int i =0; i < nCount; i++)
            {
                // Each slot must point to a null-terminated UTF-16 string; the string constructor
                // reads up to that terminator.
                string managedString = new string((char*)pNativeData[i]);
                ret.Add(managedString);
            }

            return (string[])ret.ToArray(typeof(string));
        }

        /// <summary>
        ///     CleanUpNativeComStringArray
        /// </summary>
        /// <param name="wszArray">
        ///     The wsz array.
        /// </param>
        /// <param name="nArraySize">
        ///     The n array size.
        /// </param>
        public static unsafe void CleanUpNativeComStringArray(ushort** wszArray, int nArraySize)
        {
            if (wszArray != null)
            {
                // Frees each non-null string before the pointer block itself, because the block
                // holds the only references to those strings.
                for (int i = 0; i < nArraySize; i++)
                {
                    if (wszArray[i] != null)
                    {
                        SDPSmartMarshaler.CoTaskMemFree((void*)wszArray[i]);
                    }
                }

                SDPSmartMarshaler.CoTaskMemFree((void*)wszArray);
            }
        }

        /// <summary>
        ///     NativeToMnagedStringArrayList
        /// </summary>
        public static unsafe ArrayList NativeComToManagedStringArrayList(ushort** pNativeData)
        {
            // Only the first slot is read. It must point to one block of strings placed back to
            // back and ended by an empty string, a double null terminator.
            ushort* pCurrent = pNativeData[0];
            string str;
            if (pCurrent == null)
            {
                return null;
            }
            else
            {
                ArrayList arrayList = new ArrayList();
                while (*pCurrent != 0)
                {
                    str = new string((char*)pCurrent);
                    arrayList.Add(str);
                    // Skips the string's bytes plus its two-byte terminator: for "ab", 2 * 2 + 2 =
                    // 6 bytes, which lands on the next string or on the final zero that ends the
                    // loop.
                    pCurrent = (ushort*)((long)pCurrent + (str.Length * 2) + 2);
                }
                return arrayList;
            }
        }

        public static unsafe string NativeBSTRToManagedString(ushort* strNative)
        {
            string str = null;
            try
            {
                // Set before conversion, so a failure in PtrToStringUni is logged and returns an
                // empty string, while a null pointer returns null.
                str = string.Empty;

                if (strNative == null)
                {
                    return null;
                }

                //the string which comes from native code is BSTR and the memory will be freed in the native code. So free should not be called for this one.
                System.IntPtr temp = (System.IntPtr)strNative;
                str = Marshal.PtrToStringUni(temp);            
                
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError("NativeBSTRToManagedString Failed. " + e.Message);
            }
            return str;
        }

        /// <summary>
        ///     Unallocate the Native memory
        /// </summary>
        /// <param name="strNative">
        ///     The str native.
        /// </param>
        public static unsafe void CleanUpNativeBSTR(ushort* strNative)
        {
            if (strNative != null)
            {
                // BSTRs are freed with SysFreeString, unlike the task-allocated strings that
                // CleanUpNativeComString frees.
                SDPSmartMarshaler.SysFreeString(strNative);
            }
        }
                
        public static unsafe string NativeToManagedString(ushort* strNative)
        {
            string str = null;
            try
            {
                // Same contract as the BSTR variant: null in gives null out, and a conversion
                // exception gives a logged empty string.
                str = string.Empty;
            
                if (strNative == null)
                {
                    return null;
                }
            
                System.IntPtr temp = (System.IntPtr)strNative;
                str = Marshal.PtrToStringUni(temp);
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError("NativeToManagedString Failed. " + e.Message);
            }
            return str;
        }
        #endregion

        /// <summary>
        /// ManagedToNativeUnsignedCharString
        /// </summary>
        public static unsafe byte* ManagedToNativeUnsignedCharString(string strCLR)
        {
            if (strCLR == null)
            {
                return null;
            }
            else
            {
                // Produces a single-byte ANSI copy in COM task memory, using the system code page.
                IntPtr str = Marshal.StringToCoTaskMemAnsi(strCLR);
                return (byte*)str.ToPointer();
            }
        }    
    }

    /// <summary>
    /// Marshaler class for list.
    /// </summary>
    public partial class VDInfoMarshaler : ICustomMarshaler
    {
        #region Methods
        /// <summary>
        /// Lazily created single instance shared by GetInstance and MarshalNativeToManagedList.
        /// </summary>
        private static VDInfoMarshaler marshaler = null;

        /// <summary>
        /// convert native memory to list.
        /// </summary>
        /// <param name="pNativeData">native data.</param>
        public virtual unsafe List<VDInfo> MarshalNativeToManagedList(IntPtr pNativeData)
        {
            if (pNativeData == IntPtr.Zero)
            {
                return null;
            }

            List<VDInfo> allVDs = new List<VDInfo>();

            if (allVDs == null)
            {
                throw new Exception("Could not allocate memory");
            }

            // The pointer is read as a buffer header holding a pointer to a contiguous _VD_INFO
            // array and its element count.
            _VD_INFO_BUFFER* rawData = (_VD_INFO_BUFFER*)pNativeData.ToPointer();

            _VD_INFO* curPtr = rawData->pVDInfo;
            uint numElements = rawData->uSize;

            ICustomMarshaler strMarshler = GetInstance("");
            uint index = 0;

            // A count of zero skips the loop and returns an empty list, not null.
            if (index < numElements)
            {

                // Stops at whichever comes first, uSize entries or a null element pointer. With
                // uSize = 3 it converts entries 0, 1 and 2, then breaks once index reaches 3.
                while (curPtr != null)
                {
                    IntPtr curPtrIntPtr = new IntPtr(curPtr);
                    VDInfo diskInfo = (VDInfo)strMarshler.MarshalNativeToManaged(curPtrIntPtr);
                    allVDs.Add(diskInfo);

                    ++index;
                    // Moves forward by one whole _VD_INFO struct, so the entries must sit packed
                    // in one array.
                    curPtr = (_VD_INFO*)((byte*)curPtr + sizeof(_VD_INFO));

                    if (index >= numElements)
                    {
                        break;
                    }

                }
            }

            return allVDs;
        }

        /// <summary>
        /// Cleanup support.
        /// </summary>
        /// <param name="pNativeData">
        /// The IntPtr parameter
        /// </param>
        public virtual unsafe void CleanUpNativeData(IntPtr pNativeData)
        {
            if (pNativeData == IntPtr.Zero)
            {
                return;
            }

            _VD_INFO* curPtr = (_VD_INFO*)pNativeData.ToPointer();

            // Frees exactly one _VD_INFO entry, matching a pointer to a single struct rather than
            // a buffer header.
            VDPSmartMarshaler.FreeVDInfo(curPtr, 1);
        }

        /// <summary>
        /// Cleanup the VD Info Array buffer.
        /// </summary>
        /// <param name="pNativeData">
        /// Native data.
        /// </param>
        public virtual unsafe void CleanUpNativeVDInfoArrayData(IntPtr pNativeData)
        {
            if (pNativeData == IntPtr.Zero)
            {
                return;
            }

            _VD_INFO_BUFFER* vdData = (_VD_INFO_BUFFER*)pNativeData.ToPointer();

            //Free the allocated VDInfo memory.
            VDPSmartMarshaler.FreeVDInfo(vdData->pVDInfo, vdData->uSize);
        }

        /// <summary>
        /// Cleanup managed data.
        /// </summary>
        public virtual void CleanUpManagedData(Object ManagedObj)
        {
        }

        /// <summary>
        /// Get size of.
        /// </summary>
        public virtual int GetNativeDataSize()
        {
            // Returns -1, meaning this marshaler reports no fixed native size.
            return -1;
        }

        /// <summary>
        /// The cookie is ignored: every call returns the same lazily created instance.
        /// </summary>
        public static VDInfoMarshaler GetInstance(string cookie)
        {
            if (marshaler == null)
            {
                marshaler = new VDInfoMarshaler();
            }
            return marshaler;
        }

        #endregion Methods
    }
}
