/*
 * Serializable request contract with no members beyond those inherited from SmRequest.
 */
using System;
using System.Runtime.Serialization;
using SMCoreContracts;

#region Using Directives
#endregion

namespace SnapMgrContracts
{
    [Serializable]
    [DataContract]
    public class SmGetDomainRequest : SmRequest
    {
	}
}
