/*
 * Empty request contract for asking whether the Hyper-V role is enabled; it carries no parameters.
 */
namespace SMCoreContracts.Virtualization
{
    using System;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    [Serializable]
    [DataContract]
    public class SDIsHyperVRoleEnabledRequest
    {
    }
}
