/*
 * Creates the clone of virtual resources for the clone held in the workflow context by posting a
 * create-clone request to the hypervisor service on the local server. Execute sends the context's
 * CLONE, optionally stamped with a host BIOS ID. It replaces CLONE with the first clone returned
 * and sets the VSC plug-in key, which the unmount code in this document tests before deleting
 * virtual resource clones. CanExecute runs the step only if a component mapping of CLONE has a
 * virtual resource.
 */
using System.Configuration;
using System.Web.Http.Controllers;
using SMCoreContracts;
using SnapMgrCoreResource;
using SnapMgrHelper;
using System.Collections.Generic;
using System.Linq;
using SnapMgrContracts.Workflow;
using SnapMgrContracts;
using System;
using SnapManager.Rbac;
using System.Data.SqlClient;


namespace SnapMgrCoreService.Workflows.Activities
{
    public class VirtualClone : SmActivity
    {

        public VirtualClone()
        {
            Name = "Virtual Resources Clone";                

        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            SMResult result = new SMResult();
            try
            {
                LogUtility.WriteLog("Enter::VirtualClone");
                // A request of another type leaves this null, so the next line throws and the
                // catch returns -1.
                SmCreateCloneRequest _createCloneRequest = request as SmCreateCloneRequest;
                _createCloneRequest.RequestID = request.Job == null ? 0 : request.Job.Id;

                SmClone _cloneCreated = workflowContext.Get<SmClone>("CLONE");

                //If host id needs to be updated, populate it.
                if (workflowContext.Contains("CLONE_HOST_BIOSID"))
                {
                    LogUtility.WriteLog("Updating bios id for host " + workflowContext.Get<string>("CLONE_HOST_BIOSID"));
                    // The clone's host is replaced by a new SmHost that carries only the BIOS ID.
                    _cloneCreated.SmCloneHost = new SmHost();
                    _cloneCreated.SmCloneHost.HostBIOSID = workflowContext.Get<string>("CLONE_HOST_BIOSID");
                }
                // Exactly one clone is sent, and any clones already on the request are discarded.
                _createCloneRequest.Clones = new List<SmClone>();
                _createCloneRequest.Clones.Add(_cloneCreated);                                
                if (_createCloneRequest.Job != null)
                    _createCloneRequest.Job.Tasks = null;

                // A missing SMSServerURL setting formats to an empty string rather than null.
                string baseProtocol = string.Format("{0}", System.Configuration.ConfigurationManager.AppSettings["SMSServerURL"]);

                string _getStorageURL = RestAdapter.ConfigureURL(baseProtocol, "HypervisorService.svc", "CreateClone", "localhost");

                LogUtility.WriteLog("Invoking Service URL - " + _getStorageURL);

                SmCreateCloneResponse response = RestAdapter.Invoke<SmCreateCloneRequest, SmCreateCloneResponse>(_createCloneRequest, "POST", _getStorageURL,false,false);

                LogUtility.WriteLog("Invoking Service successfully : " + _getStorageURL);
                // Only the first returned clone is kept. An empty or missing list leaves CLONE and
                // the VSC flag untouched.
                if (response != null && response.Clones != null && response.Clones.Count > 0)
                {
                    LogUtility.WriteLog("Setting clone information");
                    workflowContext.Set("CLONE", response.Clones[0]);
                    workflowContext.Set(SmPluginCode.VSC.ToString(), true);
                    
                }
                // This access throws for a null response, and the catch reports -1. A nonzero
                // service error code is returned as this activity's result.
                if (response.Result != null)
                {
                    if (response.Result._errorCode != 0)
                    {                                                
                        LogUtility.WriteLog("Virtual resource clone failed ");
                        result = response.Result;               
                    }                    
                }
            }
            catch (System.Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Exception::VirtualClone" + e.Message);
                LogUtility.WriteLog(eLogLevel.Error, "Trace: " + e.StackTrace + " Inner exception " + e.InnerException);
                result.Set(-1, e.Message);
            }
            finally
            {
                LogUtility.WriteLog("Exit::VirtualClone");
            }
            return result;
        }

        public override bool CanExecute(SmWorkflowContext workflowContext, SmRequest request)
        {
            // CanExecute also tags the activity with the VSC plug-in code before checking.
            SmActivityPluginCode = SmPluginCode.VSC;

            try
            {
                //whether there are any vfiler resources that needs to be cloned               
                SmClone clone = workflowContext.Get<SmClone>("CLONE");
                // With three mappings where only the second has a VirtualResource, the loop
                // returns true at the second, and with none it returns false. A missing CLONE or
                // null mapping data throws, which is logged and also gives false.
                foreach (SmCloneComponentMapping _cloneComponentMapping in clone.CloneComponents.CloneComponentMapping)
                {
                    if (_cloneComponentMapping.sourcestorageFootPrint.VirtualResource != null)
                    {
                        return true;
                    }
                }
                
            }
            catch (System.Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Failed in CanExecute for VirtualResourceClone" + e.Message);
            }
            return false;
        }
    }
}
