/*
 * Holds one operation's id, name and status, plus the name of the machine it belongs to, which is
 * fixed at construction.
 */
using GaldaLor.SnapManager.Log;

using System.ServiceModel;


namespace SnapMgrContracts
{
    public class SMOperation
    {
        protected string _operationId;
        protected string sMachineName;
        protected SMOperationStatus _status;
        protected string _operationName;
        public SMOperationStatus OperationStatus
        {
            get { return _status; }
            set
            {
                _status = value;
            }
        }
        public string operationName
        {
            get { return _operationName; }
            set { _operationName = value;}
        }

        public string OperationId
        {
            get
            {
                return _operationId;
            }
            set
            {
                _operationId = value;
            }
        }
        /// <summary>
        /// Read-only: the machine name can only be set through a constructor.
        /// </summary>
        public string MachineName
        {
            get { return sMachineName; }
        }
        /// <summary>
        /// Always returns an empty string, so logging or formatting an operation shows nothing.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
        /// <summary>
        /// Leaves the status at the default value of SMOperationStatus until OperationStatus is
        /// set.
        /// </summary>
        public SMOperation(string sMachineName)
        {
            this.sMachineName = sMachineName;
        }
        public SMOperation(SMOperationStatus status, string sMachineName)
        {
            _status = status;
            this.sMachineName = sMachineName;
        }
    }
    
}
