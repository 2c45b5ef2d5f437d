/*
 * Selects script environment variables by script type and operation type. Both are enums, so unset
 * values are sent as their zero values.
 */
using System.Runtime.Serialization;
using System;

namespace SMCoreContracts
{
    [DataContract(Namespace = "")]
    [Serializable]
    public class SmGetScriptEnvironmentVariablesRequest : SmRequest
    {
        public SmGetScriptEnvironmentVariablesRequest()
        {
        }

        [DataMember(Order = 0)]
        public SmScriptType ScriptType { get; set; }

        [DataMember(Order = 1)]
        public SmOperationType OperationType { get; set; }
    }
}
