using System;
using System.Linq;
using System.Reflection;

namespace SMCoreContracts
{
    public class VolumeSettings
    {
        /// <summary>
        /// The Name of the volume
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The Initial size of the Volume
        /// Ex 100m, 100MB, 100g, 100GB, 100000
        /// </summary>
        public string Size;

        /// <summary>
        /// The aggregate on which the volume should be created
        /// Can be specified either by name or by the ID
        /// </summary>
        public string Aggregate { get; set; }

        public string JunctionPath { get; set; }

        /// <summary>
        /// The Storage System on which the volume should be created
        /// Can be specified either by name or by the ID
        /// </summary>
        public string StorageSystem { get; set; }

        /// <summary>
        /// The name of the V-Server context to execute the command in.
        /// This parameter is only usable in a cluster context.
        /// </summary>
        public string VirtualStorageServerContext { get; set; }

        public string Comment { get; set; }

        public string AntivirusOnAccessPolicy { get; set; }

        /// <summary>
        /// Name of the ExportPolicy to be created along with the Volume
        /// For further configuration the Export Provisioning API should be called.
        /// </summary>
        public string ExportPolicy { get; set; }

        /// <summary>
        /// Cache policy for FlexCache Volumes
        /// </summary>
        public string FlexCacheCachePolicy { get; set; }

        /// <summary>
        /// Fill policy for FlexCache Volumes
        /// </summary>
        public string FlexCacheFillPolicy{ get; set; }

        /// <summary>
        /// Origin Volume for the FlexCache Volume
        /// </summary>
        public string FlexCacheOriginVolume { get; set; }

        public Nullable<int> GroupId { get; set; }

        public Nullable<bool> IndexDirectoryFormat{ get; set; }
        
         public Nullable<bool> JunctionActive  { get; set; }

         public Nullable<decimal>  MaxDirectorySize { get; set; }

         public Nullable<bool> NvFailEnabled{ get; set; }

        public string SecurityStyle  { get; set; }

        public string SnapshotPolicy  { get; set; }
        
       public string State  { get; set; }
             

        public string Type  { get; set; }

        public string UnixPermissions  { get; set; }

        public Nullable<int> UserId  { get; set; }

         public Nullable<bool> VirtualStorageServerRoot { get; set; }

       public string  QosPolicyGroup  { get; set; }


       public Nullable<bool> SnapshotCloneDependency  { get; set; }

       public Nullable<bool> EnableSnapdiff  { get; set; }

       public string SchedSnapName  { get; set; }

        public string SpaceGuarantee  { get; set; }

       public Nullable<int> SnapReserve  { get; set; }

       public Nullable<int>  FractionalReserve { get; set; }

       public string SpaceMgmtTryFirst  { get; set; }

       public Nullable<int> SpaceNearlyFullThresholdPercent  { get; set; }

       public Nullable<int> SpaceFullThresholdPercent  { get; set; }

       public Nullable<int> Files  { get; set; }

       public Nullable<bool> FilesysSizeFixed  { get; set; }

       public string ExtentEnabled  { get; set; }
        
       public string ReadRealloc  { get; set; }

       public string ExternalCache  { get; set; }

       public string AutoSizeMode  { get; set; }

       public string MaxAutosize  { get; set; }

       public string AutosizeIncrement  { get; set; }


       public Nullable<int> AutosizeIncrementPercent  { get; set; }

      
       public string MinAutosize  { get; set; }

       public Nullable<int> AutosizeGrowThresholdPercent  { get; set; }

       public Nullable<int> AutosizeShrinkThresholdPercent  { get; set; }

       public Nullable<bool> AutoDeleteEnabled  { get; set; }

       public string Commitment  { get; set; }

       public string DeferDelete  { get; set; }

       public string Deleteorder  { get; set; }

       public string DeferDeletePrefix  { get; set; }

       public Nullable<int> TargetFreeSpace  { get; set; }

       public string Trigger  { get; set; }

       public string DestroyList  { get; set; }


       public Nullable<int> VmAlignSector  { get; set; }

       public string VmAlignSuffix { get; set; }

       

        /// <summary>
        /// Copies every non-null, non-empty value from overridenSettings onto this instance. A
        /// value that is null or empty in the override leaves the current one in place, so this
        /// cannot clear a setting. Example: this has Size "100g" and Name "vol1", and the override
        /// has Size "200g" and Name "". The result has Size "200g" and Name "vol1".
        /// </summary>
        public void OverrideSettings(VolumeSettings overridenSettings)
        {
            if (null == overridenSettings)
                return;

            // Both public and non-public instance fields are read, so auto-property values are
            // reached as well as the public Size field.
            FieldInfo[] fieldInfo = this.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            if (null == fieldInfo || fieldInfo.Count() <= 0)
                return;

            foreach (FieldInfo field in fieldInfo)
            {
                // Reads the override through this instance's field list, field by field.
                object val = field.GetValue(overridenSettings);

                if (null == val)
                    continue;

                // Only string, string[], bool?, int? and decimal? values are copied. A member of
                // any other type, such as long or an enum, is skipped without notice.
                if (val is string)
                {
                    var sval = val as string;
                    // An empty string counts as unset and does not override.
                    if (!string.IsNullOrEmpty(sval))
                        field.SetValue(this, val);
                }
                else if (val is string[])
                {
                    var sarray = val as string[];
                    // An empty array counts as unset and does not override.
                    if (null != sarray && sarray.Count() > 0 )
                        field.SetValue(this, val);
                }
                else if (val is Nullable<bool>)
                {
                    // A boxed bool? is either null or a plain bool. So false in the override still
                    // replaces the current value; only an unset value is skipped.
                    var bval = val as Nullable<bool>;
                    if (bval.HasValue && null != bval)
                        field.SetValue(this, val);
                }
                else if (val is Nullable<int>)
                {
                    // Zero counts as a real value, so a zero SnapReserve or UserId in the override
                    // replaces the current one.
                    var ival = val as Nullable<int>;
                    if (ival.HasValue && null != ival)
                        field.SetValue(this, val);
                }
                else if (val is Nullable<decimal>)
                {
                    var dval = val as Nullable<decimal>;
                    if (dval.HasValue && null != dval)
                        field.SetValue(this, val);
                }
            }
        }
    }
}
