using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// A SnapManager request: the base request plus the plug-in it addresses and the workflow
    /// context that travels with it.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    [KnownType(typeof(SmCreateBackupRequest))]
    [KnownType(typeof(SmVerifyBackupRequest))]
    [KnownType(typeof(SmRecoveryRequest))]
    [KnownType(typeof(SmCreateCloneRequest))]
    [KnownType(typeof(SmDeleteCloneRequest))]
    [KnownType(typeof(SmRestartJobRequest))]
    public class SmRequest : SmRequestBase
    {
        public SmRequest()
        {
            UserOperationContext = new SmUserOperationContext();
            Context = new SmContext();
        }

        public SmRequest(SmRequestBase smRequestBase)
            : base(smRequestBase)
        {
            Context = new SmContext();
        }

        [DataMember(Order = 0)]
        public SmPluginCode PluginCode { get; set; }

        [DataMember(Order = 1)]
        public SmContext Context { get; set; }
    }
}
