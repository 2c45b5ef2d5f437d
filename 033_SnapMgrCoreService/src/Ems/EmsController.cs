/*
 * Web API controller that accepts POSTed EMS messages, SVM name lists and data-collection requests
 * and hands them to an IEmsCore. Bad input and exceptions become an SMResult on the returned
 * response rather than an HTTP error. Each action checks its body first and returns early with a
 * message naming the problem. The default constructor builds an EmsCore, while the other
 * constructor accepts any IEmsCore and rejects null, so every action has a core to call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using SMCoreContracts;
using System.Diagnostics;
using SnapMgrCore.Ems;
using GaldaLor.SnapManager.Log;
using SnapMgrHelper.DataCollection;
using SMCoreContracts.Ems;

namespace SnapMgrCoreService.Ems
{
	public class EmsController : ApiController
	{
		/// <summary>
		/// Set once in the constructor and never null afterwards.
		/// </summary>
		private readonly IEmsCore _emsCore;

		/// <summary>
		/// Used when the controller is created without arguments; chains to the injecting
		/// constructor with a new EmsCore.
		/// </summary>
		public EmsController() : this(new EmsCore())
		{
		}

		public EmsController(IEmsCore emsCore)
		{
			if (emsCore == null)
			{
                throw new ArgumentNullException("emsCore");
			}
			_emsCore = emsCore;
		}

		[HttpPost]
		public SmResponse SendDataCollectionEMS([FromBody]List<SendEmsAutoSupportRequest> emsRequests)
		{
            // Null and empty lists are reported as separate messages in the result instead of
            // being thrown.
            if (emsRequests == null)
            {
                this.Log().Error("SendDataCollectionEMS: {0}", "emsRequests must not be null");
                return new SmResponse
                {
                    Result = new SMResult("emsRequests must not be null")
                };
            }
            if (emsRequests.Count == 0)
            {
                this.Log().Error("SendDataCollectionEMS: {0}", "emsRequests must not be empty");
                return new SmResponse
                {
                    Result = new SMResult("emsRequests must not be empty")
                };
            }
			var smResponse = new SmResponse();
            try
            {
                this.Log().Debug("SendDataCollectionEMS called, [{0}] EMS messages to send", emsRequests.Count);
                // Messages are sent in list order, and the loop stops at the first one whose
                // result is not valid. For example, with three requests where the second fails,
                // the first two are sent, the third is never tried and the second's message is
                // returned.
                foreach (SendEmsAutoSupportRequest emsRequest in emsRequests)
                {
                    SendEmsAutoSupportResponse response = _emsCore.SendEmsMessage(emsRequest);
                    if (response.Result.IsSDResultValid() == false)
                    {
                        smResponse.Result = new SMResult(response.Result.Message);
                        this.Log().Error("Error sending EMS message: {0}", smResponse.Result._message);
                        return smResponse;
                    }
                }
            }
            catch (Exception ex)
			{
				this.Log().Error(() => "Exception sending EMS message", ex);
				// An exception also ends the loop early; the finally block logs completion on
				// every path, including the early return inside the loop.
				smResponse.Result = new SMResult(ex);
			}
            finally
            {
                this.Log().Debug("SendDataCollectionEMS finished");
            }
            return smResponse;
		}

        [HttpPost]
        public OperatingSystemInfo GetOperatingSystemInfo()
        {
            this.Log().Debug("GetOperatingSystemInfo called");
            // Returns a freshly constructed OperatingSystemInfo, so whatever it reports comes from
            // its own constructor.
            var operatingSystemInfo = new OperatingSystemInfo();
            return operatingSystemInfo;
        }

        [HttpPost]
        public SMCoreContracts.Ems.SmGetSvmUuidsResponse GetSvmUuids([FromBody]SMCoreContracts.Ems.SmGetSvmUuidsRequest request)
        {
            this.Log().Debug("GetSvmUuids called");
            // A null request, a null name list and an empty name list each return early with their
            // own message, so the core is asked only when at least one name is present.
            if (request == null)
            {
                this.Log().Error("GetDataCollection: {0}", "request must not be null");
                return new SMCoreContracts.Ems.SmGetSvmUuidsResponse
                {
                    Result = new SMCoreContracts.SMResult("request must not be null")
                };
            }
            if (request.SvmNames == null)
            {
                this.Log().Error("GetDataCollection: {0}", "request.SvnNames must not be null");
                return new SMCoreContracts.Ems.SmGetSvmUuidsResponse
                {
                    Result = new SMCoreContracts.SMResult("request.SvnNames must not be null")
                };
            }
            if (request.SvmNames.Any() == false)
            {
                this.Log().Error("GetDataCollection: {0}", "request.SvnNames must not be empty");
                return new SMCoreContracts.Ems.SmGetSvmUuidsResponse
                {
                    Result = new SMCoreContracts.SMResult("request.SvnNames must not be empty")
                };
            }
            var response = new SMCoreContracts.Ems.SmGetSvmUuidsResponse();
            try
            {
                var svmUuids = _emsCore.GetSvmUuids(request.SvmNames);
                // If GetSvmUuids throws, the list stays as the new response created it and the
                // result carries the exception.
                response.SvmUuids.AddRange(svmUuids);
            }
            catch (Exception ex)
            {
                this.Log().Error(() => "Error getting uuids", ex);
                response.Result = new SMCoreContracts.SMResult(ex);
            }
            return response;
        }

        [HttpPost]
        public SMCoreContracts.Ems.SmGetDataCollectionResponse GetDataCollection([FromBody]SMCoreContracts.Ems.SmGetDataCollectionRequest request)
        {
            this.Log().Debug("GetDataCollection called");
            if (request == null)
            {
                this.Log().Error("GetDataCollection: {0}", "request must not be null");
                return new SMCoreContracts.Ems.SmGetDataCollectionResponse
                {
                    Result = new SMCoreContracts.SMResult("request must not be null")
                };
            }
            var response = new SMCoreContracts.Ems.SmGetDataCollectionResponse();
            try
            {
                // The core's response replaces the local one. If the call throws, the empty
                // response built above is the one that receives the error result.
                response = _emsCore.GetDataCollection(request);
            }
            catch (Exception ex)
            {
                this.Log().Error(() => "Error getting data collection", ex);
                response.Result = new SMCoreContracts.SMResult(ex);
            }
            return response;
        }
    }
}
