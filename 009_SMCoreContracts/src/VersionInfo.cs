using System;
#region Common Includes
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using SMCoreContracts;
#endregion Common Includes

namespace SMCoreContracts
{
    [GeneratedCode("svcutil", "3.0.4506.2152")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [Serializable]
    [XmlType]
    public class VersionInfo
    {
        private uint majorVersionField;

        private bool majorVersionFieldSpecified;

        private uint minorVersionField;

        private bool minorVersionFieldSpecified;

        private uint subMinorVersionField;

        private bool subMinorVersionFieldSpecified;

        private uint buildNumberField;

        private bool buildNumberFieldSpecified;

        private string buildNameField;

        public override System.String ToString()
        {
            return System.String.Format("{0}.{1}.{2}.{3}", MajorVersion, MinorVersion, BuildNumber, SubMinorVersion);
        }

        [XmlElement(Order = 0)]
        public uint MajorVersion
        {
            get
            {
                return this.majorVersionField;
            }
            set
            {
                this.majorVersionField = value;
            }
        }

        [XmlIgnore]
        public bool MajorVersionSpecified
        {
            get
            {
                return this.majorVersionFieldSpecified;
            }
            set
            {
                this.majorVersionFieldSpecified = value;
            }
        }

        [XmlElement(Order = 1)]
        public uint MinorVersion
        {
            get
            {
                return this.minorVersionField;
            }
            set
            {
                this.minorVersionField = value;
            }
        }

        [XmlIgnore]
        public bool MinorVersionSpecified
        {
            get
            {
                return this.minorVersionFieldSpecified;
            }
            set
            {
                this.minorVersionFieldSpecified = value;
            }
        }

        [XmlElement(Order = 2)]
        public uint SubMinorVersion
        {
            get
            {
                return this.subMinorVersionField;
            }
            set
            {
                this.subMinorVersionField = value;
            }
        }

        [XmlIgnore]
        public bool SubMinorVersionSpecified
        {
            get
            {
                return this.subMinorVersionFieldSpecified;
            }
            set
            {
                this.subMinorVersionFieldSpecified = value;
            }
        }

        [XmlElement(Order = 3)]
        public uint BuildNumber
        {
            get
            {
                return this.buildNumberField;
            }
            set
            {
                this.buildNumberField = value;
            }
        }

        [XmlIgnore]
        public bool BuildNumberSpecified
        {
            get
            {
                return this.buildNumberFieldSpecified;
            }
            set
            {
                this.buildNumberFieldSpecified = value;
            }
        }

        [XmlElement(Order = 4)]
        public string BuildName
        {
            get
            {
                return this.buildNameField;
            }
            set
            {
                this.buildNameField = value;
            }
        }
    }
}
