/*
 * Three object type labels. 'SQLDatabase' has no space, while the other two values do.
 */
namespace SnapMgrContracts
{
    public class SmObjectTypes
    {
        public const string VM = "virtual machine";
        public const string SQLDatabase = "SQLDatabase";
        public const string ExchangeDatabase = "Exchange Database";
    }
}
