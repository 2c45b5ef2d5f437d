namespace SMCoreContracts
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <summary>
    /// class which gives information on cloned volume's parent volume/snapshot
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("svcutil", "3.0.4506.2152")]
    [DebuggerStepThrough()]
    [XmlType(AnonymousType = true, Namespace = "http://Microsoft.Protection.StorageManager/SMCoreDataModels")]
    public class CloneParentInfo
    {
        #region Members

        private string parentSnapShotNameField;

        private string parentVolumeNameField;

        #endregion

        #region Properties

        /// <summary>
        /// Name of the parent volume's parent snapshot that was used to create the parent volume.
        /// Concatenation of parentVolumeName::parentSnapShotName can be used as the source Volume Name.
        /// </summary>
        [XmlElement(Order = 0)]
        public string ParentSnapShotName
        {
            get
            {
                return this.parentSnapShotNameField;
            }
            set
            {
                this.parentSnapShotNameField = value;
            }
        }

        /// <summary>
        /// Name of the parent volume for this volume.
        /// Concatenation of parentVolumeName::parentSnapShotName can be used as the source Volume Name.
        /// </summary>
        [XmlElement(Order = 1)]
        public string ParentVolumeName
        {
            get
            {
                return this.parentVolumeNameField;
            }
            set
            {
                this.parentVolumeNameField = value;
            }
        }

        #endregion
    }
}
