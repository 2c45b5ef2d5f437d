/*
 * Defines an operation identifier that can nest child operations, a message that carries one, and
 * SmOperationData, a list of SmKeyValue entries searched like a dictionary. Lookups walk the list
 * in order, compare keys after ToLower and stop at the first match, so a duplicate key hides later
 * entries. The one-argument indexer works on whole entries. The two-argument indexer matches key
 * and type together and works on value strings. Both setters update a match in place or append a
 * new entry.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Management;
using System.ComponentModel.DataAnnotations;
using SMCoreContracts;

namespace SnapMgrContracts
{
    /// <summary>
    /// this contract is used to recognize a contract. 
    /// e.g., we can use this to identify a contract, when user wants to redo / undo an action - we can store the
    /// execution history for SM client as SmOperationId object
    /// </summary>
    [DataContract]    
    public class SmOperationId
    {
        public SmOperationId() {
            strHost = string.Empty;
            childIds = new List<SmOperationId>();
        }

        /// <summary>
        /// Because DataMember is on the private fields, the wire names are parentid, id, strHost
        /// and childIds. Renaming a field changes the contract.
        /// </summary>
        [DataMember]
        private string parentid;
        [DataMember]
        private string id;
        [DataMember]
        private string strHost;

        /// <summary>
        /// Each child is itself an SmOperationId, so operations form a tree of any depth.
        /// </summary>
        [DataMember]
        private List<SmOperationId> childIds;

        public virtual string Id { get { return id; } set { id = value; } }
        public virtual string ParentId { get { return parentid; } set { parentid = value; } }

        /// <summary>
        /// specify the fully qualified computer name
        /// </summary>
        public virtual string Host { get { return strHost; } set { strHost = value; } }

        /// <summary>
        /// the child operations are asynchronously running workflows. 
        /// </summary>
        public virtual List<SmOperationId> ChildOperations { get { return childIds; } set { childIds = value; } }
    }

    
    [DataContract]
    public class SmMessage
    {
        /// <summary>
        /// SmMessage(host, id) writes into this preallocated identifier. The field initializer
        /// makes sure it exists before the constructor body runs.
        /// </summary>
        [DataMember]
        protected SmOperationId operationId = new SmOperationId();
        public SmMessage()
        {

        }

        public SmMessage(string strHost, string strId)
        {
            operationId.Host = strHost;
            operationId.Id = strId;
        }
        public virtual SmOperationId Id
        {
            get { return operationId; }
            set { operationId = value; }
        }
    }

    /// <summary>
    ///  general purpose data dictionary wrapper. As wcf does not support generic dictionary, encapsulate one k-v pair
    ///  into one wrapper
    /// </summary>
    [DataContract]
    public class SmOperationData
    {
        [DataMember]
        protected List<SmKeyValue> data = new List<SmKeyValue>();

        public SmOperationData()
        { 
        }

        /// <summary>
        /// Keeps the caller's list itself, not a copy, so later changes through either reference
        /// show in both. Passing null makes every read return null, empty or false, and every write
        /// do nothing.
        /// </summary>
        public SmOperationData(List<SmKeyValue> lstKeyValues)
        {
            data = lstKeyValues;
        }

        //Don't specify SmKeyValue Class explicitly in the getter as it
        //causes deserialization failures on the server side.
        public virtual SmKeyValue this[string key]
        {
            get
            {
                if (string.IsNullOrEmpty(key) || data == null)
                {
                    return null;
                }
                foreach (SmKeyValue pair in data)
                {
                    if (pair.Key.ToLower() == key.ToLower())
                    {
                        return pair;
                    }
                }
                return null;
            }
            // On a match, the incoming entry's Key, Type and Value are copied into the stored
            // entry, so the key's casing can change and the passed object is not kept. With no
            // match, the passed object itself is appended.
            set
            {
                if (string.IsNullOrEmpty(key) || data == null)
                {
                    return ;
                }
                foreach (SmKeyValue pair in data)
                {
                    if (pair.Key.ToLower() == key.ToLower())
                    {
                        pair.Key   = value.Key;
                        pair.Type  = value.Type;
                        pair.Value = value.Value;
                        return;                       
                    }
                }
                //沒找到都加到data裏去
                data.Add(value);
                return;
            }
        }

        public bool ContainsKey(string key)
        {
            if (string.IsNullOrEmpty(key) || data == null)
            {
                return false;
            }
            foreach (SmKeyValue pair in data)
            {
                if (pair.Key.ToLower() == key.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        public T GetProperty<T>(string key)
        {

            return default(T);
        }
        
        public List<SmKeyValue> Dictionary
        {
            get { return data; }
            set { data = value; }
        }

        public string this[string key, string type]
        {
            get
            {
                if (data == null)
                {
                    return string.Empty;
                }
                foreach (SmKeyValue pair in data)
                {
                    // Example: with one entry (Port, Int, 80), this["port", "INT"] returns 80 and
                    // this["port", "string"] returns empty. Setting the second one appends another
                    // Port entry, yet this["port"] still returns the first.
                    if (pair.Key.ToLower() == key.ToLower() && pair.Type.ToLower() == type.ToLower())
                    {
                        return pair.Value;
                    }
                }
                // A miss returns an empty string, not null, so it cannot be told apart from a
                // stored empty value.
                return string.Empty;
            }
            set
            {
                if (data == null)
                {
                    return;
                }
                foreach (SmKeyValue pair in data)
                {
                    if (pair.Key.ToLower() == key.ToLower() && pair.Type.ToLower() == type.ToLower())
                    {
                        pair.Value = value;
                        return;
                    }
                }
                SmKeyValue st = new SmKeyValue(key, value, type);
                data.Add(st);
            }
        }
    }
}
