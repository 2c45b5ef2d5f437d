using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// Common base of the SnapManager resources: identity, owning host, credentials, and the
    /// files and storage footprint that the derived resources fill in. Auth is set here so that
    /// code building an object in memory can fill in its credentials at once; a received object
    /// can still hold null when the sender omitted it.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    [KnownType(typeof(SmAppFile))]
    [KnownType(typeof(SmAppFileStorageGroup))]
    public class SmObject
    {
        public SmObject()
        {
            Auth = new SmAuth();
        }

        public SmObject(string name, string type)
            : this()
        {
            Name = name;
            Type = type;
        }

        [DataMember(Order = 0)]
        public string Id { get; set; }

        [DataMember(Order = 1)]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        public string Type { get; set; }

        [DataMember(Order = 3)]
        public string Host { get; set; }

        [DataMember(Order = 4)]
        public SmAuth Auth { get; set; }

        public virtual string GetDescription()
        {
            return Name;
        }

        public virtual List<SmAppFile> GetFileList(SmGetFileListOption option = SmGetFileListOption.ALL)
        {
            return new List<SmAppFile>();
        }

        public virtual void SetStorageFootprint(List<SmAppFileStorageGroup> appFileStorageGroups, SmGetFileListOption option = SmGetFileListOption.ALL)
        {
        }

        public virtual List<SDStorageFootprint> GetStorageFootprint()
        {
            return new List<SDStorageFootprint>();
        }
    }
}
