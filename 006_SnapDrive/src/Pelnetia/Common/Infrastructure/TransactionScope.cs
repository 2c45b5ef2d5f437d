using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;
using System;
using System.Collections.Generic;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    /// <summary>
    /// One undo step: RollBackFunction is called with ClassObject and RequestParamater, and its
    /// return value is ignored.
    /// </summary>
    public class RollbackTransactionContext
    {
        public Func<object, object, object> RollBackFunction { get; set; }
        public Object ClassObject { get; set; }
        public object RequestParamater { get; set; }
    }

    /// <summary>
    /// This class wraps the RollBack managemnt.
    /// Once the transaction scope object is activated. Each "RollbackTransactionContext" added will be stacked and will be rolled back if the scope object is destroyed when DoRollBack is yet true.
    /// </summary>
    public class TransactionScope : IDisposable
    {
        private Stack<RollbackTransactionContext> rollbackHandlerContainer;
        public TransactionScope()
        {
            rollbackHandlerContainer = new Stack<RollbackTransactionContext>();
            DoRollBack = true;
        }

        /// <summary>
        /// All three members must be non-null, so a rollback step cannot take a null request; a
        /// missing one throws PelnetiaException.
        /// </summary>
        public void Add(RollbackTransactionContext rollbackContext)
        {
            if (rollbackContext != null && rollbackContext.ClassObject != null && rollbackContext.RequestParamater != null && rollbackContext.RollBackFunction != null)
            {
                rollbackHandlerContainer.Push(rollbackContext);
            }
            else
            {
                // Some of the parameter passed needed for rollback transaction is incorrect. Hence error. Application cannot proceed further.
                PelnetiaException ex = new PelnetiaException(SDResources.FAILED_CREATE_ROLLBACK_CONTEXT);
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Callers set this to false after the work succeeds so Dispose leaves the completed steps
        /// in place.
        /// </summary>
        public bool DoRollBack { get; set; }
        public SmResponseBase Response { get; set; }

        /// <summary>
        /// Undoes steps in reverse order of Add. A failing step is logged and the rest still run.
        /// </summary>
        public void Dispose()
        {
            if (DoRollBack)
            {
                while (rollbackHandlerContainer.Count > 0)
                {
                    try
                    {
                        RollbackTransactionContext transactionContext = rollbackHandlerContainer.Pop();
                        transactionContext.RollBackFunction(transactionContext.ClassObject, transactionContext.RequestParamater);
                    }
                    catch (Exception ex) //any errors
                    {
                        PelnetiaLogger.LogWarning(String.Format("Failed to rollback. {0}", ex));
                    }
                }
                // Once rolled back the scope cannot be used again: a later Add throws
                // NullReferenceException. With DoRollBack false the stack is kept.
                rollbackHandlerContainer = null;
            }
        }
    }
}
