/*
 * Validates a CIFS share footprint request and fills the response with one result per share, built
 * from CifsShare objects returned by a cmdlet. GenerateGetCIFStorageFootPrintResult first converts
 * the output into SDCIFSShare objects through GetCIFSSharesFromCmdlet. When no share names are
 * requested, it returns every share. Otherwise it looks each requested name up with GetShare and
 * records error 104 for names it cannot resolve. GetCIFSShares builds the same SDCIFSShare shape
 * from an XML result, and GetSdCifsShare converts a single CifsShare. Every converter derives
 * ResourceName from the CIFS server and share name through CifsShareUtils.GetCifsSharePath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Xml;
using DataONTAP.C.Types.Cifs;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using DataONTAP.C.Types;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// Extension methods for Get-CIFSShareFootPrint
    /// </summary>
    public static class GetCIFSShareFootPrintExtensions
    {
        /// <summary>
        /// Validates the request object
        /// </summary>
        /// <param name="request">The request object</param>
        /// <returns>True on success, False on failure</returns>
        public static bool IsValid(this GetCIFSShareStorageFootPrintRequest request)
        {
            // Only StorageSystemId is required. A null or empty CIFSShares list is allowed and
            // means "all shares".
            if (null == request || string.IsNullOrEmpty(request.StorageSystemId))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This method adds storage footprint for cifs shares
        /// into the GetCIFSShareStorageFootPrintResponse response.
        /// </summary>
        /// <param name="response"></param>
        /// <param name="output"></param>
        /// <param name="request"></param>
        public static void GenerateGetCIFStorageFootPrintResult(
            this GetCIFSShareStorageFootPrintResponse response,
            IEnumerable<CifsShare> output,
            GetCIFSShareStorageFootPrintRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Get list of shares from output
                List<SDCIFSShare> listShares = GetCIFSSharesFromCmdlet(output);

                //If there are no sharenames specified, we return all the CIFS shares
                if (null == request.CIFSShares || 0 >= request.CIFSShares.Count)
                {
                    PelnetiaLogger.LogTrace("The request is to get all the CIFS share info");
                    // Success is set before the list is checked, so an empty share list still
                    // reports SUCCESS, with an explanatory message and no results.
                    response.Result.SDError = SnapshotModuleErrors.SUCCESS;
                    if (null == listShares || 0 >= listShares.Count)
                    {
                        PelnetiaLogger.LogTrace("No CIFS shares exist");
                        response.Result.Message = SDResources.GETCIFSS_NOCIFSSHAR_251;
                        return;
                    }

                    foreach (SDCIFSShare share in listShares)
                    {
                        GetCIFSShareStorageFootPrintResult result = new GetCIFSShareStorageFootPrintResult(share);
                        result.SDError = SnapshotModuleErrors.SUCCESS;
                        response.StorageFootPrintResults.Add(result);
                    }
                }
                else
                {
                    // When names were requested but no shares came back, the overall code is -1
                    // and no per-share results are added.
                    if (null == listShares || 0 >= listShares.Count)
                    {
                        PelnetiaLogger.LogTrace("The specified CIFS Shares do not exist");
                        response.Result.SDError = -1;
                        response.Result.Message = SDResources.GETCIFSS_ERRORTHESP_252;
                        PelnetiaLogger.LogError(response.Result.Message);
                        return;
                    }

                    foreach (string cifsShare in request.CIFSShares)
                    {
                        PelnetiaLogger.LogTrace(string.Format("The specified share: {0}", cifsShare));
                        GetCIFSShareStorageFootPrintResult currResult = new GetCIFSShareStorageFootPrintResult();
                        // GetShare returns null both when no share matches and when more than one
                        // does.
                        SDCIFSShare currShare = GetShare(listShares, cifsShare);
                        if (null == currShare)
                        {
                            // A placeholder share carries the requested name, with VServer set to
                            // StorageSystemId, so the caller can tell which name failed.
                            currResult.CIFSShare = new SDCIFSShare();
                            currResult.CIFSShare.ShareName = cifsShare;
                            currResult.CIFSShare.VServer = request.StorageSystemId;
                            // A single missing name sets the overall code to 104. It stays 104
                            // even if later names are found, and the remaining names are still
                            // processed.
                            response.Result.SDError = 104;
                            response.Result.Message = SDResources.GETCIFSS_ERRORSOMEO_253;
                            currResult.SDError = 104;
                            currResult.Message = string.Format(SDResources.GETCIFSS_ERRORSHARE_254, cifsShare);
                            PelnetiaLogger.LogError(currResult.Message);
                        }
                        else
                        {
                            currResult.SDError = SnapshotModuleErrors.SUCCESS;
                            // The result holds a new SDCIFSShare built from the matched share, not
                            // the list entry itself.
                            currResult.CIFSShare = new SDCIFSShare(currShare);
                        }

                        response.StorageFootPrintResults.Add(currResult);
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// This method gets a particular share from a list of shares
        /// </summary>
        /// <param name="share"></param>
        /// <returns></returns>
        private static SDCIFSShare GetShare(List<SDCIFSShare> listShares, string share)
        {
             SDCIFSShare currShare = null;
            try
            {
                 // Single uses a case-insensitive name comparison and throws when zero or several
                 // shares match. The exception is logged and null is returned. For example, shares
                 // "Data" and "DATA" with a request for "data" give two matches, so the result is
                 // null and the name is reported as error 104.
                 currShare = listShares.Single((SDCIFSShare cifsShare) => ((0 == string.Compare(cifsShare.ShareName, share, true))));
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("Error: Share: {0} does not exist",share), ex);
            }
            return currShare;
        }

        /// <summary>
        /// This method returns all shares from the command output.
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private static List<SDCIFSShare> GetCIFSShares(IEnumerable<PSObject> result)
        {
            // Missing input yields null rather than an empty list.
            if (null == result || result.Count() <= 0)
            {
                PelnetiaLogger.LogError("Error: No CIFS share information available in the cmdlet execution result.");
                return null;
            }

            List<SDCIFSShare> listShares = new List<SDCIFSShare>();
            // Only the first PSObject is read. Its "results" property is expected to hold an
            // XmlElement.
            PSObject outputObject = result.ElementAt(0);
            XmlElement xmlOutput = ((PSMemberInfo) outputObject.Properties["results"]).Value as XmlElement;

            if (!string.IsNullOrEmpty(xmlOutput.OuterXml))
            {
                PelnetiaLogger.LogTrace("Xml Output for cifs-share-get-iter : " + xmlOutput.OuterXml);
            }
 
            // Exactly one attributes-list element is required. Any other count logs and throws a
            // PelnetiaException that carries the full XML.
            XmlNodeList attributesList = xmlOutput.GetElementsByTagName("attributes-list");
            if (null == attributesList || attributesList.Count != 1)
            {
                PelnetiaException exception = new PelnetiaException(string.Format(SDResources.GETCIFSS_ERRORINVAL_255, xmlOutput.OuterXml));
                PelnetiaLogger.LogError(exception.ToString());
                throw exception;
            }

            XmlNode attributesListNode = attributesList[0];
            // Each child of attributes-list becomes one share. Its child elements are matched by
            // name case-insensitively, unknown elements are ignored, and a repeated element
            // overwrites the earlier value.
            foreach (XmlNode attributes in attributesListNode.ChildNodes)
            {
                SDCIFSShare currShare = new SDCIFSShare();

                foreach (XmlNode shareAttribute in attributes.ChildNodes)
                {
                    if (0 == string.Compare(shareAttribute.Name, "share-name", true))
                    {
                        currShare.ShareName = shareAttribute.InnerText;
                    }

                    if (0 == string.Compare(shareAttribute.Name, "volume", true))
                    {
                        currShare.Volume = shareAttribute.InnerText;
                    }

                    if (0 == string.Compare(shareAttribute.Name, "path", true))
                    {
                        currShare.Path = shareAttribute.InnerText;
                    }

                    if (0 == string.Compare(shareAttribute.Name, "cifs-server", true))
                    {
                        currShare.CifsServer = shareAttribute.InnerText;
                    }
                }
                // ResourceName is computed only after the server and share name have been read
                // from the XML.
                currShare.ResourceName = CifsShareUtils.GetCifsSharePath(currShare.CifsServer, currShare.ShareName);
                listShares.Add(currShare);
            }

            return listShares;
        }

        /// <summary>
        /// Converts each CifsShare into an SDCIFSShare in input order, returning null for null or
        /// empty input. The mapping is the same as in GetSdCifsShare.
        /// </summary>
        private static List<SDCIFSShare> GetCIFSSharesFromCmdlet(IEnumerable<CifsShare> result)
        {
            if (null == result || result.Count() <= 0)
            {
                PelnetiaLogger.LogError("Error: No CIFS share information available in the cmdlet execution result.");
                return null;
            }

            List<SDCIFSShare> listShares = new List<SDCIFSShare>();
            SDCIFSShare currShare;
            foreach (CifsShare cifsShareObj in result)
            {
                currShare = new SDCIFSShare();
                // Each "as string" cast gives null when the source value is not a string.
                currShare.CifsServer = cifsShareObj.CifsServer as string;
                currShare.Path = cifsShareObj.Path as string;
                currShare.Volume = cifsShareObj.Volume as string;
                currShare.ShareName = cifsShareObj.ShareName as string;
                currShare.Comment = cifsShareObj.Comment as string;
                currShare.VServer = cifsShareObj.Vserver as string;
                currShare.Acl = cifsShareObj.Acl;
                // The cache TTL and umask values are copied only when the source is non-null.
                // Otherwise the target keeps its default.
                if (null != cifsShareObj.AttributeCacheTtl)
                {
                    currShare.AttributeCacheTtl = cifsShareObj.AttributeCacheTtl as Nullable<long>;
                }
                if (null != cifsShareObj.DirUmask)
                {
                    currShare.DirUmask = cifsShareObj.DirUmask as Nullable<int>;
                }
                if (null != cifsShareObj.FileUmask)
                {
                    currShare.FileUmask = cifsShareObj.FileUmask as Nullable<int>;
                }
                currShare.ShareProperties = cifsShareObj.ShareProperties;
                currShare.SymlinkProperties = cifsShareObj.SymlinkProperties;
                currShare.ResourceName = CifsShareUtils.GetCifsSharePath(currShare.CifsServer, currShare.ShareName);
                listShares.Add(currShare);
            }
            PelnetiaLogger.LogTrace(string.Format("listShares.Count = {0}", listShares.Count()));
            return listShares;
        }


        /// <summary>
        /// Converts a single CifsShare with the same field mapping as GetCIFSSharesFromCmdlet. A
        /// change to either mapping needs the same change in the other to keep results consistent.
        /// </summary>
        public static SDCIFSShare GetSdCifsShare(this CifsShare cifsShareObj )
        {
               var currShare = new SDCIFSShare();
                currShare.CifsServer = cifsShareObj.CifsServer as string;
                currShare.Path = cifsShareObj.Path as string;
                currShare.Volume = cifsShareObj.Volume as string;
                currShare.ShareName = cifsShareObj.ShareName as string;
                currShare.Comment = cifsShareObj.Comment as string;
                currShare.VServer = cifsShareObj.Vserver as string;
                currShare.Acl = cifsShareObj.Acl;
                if (null != cifsShareObj.AttributeCacheTtl)
                {
                    currShare.AttributeCacheTtl = cifsShareObj.AttributeCacheTtl as Nullable<long>;
                }
                if (null != cifsShareObj.DirUmask)
                {
                    currShare.DirUmask = cifsShareObj.DirUmask as Nullable<int>;
                }
                if (null != cifsShareObj.FileUmask)
                {
                    currShare.FileUmask = cifsShareObj.FileUmask as Nullable<int>;
                }
                currShare.ShareProperties = cifsShareObj.ShareProperties;
                currShare.SymlinkProperties = cifsShareObj.SymlinkProperties;
                currShare.ResourceName = CifsShareUtils.GetCifsSharePath(currShare.CifsServer, currShare.ShareName);
                return currShare;
           
        }
    }
}
