using System.Runtime.Serialization;

namespace SMCoreContracts
{
    public partial class SmUser
    {
        /// <summary>
        /// The user's pass phrase, encrypted under the user name (SnapManager.Rbac.SmEncryption).
        /// </summary>
        [DataMember(Order = 14)]
        public string Passphrase { get; set; }
    }
}
