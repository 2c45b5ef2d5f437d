/*
 * Keeps a process-wide list of callback channels, adding the caller's channel on Subscribe and
 * removing it on Unsubscribe, and hands out copies of the list. The list is static, so every
 * instance of the same closed generic type shares it, and all access locks on that type. The
 * remaining service-lifecycle methods and Ping have empty bodies.
 */
using System;
using System.ServiceModel;
using System.Collections.Generic;
using SMCoreContracts;

namespace SnapMgrContracts
{
    public abstract class SubscriptionManager<T> where T : class
    {
        #region Protected methods and variables

        /// <summary>
        /// Subscriber store.
        /// </summary>
        private static List<T> m_TransientStore = new List<T>();


        #endregion

        #region Public methods and variables

        /// <summary>
        /// Copies the list under the lock, so callers can iterate the returned array while other
        /// threads add or remove subscribers.
        /// </summary>
        public static T[] GetTransientList()
        {
            T[] toReturn;

            lock (typeof(SubscriptionManager<T>))
            {
                toReturn = m_TransientStore.ToArray();
            }

            return toReturn;
        }

        public void AddTransient(T subscriber)
        {
            lock (typeof(SubscriptionManager<T>))
            {
                // Contains uses the subscriber's default equality, so the same callback object is
                // stored only once.
                if (m_TransientStore.Contains(subscriber))
                {
                    return;
                }

                m_TransientStore.Add(subscriber);
            }
        }

        public void RemoveTransient(T subscriber)
        {
            lock (typeof(SubscriptionManager<T>))
            {
                m_TransientStore.Remove(subscriber);
            }
        }

        public void Subscribe()
        {
            try
            {
                LogUtility.WriteLog("Subscribe called");
                T callback;
                lock (typeof(SubscriptionManager<T>))
                {
                     // OperationContext.Current is null outside a WCF operation call, so there
                     // this throws and the catch logs it. AddTransient takes the same lock again,
                     // which Monitor allows for the thread already holding it.
                     callback = OperationContext.Current.GetCallbackChannel<T>();
                     AddTransient(callback);
                }
                LogUtility.WriteLog("Subscribe done");
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Subscribe failed reason = " + e.Message);
            }

        }

        public void Unsubscribe()
        {
            // Unlike Subscribe there is no catch here, so a failure getting the channel reaches
            // the caller.
            lock (typeof(SubscriptionManager<T>))
            {
                var callback = OperationContext.Current.GetCallbackChannel<T>();
                RemoveTransient(callback);
            }
           
        }

        #region iservice methods
        public SmServiceInfo ServiceInfo { get; set; }

        public void Initialize(SmContext context)
        {

        }


        public void Start(SmContext context)
        {

        }

        public void Stop(SmContext context)
        {

        }

        public void Stop(SmContext context,TimeSpan timeout)
        {

        }

        public void Pause(SmContext context)
        {

        }

        public void Ping()
        {

        }

        

        #endregion
        #endregion

    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SnapMgrSubscriptionService : SubscriptionManager<ISMEvent>, ISMSubscriptionService
                                            , ISmServiceProvider
    {
        /// <summary>
        /// Created on the first GetUniqueInstance call; the subscriber list itself lives in the
        /// static base field, not in this instance.
        /// </summary>
        private static SnapMgrSubscriptionService uniqueInstance; // declaration

        public static SnapMgrSubscriptionService GetUniqueInstance()
        {
            if (uniqueInstance == null)
            {
                uniqueInstance = new SnapMgrSubscriptionService();
            }

            return uniqueInstance;
        }
    }
}
