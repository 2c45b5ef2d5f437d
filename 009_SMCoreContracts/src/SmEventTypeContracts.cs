/*
 * Defines event severities and event kinds for data-contract messages, both numbered from 1 rather
 * than 0. Event kinds come in start, complete and error triples for backup, restore, clone, verify
 * and clone delete. Policies and datasets each get a create, update and delete triple.
 */
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmEventLevel
    {
        /// <summary>
        /// No member is 0, so default(SmEventLevel) names no level; Warning is 2 and Error is 3.
        /// </summary>
        [EnumMemberAttribute()]
        Information = 1,
        [EnumMemberAttribute()]
        Warning,
        [EnumMemberAttribute()]
        Error
    }


    [SerializableAttribute()]
    [DataContractAttribute(Namespace = "")]
    public enum SmEventTypeEnum
    {
        /// <summary>
        /// Numbered 1 to 21 in declaration order; for example, RestoreError is 6 and
        /// CloneDeleteError is 21.
        /// </summary>
        [EnumMemberAttribute()]
        BackupStart = 1,
        [EnumMemberAttribute()]
        BackupComplete,
        [EnumMemberAttribute()]
        BackupError,
        [EnumMemberAttribute()]
        RestoreStart,
        [EnumMemberAttribute()]
        RestoreComplete,
        [EnumMemberAttribute()]
        RestoreError,
        [EnumMemberAttribute()]
        CloneStart,
        [EnumMemberAttribute()]
        CloneComplete,
        [EnumMemberAttribute()]
        CloneError,
        [EnumMemberAttribute()]
        VerifyStart,
        [EnumMemberAttribute()]
        VerifyComplete,
        [EnumMemberAttribute()]
        VerifyError,
        [EnumMemberAttribute()]
        PolicyCreate,
        [EnumMemberAttribute()]
        PolicyUpdate,
        [EnumMemberAttribute()]
        PolicyDelete,
        [EnumMemberAttribute()]
        DataSetCreate,
        [EnumMemberAttribute()]
        DataSetUpdate,
        [EnumMemberAttribute()]
        DataSetDelete,
        [EnumMemberAttribute()]
        CloneDeleteStart,
        [EnumMemberAttribute()]
        CloneDeleteComplete,
        [EnumMemberAttribute()]
        CloneDeleteError
    }
}
