/*
 * Severity levels passed to the logging delegate, from Error up to Verbose.
 */
namespace GaldaLor.SnapManager.SmSqlVdiCore
{
    public enum eLogLevel
    {
        Error = 1,
        Warning = 2,
        Info = 3,
        Verbose = 4,
    }
}
