/*
 * Pairs a database file's logical name with its target file path.
 */
namespace GaldaLor.SnapManager.SmSqlVdiCore
{
    public class DbFileMap
    {
        public string LogicalName;
        public string FilePath;
    }
}
