/*
 * Receives progress and host-update events and passes each one to the inherited static FireEvent,
 * logging before and after. The two string overloads wrap their arguments in an SmEventMessage and
 * route through the single-message overload, so all progress events share one path.
 */
using System;


using System.ServiceModel;
using System.Net.Sockets;
using SMCoreContracts;


namespace SnapMgrContracts
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SnapMgrPublishService : PublishService<ISMEvent>, ISMEvent
    {
        /// <summary>
        /// Built lazily by GetUniqueInstance on the first call and reused afterwards.
        /// </summary>
        private static SnapMgrPublishService uniqueInstance; // declaration

        public static SnapMgrPublishService GetUniqueInstance()
        {
            if (uniqueInstance == null)
            {
                uniqueInstance = new SnapMgrPublishService();
            }

            return uniqueInstance;
        }        


        public void OperationProgressEvent( SmEventMessage evt )
        {
            LogUtility.WriteLog( "OperationProgressEvent called" );
            
            // Called through the class name, so it does not depend on which instance received the
            // event.
            SnapMgrPublishService.FireEvent( evt );
            
            LogUtility.WriteLog( "OperationProgressEvent done" );
        }

        /// <summary>
        /// Sends the updated host object to the subscribers.
        /// </summary>
        /// <param name="hostevent">The updated host.</param>
        public void HostUpdateEvent(SmHost hostevent)
        {
            LogUtility.WriteLog("HostUpdateEvent called");
            SnapMgrPublishService.FireEvent(hostevent);
            LogUtility.WriteLog("HostUpdateEvent done");
        }


        /// <summary>
        /// Ping has an empty body; completing the call is its whole result.
        /// </summary>
        public void Ping()
        {

        }


        #region ISMEvent Members

        public void OperationProgressEvent(string strHost, string strId, string strMessage)
        {
            LogUtility.WriteLog("OperationProgressEvent-1 called");
            OperationProgressEvent( new SmEventMessage( strHost, strId, strMessage ) );
            LogUtility.WriteLog("OperationProgressEvent-1 done");
        }

        public void OperationProgressEvent(string strId, string strMessage)
        {
            LogUtility.WriteLog("OperationProgressEvent-1 called");
            // Without a host argument, the local machine name is used as the message's host.
            OperationProgressEvent(new SmEventMessage(System.Environment.MachineName, strId, strMessage));
            LogUtility.WriteLog("OperationProgressEvent-1 done");
        }

        #endregion



    }

}
