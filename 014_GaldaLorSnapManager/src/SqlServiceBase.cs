/*
 * Wraps a WCF ServiceHost for the runtime subclass type in the ISmServiceProvider lifecycle. Start
 * builds a new host through Initialize, logs each endpoint address and opens it. The Stop
 * overloads close the shared host field, and the timed one falls back to Abort.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Web.Configuration;
using SnapMgrContracts;
using SMCoreContracts;

namespace GaldaLor.SnapManager
{
    public abstract class SqlServiceBase : ISmServiceProvider
    {
        protected ServiceHost sqlServiceHost;
        #region ISmServiceProvider Members

        public SmServiceInfo ServiceInfo
        {
            get;set;
        }

        #endregion

        #region ISmServiceProvider Members


        public void Initialize(SmContext context)
        {
            // GetType() returns the concrete subclass, so the host serves that class; no base
            // addresses are passed.
            sqlServiceHost = new ServiceHost(GetType(), new Uri[0]);
        }


        public void Start(SMCoreContracts.SmContext context)
        {
            Initialize(context);
            if (sqlServiceHost != null)
            {
                sqlServiceHost.Description.Endpoints.ForEach(ep =>
                {
                    LogUtility.WriteLog(eLogLevel.Info, ep.Address.ToString());
                });
                // Endpoints are logged before Open, so their addresses are written even if opening
                // then throws.
                sqlServiceHost.Open();
            }
        }


        public void Stop(SMCoreContracts.SmContext context)
        {
            if (sqlServiceHost != null)
            {
                // Unlike the timed overload, this leaves the field set after closing.
                sqlServiceHost.Close();
            }
        }


        public void Stop(SMCoreContracts.SmContext context, TimeSpan timeout)
        {
            if (sqlServiceHost != null)
            {
                try
                {
                    sqlServiceHost.Close(timeout);
                }
                catch (Exception)
                {
                    try
                    {
                        // Abort tears the host down at once when a graceful close fails or times
                        // out.
                        sqlServiceHost.Abort();
                    }
                    catch (Exception)
                    {
                        // Eat the exception 
                    }
                }
                finally
                {
                    // The field is cleared even if closing failed, so a later Stop does nothing
                    // until Start builds a new host.
                    sqlServiceHost = null;
                }
            }
        }

        public void Pause(SmContext context)
        {
        }

        public void Ping()
        {
        }


        #endregion
    }
}
