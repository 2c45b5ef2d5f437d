/*
 * Provides base types for running a job as an ordered list of steps. A workflow walks its
 * Activities in order, runs each one it may run against one shared SmWorkflowContext, and records
 * each result by activity name. The first failing step ends the run and lends its status and
 * result to the workflow, unless that step sets ContinueOnError. Through the string-keyed context,
 * earlier steps pass values to later ones.
 */
using System;
using SMCoreContracts;
using System.Collections.Generic;
using SnapMgrContracts;
using System.Linq;

namespace SnapMgrContracts.Workflow
{
    public abstract class SmActivity : ISmActivity
    {
        public string Name { get; protected set; }
        public SMResult Result { get; protected set; }
        public SmStatus Status { get; protected set; }
        public List<ISmActivity> Activities { get; protected set; }
        public Boolean ContinueOnError { get; protected set; }
        public SmPluginCode SmActivityPluginCode;
        protected SmActivity()
        {
            Name = this.GetType().ToString();
            Result = new SMResult();
            Status = SmStatus.eIdle;
            Activities = new List<ISmActivity>();
            ContinueOnError = false;
            SmActivityPluginCode = SmPluginCode.eManageddPlugIn_FilerPreserve;
        }

        public abstract SMResult Execute(SmWorkflowContext workflowContext, SmRequest request);
        /// <summary>
        /// No step is cancelled while it runs; a step that can undo its work overrides this.
        /// </summary>
        public virtual SMResult Cancel(SmRequest request)
        {
            // Calling Cancel on an activity that does not override it throws
            // NotImplementedException.
            throw new NotImplementedException();
        }

        public Boolean IsFailure()
        {
            return (Result.Failed());
        }

        /// <summary>
        /// Returning false makes SmWorkflow.Execute skip the step and record a new, unassigned
        /// SMResult for it instead.
        /// </summary>
        public virtual Boolean CanExecute(SmWorkflowContext workflow, SmRequest request)
        {
            return true;

        }
    }

    public abstract class SmWorkflow : ISmWorkflow
    {
        public Boolean Cancelled { get; protected set; }
        public Dictionary<string,SMResult> ActivityResults { get; protected set; }
        public SmWorkflowContext WorkflowContext { get; protected set; }
        public List<ISmActivity> Activities { get; protected set; }
        public ISmActivity CleanupActivity { get; protected set; }
        public List<SMResult> Results { get { return ActivityResults.Values.ToList(); } }
        public SmStatus Status { get; protected set; }
        public SMResult Error { get; protected set; }

        public string Name { get; protected set; }
        
        protected SmWorkflow()
        {
            Name = this.GetType().ToString();
            Cancelled = false;
            ActivityResults = new Dictionary<string, SMResult>();
            WorkflowContext = new SmWorkflowContext();
            Activities = new List<ISmActivity>();
            Status = SmStatus.eIdle;
            Error = new SMResult();
        }

        public virtual void Execute(SmRequest request)
        {
            foreach (ISmActivity activity in Activities)
            {
                // Default kept when CanExecute declines, so a skipped step still gets an entry and
                // the failure check is made on this fresh result.
                SMResult result = new SMResult();
                if (activity.CanExecute(WorkflowContext, request))
                {
                    result = activity.Execute(WorkflowContext, request);
                }
                // Dictionary.Add throws ArgumentException on a duplicate key; the default Name is
                // the namespace-qualified type name, so two instances of one activity class, or a
                // second Execute on the same workflow, throw here.
                ActivityResults.Add(activity.Name, result);
                // On a stop, Status and Error come from the failing activity; when every step
                // passes, Status keeps its earlier value, eIdle from the constructor.
                if (result.Failed() && !activity.ContinueOnError)
                {
                    Status = activity.Status;
                    Error = result;
                    break;
                }
            }
        }

        /// <summary>
        /// Only sets Cancelled; nothing in this class reads it, so stopping a run depends on code
        /// that checks the flag.
        /// </summary>
        public void Cancel(SmRequest request)
        {
            Cancelled = true;
        }

        /// <summary>
        /// The constructor leaves Activities empty, so Execute runs nothing until a subclass adds
        /// steps.
        /// </summary>
        public abstract void Initialize(SmRequest request);
    }

    public class SmWorkflowContext
    {
        /// <summary>
        /// Unlike Get, the getter throws KeyNotFoundException for a missing key, and neither
        /// accessor rejects an empty key, which Set and Get do.
        /// </summary>
        public Object this[string key]
        {
            get
            {
                return _workflowContext[key];
            }
            set
            {
                _workflowContext[key] = value;
            }
        }

        Dictionary<string, object> _workflowContext = new Dictionary<string, object>();

        public Object Get(string key)
        {
            if(String.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Key cannot be null or empty");                
            }
            object value;
            _workflowContext.TryGetValue(key, out value);
            return value;
        }


        /// <summary>
        /// A direct cast: a missing key gives null for a reference type but throws
        /// NullReferenceException for a value type, and a stored value of another type throws
        /// InvalidCastException.
        /// </summary>
        public T Get<T>(string key)
        {
            return (T)Get(key);
        }

        /// <summary>
        /// Falls back only when the key is absent; a key stored with null still goes through the
        /// cast. Example: after Set("count", 3), GetValueOrDefault&lt;int&gt;("count", 5) gives 3,
        /// and for a key never set it gives 5.
        /// </summary>
        public T GetValueOrDefault<T>(string key, T value = default(T))
        {
            if(Contains(key))
            {
                return Get<T>(key);
            }
            return value;
        }

        public void Set(string key, object value)
        {
            if (String.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Key cannot be null or empty");
            }

            _workflowContext[key] = value;
        }

        public Boolean Contains(string key)
        {
            if (String.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Key cannot be null or empty");
            }
            return _workflowContext.ContainsKey(key);
        }

        public Boolean Remove(string key)
        {
            if (String.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Key cannot be null or empty");
            }

            return _workflowContext.Remove(key);
        }

    }

}
