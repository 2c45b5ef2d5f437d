/*
 * Sends EMS AutoSupport messages, resolves SVM names to UUIDs, and fetches data-collection results
 * from a host plugin over HTTP. The two storage service providers come from
 * StorageServiceProviderFactory in the constructor, and the public setters let callers replace
 * them. SVM lookups throw on any bad response. GetDataCollection goes through PostRequestAsync,
 * which posts XML or JSON and turns HTTP errors and exceptions into a null result.
 */
using SnapDrive.Pelnetia.Core.Logging;
using SMCoreContracts;
using SMCoreContracts.Ems;

namespace SnapMgrCore.Ems
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Http.Formatting;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;

    using GaldaLor.SnapManager.Log;

    using SnapDrive.Pelnetia.Core.Storage;

    using SnapMgrContracts;

    public class EmsCore : IEmsCore
    {
        /// <summary>
        /// One shared instance serves every XML post; UseXmlSerializer makes it serialize with
        /// XmlSerializer instead of DataContractSerializer.
        /// </summary>
        private static readonly XmlMediaTypeFormatter XmlFormatter = new XmlMediaTypeFormatter() { UseXmlSerializer = true };
        
        public SDEmsAutoSupportManagement EmsAsupManagementServiceProvider { get; set; }

        public SDVserverManagement VserverManagementServiceProvider { get; set; }

        public EmsCore()
        {
            this.EmsAsupManagementServiceProvider = StorageServiceProviderFactory.EmsAsupManagementServiceProvider;
            this.VserverManagementServiceProvider = StorageServiceProviderFactory.VserverManagementServiceProvider;
        }

        /// <summary>
        /// The request goes to the provider unchanged, and its response is returned without any
        /// checks; both are only logged.
        /// </summary>
        public SendEmsAutoSupportResponse SendEmsMessage(SendEmsAutoSupportRequest request)
        {
            this.Log().Debug("SendEmsMessage sending: {0}", request);

            SendEmsAutoSupportResponse response = this.EmsAsupManagementServiceProvider.SendEmsAutoSupport(request);
            this.Log().Debug("SendEmsMessage response: {0}", response);
            return response;
        }

        /// <summary>
        /// Names are queried one at a time, and a failed check on any response throws, discarding
        /// the UUIDs already gathered. The HashSet drops duplicates, so names "a" and "b" that both
        /// return UUID "u1" yield one entry.
        /// </summary>
        public IEnumerable<string> GetSvmUuids(IEnumerable<string> svmNames)
        {
            // String.Join throws ArgumentNullException here if svmNames is null, before any query
            // is made.
            this.Log().Debug("GetSvmUuids called for svmNames: {0}", string.Join(",", svmNames));
            var uuids = new HashSet<string>();
            foreach (var svmName in svmNames)
            {
                var response = this.VserverManagementServiceProvider.GetVserverInfo(new GetVserverInfoRequest(svmName));
                if (response == null)
                {
                    this.Log().Error("GetVserverInfo response is null");
                    throw new Exception("response is null");
                }
                if (response.Result == null)
                {
                    this.Log().Error("GetVserverInfo response.Result is null");
                    throw new Exception("response.Result is null");
                }
                if (!response.Result.IsSDResultValid())
                {
                    this.Log().Error("GetVserverInfo response.Result is not valid: {0}", response.Result);
                    // The invalid result's own message becomes the exception text.
                    throw new Exception(response.Result.Message);
                }
                if (response.VserverInfo == null)
                {
                    this.Log().Error("GetVserverInfo response.VserverInfo is null");
                    throw new Exception("response.VserverInfo is null");
                }
                if (!response.VserverInfo.Any())
                {
                    this.Log().Error("GetVserverInfo no results in response.VserverInfo");
                    throw new Exception("response.VserverInfo is empty");
                }

                // Every vserver in the response contributes its UUID, so one name can add several.
                foreach (var uuid in response.VserverInfo.Select(vserver => vserver.Uuid))
                {
                    uuids.Add(uuid);
                }
            }

            this.Log().Debug("SVM UUIDs: {0}", string.Join(",", uuids));
            return uuids;
        }

        public SmGetDataCollectionResponse GetDataCollection(SmGetDataCollectionRequest request)
        {
            // Only the first plugin info is used; First throws InvalidOperationException if the
            // list is empty.
            var smPluginInfo = request.HostEx.HostPluginInfos.First();
            this.Log().Debug("GetDataCollection called for plugin [{0}] endpoint [{1}]", request.PluginCode, smPluginInfo.EndpointURI);
            // Only the VSC plugin is posted as XML; every other plugin code gets JSON.
            var shouldPostXml = request.PluginCode == SmPluginCode.VSC;
            // The body is a new request whose four context properties are null and whose other
            // properties keep their defaults; the caller's request supplies only the endpoint and
            // plugin code.
            var task = this.PostRequestAsync<SmGetDataCollectionRequest, SmGetDataCollectionResponse>(
                smPluginInfo.EndpointURI,
                "GetDataCollection",
                new SmGetDataCollectionRequest
                {
                    HostEx = null,
                    Job = null,
                    Context = null,
                    UserOperationContext = null
                },
                shouldPostXml);

            // Reading Result blocks the calling thread until the post completes, and a null from
            // PostRequestAsync is returned as is.
            var response = task.Result;
            return response;
        }

        protected async Task<TResponse> PostRequestAsync<TRequest, TResponse>(string endpointUri, string resource, TRequest request, bool shouldPostXml = false)
            where TResponse : SmResponse, new()
        {
            try
            {
                var uri = new Uri(string.Format("{0}/{1}", endpointUri, resource));

                using (var client = new HttpClient())
                {
                    var webResponse = await (shouldPostXml
                        ? client.PostAsync(uri.ToString(), request, XmlFormatter)
                        : client.PostAsJsonAsync(uri.ToString(), request));
                    // A non-success status is logged with its body and returned as null rather
                    // than thrown; the body is read synchronously inside the log lambda.
                    if (!webResponse.IsSuccessStatusCode)
                    {
                        this.Log().Error(() => string.Format("PostRequestAsync error: Content = [{0}]", webResponse.Content.ReadAsStringAsync().Result));
                        return null;
                    }

                    var response = await webResponse.Content.ReadAsAsync<TResponse>();
                    return response;
                }
            }
            catch (Exception ex)
            {
                // The exception is handled without rethrow, so callers see null, the same as for
                // an HTTP error status.
                ex.HandleException(isRethrow: false);
                this.Log().Error(() => "PostRequestAsync exception");
                return null;
            }
        }
    }
}
