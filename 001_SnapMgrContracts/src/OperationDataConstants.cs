/*
 * Key names for operation data values, kept as public static strings that can be reassigned at run
 * time.
 */
using System.ServiceModel;
using System.ComponentModel.DataAnnotations;

namespace SnapMgrContracts
{
    public static class OperationDataConstants
    {
        public static string START_VM = "StartVM";
        public static string VERIFY_VM_CONFIG = "VerifyVMConfig";
        public static string CMD_TO_RUN = "CmdToRun";
        public static string CMD_ARGS = "CmdArgs";
    }
}
