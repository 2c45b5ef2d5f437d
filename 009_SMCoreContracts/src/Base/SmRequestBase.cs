using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    /// What every request carries: the calling host, the job it runs under, the user, and the
    /// server it is meant for.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmRequestBase
    {
        public SmRequestBase()
        {
            HostEx = new SmHost();
            Job = new SmJob();
        }

        /// <summary>
        /// Takes over host, job, user and target server of another request; a null one leaves the defaults.
        /// </summary>
        public SmRequestBase(SmRequestBase smRequestBase)
            : this()
        {
            if (smRequestBase == null)
            {
                return;
            }
            HostEx = smRequestBase.HostEx;
            Job = smRequestBase.Job;
            UserOperationContext = smRequestBase.UserOperationContext;
            TargetServerUrl = smRequestBase.TargetServerUrl;
            RequestID = smRequestBase.RequestID;
        }

        [DataMember(Order = 0)]
        public SmHost HostEx { get; set; }

        [DataMember(Order = 1)]
        public SmJob Job { get; set; }

        [DataMember(Order = 2)]
        public SmUserOperationContext UserOperationContext { get; set; }

        [DataMember(Order = 3)]
        public string TargetServerUrl { get; set; }

        /// <summary>
        /// Id of the job the request is sent for.
        /// </summary>
        [DataMember(Order = 4)]
        public long RequestID { get; set; }
    }
}
