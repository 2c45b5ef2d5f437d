/*
 * Maps a service contract interface to its .svc file through a static table, builds a localhost
 * endpoint URL from the binding scheme, the project name and that file, opens a WCF channel, runs
 * the caller's action on it, then closes the channel and its factory. When UseWebService is false,
 * no channel is built and the action receives default(T), which is null for interface contracts.
 * ServiceLocator keeps one process-wide IServiceManager, which must be registered before
 * ServiceManager is read.
 */
#region

using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

#endregion

namespace SnapManager.SMSProxy
{
    public class ProxyServiceManager<T1> : IServiceManager
    {
        #region Fields

        /// <summary>
        /// Path segment placed between the host and the service file in every URL built by GetURL
        /// except the net.msmq one.
        /// </summary>
        private static string ProjectName = "CSMService";

        /// <summary>
        /// Each entry pairs an interface's simple type name, as typeof(T).Name returns it, with the
        /// .svc file that hosts it.
        /// </summary>
        private static ServiceParams storageSVC = new ServiceParams("IStorage", "StorageService.svc");
        private static ServiceParams adminSVC = new ServiceParams("IAdmin", "AdminService.svc");
        private static ServiceParams provisionSVC = new ServiceParams("IProvision", "ProvisionService.svc");
        private static ServiceParams InventorySVC = new ServiceParams("IInventory", "InventoryService.svc");
        private static ServiceParams snapmirrorSVC = new ServiceParams("ISnapmirror", "SnapmirrorService.svc");
        private static ServiceParams loginSVC = new ServiceParams("ILogin", "LoginService.svc");

        private static ServiceParams jobStatusSVC = new ServiceParams("IJobStatus", "JobStatusSVC.svc");
        private static ServiceParams jobManagementSVC = new ServiceParams("IJobManagement", "JobManagementSVC.svc");

        /// <summary>
        /// Searched by FindSVCByInterfaceName; an interface missing from this list makes
        /// InvokeService return false without opening a channel.
        /// </summary>
        private static List<ServiceParams> WCFServices = new List<ServiceParams>
        {
            storageSVC,
            adminSVC,
            provisionSVC,
            InventorySVC,
            snapmirrorSVC,
            loginSVC,
            jobStatusSVC,
            jobManagementSVC
        };

        #endregion

        #region API

        /// <summary>
        /// Builds a new ChannelFactory on every call, so nothing is cached between invocations;
        /// the caller closes the factory it gets back.
        /// </summary>
        public static T GetChannelFactory<T>(string SVCName, WCFBinding bindingType, out ChannelFactory<T> channelFactory)
        {
            var binding = ProxyHelper.GetBinding(bindingType);

            // The binding's Scheme picks both the URL prefix and, for net.msmq, a fixed queue
            // address.
            var endpointURL = GetURL(SVCName, binding.Scheme);
            var endpointAddress = new EndpointAddress(endpointURL);

            channelFactory = new ChannelFactory<T>(binding, endpointAddress);

            // The factory goes out through channelFactory and stays open; the caller must close it
            // after the channel.
            return channelFactory.CreateChannel();
        }

        public static void CloseChannel<T>(T channel)
        {
            // Relies on the proxy implementing IChannel, which channels from
            // ChannelFactory.CreateChannel do.
            var commChannel = channel as IChannel;
            // A faulted channel cannot be closed, only aborted.
            if (commChannel.State == CommunicationState.Faulted)
            {
                commChannel.Abort();
            }
            else
            {
                commChannel.Close();
            }
        }

        public bool InvokeService<T>(Action<T> ActionOnService, out string errorMessage,
            WCFBinding binding = WCFBinding.wsHttpBinding)
        {
            // Stays empty unless the action throws.
            errorMessage = string.Empty;
            if (ActionOnService == null)
            {
                return false;
            }

            // Null for interface contracts; the non-web path passes this straight to the action.
            var svcCallProxy = default(T);

            // Exceptions are turned into errorMessage and the method still returns true, so true
            // means "action ran", not "action succeeded".
            if (UseWebService == false)
            {
                try
                {
                    ActionOnService(svcCallProxy);
                }
                catch (Exception e)
                {
                    errorMessage = e.Message;
                }
                return true;
            }
            
            // Gives the name without its namespace, for example IStorage, and must match
            // InterfaceName exactly, since == is case-sensitive.
            string interfaceName = typeof(T).Name;

            var svcParams = FindSVCByInterfaceName(interfaceName);

            if (svcParams == null)
            {
                return false;
            }

            ChannelFactory<T> channelFactory;
            // Called outside the try, so a failure building the binding or channel propagates to
            // the caller instead of landing in errorMessage.
            svcCallProxy = GetChannelFactory<T>(svcParams.SVCName, binding, out channelFactory);

            try
            {
                ActionOnService(svcCallProxy);
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }
            finally
            {
                // Closes the channel and its factory even when the action threw, so each call owns
                // and releases exactly one channel and one factory.
                CloseChannel(svcCallProxy);
                channelFactory.Close();
            }

            return true;
        }

        public ServiceParams FindSVCByInterfaceName(string interfaceName)
        {
            // List.Find returns null when no entry matches, which InvokeService treats as an
            // unknown service.
            return WCFServices.Find(p => p.InterfaceName == interfaceName);
        }

        /// <summary>
        /// Placeholders are {0} scheme, {1} ProjectName and {2} service file; net.msmq queues get
        /// an extra private segment.
        /// </summary>
        private static string GetURLFormat(string bindingScheme)
        {
            string stEndpointURL;
            switch (bindingScheme)
            {
                case "net.msmq":
                    stEndpointURL = "{0}://localhost/private/{1}/{2}";
                    break;

                default:
                    stEndpointURL = "{0}://localhost/{1}/{2}";
                    break;
            }
            return stEndpointURL;
        }

        public static string GetURL(string svcName, string svcBindingScheme)
        {
            // The scheme is compared case-insensitively, and this address ignores svcName, so
            // every net.msmq call goes to the same job status queue.
            if (svcBindingScheme.ToLower().Equals("net.msmq"))
            {
                return String.Format("net.msmq://{0}/private/JobStatusService/JobStatus.svc", "jobstatus-host.example");
            }
            string stEndpointURL = string.Empty;

            stEndpointURL = string.IsNullOrEmpty(stEndpointURL.Trim()) ? string.Format(GetURLFormat(svcBindingScheme), svcBindingScheme, ProjectName, svcName) : string.Format("{0}{1}", stEndpointURL, svcName);

            return stEndpointURL;
        }
        #endregion

        public bool UseWebService
        {
            get { return useWebService; }
            set { useWebService = value; }
        }

        /// <summary>
        /// Defaults to true, so WCF channels are used until a caller sets it to false.
        /// </summary>
        private bool useWebService = true;
    }



    //============DataTypes=============//

    public class ServiceParams
    {
        #region Properties

        public string InterfaceName { get; private set; }

        public string SVCName { get; private set; }

        #endregion

        #region Ctor

        public ServiceParams(string interfaceName, string svcname)
        {
            InterfaceName = interfaceName;
            SVCName = svcname;
        }

        #endregion
    }


    //===================Locator=========================

    public class ServiceLocator
    {
        #region Fields

        /// <summary>
        /// Single shared slot; a later RegisterService replaces the earlier manager for all
        /// callers.
        /// </summary>
        private static IServiceManager m_ServiceMgr;

        #endregion

        #region Properties

        public static IServiceManager ServiceManager
        {
            get
            {
                // Reading before any registration, or after registering null, throws instead of
                // returning null.
                if (m_ServiceMgr == null)
                {
                    throw new NotImplementedException("Please register the service before calling");
                }
                return m_ServiceMgr;
            }
        }

        #endregion

        #region API

        public static void RegisterService(IServiceManager srvsMgr)
        {
            m_ServiceMgr = srvsMgr;
        }

        #endregion
    }
}
