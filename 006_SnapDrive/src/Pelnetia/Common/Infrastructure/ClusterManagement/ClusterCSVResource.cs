/*
 * Wraps one WMI MSCluster_ClusterSharedVolume object. Initialize checks the object's class, copies
 * its name, volume path and status into public fields, then has InitProperties capture every
 * top-level property and the nested PrivateProperties object into two case-insensitive
 * dictionaries. When asked, it runs a second WQL query against the cluster scope built by the
 * constructor to find the owner node. The typed getters read only those captured dictionaries, so
 * they reflect the object as of the last Initialize and throw until it has run. Description
 * formats the fields as a one-line log string.
 */
using System;
using System.Management;
using System.Management.Automation;
using System.Collections.Generic;
using System.ServiceProcess;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.CIM;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Common.Infrastructure.ClusterManagement
{
    public class ClusterCSVResource
    {
        /// <summary>
        /// Machine whose cluster namespace is queried; the parameterless constructor never sets it,
        /// so it is still null when _scope_cluster is computed there.
        /// </summary>
        protected string m_strMachine;
        /// <summary>
        /// WMI scope for the owner-node query in Initialize, derived once in the constructor from
        /// m_strMachine.
        /// </summary>
        protected string _scope_cluster;
        public string strName;
        /// <summary>
        /// After Initialize this ends in a backslash; if the WMI VolumeName is null, the field
        /// becomes a lone "\".
        /// </summary>
        public string strVolumeName;
        public SdClusterResourceState state;
        public string strOwner;
        public string strStatus;
        /// <summary>
        /// Top-level WMI properties keyed by name, ignoring case; this includes the
        /// PrivateProperties entry itself as an embedded object.
        /// </summary>
        public Dictionary<string, CIMProperty> _props;
        /// <summary>
        /// Properties of the embedded PrivateProperties object, filled only when that object is
        /// present and non-empty.
        /// </summary>
        public Dictionary<string, CIMProperty> _priv_props;
        public ClusterCSVResource()
        {
            PelnetiaLogger.LogTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name + " - Begin");

            // Init must run first so the fields and dictionaries exist before anything else
            // touches them.
            Init();
            _scope_cluster = WmiQueries._scope_cluster(m_strMachine);
            PelnetiaLogger.LogTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name + " - End");

        }

        public ClusterCSVResource(string strMachine)
        {
            try
            {
                PelnetiaLogger.LogTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name + " - Begin");

                Init();
                // The machine is assigned before the scope is built because _scope_cluster is
                // derived from it.
                m_strMachine = strMachine;
                _scope_cluster = WmiQueries._scope_cluster(m_strMachine);
            }
            finally
            {
                PelnetiaLogger.LogTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name + " - End");
            }

        }

        /// <summary>
        /// Resets the fields and replaces both dictionaries, discarding any captured properties;
        /// strVolumeName is left untouched.
        /// </summary>
        public void Init()
        {
            try
            {
                PelnetiaLogger.LogTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name + " - Begin");

                strName = string.Empty;
                state = SdClusterResourceState.ClusterResourceStateUnknown;
                strOwner = string.Empty;
                strStatus = string.Empty;
                this._props = new Dictionary<string, CIMProperty>(StringComparer.OrdinalIgnoreCase);
                this._priv_props = new Dictionary<string, CIMProperty>(StringComparer.OrdinalIgnoreCase);
            }
            finally
            {
                PelnetiaLogger.LogTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name + " - End");
            }
        }

        /// <summary>
        /// Reads a value captured by InitProperties; bPrivate picks the PrivateProperties map
        /// instead of the top-level one. Throws PelnetiaException for an empty name or a missing/null
        /// value.
        /// </summary>
        public T GetResProperty<T>(string strProperty, bool bPrivate)
        {
            try
            {
                PelnetiaLogger.LogTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name + " - Begin");
                if (string.IsNullOrEmpty(strProperty))
                {
                    PelnetiaException ex = new PelnetiaException("Invalid Input: Property Name is null/empty.");
                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }
                CIMProperty cprop = null;
                bool bFoundProp = false;
                if (bPrivate)
                {
                    bFoundProp = _priv_props.TryGetValue(strProperty, out cprop);
                }
                else
                {
                    bFoundProp = _props.TryGetValue(strProperty, out cprop);
                }
                // A key that exists but holds a null value is treated the same as a missing key
                // and throws.
                if ((!bFoundProp) || cprop == null || cprop.Value == null)
                {
                    PelnetiaLogger.LogTrace("Property look up failed: [" + strProperty + "].The property/property value could be null/empty.");
                    PelnetiaException ex1 = new PelnetiaException(string.Format("Failed to lookup property {0}", strProperty));
                    PelnetiaLogger.LogError(ex1);
                    throw ex1;
                }
                T prop = default(T);
                // A failed cast is logged and returns default(T) instead of throwing: a UInt32
                // value read with T = int cannot be unboxed, so the caller gets 0; a reference
                // type gets null.
                try
                {
                    prop = (T)cprop.Value;
                }
                catch (Exception ex1)
                {
                    PelnetiaLogger.LogError("Error: Failed to cast the property value to the specified type", ex1);
                    return prop;
                }
                return prop;
            }
            finally
            {
                PelnetiaLogger.LogTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name + " - End");
            }
        }
        /// <summary>
        /// Reads from the top-level map only; a private property name looked up here is not found
        /// and throws.
        /// </summary>
        public T GetProperty<T>(string strProperty)
        {
            try
            {
                PelnetiaLogger.LogTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name + " - Begin");
                return GetResProperty<T>(strProperty, false);
            }
            finally
            {
                PelnetiaLogger.LogTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name + " - End");
            }
        }

        /// <summary>
        /// Reads from the PrivateProperties map, which is empty if the resource had no such
        /// embedded object, in which case every lookup throws.
        /// </summary>
        public T GetPrivateProperty<T>(string strProperty)
        {
            try
            {
                PelnetiaLogger.LogTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name + " - Begin");
                return GetResProperty<T>(strProperty, true);
            }
            finally
            {
                PelnetiaLogger.LogTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name + " - End");
            }

        }

        /// <summary>
        /// Name, Volume and Owner always appear, even when empty, while Status is omitted when
        /// empty. For example, name "Disk1", volume "C:\V1\", no owner and status "OK" give "[Name:
        /// Disk1,Volume: C:\V1\,Owner: ,Status: OK,]".
        /// </summary>
        public string Description()
        {
            string strDesc = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(strName))
                {
                    strDesc += "[Name: " + string.Empty + ",";
                }
                else
                {
                    strDesc += "[Name: " + strName + ",";
                }
                if (string.IsNullOrEmpty(strVolumeName))
                {
                    strDesc += "Volume: " + string.Empty + ",";
                }
                else
                {
                    strDesc += "Volume: " + strVolumeName + ",";
                }

                if (string.IsNullOrEmpty(strOwner))
                {
                    strDesc += "Owner: " + string.Empty + ",";
                }
                else
                {
                    strDesc += "Owner: " + strOwner + ",";
                }

                if (!(string.IsNullOrEmpty(strStatus)))
                {
                    strDesc += "Status: " + strStatus + ",";
                }

                strDesc += "]";
                return strDesc;
            }
            catch (Exception)
            {
                // On any exception, the partly built string is returned rather than thrown.
                return strDesc;
            }

        }

        /// <summary>
        /// Fills both dictionaries from a WMI property collection; a null collection returns with
        /// nothing captured.
        /// </summary>
        public void InitProperties(PropertyDataCollection listProps)
        {
            try
            {
                PelnetiaLogger.LogTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name + " - Begin");
                if (listProps == null)
                {
                    PelnetiaLogger.LogTrace("Input PropertyDataCollection is null/empty.");
                    return;
                }
                object oPrivateProps = null;
                foreach (PropertyData p in listProps)
                {
                    CIMProperty cim = new CIMProperty(p.Name, p.Value, p.Type);
                    // Add throws on a duplicate key, so calling this twice without Init in between
                    // fails on the first property.
                    _props.Add(p.Name, cim);
                    // Matches the name ignoring case, consistent with the case-insensitive
                    // dictionaries.
                    if (p.Name.ToLower() == "PrivateProperties".ToLower())
                    {
                        oPrivateProps = p.Value;
                    }
                }
                // Missing PrivateProperties is logged and tolerated, not thrown; the top-level
                // properties are already captured at this point.
                if (oPrivateProps == null)
                {
                    PelnetiaLogger.LogTrace("Error: Could not find the 'PrivateProperties' property of the Cluster Resource.");
                    return;
                }
                // PrivateProperties holds an embedded WMI object, whose own Properties are
                // flattened into _priv_props.
                ManagementBaseObject blobPrivateProps = oPrivateProps as ManagementBaseObject;
                if (blobPrivateProps == null)
                {
                    PelnetiaLogger.LogTrace("Error: Failed to cast 'PrivateProperties' property to 'ManagementBaseObject' type.");
                    return;
                }


                PropertyDataCollection listPrivProps = blobPrivateProps.Properties;
                if (listPrivProps == null || listPrivProps.Count <= 0)
                {
                    PelnetiaLogger.LogTrace("Cluster Resource's 'PrivateProperties' is null/empty.");
                    return;
                }
                foreach (PropertyData p in listPrivProps)
                {
                    CIMProperty cim = new CIMProperty(p.Name, p.Value, p.Type);
                    _priv_props.Add(p.Name, cim);
                }
               
            }
            finally
            {
                PelnetiaLogger.LogTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name + " - End");
            }
        }
      
        /// <summary>
        /// Only bInitOwner changes behaviour here; the validation failures throw PelnetiaException
        /// before any field is changed.
        /// </summary>
        public void Initialize(ManagementObject pMObj, bool bInitGroup, bool bInitOwner)
        {
            try
            {
                PelnetiaLogger.LogTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name + " - Begin");
                if (pMObj == null)
                {
                    PelnetiaException ex1 = new PelnetiaException("The Management Object passed for initialization is null/empty.");
                    PelnetiaLogger.LogError(ex1);
                    throw ex1;
                }
                // __CLASS is the WMI system property naming the object's class; a missing or empty
                // value is rejected.
                string strCIMClass = pMObj.Properties["__CLASS"].Value as string;
                if (string.IsNullOrEmpty(strCIMClass))
                {
                    PelnetiaException ex1 = new PelnetiaException("The Management Object passed for initialization is not valid.");
                    PelnetiaLogger.LogError(ex1);
                    throw ex1;
                }
                // The class check ignores case, so any casing of MSCluster_ClusterSharedVolume is
                // accepted.
                if (strCIMClass.ToLower() != "MSCluster_ClusterSharedVolume".ToLower())
                {
                    PelnetiaException ex1 = new PelnetiaException("The Management Object passed for initialization is not of Class: MSCluster_ClusterSharedVolume.");
                    PelnetiaLogger.LogError(ex1);
                    throw ex1;
                }
                PelnetiaLogger.LogTrace("Initializing the Resource information: [Processing]");

                strName = pMObj.Properties["Name"].Value as string;
                strVolumeName = pMObj.Properties["VolumeName"].Value as string;
                strVolumeName += "\\";
                // Status is normalised to empty rather than null, so Description can treat it
                // uniformly.
                strStatus = pMObj.Properties["Status"].Value as string;
                if (strStatus == null)
                {
                    strStatus = string.Empty;
                }

                PelnetiaLogger.LogTrace("Name=" + strName + "; strVolumeName=" + strVolumeName);
                // Captures the full property set after the named fields are read; a duplicate-key
                // failure here is wrapped by the outer catch.
                InitProperties(pMObj.Properties);
                PelnetiaLogger.LogTrace("Initializing the CSV Resource information: [Completed]");
                // Owner lookup failures never fail Initialize: the inner catch logs them and
                // leaves strOwner empty.
                if (bInitOwner)
                {
                    try
                    {
                        try
                        {
                            PelnetiaLogger.LogTrace("Initializing the Owner Node information for the CSV resource: [Processing]");
                            string strOwnerQuery = WmiQueries._wql_csv_res_owner(strName);
                            using (ManagementObjectSearcher moSearcher = WmiHelper.GetSearcher(_scope_cluster, strOwnerQuery))
                            {

                                using (ManagementObjectCollection moCollection = moSearcher.Get())
                                {
                                    // Only the first match is used. Zero matches leave arrMo[0]
                                    // null, and more matches than the single slot holds make
                                    // CopyTo throw; both cases end in the catch below.
                                    ManagementObject[] arrMo = new ManagementObject[1];
                                    moCollection.CopyTo(arrMo, 0);
                                    string ownerKey = arrMo[0].Properties["PartComponent"].Value as string;
                                    strOwner = WmiQueries._Trim_OwnerNode(ownerKey);
                                    PelnetiaLogger.LogTrace("OwnerKey = " + ownerKey + "; Owner = " + strOwner);
                                    // Only the copied first object is disposed here; the
                                    // collection and searcher are released by their using blocks.
                                    arrMo[0].Dispose();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            strOwner = string.Empty;
                            PelnetiaLogger.LogTrace("An Unexpected error occurred while retrieving the owner of the CSV Resource: " + strName);
                            PelnetiaLogger.LogTrace("Error Details:" + e.Message);
                        }
                    }
                    finally
                    {
                        PelnetiaLogger.LogTrace("Initializing the Owner Node information for the CSV resource: [Completed]");
                    }
                }

            }
            catch (Exception e)
            {
                // PelnetiaExceptions raised by the validation checks above are rethrown as they are;
                // anything else is wrapped once so callers only ever see PelnetiaException from this
                // method.
                if (e is PelnetiaException)
                {
                    throw e;
                }
                else
                {
                    PelnetiaException ex1 = new PelnetiaException("An Unexpected error occurred while initializing the CSV resource object with CIM Object.", e);
                    PelnetiaLogger.LogError(ex1);
                    throw ex1;
                }
            }
            finally
            {
                PelnetiaLogger.LogTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name + " - End");
            }
        }
  
        /// <summary>
        /// Convenience overload that always performs the owner-node lookup.
        /// </summary>
        public void Initialize(ManagementObject pMObj)
        {
            PelnetiaLogger.LogTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name + " - Begin");
            Initialize(pMObj, true, true);
            PelnetiaLogger.LogTrace(System.Reflection.MethodInfo.GetCurrentMethod().Name + " - End");
        }
    }
}
