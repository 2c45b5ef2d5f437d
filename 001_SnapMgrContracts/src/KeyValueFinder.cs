/*
 * Wraps a key so that FindStrategy fits a Predicate<SmKeyValue>, matching entries whose Key equals
 * it by ordinal, case-sensitive comparison.
 */
using SMCoreContracts;

namespace SnapMgrContracts
{
    public class KeyValueFinder
    {
        private string _searchCriteria;

        public KeyValueFinder(string searchCriteria)
        {
            _searchCriteria = searchCriteria;
        }

        public bool FindStrategy(SmKeyValue p)
        {
            return p.Key == _searchCriteria;
        }
    }
}
