/*
 * Models report listings. SmReportInfo groups per-protection-group results (SmPgReportInfo) and
 * per-host configuration results (SmConfigReportInfo); both hold lists of SmReport, and each
 * SmReport can list per-object outcomes as SmObjReportStatus. SmGetReportsRequest sends a filter
 * as SmOperationData and gets an SmReportInfo back. SmDeleteReportsRequest sends the same shape,
 * and its response carries a list of file names as strings. Only the four request and response
 * classes carry DataContract; the report types are plain classes with public properties.
 */
using System;
using System.Collections.Generic;
using SMCoreContracts;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace SnapMgrContracts
{
    public class SmReport
    {
        public SmReport()
        {

        }

        public SmReport(string strHost, string strPath, SmStatus status)
        {
            m_strHost = strHost;
            m_strPath = strPath;
            m_smStatus = status;
        }

        /// <summary>
        /// The only list in this class without an initializer, so ObjReportStatus is null until
        /// assigned, while the other lists start empty.
        /// </summary>
        protected List<SmObjReportStatus> m_ObjReportStatus;
        protected string m_strHost = String.Empty;        
        protected string m_strPath = String.Empty;
        protected SmStatus m_smStatus = SmStatus.eUnknown;

        public string Host
        {
            get { return m_strHost; }
            set { m_strHost = value; }
        }
        public string Path
        {
            get { return m_strPath; }
            set { m_strPath = value; }
        }

        /// <summary>
        /// Worked out from Path on each read: C:\Reports\Backup\job1.xml gives job1.xml. An empty
        /// Path gives an empty name and a null Path gives null.
        /// </summary>
        public string ReportName {
            get { return System.IO.Path.GetFileName(Path); }
        }

        public SmStatus Status
        {
            get { return m_smStatus; }
            set { m_smStatus = value; }
        }
        public List<SmObjReportStatus> ObjReportStatus
        {
            get
            {
                return m_ObjReportStatus;
            }
            set
            {
                m_ObjReportStatus = value;
            }
        }

    }

    public class SmObjReportStatus
    {
        /// <summary>
        /// With XmlSerializer, these three properties are written as the attributes Name, Id and
        /// Result instead of child elements.
        /// </summary>
        [XmlAttribute("Name")]
        public string ObjName
        {
            get;
            set;
        }

        [XmlAttribute("Id")]
        public string ObjId
        {
            get;
            set;
        }

        [XmlAttribute("Result")]
        public string ReportStatus
        {
            get;
            set;
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor. It sets empty strings so that none
        /// of the attributes start null.
        /// </summary>
        public SmObjReportStatus()
        {
            ObjName = "";
            ObjId = "";
            ReportStatus = "";
        }
        public SmObjReportStatus(string name, string id, string res)
        {
            ObjName = name;
            ObjId = id;
            ReportStatus = res;

        }
    }

    /// <summary>
    /// Status starts as eUnknown, the strings start empty and HostReports starts as an empty list
    /// of SmReport.
    /// </summary>
    public class SmPgReportInfo
    {
        public string ProtectionGroup
        { get { return m_strPg; } set { m_strPg = value; } }
        public string ProtectionGroupId
        { get { return m_strPgId; } set { m_strPgId = value; } }
        public SmStatus Status
        { get { return m_smStatus; } set { m_smStatus = value; } }
        public string JobId
        { get { return m_strJobId; } set { m_strJobId = value; } }
        public string Report
        { get { return m_strReport; } set { m_strReport = value; } }
        public List<SmReport> HostReports
        { get { return m_lstHostReports; } set { m_lstHostReports = value; } }

        protected string m_strPg = string.Empty;
        protected string m_strPgId = string.Empty;
        protected SmStatus m_smStatus = SmStatus.eUnknown;
        protected string m_strJobId = string.Empty;
        protected string m_strReport = string.Empty;
        protected List<SmReport> m_lstHostReports = new List<SmReport>();
    }

    public class SmConfigReportInfo
    {
        public string Host
        { get { return m_strHost; } set { m_strHost = value; } }
        public List<SmReport> HostReports
        { get { return m_lstHostReports; } set { m_lstHostReports = value; } }

        protected string m_strHost = string.Empty;
        protected List<SmReport> m_lstHostReports = new List<SmReport>();
    }

    public class SmReportInfo
    {
        public List<SmPgReportInfo> Reports
        { get { return m_lstReports; } set { m_lstReports = value; } }
        public List<SmConfigReportInfo> ConfigReports
        { get { return m_lstConfigReports; } set { m_lstConfigReports = value; } }

        protected List<SmPgReportInfo> m_lstReports = new List<SmPgReportInfo>();
        protected List<SmConfigReportInfo> m_lstConfigReports = new List<SmConfigReportInfo>();
    }

    [DataContract]
    public class SmGetReportsRequest : SMCoreContracts.SmRequest
    {
        /// <summary>
        /// The filter is preallocated, so a request with no filter entries still carries a usable,
        /// empty SmOperationData when built locally.
        /// </summary>
        [DataMember]
        protected SmOperationData m_filter = new SmOperationData();

        public SmOperationData Filter
        {
            get { return m_filter; }
            set { m_filter = value; }
        }

    }

    [DataContract]
    public class SmGetReportsResponse : SMCoreContracts.SmResponse
    {
        [DataMember]
        protected SmReportInfo m_ReportInfo = new SmReportInfo();
        

        public SmReportInfo ReportInfo
        {
            get { return m_ReportInfo; }
            set { m_ReportInfo = value; }
        }        
    }

    [DataContract]
    public class SmDeleteReportsRequest : SMCoreContracts.SmRequest
    {     
        [DataMember]
        protected SmReportInfo m_ReportInfo = new SmReportInfo();
        
        public SmReportInfo ReportInfo
        {
            get { return m_ReportInfo; }
            set { m_ReportInfo = value; }
        }
    }

    [DataContract]
    public class SmDeleteReportsResponse : SMCoreContracts.SmResponse
    {
        /// <summary>
        /// Starts empty, so a locally built response with no failures holds an empty list rather
        /// than null.
        /// </summary>
        [DataMember]
        protected List<string> m_DeleteFailedFiles = new List<string>();     

        public List<string> DeleteFailedFiles
        {
            get { return m_DeleteFailedFiles; }
            set { m_DeleteFailedFiles = value; }
        }
    }
}
