namespace GaldaLor.SmSqlSMO
{
    /// <summary>
    /// A key with the value grouped under it, e.g. an instance name with its databases.
    /// </summary>
    public class KeyValue<K, V>
    {
        public K key;
        public V value;

        public KeyValue(K key, V value)
        {
            this.key = key;
            this.value = value;
        }
    }
}
