/*
 * Defines request and response messages for reading one backup's details and for a backup
 * repository call tied to an application object. Public properties only wrap protected fields, and
 * the fields are what carry DataMember. Because of this, the names on the wire are the field
 * names, and renaming a field changes the contract.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

using SMCoreContracts;

namespace SnapMgrContracts
{
    /// <summary>
    /// DataMember sits on the protected fields rather than on the properties. The properties do
    /// nothing beyond reading and writing those fields.
    /// </summary>
    [DataContract]

    public class SmGetBackupInfoRequest : SmRequest
    {
        #region Constructors

        public SmGetBackupInfoRequest()
        {

        }

        #endregion

        #region Properties

        public string BackupName
        {
            get { return this.strBackupName; }
            set
            {
                this.strBackupName = value;
            }
        }

        public string BackupId
        {
            get { return this.strBackupId; }
            set
            {
                this.strBackupId = value;
            }
        }

        public SmObject AppObject
        {
            get
            { 
                return this.appObject;
            }

            set
            {
                this.appObject = value;
            }
        }

        public System.DateTime BackupTime
        {
            get { return this.timeStamp; }
            set
            {
                this.timeStamp = value;
            }
        }

        #endregion

        /// <summary>
        /// The string.Empty initializers apply only when an instance is constructed in code.
        /// DataContractSerializer skips field initializers during deserialization, so an omitted
        /// member deserializes as null.
        /// </summary>
        [DataMember]
        protected string strBackupName = string.Empty;

        [DataMember]
        protected string strBackupId = string.Empty;
        
        /// <summary>
        /// Left at default(DateTime), which is DateTime.MinValue, unless BackupTime is set.
        /// </summary>
        [DataMember]
        protected DateTime timeStamp;

        [DataMember]
        protected SmObject appObject;
    }

    [DataContract]
    public class SmGetBackupInfoResponse : SmResponse
    {
        #region Constructors

        public SmGetBackupInfoResponse()
        {

        }

        #endregion

        #region Properties

        public SmBackup Backup
        {
            get { return this.backup; }
            set
            {
                this.backup = value;
            }
        }
        
        #endregion

        #region Members

        [DataMember]
        protected SmBackup backup;

        #endregion
    }



    [DataContract]
    public class SmBackupRepositoryRequest : SmRequest
    {
        #region Constructors
        public SmBackupRepositoryRequest()
        {

        }

        /// <summary>
        /// Lets a caller supply the application object at construction; the parameterless
        /// constructor leaves appObject null.
        /// </summary>
        public SmBackupRepositoryRequest(SmObject appObject)
        {
            this.appObject = appObject;
        }

        #endregion       
         
        #region properties
        public SmObject AppObject
        {
            set { this.appObject = value; }
            get { return this.appObject; }
        }

        #endregion

        #region members

        [DataMember]
        protected SmObject appObject;

        #endregion
    }


    /// <summary>
    /// Adds no members of its own beyond SmResponse.
    /// </summary>
    [DataContract]
    public class SmBackupRepositoryResponse : SmResponse
    {
        #region Constructors

        public SmBackupRepositoryResponse() { }


        #endregion
    }
}
