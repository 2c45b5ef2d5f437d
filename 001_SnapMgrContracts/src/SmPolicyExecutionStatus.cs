/*
 * Tracks one policy's execution status, starting idle with an empty policy name and a new result.
 */
using System.Xml.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    public class SmPolicyExecutionStatus
    {
        public SmStatus status = SmStatus.eIdle;
        public string strPolicy = string.Empty;
        public SMResult smResult = new SMResult();
    }
}
