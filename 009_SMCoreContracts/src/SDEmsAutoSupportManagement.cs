/*
 * WCF service contract with one operation that a web HTTP endpoint also exposes as a POST to the
 * relative path SendEmsAutoSupport.
 */
namespace SMCoreContracts {
    using SDEmsAutoSupportManagementContracts = SMCoreContracts;
    using System;
    
    
    
    [System.ServiceModel.ServiceContractAttribute()]
    public interface SDEmsAutoSupportManagement {

        /// <summary>
        /// The WebInvoke mapping takes effect only when the service is hosted with a web HTTP
        /// binding.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", UriTemplate="SendEmsAutoSupport")]
        SDEmsAutoSupportManagementContracts.SendEmsAutoSupportResponse SendEmsAutoSupport(SDEmsAutoSupportManagementContracts.SendEmsAutoSupportRequest request);
    }
}
