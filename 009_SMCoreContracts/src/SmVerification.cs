/*
 * Data contracts for backup verification: registering, listing and unregistering verification
 * servers, asking for backups to be verified, recording verification results and requesting
 * cleanup afterwards. Each operation pairs a request type derived from SmRequest with a response
 * derived from SmResponse. Server descriptions travel inside SmVerificationServerInfo lists. Every
 * type carries an empty data-contract namespace and is marked Serializable, so the same objects
 * can go through the data-contract serializer and the XML or binary serializers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// A host registered to verify backups: where it mounts them and how many jobs it runs at once.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmVerificationServer : SmObject
    {
        [DataMember(Order = 0)]
        public string VerificationServerName { get; set; }

        [DataMember(Order = 1)]
        public string Description { get; set; }

        [DataMember(Order = 2)]
        public string MountPointDir { get; set; }

        [DataMember(Order = 3)]
        public bool MountUseDrvAvail { get; set; }

        /// <summary>
        /// Nullable, so a limit that was never set stays distinct from a limit of 0.
        /// </summary>
        [DataMember(Order = 4)]
        public int? MaxJobCount { get; set; }

        [DataMember(Order = 5)]
        public SmPluginInfo VerifySvrPlugin { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmVerificationServerInfo
    {
        /// <summary>
        /// New instances get an empty list, so servers can be added at once. The data-contract
        /// serializer does not run this constructor, so a deserialized instance whose message lacks
        /// the list has it null.
        /// </summary>
        public SmVerificationServerInfo()
        {
            VerifySvrs = new List<SmVerificationServer>();
        }

        [DataMember(Order = 0)]
        public List<SmVerificationServer> VerifySvrs { get; set; }
    }

    /// <summary>
    /// A verification mounts the backups as a clone does, so it is a clone request with the
    /// verification settings added; CloneConfiguration says where the backups are mounted (an
    /// SmCloneConfiguration).
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmVerifyBackupRequest : SmCreateCloneRequest
    {
        /// <summary>
        /// The data-contract serializer writes base-class members first, so these two members
        /// follow all members of SmCreateCloneRequest even though this one has Order 0.
        /// </summary>
        [DataMember(Order = 0)]
        public int NumBackups { get; set; }

        /// <summary>
        /// No constructor sets this list, so it stays null until it is assigned.
        /// </summary>
        [DataMember(Order = 1)]
        public List<string> BackupPolicyNames { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmVerifyBackupResponse : SmResponse
    {
        public SmVerifyBackupResponse()
        {
            Backups = new List<SmBackupInfo>();
        }

        [DataMember(Order = 0)]
        public List<SmBackupInfo> Backups { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRegisterVerifyResultRequest : SmRequest
    {
        public SmRegisterVerifyResultRequest()
        {
            Backups = new List<SmBackupInfo>();
        }

        [DataMember(Order = 0)]
        public List<SmBackupInfo> Backups { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRegisterVerifyResultResponse : SmResponse
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmPostVerificationCleanupRequest : SmRequest
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmPostVerificationCleanupResponse : SmResponse
    {
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRegisterVerificationServerRequest : SmRequest
    {
        /// <summary>
        /// The element name on the wire is the property name, lower-case as written, so renaming
        /// the property changes the contract.
        /// </summary>
        [DataMember(Order = 0)]
        public SmVerificationServer verifySvr { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmRegisterVerificationServerResponse : SmResponse
    {
        [DataMember(Order = 0)]
        public SmVerificationServer verifySvr { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetVerificationServerRequest : SmRequest
    {
        public SmGetVerificationServerRequest()
        {
            // Pre-filled with an empty server list, so a caller can add servers to
            // VerifySvrInfo.VerifySvrs without null checks.
            VerifySvrInfo = new SmVerificationServerInfo();
        }

        [DataMember(Order = 0)]
        public SmVerificationServerInfo VerifySvrInfo { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetVerificationServerResponse : SmResponse
    {
        /// <summary>
        /// Unlike the request, no constructor fills this, so it is null until the response is
        /// populated.
        /// </summary>
        [DataMember(Order = 0)]
        public SmVerificationServerInfo VerifySvrInfo { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmUnRegisterVerificationServerRequest : SmRequest
    {
        public SmUnRegisterVerificationServerRequest()
        {
            VerifySvrInfo = new SmVerificationServerInfo();
        }

        [DataMember(Order = 0)]
        public SmVerificationServerInfo VerifySvrInfo { get; set; }
    }

    [DataContract(Namespace = "")]
    [Serializable]
    public class SmUnRegisterVerificationServerResponse : SmResponse
    {
    }
}
