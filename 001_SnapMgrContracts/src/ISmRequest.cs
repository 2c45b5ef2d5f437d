/*
 * Members every request carries: the context, the job and the role name.
 */
using System;
using SMCoreContracts;

namespace SnapMgrContracts
{
    public interface ISmRequest
    {
        SmContext Context { get; set; }
        SmJob Job { get; set; }
        String RoleName { get; set; }
    }
}
