/*
 * Holds CIM-style data in two shapes: CIMProperty, a name, value and CimType fixed by its
 * constructor and exposed read-only, and SMPropertyCollection, a public dictionary from property
 * name to value.
 */
using System;
using System.Collections.Generic;
using System.Management;


namespace SnapDrive.Pelnetia.Common.Infrastructure.CIM
{
    /*
     * class has a name and value.
     */

    public class CIMProperty
    {
        private string strName;
        private Object objValue;
        private CimType cimType;

        public CIMProperty(string szName, Object val, CimType cType)
        {
            strName = szName;
            objValue = val;
            cimType = cType;
        }
        /// <summary>
        /// Leaves cimType at the enum's default value, so an instance built this way has an empty
        /// name, a null value and that default type.
        /// </summary>
        public CIMProperty()
        {
            strName = string.Empty;
            objValue = null;
        }

        public string Name
        {
            get
            {
                return strName;
            }
        }
        public Object Value
        {
            get
            {
                return objValue;
            }
        }
        public CimType CIMType
        {
            get
            {
                return cimType;
            }
        }
    }
    //Use it to create and hold CIM or CIM-like objects
    public class SMPropertyCollection
    {
        public Dictionary<string, Object> props;

        public SMPropertyCollection()
        {
            // Keys compare ordinally ignoring case, so "Size" and "SIZE" address one entry.
            props = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        }
    }
}
