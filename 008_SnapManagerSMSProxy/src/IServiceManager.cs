/*
 * Declares the WCF binding choices and the contract for a service manager that runs a caller's
 * action against a service proxy picked by interface type.
 */
#region using

using System;

#endregion

namespace SnapManager.SMSProxy
{
    #region WCFBinding Enum Type

    /// <summary>
    /// WCF Binding and Protocol mappings
    /// </summary>
    public enum WCFBinding
    {
        basicHttpBinding,
        netNamedPipeBinding,
        wsHttpBinding,
        webHttpBinding,
        tcpBinding,
        netMsmqBinding,
        None
    }

    #endregion

    public interface IServiceManager
    {
        #region API

        /// <summary>
        /// Returns whether the action was run; an exception from the action is reported through
        /// errorMessage rather than rethrown.
        /// </summary>
        bool InvokeService<T>(Action<T> ActionOnService, out string errorMessage,
            WCFBinding binding = WCFBinding.wsHttpBinding);

        #endregion

        bool UseWebService { get; set; }
    }
}
