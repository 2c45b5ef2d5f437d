using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SnapMgrContracts
{
    /// <summary>
    /// The Policy Information object contains a collection element which
    /// is just a bag of information as an string/val pair.
    /// </summary>
    public class SmPolicyInfo
    {
        /// <summary>
        /// Constructor for SmPolicyInfo
        /// </summary>
        public SmPolicyInfo()
        {
        }

        // The bag of info ...
        public System.Collections.Generic.Dictionary<string, object> info = new System.Collections.Generic.Dictionary<string, object>();

        /// <summary>
        /// Override the operator [] so that users can get this in an array format
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual object this[string key]
        {
            get
            {
                // A null or empty key, or a null bag, reads as null rather than throwing.
                if (String.IsNullOrEmpty(key) || info == null) { return null; }
                else
                {
                    object value = null;
                    // A missing key leaves value null, so an absent key and a stored null read the
                    // same.
                    info.TryGetValue(key, out value);
                    return value;
                }
            }
            set
            {
                // Writes with a null or empty key are ignored; an existing key is overwritten.
                if (String.IsNullOrEmpty(key)) { return; }
                info[key] = value;
            }
        }
    }
}
