#pragma warning disable 1591

namespace SMCoreContracts
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SDSnapshotCanCreateFlexClone", IsWrapped=true)]
    public class SDSnapshotCanCreateFlexCloneRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Name")]
        public string[] MountPoints;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Order=1)]
        public bool AbortOnError;
        
        public SDSnapshotCanCreateFlexCloneRequest()
        {
        }
        
        public SDSnapshotCanCreateFlexCloneRequest(string[] MountPoints, bool AbortOnError)
        {
            this.MountPoints = MountPoints;
            this.AbortOnError = AbortOnError;
        }
    }
}
