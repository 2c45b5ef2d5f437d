/*
 * Holds one read-only SQL error message text as a shared public constant.
 */
using System;

namespace GaldaLor.SnapManager
{
    public static class SmSqlErrorMsgs
    {
        public static readonly String ERR_AG_LOG_BACKUP = "No log records need to be backed up at this time";
    }
}
