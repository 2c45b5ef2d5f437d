/*
 * Keeps one process-wide registry that maps a request type string to a handler class, and builds a
 * new handler object from that class each time one is requested.
 */
using System;
using System.Collections.Generic;


namespace JobManager
{
    public class SmJobHandlers
    {
        /// <summary>
        /// Every caller shares this single instance, created once when the class is first used.
        /// </summary>
        public static SmJobHandlers Instance { get { return sInstance; } }
        
        public void AddHandler(String smRequestType, Type smJobHandlerType)
        {
            SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Verbose, "Initializing job handler for {0}", smRequestType);
            // Dictionary.Add throws ArgumentException if this request type is already registered,
            // so a type must be removed before it can be registered again.
            _jobHandlers.Add(smRequestType, smJobHandlerType);
        }

        public void RemoveHandler(String smRequestType)
        {
            SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Verbose, "Removing job handler for {0}", smRequestType);
            // Removing a type that was never registered does nothing.
            _jobHandlers.Remove(smRequestType);
        }
                        
        public ISmJobHandler GetHandler(String smRequestType)
        {
            ISmJobHandler jobHandler = null;
            Type jobHandlerType;
            if (_jobHandlers.TryGetValue(smRequestType, out jobHandlerType))
            {
                // A new instance is built on each call through the type's parameterless
                // constructor; if the type does not implement ISmJobHandler, the 'as' cast yields
                // null.
                jobHandler = Activator.CreateInstance(jobHandlerType) as ISmJobHandler;
            }
            // Null is returned both for an unknown request type and for a type that is not a
            // handler.
            return jobHandler;
        }


        private Dictionary<String, Type> _jobHandlers = new Dictionary<string, Type>();

        private SmJobHandlers()
        {
        }

        private static readonly SmJobHandlers sInstance = new SmJobHandlers();
    }
}
