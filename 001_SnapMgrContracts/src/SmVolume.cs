/*
 * Models storage volumes and snapshots by filer and volume name, with equality that ignores case,
 * and groups them into lists and per-object volume sets. SmSnap wraps an SmVolume plus a snapshot
 * name and compares on snap name, volume and filer; SmVolume compares on filer and volume only.
 * SmSnapList and SmObjVolumeInfo rely on these comparisons to skip duplicates and to find a
 * filer:volume string. Path helpers read or replace the third slash-separated part of a path such
 * as /vol/vol1/lun1.lun.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Xml.Schema;
using System.Xml.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
   /// <summary>
    /// Snap has a function compareTo
    /// </summary>
    [DataContract]
    public class SmSnap : IComparable
    {
        /// <summary>
        /// Returns strSnap as stored, which may be null if a constructor was given null.
        /// </summary>
        public String Snap
        {
            get
            {
                try
                {
                    return strSnap;
                }
                catch (System.Exception )
                {
                    return String.Empty;
                }

            }
        }

        /// <summary>
        /// Raw value from the seven-argument constructor; the other constructors leave it 0 unless
        /// the public field is set directly.
        /// </summary>
        public UInt64 CreationTime
        {
            get
            {
                try
                {
                    return creationTime;
                }
                catch ( System.Exception )
                {
                    return 0u;
                }

            }
        }

        /// <summary>
        /// set a volume with lunpath e.g "/vol/vol1/lun1.lun" - > /vol/replacevolume/lun1.lun
        /// </summary>
        /// <param name="lunpath"></param>
        /// <param name="replaceVolume"></param>
        /// <returns></returns>
        public static string SetVol(String lunpath, String replaceVolume)
        {

            // Replaces the third '/'-separated part. "/vol/vol1/lun1.lun" splits into "", "vol",
            // "vol1", "lun1.lun", so replacing with "new" gives "/vol/new/lun1.lun", the parts
            // joined by '/'. Three parts suffice here, so "/vol/vol1" gives "/vol/new". Fewer
            // parts, or an empty argument, gives an empty string.
            String strRetVal = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(lunpath) || string.IsNullOrEmpty(replaceVolume))
                {
                    return String.Empty;
                }

                String[] ret = lunpath.Split('/');
                if (ret == null || ret.Length < 3)
                {
                    return String.Empty;
                }

                ret[2] = replaceVolume;
                for (int i = 0; i < ret.Length; i++)
                {
                    strRetVal += ret[i];
                    if (i < ret.Length - 1)
                        strRetVal += '/';
                }
            }
            catch (System.Exception )
            {
                return String.Empty;
            }

            return strRetVal;
        }

        /// <summary>
        /// Getters that go through vol throw inside the try when vol is null, and the catch returns
        /// String.Empty, or false for IsShared. This returns the bare volume name, not the
        /// lowercased filer:volume form that SmVolume.Volume builds.
        /// </summary>
        public String Volume
        {
            get
            {
                try
                {
                    return vol.strVolume;

                }
                catch (System.Exception )
                {
                    return String.Empty;

                }
            }
        }

        /// <summary>
        /// Get the storage system
        /// </summary>
        public String StorageSystem
        {
            // Reads the filer name from vol; it is the third key, with Snap and Volume, in every
            // equality check below.
            get
            {
                try
                {
                    return vol.strFiler;
                }
                catch (System.Exception )
                {
                    return String.Empty;

                }
            }
        }

        /// <summary>
        /// Get volume guid
        /// </summary>
        public String VolumeGuid
        {
            get
            {
                try
                {
                    return vol.strVolumeGuid;
                }
                catch (System.Exception )
                {
                    return String.Empty;

                }
            }
        }

        /// <summary>
        /// If the Lunpath is /vol/volume1/q1/lun1.lun get "/vol/volume1/q1/lun1.lun"

        /// </summary>
        public String LunPath
        {
            // SmSnap's own filer-and-volume constructors leave this empty; only a supplied
            // SmVolume built from a LUN path carries one.
            get
            {
                try
                {
                    return vol.strLUNPath;
                }
                catch (System.Exception )
                {
                    return String.Empty;

                }
            }
        }

        /// <summary>
        /// If the mount point is "c:\ms\vol1", get "c:\ms\vol1
        /// </summary>
        /// <remarks>
        /// The windows file system may have sticky issues, with the case of the drive letter on mount points.  One cause might be 
        /// defining mount points through disk manager, which might insert mount points in
        /// "HKLM\System\MountedDevices.\" If misused,this can lead to multiple mount point names diferring by case to be created in the registry for the same device.
        /// The case on a mount should be observed in some way as significant.
        /// </remarks>

        public String MountPoint
        {
            get
            {
                try
                {
                    // Returned exactly as stored; neither equality nor hashing looks at it, so
                    // mount points differing only in case never split or merge snaps.
                    return vol.strMountPoint;
                }
                catch (System.Exception )
                {
                    return String.Empty;

                }
            }
        }
        /// <summary>
        /// Return whether shared or not
        /// </summary>
        public bool IsShared
        {
            get
            {
                try
                {
                    return vol.bShared;
                }
                catch (System.Exception )
                {
                    return false;

                }
            }
        }

        /// <summary>
        /// Implements a compare to of snap
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public Int32 CompareTo(Object obj)
        {

            // Returns 0 only when snap name, volume and filer all match after ToLower. Every other
            // case, including a null or non-SmSnap argument or a null vol, returns -1, so the
            // result tells equal from not equal but gives no order.
            var other = obj as SmSnap;
            if (ReferenceEquals(other, null) || vol == null)
            {
                return -1;
            }

            if (Snap.ToLower() == other.Snap.ToLower() 
                && Volume.ToLower() == other.Volume.ToLower()
                && StorageSystem.ToLower() == other.StorageSystem.ToLower())    
            {
                return 0;
            }

            return -1;
        }

        public override Int32 GetHashCode()
        {

            // Hashes the same three lowercased values that == compares, so snaps equal under ==
            // give equal hashes; each null part contributes 0 to the XOR.
            Int32 hash1 = (Snap == null) ? 0 : Snap.ToLower().GetHashCode();
            Int32 hash21 = (Volume == null) ? 0 : Volume.ToLower().GetHashCode();
            Int32 hash22 = (StorageSystem == null) ? 0 : StorageSystem.ToLower().GetHashCode();
            return hash1 ^ hash21 ^ hash22;
        }

        public override Boolean Equals(Object comparableObject)
        {

            if (ReferenceEquals(comparableObject, null))
            {
                return false;
            }
            if (ReferenceEquals(this, comparableObject))
            {
                return true;
            }
            // Exact type match is required, so a subclass instance never equals an SmSnap even
            // with the same values.
            if (GetType() != comparableObject.GetType())
            {
                return false;
            }

            // The cast makes this call the overloaded == below rather than compare references.
            return this == (SmSnap)comparableObject;
        }


        public static bool operator ==(SmSnap snap1, SmSnap snap2)
        {

            // A null operand makes the member access throw and the catch answers false; Equals
            // screens out null before calling this.
            try
            {
                // Matching ignores case: snap Snap1 on volume Vol1 of filer F1 equals snap1, vol1,
                // f1, while guid, mount point, LUN path and creation time are not compared.
                if (snap1.Snap.ToLower() == snap2.Snap.ToLower()
                    && snap1.Volume.ToLower() == snap2.Volume.ToLower()
                    && snap1.StorageSystem.ToLower() == snap2.StorageSystem.ToLower())
                {
                    return true;
                }
                return false;
            }
            catch (System.Exception )
            {
                return false;
            }
        }

        public static bool operator !=(SmSnap snap1, SmSnap snap2)
        {
            // Mirrors == with each result inverted; a null operand lands in the catch and returns
            // true.
            try
            {
                if (snap1.Snap.ToLower() == snap2.Snap.ToLower()
                    && snap1.Volume.ToLower() == snap2.Volume.ToLower()
                    && snap1.StorageSystem.ToLower() == snap2.StorageSystem.ToLower())
                {
                    return false;
                }
                return true;
            }
            catch (System.Exception )
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the description of the object
        /// </summary>
        /// <returns></returns>
        public string GetDescription()
        {

            string strDescription = "";

            // Each entry ends with a newline, so SmSnapList.GetDescription stacks snaps one per
            // line; vol is dereferenced here without a catch.
            strDescription = strSnap + " " + vol.GetDescription() + System.Environment.NewLine;

            return strDescription;
        }

        /// <summary>
        /// Leaves vol as the empty SmVolume from the field initializer, so the getters return empty
        /// strings rather than failing.
        /// </summary>
        public SmSnap()
        {

        }

        public SmSnap(String strFiler, String strVol, String snap)
        {
            vol = new SmVolume(strFiler, strVol);
            strSnap = snap;
        }

        /// <summary>
        /// Builds a fresh SmVolume and fills guid, mount point and shared flag; the LUN path stays
        /// empty.
        /// </summary>
        public SmSnap(String strFiler, String strVol, String snap, String strVolumeGuid, String strMntPt, Boolean bShared)
        {
            vol = new SmVolume(strFiler, strVol);
            vol.VolumeGuid = strVolumeGuid;
            vol.MountPoint = strMntPt;
            vol.bShared = bShared;
            strSnap = snap;
        }

        public SmSnap(String strFiler, String strVol, String snap, String strVolumeGuid, String strMntPt, Boolean bShared, UInt64 creationTime)
        {
            vol = new SmVolume(strFiler, strVol);
            vol.VolumeGuid = strVolumeGuid;
            vol.MountPoint = strMntPt;
            vol.bShared = bShared;
            strSnap = snap;
            this.creationTime = creationTime;
        }


        /// <summary>
        /// Stores the given SmVolume reference, so later changes to that object show through this
        /// snap; a null volume makes the vol-based getters return empty values.
        /// </summary>
        public SmSnap(String snap, SmVolume volume)
        {
            vol = volume;
            strSnap = snap;
        }
        /// <summary>
        /// Not part of equality, hashing or the description.
        /// </summary>
        public UInt64 creationTime;
        public String strSnap = String.Empty;
        
        /// <summary>
        /// Initialized so a snap made with the parameterless constructor has a usable, empty
        /// volume.
        /// </summary>
        public SmVolume vol = new SmVolume();

    }

    /// <summary>
    /// region a collection of snaps
    /// </summary>
    public class SmSnapList
    {
        public SmSnapList()
        {
        }
        /// <summary>
        /// Duplicate snap are not allowed
        /// </summary>
        /// <param name="snap"></param>
        public void AddSnap(SmSnap snap)
        {

            // Linear scan using SmSnap ==, so a snap differing from an existing one only by case,
            // guid, mount point or creation time is dropped; adding n snaps one by one costs O(n²)
            // comparisons.
            foreach (SmSnap vol in snaps)
            {
                if (vol == snap)
                {
                    return;
                }

            }
            snaps.Add(snap);
        }
        /// <summary>
        /// Get all the description
        /// </summary>
        /// <returns></returns>
        public string GetDescription()
        {

            // Concatenates each snap's newline-terminated description; an empty list gives an
            // empty string.
            string strDescription = "";
            foreach (SmSnap snap in snaps)
            {
                strDescription += snap.GetDescription();
            }
            return strDescription;
        }
        /// <summary>
        /// Duplicate entries are not allowed
        /// </summary>
        /// <param name="lstSnaps"></param>
        public void AddSnaps(SmSnapList lstSnaps)
        {

            // A null or empty source list leaves this list unchanged.
            if (lstSnaps == null || lstSnaps.snaps.Count <= 0)
            {
                return;
            }

            bool bExist = false;
            //Should avoid duplicates
            foreach (SmSnap snap in lstSnaps.snaps)
            {
                bExist = false;
                // The inner scan runs over this list as it grows, so duplicates within lstSnaps
                // are dropped too: adding A, a, B, where A and a differ only in case, keeps A and
                // B.
                foreach (SmSnap ExistingSnap in snaps)
                {
                    if (ExistingSnap == snap)
                    {
                        bExist = true;
                        break;
                    }
                }
                if (false == bExist)
                {
                    snaps.Add(snap);

                }

            }

        }
        /// <summary>
        /// Public and mutable, so code adding to it directly bypasses the duplicate checks.
        /// </summary>
        public List<SmSnap> snaps = new List<SmSnap>();
    }

 
    public class SmVolume : IComparable
    {
        //Operator overloading For a volume == is also overloaded to check for reference == NULL

        public bool bShared = false;
        /// <summary>
        /// Public fields hold the raw values; only strFiler and strVolume take part in equality.
        /// </summary>
        public String strFiler = String.Empty;
        public String strVolume = String.Empty;
        public String strLUNPath = String.Empty;
        public String strVolumeGuid = String.Empty;
        public String strMountPoint = String.Empty;


        public SmVolume()
        {

        }
        public SmVolume(String filer, String volume)
        {
            strFiler = filer;
            strVolume = volume;
        }


        /// <summary>
        /// Takes the volume from the third slash-separated part of filerPath and keeps the whole
        /// path as the LUN path only when there are more parts: /vol/vol1/lun1.lun gives volume
        /// vol1 with that LUN path, while /vol/vol1 gives vol1 and an empty LUN path.
        /// </summary>
        public SmVolume(String filer, String filerPath, Boolean bPath)
        {
            strFiler = filer;
            Boolean bLunPath = false;
            strVolume = GetVol(filerPath, out bLunPath);
            if ( bLunPath )
                strLUNPath = filerPath;
        }



        /// <summary>
        /// Parses filer:volume: f1:vol1 sets filer f1 and volume vol1, a:b:c uses only a and b, and
        /// a string with no colon, or a null or empty one, leaves both fields empty.
        /// </summary>
        public SmVolume(String vol)
        {
            if (string.IsNullOrEmpty(vol))
            {
                return;
            }

            string[] strArray = vol.Split(':');
            if (strArray != null && strArray.Length < 2)
            {
                return;

            }
            strFiler = strArray[0];
            strVolume = strArray[1];

        }

        /// <summary>
        /// Returns the third part of a '/' split; for an absolute path that is the name after the
        /// first directory. Exactly three parts sets isLunPath false, more sets it true, and fewer
        /// returns an empty string.
        /// </summary>
        protected static String GetVol(String filerPath, out Boolean isLunPath )
        {
            isLunPath = false;
            try
            {
                if (string.IsNullOrEmpty(filerPath))
                {
                    return String.Empty;
                }
                String[] ret = filerPath.Split('/');

                if (ret == null || ret.Length < 3)
                {
                    return String.Empty;

                }
                if ( ret.Length > 3 )
                    isLunPath = true;
                return ret[2];
            }
            catch (System.Exception )
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Same result as the protected overload, with the LUN flag discarded.
        /// </summary>
        public static string GetVol(string filerPath)
        {
            Boolean bLunPath = false;
            return GetVol( filerPath, out bLunPath );
        }
        /// <summary>
        /// set a volume with lunpath e.g "/vol/vol1/lun1.lun" - > /vol/replacevolume/lun1.lun
        /// </summary>
        /// <param name="lunpath"></param>
        /// <param name="replaceVolume"></param>
        /// <returns></returns>
        public static string SetVol(String lunpath, String replaceVolume)
        {


            // Needs at least four parts, so "/vol/vol1" gives an empty string here while
            // SmSnap.SetVol accepts it. "/vol/vol1/lun1.lun" with "new" gives
            // "/vol/new/lun1.lun".
            String strRetVal = string.Empty;

            if (string.IsNullOrEmpty(lunpath) || string.IsNullOrEmpty(replaceVolume))
            {
                return String.Empty;
            }

            String[] ret = lunpath.Split('/');
            if (ret == null || ret.Length < 4)
            {
                return String.Empty;
            }

            ret[2] = replaceVolume;
            for (int i = 0; i < ret.Length; i++)
            {
                strRetVal += ret[i];
                if (i < ret.Length - 1)
                    strRetVal += '/';
            }
            return strRetVal;
        }

        /// <summary>
        /// The volume name is filer:volume name
        /// </summary>

        public String Volume
        {
            get
            {
                try
                {
                    // Builds the lowercased filer:volume key, so filer F1 and volume Vol1 give
                    // f1:vol1; a null field throws and yields an empty string.
                    // SmObjVolumeInfo.VolumeExists matches against this form.
                    return strFiler.ToLower() + ":" + strVolume.ToLower();
                }
                catch (System.Exception)
                {
                    return String.Empty;

                }

            }
        }

          /// <summary>
        /// The volume guid is arbitrary, set and get
        /// </summary>
        public String VolumeGuid
        {
            get { return strVolumeGuid; }
            set { strVolumeGuid = value; }

        }
        /// <summary>
        /// The mountpoint is arbitrary, set and get
        /// </summary>
        public String MountPoint
        {
            get { return strMountPoint; }
            set { strMountPoint = value; }

        }

        /// <summary>
        /// Return the string description of the object
        /// </summary>
        /// <returns></returns>
        public string GetDescription()
        {

            // Includes every field, unlike equality, which reads only filer and volume.
            return "Filer: " + strFiler + " Volume: " + strVolume +
                " LunPath: " + strLUNPath + " VolumeGuid: " + strVolumeGuid + " Moun tpoint: " + strMountPoint;
        }
        /// <summary>
        /// Implements the IComparable
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public Int32 CompareTo(Object obj)
        {

            // A null or non-SmVolume argument returns 1; otherwise 0 when filer and volume match
            // ignoring case and -1 for any other pair, so this tells equal from unequal without
            // giving an order.
            var other = obj as SmVolume;
            if (other == null)
            {
                return 1;
            }

            if (strFiler.ToLower() == other.strFiler.ToLower() &&
                strVolume.ToLower() == other.strVolume.ToLower())
            {
                return 0;
            }

            return -1;
        }
        /// <summary>
        /// Compares the value to see if two volumes are same
        /// </summary>
        /// <param name="vol1"></param>
        /// <param name="vol2"></param>
        /// <returns></returns>
        public static bool operator ==(SmVolume vol1, SmVolume vol2)
        {

            // Equals and GetHashCode are not overridden here, so List.Contains and dictionary keys
            // compare SmVolume by reference, not through this operator.
            try
            {
                // The reference check first covers two nulls and the same object without touching
                // fields.
                if (object.ReferenceEquals(vol1, vol2))
                {
                    return true;
                }

                // Casting to object compares references, avoiding a recursive call back into this
                // operator.
                if ((object)vol1 == null || (object)vol2 == null)
                {
                    return false;
                }

                // Only filer and volume count: F1 with Vol1 equals f1 with vol1 whatever the LUN
                // paths or guids.
                if (vol1.strFiler.ToLower() == vol2.strFiler.ToLower() &&
                    vol1.strVolume.ToLower() == vol2.strVolume.ToLower())
                {
                    return true;
                }

                return false;
            }
            catch (System.Exception )
            {
                return false;
            }


        }

        public static bool operator !=(SmVolume vol1, SmVolume vol2)
        {
            // Same steps as == with every answer inverted, including the catch returning true.
            try
            {
                if (object.ReferenceEquals(vol1, vol2))
                {
                    return false;
                }

                if ((object)vol1 == null || (object)vol2 == null)
                {
                    return true;
                }

                if (vol1.strFiler.ToLower() == vol2.strFiler.ToLower() &&
                    vol1.strVolume.ToLower() == vol2.strVolume.ToLower())
                {
                    return false;
                }

                return true;
            }
            catch (System.Exception )
            {
                return true;
            }

        }
        //Operator overloading section end


    }
    /// <summary>
    /// A collection of volumes
    /// </summary>
    public class SmVolumes
    {

        public SmVolumes() { }

        public SmVolumes(List<SmVolume> vols)
        {

            // Keeps the caller's list itself, so both see later changes; passing null leaves
            // volumes null, which VolumeExists checks for.
            volumes = vols;
        }

        public List<SmVolume> volumes = new List<SmVolume>();

    }
    //HIGH LEVEL VOLUMES Start
    /// <summary>
    /// A smobject and volumeinfo pair
    /// </summary>
    public class SmObjVolumeInfo
    {
        /// <summary>
        /// Check if a volume does exists in the SmObjInfo
        /// </summary>
        /// <param name="strVol">Volume to lookfor</param>
        /// <returns></returns>
        public Boolean VolumeExists(String strVol)
        {
            try
            {
                // An empty or null name, or no volumes, answers false without scanning.
                if (string.IsNullOrEmpty(strVol))
                {
                    return false;
                }

                if (vols == null || vols.volumes == null || vols.volumes.Count <= 0)
                {
                    return false;
                }

                foreach (var volume in vols.volumes)
                {

                    // strVol must be in filer:volume form, because SmVolume.Volume returns that:
                    // F1:Vol1 matches filer f1 with volume VOL1. A null entry in the list throws,
                    // and the catch returns false.
                    if (volume.Volume.ToLower() == strVol.ToLower())
                    {
                        return true;
                    }
                }

                return false;

            }
            catch (System.Exception )
            {
                return false;
            }

        }
        /// <summary>
        /// The object
        /// </summary>
        public SmObject obj;
        /// <summary>
        /// Related object info
        /// </summary>
        public List<SmObjVolumeInfo> lstCoObjects;
        /// <summary>
        /// Volumes related to the object
        /// </summary>
        public SmVolumes vols = new SmVolumes();

        public override string ToString()
        {

            StringBuilder strBldrOut = new StringBuilder();

            strBldrOut.Append("SmObject ID  = ");
            // obj is dereferenced without a check, so ToString needs obj set; the volumes are
            // printed one entry per line.
            strBldrOut.Append(obj.Id);

            strBldrOut.Append(" , SmObject Name = ");
            strBldrOut.Append(obj.Name);

            strBldrOut.Append(", SmObjectHost = ");
            strBldrOut.Append(obj.Host);

            strBldrOut.Append(Environment.NewLine);

                foreach (SmVolume vol in vols.volumes)
                {
                    strBldrOut.Append("SmVolumes volume = ");
                    strBldrOut.Append(vol.Volume);

                    strBldrOut.Append(", SmVolumes volume guid = ");
                    strBldrOut.Append(vol.VolumeGuid);

                    strBldrOut.Append(Environment.NewLine);
                }
            

            if (lstCoObjects != null && lstCoObjects.Count > 0)
            {
                strBldrOut.Append(" lstCoObjects  ");
                strBldrOut.Append(Environment.NewLine);

                // Each co-object appends its own ToString, which in turn prints its co-objects, so
                // nesting of any depth is flattened into one string.
                foreach (SmObjVolumeInfo objvolinfo in lstCoObjects)
                {

                    strBldrOut.Append(objvolinfo.ToString());

                }

            }
            return strBldrOut.ToString();
        }
        public SmObjVolumeInfo()
        {


        }
    }
    /// <summary>
    /// A grouping of volume and related objects
    /// </summary>
    public class SmVolumeGroupInfo
    {
        public string GetDescription()
        {
            try
            {
                String strRelatedObjectsDescription = String.Empty;
                // Joins each object's description followed by a space, then brackets the lot:
                // descriptions A and B give [A B ], an empty list gives []. Any exception, such as
                // a null obj, returns an empty string.
                foreach (var objinfo in objInfo)
                {
                    strRelatedObjectsDescription = strRelatedObjectsDescription + objinfo.obj.GetDescription() + " ";

                }
                strRelatedObjectsDescription = "[" + strRelatedObjectsDescription + "]";
                return strRelatedObjectsDescription;
            }
            catch (System.Exception )
            {
                return string.Empty;
            }

        }

        public List<SmObject> GetSmObjects()
        {

            List<SmObject> objects = new List<SmObject>();
            // One entry per objInfo item, in order; null obj values are copied as they are.
            foreach (var objinfo in objInfo)
            {
                objects.Add(objinfo.obj);
            }

            return objects;
        }

        public override string ToString()
        {
            StringBuilder strBldrOut = new StringBuilder();

            strBldrOut.Append("Id  = ");
            strBldrOut.Append(id);
            strBldrOut.Append(Environment.NewLine);
            // Each volume info is followed by an extra newline, separating entries.
            foreach (SmObjVolumeInfo objvolinfo in objInfo)
            {
                strBldrOut.Append(objvolinfo.ToString());
                strBldrOut.Append(Environment.NewLine);
            }


            return strBldrOut.ToString();
        }
        /// <summary>
        /// Id of the volume group
        /// </summary>
        public Guid id;
        /// <summary>
        /// Grouping of a volume and related SMObjects
        /// </summary>
        public List<SmObjVolumeInfo> objInfo = new List<SmObjVolumeInfo>();

        public SmVolumeGroupInfo()
        {
            // Each group gets a new random Guid at construction.
            this.id = Guid.NewGuid();
        }
    }
    //HIGH LEVEL VOLUMES END
}
