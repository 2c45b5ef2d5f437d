namespace SMCoreContracts
{
    using System.Diagnostics;
    using System.ServiceModel;
    using System.CodeDom.Compiler;

    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [MessageContractAttribute(WrapperName="SDSnapmirrorNotification", IsWrapped=true)]
    public partial class SDSnapmirrorNotification
    {
        [MessageBodyMemberAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public SnapMirrorRelationshipStatus[] SnapMirrorRelationshipStatus;
        
        [MessageBodyMemberAttribute(Order=1)]
        public uint OperationTag;
        
        public SDSnapmirrorNotification()
        {
        }
        
        public SDSnapmirrorNotification(SnapMirrorRelationshipStatus[] SnapMirrorRelationshipStatus, uint OperationTag)
        {
            this.SnapMirrorRelationshipStatus = SnapMirrorRelationshipStatus;
            this.OperationTag = OperationTag;
        }
    }
}
