namespace SnapDrive.Pelnetia.Core.Logging
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    using SnapMgrHelper;

    /// <summary>
    /// Handling of a caught exception: it is written to the log, then thrown again (with its own
    /// stack trace) when isRethrow is set.
    /// </summary>
    public static class ExceptionExtensions
    {
        public static void HandleException(this Exception ex, bool isRethrow, [CallerMemberName] string memberName = "")
        {
            SmExceptionHandler.HandleException(ex, memberName);
            if (isRethrow && ex != null)
            {
                ExceptionDispatchInfo.Capture(ex).Throw();
            }
        }
    }
}
