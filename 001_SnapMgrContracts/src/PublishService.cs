using System;
using System.Reflection;
using System.ServiceModel;
using System.Threading;

namespace SnapMgrContracts
{
    /// <summary>
    /// Base for services that push events to subscribed callback clients of type T, looked up
    /// through SubscriptionManager&lt;T&gt;.
    /// </summary>
    public abstract class PublishService<T> where T : class
    {
        #region Event Publish
        protected static void FireEvent( params object[] args)
        {
            try
            {
                // The event name is the last '/'-separated segment of the incoming SOAP action, so
                // this overload must run inside a WCF operation whose action ends with the
                // matching method name on T.
                string action = OperationContext.Current.IncomingMessageHeaders.Action;
                string[] tmp = action.Split('/');
                string eventName = tmp[tmp.Length - 1];
                FireEvent(eventName, args);
            }
            catch (System.Exception ex)
            {
                LogUtility.WriteLog(string.Format("FireEvent thrown an exception reason = {0}", ex.Message));
            }
        }
        private static void FireEvent(string methodName, params object[] args)
        {
            PublishTransient(methodName, args);
        }
        /// <summary>
        /// Only transient subscribers are notified, and their proxies are left open because
        /// closeSubscribers is false.
        /// </summary>
        private static void PublishTransient(string methodName, params object[] args)
        {
            T[] subscribers = SubscriptionManager<T>.GetTransientList();
            Publish(subscribers, false, methodName, args);
        }
        /// <summary>
        /// Publish service event. No return value is used so that we can publish events in parallel.
        /// </summary>
        /// <param name="subscribers">The interested listener</param>
        /// <param name="closeSubscribers">Whether the listener client proxy can be disposed</param>
        /// <param name="methodName">The service name.</param>
        /// <param name="args">The event params.</param>
        private static void Publish( T[] subscribers, bool closeSubscribers, string methodName, params object[] args)
        {
            // callback function
            WaitCallback fire = subscriber =>
            {
                Invoke(subscriber as T, methodName, args);
                if (closeSubscribers)
                {
                    // Disposing runs only after Invoke returns, so a slow subscriber holds its
                    // proxy until its own callback ends.
                    using (subscriber as System.IDisposable)
                    {
                    }
                }
            };
            // Each subscriber gets its own thread-pool work item, so delivery order across
            // subscribers is not fixed and this method returns before any callback has run.
            Action<T> action = subscriber => ThreadPool.QueueUserWorkItem(fire, subscriber);
            Array.ForEach(subscribers, action);
        }

        /// <summary>
        /// Invoke the service method on the listener
        /// </summary>
        /// <param name="subscriber">The listener that cares the event</param>
        /// <param name="methodName">The service name</param>
        /// <param name="args">the argument</param>
        private static void Invoke(T subscriber, string methodName, object[] args)
        {
            Type type = typeof(T);
            // GetMethod returns null if T has no public method with this name, and the Invoke
            // below then throws inside the try and is only traced.
            MethodInfo method = type.GetMethod(methodName);
            try
            {
                // A failing subscriber is traced and skipped, so one broken client does not stop
                // the others.
                method.Invoke(subscriber, args);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
        }
        #endregion
    }
}
