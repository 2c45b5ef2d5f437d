/*
 * Defines the request and response messages for the create, modify, delete and get run-as account
 * operations, each carrying SmAuth data. The create, modify, delete and get requests each hold one
 * SmAuth. The get response returns a list, and the modify and delete responses add nothing to
 * SmResponse.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    /// <summary>
    ///     Create run as account
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmCreateRunAsAccountRequest : SmRequest
    {
        /// <summary>
        /// Creating Auth here only helps code that builds the message. DataContractSerializer does
        /// not run this constructor when reading, so an Auth element missing from incoming XML
        /// leaves the property null.
        /// </summary>
        public SmCreateRunAsAccountRequest()
        {
            Auth = new SmAuth();
        }

        /// <summary>
        /// Order 0 places Auth first among this class's own members, after any members serialized
        /// from the SmRequest base.
        /// </summary>
        [DataMember(Order = 0)]
        public SmAuth Auth { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmCreateRunAsAccountResponse : SmResponse
    {
        public SmCreateRunAsAccountResponse()
        {
            Auth = new SmAuth();
        }

        [DataMember(Order = 0)]
        public SmAuth Auth { get; set; }
    }

    /// <summary>
    ///     Modify RunAs Entry
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmModifyRunAsAccountRequest : SmRequest
    {
        public SmModifyRunAsAccountRequest()
        {
            Auth = new SmAuth();
        }

        [DataMember(Order = 0)]
        public SmAuth Auth { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmModifyRunAsAccountResponse : SmResponse
    {
        /// <summary>
        /// Carries only what SmResponse defines; the empty constructor adds no state.
        /// </summary>
        public SmModifyRunAsAccountResponse()
        {
        }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmDeleteRunAsAccountRequest : SmRequest
    {
        public SmDeleteRunAsAccountRequest()
        {
            Auth = new SmAuth();
        }

        [DataMember(Order = 0)]
        public SmAuth Auth { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmDeleteRunAsAccountResponse : SmResponse
    {
        public SmDeleteRunAsAccountResponse()
        {
        }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmGetRunAsAccountRequest : SmRequest
    {
        public SmGetRunAsAccountRequest()
        {
            Auth = new SmAuth();
        }

        [DataMember(Order = 0)]
        public SmAuth Auth { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "")]
    public class SmGetRunAsAccountResponse : SmResponse
    {
        public SmGetRunAsAccountResponse()
        {
            // A response that is built but never filled serializes Auths as an empty element
            // rather than a nil one.
            Auths = new List<SmAuth>();
        }

        [DataMember(Order = 0)]
        public List<SmAuth> Auths { get; set; }
    }
}
