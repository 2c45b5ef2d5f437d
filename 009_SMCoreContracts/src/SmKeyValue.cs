using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// One named value with its type tag ("str", "int", "bool", "datetime"). A plain string
    /// converts to a "str" entry, so a context entry can be set from a string.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmKeyValue
    {
        public SmKeyValue()
        {
        }

        public SmKeyValue(string key, string value, string type)
        {
            Key = key;
            Value = value;
            Type = type;
        }

        [DataMember(Order = 0)]
        public string Key { get; set; }

        [DataMember(Order = 1)]
        public string Value { get; set; }

        [DataMember(Order = 2)]
        public string Type { get; set; }

        public static implicit operator SmKeyValue(string value)
        {
            return new SmKeyValue(null, value, "str");
        }
    }

    /// <summary>
    /// The key/value list that travels with requests, responses and jobs.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmKeyValueCollection
    {
        public SmKeyValueCollection()
        {
            Data = new List<SmKeyValue>();
        }

        [DataMember(Order = 0)]
        public List<SmKeyValue> Data { get; set; }
    }

    /// <summary>
    /// Workflow context of a request: its key/value entries, looked up by key (case-insensitive)
    /// or by key and type.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmContext
    {
        public SmContext()
        {
            Context = new SmKeyValueCollection();
        }

        [DataMember(Order = 0)]
        public SmKeyValueCollection Context { get; set; }

        /// <summary>
        /// Gets the entry with the key, or null. Setting replaces the entry with that key or adds
        /// one; the entry takes the indexer's key.
        /// </summary>
        public SmKeyValue this[string key]
        {
            get
            {
                if (string.IsNullOrEmpty(key) || Context == null || Context.Data == null)
                {
                    return null;
                }
                return Context.Data.Find(pair => string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase));
            }
            set
            {
                if (string.IsNullOrEmpty(key) || value == null)
                {
                    return;
                }
                if (Context == null)
                {
                    Context = new SmKeyValueCollection();
                }
                if (Context.Data == null)
                {
                    Context.Data = new List<SmKeyValue>();
                }
                value.Key = key;
                int index = Context.Data.FindIndex(pair => string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase));
                if (index >= 0)
                {
                    Context.Data[index] = value;
                }
                else
                {
                    Context.Data.Add(value);
                }
            }
        }

        /// <summary>
        /// Gets the value of the entry with the key and type, or an empty string. Setting changes
        /// that entry's value or adds a new entry.
        /// </summary>
        public string this[string key, string type]
        {
            get
            {
                SmKeyValue pair = Find(key, type);
                return pair == null ? string.Empty : pair.Value;
            }
            set
            {
                if (string.IsNullOrEmpty(key))
                {
                    return;
                }
                SmKeyValue pair = Find(key, type);
                if (pair != null)
                {
                    pair.Value = value;
                    return;
                }
                if (Context == null)
                {
                    Context = new SmKeyValueCollection();
                }
                if (Context.Data == null)
                {
                    Context.Data = new List<SmKeyValue>();
                }
                Context.Data.Add(new SmKeyValue(key, value, type));
            }
        }

        private SmKeyValue Find(string key, string type)
        {
            if (string.IsNullOrEmpty(key) || Context == null || Context.Data == null)
            {
                return null;
            }
            return Context.Data.Find(pair => string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase) &&
                                             string.Equals(pair.Type, type, StringComparison.OrdinalIgnoreCase));
        }
    }
}
