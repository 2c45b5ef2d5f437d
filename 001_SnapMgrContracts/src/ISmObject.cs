/*
 * A plain interface for an object with string Name, Id and Type. It lists its files, returns the
 * storage resources for one file and accepts grouped file storage footprints.
 */
using System;
using System.Collections.Generic;
using SMCoreContracts;
using System.Runtime.Serialization.Json;

namespace SnapMgrContracts
{
    public interface ISmObject
    {
        string Name { get; set; }
        string Id { get; set; }
        string Type { get; set; }
        List<SmAppFile> GetFilesList();
        List<SDStorageResource> GetFileStorageFootSprint(SmAppFile file);
        void SetFileStorageFootPrint(List<SmAppFileStorageGroup> AppFiles);
    }
}
