using System;
using System.Threading;
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Common.Logging
{
    /// <summary>
    /// Contains thread local storage items. This is used by logging to store and retrieve required
    /// items in logging across the different layers.
    /// </summary>
    public class ThreadLocalStorage
    {
        /// <summary>
        /// Key to store/retrieve SmRequestBase object.
        /// </summary>
        private const string KEY = "SmRequestBase";

        /// <summary>
        /// Returns the SmRequestBase thread local storage value.
        /// </summary>
        /// <returns>Returns the SmRequestBase thread local storage value.</returns>
        public static SmRequestBase GetSmRequestBase()
        {
            try
            {
                // Thread.GetNamedDataSlot returns the same slot for the same name, so the value
                // set by SetSmRequestBase on this thread is read back here; "as" gives null if the
                // slot holds another type.
                return Thread.GetData(Thread.GetNamedDataSlot(KEY)) as SmRequestBase;
            }
            catch
            {
                // Any failure reads as "no request", so logging callers only ever see null, never
                // an exception.
                return null;
            }
        }

        /// <summary>
        /// Sets the SmRequestBase thread local storage value.
        /// </summary>
        /// <param name="smRequestBase">SmRequestBase object to set.</param>
        public static void SetSmRequestBase(SmRequestBase smRequestBase)
        {
            try
            {
                // The value is per thread; work moved to another thread will not see it unless it
                // is set there too.
                Thread.SetData(Thread.GetNamedDataSlot(KEY), smRequestBase);
            }
            catch 
            {
                // A failed store is ignored, so the getters then return their fallback values.
                return;
            }
        }

        /// <summary>
        /// Returns the username from the SmRequestBase thread local storage value.
        /// </summary>
        public static string UserName
        {
            get
            {
                SmRequestBase smReq = GetSmRequestBase();
                // Each link in the chain may be null; any missing link gives the empty-string
                // result below.
                if (smReq != null && smReq.UserOperationContext != null && smReq.UserOperationContext.User != null)
                {
                    return smReq.UserOperationContext.User.Name;
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// Returns the job id from the SmRequestBase thread local storage value.
        /// </summary>
        public static long JobId
        {
            get
            {
                SmRequestBase smReq = GetSmRequestBase();
                if (smReq != null && smReq.Job != null)
                {
                    return smReq.Job.Id;
                }

                // -1 stands for "no job", used when there is no request or it carries no job.
                return -1;
            }
        }
        
    }
}
