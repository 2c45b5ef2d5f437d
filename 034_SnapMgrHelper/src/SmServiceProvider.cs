/*
 * Hosts the runtime type of this object as a WCF service. Start builds a ServiceHost for GetType()
 * and opens it. Both Stop overloads close the host, fall back to Abort if Close throws, and then
 * clear it. No endpoints are added here, so they come from whatever configuration ServiceHost
 * reads for that type. Pause and Ping do nothing.
 */
using System;
using SnapMgrContracts;
using SMCoreContracts;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;


namespace SnapMgrHelper
{
    public class SmServiceProvider : ISmServiceProvider
    {
        #region Interface 

        /// <summary>
        /// The host is created from a type rather than an instance, so WCF creates its own service
        /// instances, separate from this provider object.
        /// </summary>
        public void Initialize(SmContext context)
        {
            serviceContext = context; 
            serviceHost = new ServiceHost(this.GetType());
        }
        /// <summary>
        /// Open is not wrapped in a try, so a failure to open reaches the caller with serviceHost
        /// still set.
        /// </summary>
        public void Start(SmContext context)
        {
            Initialize(context);
            
            if (serviceHost != null)
            {                
                serviceHost.Open();
            }    
        }
        /// <summary>
        /// If Close throws, Abort tears the host down without waiting, and any error from Abort is
        /// only logged. serviceHost is cleared in every case, so a later Stop does nothing.
        /// </summary>
        public void Stop(SmContext context)
        {
            if (serviceHost != null)
            {
                try
                {
                    serviceHost.Close();
                }
                catch (Exception e)
                {
                    LogManager.LogEx("Exception in ServiceHost.Close()", e);
                    try
                    {
                        serviceHost.Abort();
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogEx("Exception in ServiceHost.Abort()", ex);
                    }
                }
            }
            serviceHost = null;
        }
        /// <summary>
        /// Works like Stop, but timeout limits how long Close may wait before the fallback to
        /// Abort.
        /// </summary>
        public void Stop(SmContext context, TimeSpan timeout)
        {
            if (serviceHost != null)
            {
                try
                {
                    serviceHost.Close(timeout);
                }
                catch (Exception e)
                {
                    LogManager.LogEx("Exception in ServiceHost.Close()", e);
                    try
                    {
                        serviceHost.Abort();
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogEx("Exception in ServiceHost.Abort()", ex);
                    }
                }
            }
            serviceHost = null;
        }
        public void Pause(SmContext context)
        {
            
        }
        public void Ping()
        {
        }
        public SmServiceInfo ServiceInfo
        {
            get 
            {
                return this.serviceInfo;
            }
            set
            {
                this.serviceInfo = value; 
            }
        }
        #endregion

        /// <summary>
        /// State shared with derived types: the context from Initialize, the current host (null
        /// before Start and after Stop), and the info set through ServiceInfo.
        /// </summary>
        protected SmContext serviceContext;
        protected ServiceHost serviceHost;
        protected SmServiceInfo serviceInfo;
    }
}
