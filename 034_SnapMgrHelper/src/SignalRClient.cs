/*
 * Wraps one SignalR hub connection and its proxy for a named hub. Callers register handlers with
 * the On overloads, then call Start, or call InvokeJS, which starts the connection and invokes a
 * hub method, blocking until both finish. Start and invoke failures are logged rather than thrown,
 * and the finalizer stops the connection.
 */
using System;
using System.Linq;
using Microsoft.AspNet.SignalR.Client.Hubs;
using Microsoft.AspNet.SignalR.Client;
using GaldaLor.SnapManager.Log;

namespace SnapMgrHelper
{
    public class SignalRClient
    {
        #region Fields

        private HubConnection _hubConnection;
        private IHubProxy _hubProxy;

        #endregion

        #region Constructor

        /// <summary>
        /// Logging happens before validation, so an empty url or hubName is still logged before the
        /// ArgumentException. No connection is opened until Start or InvokeJS is called.
        /// </summary>
        public SignalRClient(string url, string hubName)
        {
            this.Log().Debug("Creating signalr hub proxy {0} at url {1}.", hubName, url);

            if (string.IsNullOrEmpty(url)) throw new ArgumentException("url cannot be null or empty");
            if (string.IsNullOrEmpty(hubName)) throw new ArgumentException("hubName cannot be null or empty");

            _hubConnection = new HubConnection(url);
            _hubProxy = _hubConnection.CreateHubProxy(hubName);
        }
        #endregion

        #region Properties

        public bool IsHubConnected
        {
            get
            {
                // Reads true only in the Connected state; connecting, reconnecting and
                // disconnected all read false.
                return _hubConnection.State == ConnectionState.Connected;
            }
        }
        /// <summary>
        /// This finalizer is the only place in the class that stops the connection.
        /// </summary>
        ~SignalRClient()
        {
            if (_hubConnection != null) _hubConnection.Stop();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Starts the connection on every call before invoking, then waits on both tasks. Any
        /// error, including a failed start, is logged and swallowed, so the caller gets no signal
        /// that the call failed.
        /// </summary>
        public void InvokeJS(string methodName, params object[] args)
        {
            if (string.IsNullOrEmpty(methodName)) throw new ArgumentException("methodName cannot be null or empty");

            this.Log().Debug("Invoking signalr method {0} with arguments {1}.", methodName, string.Join(", ", args));

            try
            {
                _hubConnection.Start().Wait();
                _hubProxy.Invoke(methodName, args).Wait();
            }
            catch (Exception ex)
            {
                this.Log().Error(() => "Could not invoke signalr JS.", ex);
            }
        }

        /// <summary>
        /// Blocks until the connection has started; a failure is only logged.
        /// </summary>
        public void Start()
        {
            try
            {
                this.Log().Debug("Starting signalr hub connection.");
                _hubConnection.Start().Wait();                
            }
            catch (Exception ex)
            {
                this.Log().Error(() => "Could not start job hub proxy.",ex);
            }
        }
        #region Subscribe Events

        /// <summary>
        /// Registers a handler for the named hub event. The generic overloads below pass up to
        /// seven typed event arguments to the action.
        /// </summary>
        public void On(string eventName, Action action)
        {
            _hubProxy.On(eventName, action);
        }

        public void On<T>(string eventName, Action<T> action)
        {
            _hubProxy.On(eventName, action);
        }

        public void On<T1, T2>(string eventName, Action<T1, T2> action)
        {
            _hubProxy.On(eventName, action);
        }

        public void On<T1, T2, T3>(string eventName, Action<T1, T2, T3> action)
        {
            _hubProxy.On(eventName, action);
        }

        public void On<T1, T2, T3, T4>(string eventName, Action<T1, T2, T3, T4> action)
        {
            _hubProxy.On(eventName, action);
        }

        public void On<T1, T2, T3, T4, T5>(string eventName, Action<T1, T2, T3, T4, T5> action)
        {
            _hubProxy.On(eventName, action);
        }

        public void On<T1, T2, T3, T4, T5, T6>(string eventName, Action<T1, T2, T3, T4, T5, T6> action)
        {
            _hubProxy.On(eventName, action);
        }

        public void On<T1, T2, T3, T4, T5, T6, T7>(string eventName, Action<T1, T2, T3, T4, T5, T6, T7> action)
        {
            _hubProxy.On(eventName, action);
        }
        #endregion
        /// <summary>
        /// Returns strDefVal when input equals the invalid sentinel, otherwise input.ToString().
        /// For example, Stringify(-1, -1) gives "" and Stringify(5, -1) gives "5". A null input
        /// throws, because Equals is called on it.
        /// </summary>
        public static string Stringify<T>(T input, T invalid, string strDefVal = "")
        {
            if (input.Equals(invalid))
                return strDefVal;
            return input.ToString();
        }
        #endregion
    }
}
