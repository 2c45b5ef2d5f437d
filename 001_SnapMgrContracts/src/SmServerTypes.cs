using System;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.Collections.Generic;
using SnapMgrContracts;

namespace SnapMgrContracts
{
    [Serializable]
    [DataContract]
    //This is struct we declared in snMount.h here modified as class to identify 
    //changes as per management studio requirements
    public class MountInfo : object
    {
        [DataMember]
        public string szMountPoint;
        public MountInfo()
		{
        }
	}
    [Serializable]
    [DataContract]
    //This is struct we modified filer details
    public class FilerIPAddress : object
    {
        [DataMember]
        public string szIPAddress;
        public FilerIPAddress()
        {
        }
    }
    [DataContract]
    public class SnapListPerLUN
    {
      
        [DataMember]
        public string szDrive;
        [DataMember]
        public UInt32 hr;
        [DataMember]
        public string szErrorDesc;
        [DataMember]
        public BlockInfo blockinfo;  //For our module is disk usage 
        [DataMember]
        public List<SnapSVCStat3> buffer;
    };


    /// <summary>
    /// BlockInfo has no DataContract attribute, but its members are marked DataMember.
    /// </summary>
    public class BlockInfo
    {
        [DataMember]
        public UInt64 pBlocksUsed;
        [DataMember]
        public UInt64 pBlocksTotal;
        [DataMember]
        public UInt64 pBlocksReserved;
    };

    //This is the class given to Data Agent module and we modified in requiremnet of our module
    [DataContract]
    public class HyperVSystem : object
    {
        [DataMember]
        public M_ESystemModel type;
        [DataMember]
        public bool bServerCore;
        [DataMember]
        public bool bWebServiceSupport;
        [DataMember]
        public string szHostName;
        public HyperVSystem()
        {
        }
    }


    [DataContract]
    public class SnapSVCStat3
    {
        [DataMember]
        public string snapName;
        [DataMember]
        public M_OLD_LARGE_INTEGER modTime;
        [DataMember]
        public M_OLD_ULARGE_INTEGER total;
        [DataMember]
        public M_OLD_ULARGE_INTEGER cum_total;
        [DataMember]
        public string strPercentTotal;
        [DataMember]
        public string strPercentUsed;
        [DataMember]
        public string strDateTime;
        [DataMember]
        public UInt64 busy;
        [DataMember]
        public UInt64 type;
        [DataMember]
        public M_ESnapShotType eTypeOfSnapShot;
    }


    //Ths following two snapshot classes are to used to get new the list in LUN level
    [DataContract]
    public class SnapShotDriveInfo
    {
        [DataMember]
        public bool bSnapshotOK;
        [DataMember]
        public string wszVLD;
        public SnapShotDriveInfo()
        {
        }
    }

    [DataContract]
    public class SnapShotDriveInput
    {
        [DataMember]
        public bool bFailOneAbort;
        [DataMember]
        public bool bSnapSiblings;
        [DataMember]
        public List<SnapShotDriveInfo> pDriveInfo;
        public SnapShotDriveInput()
        {
        }
    }

    [SerializableAttribute]
    [DataContractAttribute]
    public class HyperVVMInfo
    {
        [DataMember]
        public string szName;
        [DataMember]
        public string szGUID;
        [DataMember]
        public M_EHyperV_VM_State eHyperV_VM_state;
    }
}
