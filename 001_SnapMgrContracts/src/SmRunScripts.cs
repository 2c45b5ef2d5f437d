/*
 * Holds the contracts for running a script through a plugin endpoint and reporting its start and
 * end times. It also holds FileVersionDetails, which records a file's version numbers. The script
 * request defaults its strings to empty and WaitForScriptCompletion to false, which leaves TimeOut
 * null and ScriptType at its enum default. The response's times are not nullable, so unset times
 * serialize as DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class FileVersionDetails
    {
        /// <summary>
        /// Copies the major, minor and build numbers and the version string from a FileVersionInfo,
        /// without keeping the private part. A null argument throws a NullReferenceException.
        /// </summary>
        public FileVersionDetails(System.Diagnostics.FileVersionInfo fileInfo)
        {
            FileMajorPart = fileInfo.FileMajorPart;
            FileMinorPart = fileInfo.FileMinorPart;
            FileBuildPart = fileInfo.FileBuildPart;
            FileVersion = fileInfo.FileVersion;
        }
        /// <summary>
        /// The parameterless form yields version 0.0.0 with an empty version string.
        /// </summary>
        public FileVersionDetails()
        {
            FileMajorPart = 0;
            FileMinorPart = 0;
            FileBuildPart = 0;
            FileVersion = string.Empty;
        }
        /// <summary>
        /// protected internal limits code access to this assembly and to subclasses, but DataMember
        /// still makes the serializer include these non-public members.
        /// </summary>
        [DataMember]
        protected internal int FileMajorPart
        {
            get;
            set;
        }
        [DataMember]
        protected internal int FileMinorPart
        {
            get;
            set;
        }
        [DataMember]
        protected internal int FileBuildPart
        {
            get;
            set;
        }
        [DataMember]
        protected internal string FileVersion
        {
            get;
            set;
        }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmRunScriptsRequest : SmRequest
    {
        public SmRunScriptsRequest() :base()
        {
            Script = string.Empty;
            Arguments = string.Empty;
            WaitForScriptCompletion = false;
            PluginEndPointURI = string.Empty;
        }
    
        [DataMember]
        public String Script
        {
            get;
            set;
        }

        [DataMember]
        public String Arguments
        {
            get;
            set; 
        }

        [DataMember]
        public bool WaitForScriptCompletion
        {
            get;
            set;
        }
        
        /// <summary>
        /// Nullable, so the request can carry no timeout value at all.
        /// </summary>
        [DataMember]
        public int? TimeOut
        {
            get;
            set;
        }

        [DataMember]
        public SmScriptType ScriptType
        {
            get;
            set;
        }

        [DataMember]
        public string PluginEndPointURI
        {
            get;
            set;
        }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmRunScriptsResponse : SmResponse
    {
        public SmRunScriptsResponse()
            : base()
        {
            
        }

        [DataMember]
        public DateTime EndTime
        {
            get;
            set;
        }

        [DataMember]
        public DateTime StartTime
        {
            get;
            set;
        }
    }
}
