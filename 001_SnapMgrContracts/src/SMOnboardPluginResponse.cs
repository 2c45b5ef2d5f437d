/*
 * Plain data holders for plugin onboarding: a service's name, description, assembly, type, id and
 * arbitrary details; an application type with its tree of object types; and an assembly and type
 * name pair. Constructors and initializers start every string and every list empty, so readers
 * need not check for null unless a setter assigned one.
 */
using System;
using System.Collections.Generic;

namespace SnapMgrContracts
{
    public class SmServiceInfo
    {
        /// <summary>
        /// Id is not set here, so it stays Guid.Empty, and Details starts as null.
        /// </summary>
        public SmServiceInfo()
        {
            m_strName = string.Empty;
            m_strDescription = string.Empty;
            m_strAssembly = string.Empty;
            m_strType = string.Empty;
            m_serviceDetails = null;
        }

        public string ServiceName
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public string ServiceDescription
        {
            get { return m_strDescription; }
            set { m_strDescription = value; }
        }

        public string Assembly
        {
            get { return m_strAssembly; }
            set { m_strAssembly = value; }
        }

        public string Type
        {
            get { return m_strType; }
            set { m_strType = value; }
        }

        public Guid Id
        {
            get { return m_guid; }
            set { m_guid = value; }
        }

        /// <summary>
        /// Untyped, so callers must cast it to whatever type the producer stored.
        /// </summary>
        public System.Object Details
        {
            get { return m_serviceDetails; }
            set { m_serviceDetails = value; }
        }

        protected string m_strName;
        protected string m_strDescription;
        protected string m_strAssembly;
        protected string m_strType;
        protected Guid m_guid;
        protected System.Object m_serviceDetails;
    }

    /// <summary>
    /// A node in a tree of backup object types; each entry in ChildTypes can have its own children.
    /// </summary>
    public class SmAppObjectType
    {
        public SmAppObjectType()
        {
            m_strType = string.Empty;
            // Object types can be backed up unless a caller sets CanBackup to false.
            m_bCanBackup = true;
            m_lstChildren = new List<SmAppObjectType>();
        }

        public string Type
        {
            get { return m_strType; }
            set { m_strType = value; }
        }

        public bool CanBackup
        {
            get { return m_bCanBackup; }
            set { m_bCanBackup = value; }
        }

        public List<SmAppObjectType> ChildTypes
        {
            get { return m_lstChildren; }
            set { m_lstChildren = value; }
        }

        protected string m_strType;
        protected bool m_bCanBackup;
        protected List<SmAppObjectType> m_lstChildren;
    }

    /// <summary>
    /// Names an application and lists its top-level object types.
    /// </summary>
    public class SmAppType
    {
        public SmAppType()
        {
            m_strName = string.Empty;
            m_lstAppObjTypes = new List<SmAppObjectType>();
        }

        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public List<SmAppObjectType> AppObjectTypes
        {
            get { return m_lstAppObjTypes; }
            set { m_lstAppObjTypes = value; }
        }

        protected string m_strName;
        protected List<SmAppObjectType> m_lstAppObjTypes;
    }

    /// <summary>
    /// Pairs an assembly name with a type name; both default to empty.
    /// </summary>
    public class SmTypeInfo
    {
        public string Assembly
        {
            get { return m_strAssembly; }
            set { m_strAssembly = value; }
        }

        public string Type
        {
            get { return m_strType; }
            set { m_strType = value; }
        }

        protected string m_strAssembly = string.Empty;
        protected string m_strType = string.Empty;
    }
}
