/*
 * A request for volumes on a storage system, selected either by a list of names or by a junction
 * path. Optional flags cover nested junction paths, FlexClone level and aggregate space. Each
 * constructor sets GetNestJunctionPath explicitly, and only the junction-path constructor can set
 * it to true.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [DataContract, Serializable]
    public class GetVolumesRequest: SmRequestBase
    {
        [DataMember]
        public string StorageSystemId { get; set; }
        [DataMember]
        public List<string> Volumes { get; set; }
        [DataMember]
        public string JunctionPath { get; set; }
        [DataMember]
        public bool GetNestJunctionPath { get; set; }
        /// <summary>
        /// This flag is carried by the DataContract serializer; it arrives at the service as
        /// null only when the caller leaves it unset.
        /// </summary>
        [DataMember]
        public bool? GetFlexCloneLevel { get; set; }
        /// <summary>
        /// Nullable like GetFlexCloneLevel, so null stands for "not set" rather than false.
        /// </summary>
        [DataMember]
        public bool? GetAggregateSpace { get; set; }
        

        public GetVolumesRequest()
        {
            this.Volumes = new List<string>();
            GetNestJunctionPath = false;            
        }

        public GetVolumesRequest(SmRequestBase smRequestBase): base(smRequestBase)
        {
            this.Volumes = new List<string>();
            GetNestJunctionPath = false;  
        }

        /// <summary>
        /// When volumes is null, Volumes stays null; the two constructors above always start with
        /// an empty list.
        /// </summary>
        public GetVolumesRequest(string storageSystemId, IEnumerable<string> volumes)
        {
            if (volumes != null)
            {
                Volumes = new List<string>();
                Volumes.AddRange(volumes);
            }
            this.StorageSystemId = storageSystemId;
            GetNestJunctionPath = false;  
        }

        /// <summary>
        /// A non-empty junction path turns on nested junction lookup. An empty or null one leaves
        /// JunctionPath unset and the flag false. Volumes is not created here and stays null.
        /// </summary>
        public GetVolumesRequest(string storageSystemId, string junctionPath)
        {
            this.StorageSystemId = storageSystemId;
            if (!string.IsNullOrEmpty(junctionPath))
            {
                this.JunctionPath = junctionPath;
                GetNestJunctionPath = true;  
            }
            else
            {
                GetNestJunctionPath = false; 
            }
        }
    }
}
