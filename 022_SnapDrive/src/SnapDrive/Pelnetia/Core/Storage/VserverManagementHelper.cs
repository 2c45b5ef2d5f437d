/*
 * Fetches vserver and export-rule records from a storage system by running PowerShell commands
 * over pooled storage connections, and converts those records into SnapDrive's own Vserver,
 * ExportRule and ExportPolicy objects. The storage-system overload of GetVserverInfo checks the
 * id, borrows a StorageConnection from a pool chosen by the request context, and runs
 * Get-NcVserver. It passes the results to the list overload, which converts each item through
 * Convert. GetVserverExportRule follows the same pattern with Get-NcExportRule and
 * ConvertToExportRule. GenerateResponse merges the rule lists of several such tasks into one
 * response. An invalid id yields an error code in the response, while a failing command is
 * rethrown as a PelnetiaException.
 */
using DataONTAP.C.Types.Exports;
using DataONTAP.C.Types.Vserver;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System;
using System.Threading.Tasks;

namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// Holds only static methods and no fields, so each call works on its own borrowed connection
    /// and shares nothing with other calls.
    /// </summary>
    public class VserverManagementHelper
    {
        /// <summary>
        /// To generate list of SMCore 'Vserver' objects from given Vserver-info object.
        /// </summary>
        /// <param name="pstVserverInfo">Vserver Info</param>
        /// <returns>List of 'Vserver'</returns>
        public static List<Vserver> GetVserverInfo(IEnumerable<VserverInfo> pstVserverInfo)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Count() enumerates the sequence once here and again in the loop below. Empty
                // input returns null rather than an empty list, so callers must handle null. Input
                // that holds only null items gets past this check and yields an empty list,
                // because the loop skips nulls.
                if (pstVserverInfo == null || pstVserverInfo.Count() <= 0)
                {
                    PelnetiaLogger.LogError("pstVserverInfo == null or empty");
                    return null;
                }

                List<Vserver> vserverInfolist = new List<Vserver>();
                foreach (VserverInfo vserver in pstVserverInfo)
                {
                    if (vserver != null)
                    {
                        Vserver tempvserver = Convert(vserver);
                        vserverInfolist.Add(tempvserver);
                    }
                }

                return vserverInfolist;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Convert VserverInfo to Vserver
        /// Eliminating the inner objects - VserverInfo and VserverAggrInfo.
        /// Making the final object to be specific to snapdrive not specific to PST. 
        /// </summary>
        public static Vserver Convert(VserverInfo vserver)
        {
            // GetVserverInfo never passes null here, but the check lets other callers call Convert
            // directly.
            if (vserver == null)
            {
                return null;
            }

            // Each "as string" gives null instead of throwing when the source value is not a
            // string.
            Vserver result = new Vserver
            {
                VserverName = vserver.VserverName as string,
                VserverType = vserver.VserverType as string,
                Comment = vserver.Comment as string,
                State = vserver.State as string,
                Uuid = (vserver.Uuid).ToString()
            };

            if (vserver.AggrList != null)
            {
                result.AggrList = vserver.AggrList.ToList();
            }

            if (vserver.VserverAggrInfoList != null)
            {
                // The capacity is preset from Count(), which enumerates the aggregate info list an
                // extra time before the loop.
                result.AggrInfoList = new List<VserverAggregateInfo>(vserver.VserverAggrInfoList.Count());

                foreach (VserverAggrInfo vserverAggrInfo in vserver.VserverAggrInfoList)
                {
                    // A missing available size becomes an empty string, so VserverAggregateInfo
                    // always receives a non-null size text.
                    var aggregateInfoSize = vserverAggrInfo.AggrAvailsize != null ? vserverAggrInfo.AggrAvailsize.ToString() : string.Empty;
                    PelnetiaLogger.LogInfo(string.Format("aggregate information size: {0} , name: {1}", aggregateInfoSize, vserverAggrInfo.AggrName as string));
                    VserverAggregateInfo aggrInfo = new VserverAggregateInfo(aggregateInfoSize, vserverAggrInfo.AggrName as string);
                    result.AggrInfoList.Add(aggrInfo);
                }
            }
            else
            {
                // In this case AggrInfoList is left unset on the result, not set to an empty list.
                PelnetiaLogger.LogInfo("no vserver aggregate info found");
            }

            return result;
        }

        /// <summary>
        /// Retrieves Vserver information by invoking DATAONTAP PST 'Get-NcVserver' API.
        /// - Pick the storage connection pool for the given mode
        /// - Borrow a connection from the pool and invoke API.
        /// - Get the result and do the parsing into the SMCore(snapdrive) 'Vserver' class.
        /// </summary>
        /// <param name="storageSystemId">storage system name</param>
        /// <param name="sdwMode">command context 'API' or 'CLI'</param>
        /// <returns>GetVserverInfoResponse</returns>
        public static GetVserverInfoResponse GetVserverInfo(SDStorageSystemId storageSystemId, SnapDriveMode sdwMode = SnapDriveMode.CLI)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // This same response object is returned on every path. When no vservers are found,
                // VserverInfo stays unset and no error code is set.
                GetVserverInfoResponse response = new GetVserverInfoResponse();

                //// If the credentials are not stored for the filer, return an error
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    // When the id itself is null, the identity is null and the message is
                    // formatted with a blank in its place.
                    object identity = null != storageSystemId ? storageSystemId.Identity : null;
                    response.Result.SDError = (int)SDMessageCode.AuthConfigCriticalError;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, identity);
                    PelnetiaLogger.LogCriticalError(string.Format("The credentials for Storagesystem {0} is not configured", identity));
                    return response;
                }

                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

                PelnetiaLogger.LogTrace(string.Format("Getting a connection from '{0}' pool", sdwMode.ToString()));

                SmRequestBase request = null;
                // Only API mode takes the request stored for the current thread. CLI mode passes
                // null to the pool factory, which picks the pool from that argument.
                if (sdwMode == SnapDriveMode.API)
                {
                    request = ThreadLocalStorage.GetSmRequestBase();
                }

                // The using block disposes the connection handle on every exit: the normal end,
                // the early return for an empty result, and the rethrow below.
                using (PelnetiaObjectHandle<StorageConnection> connectionHandle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    var storageConnection = connectionHandle.Instance;

                    PelnetiaLogger.LogTrace("Creating connection parameters");
                    Command getLunCmd = new Command("Get-NcVserver");
                    // The Controller parameter points the command at the storage system this
                    // pooled connection belongs to.
                    getLunCmd.Parameters.Add("Controller", storageConnection.StorageSystem);

                    IEnumerable<VserverInfo> vserverInfoSet = null;
                    try
                    {
                        PelnetiaLogger.LogTrace("invoking Get-NcVserver command");
                        vserverInfoSet = storageConnection.PSInvoker.RunCommand<VserverInfo>(getLunCmd);
                        PelnetiaLogger.LogTrace("invoking Get-NcVserver command-done");
                        // An empty result is not treated as an error, and the response goes back
                        // without any error code.
                        if (vserverInfoSet == null || vserverInfoSet.Count() <= 0)
                        {
                            PelnetiaLogger.LogTrace("get-ncvserver returned no vserver information");
                            return response;
                        }
                    }
                    catch (System.Exception e)
                    {
                        // The raw PowerShell exception is wrapped into a PelnetiaException that
                        // carries the enumeration-failure resource message, and the wrapper is
                        // what is thrown.
                        PelnetiaException pelnetiaException = PelnetiaException.ProcessPstException(e, SDResources.VSERVERM_FAILEDTOEN_477);
                        PelnetiaLogger.LogError("Failed to enumerate Vserver information.");
                        throw pelnetiaException;
                    }

                    // Conversion sits outside the inner try, so any error thrown while converting
                    // propagates as-is instead of being wrapped.
                    response.VserverInfo = GetVserverInfo(vserverInfoSet);
                }

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// To get the list of export rules in a vserver
        /// </summary>
        public static GetVserverExportRuleResponse GetVserverExportRule(Object input)
        {
            GetVserverExportRuleResponse response = new GetVserverExportRuleResponse();

            // The input arrives as an untyped object and is cast with "as". The storage id, the
            // request and the pool choice all come from it.
            GetVserverExportRuleTaskInput taskinput = input as GetVserverExportRuleTaskInput;
            SDStorageSystemId storageSystemId = taskinput.StorageSystemId;

            //// If the credentials are not stored for the filer, return an error
            if (null == storageSystemId || !storageSystemId.IsValid)
            {
                response.Result.SDError = (int)SDMessageCode.AuthConfigCriticalError;
                // Unlike the vserver path, this message is formatted with the id object itself,
                // not its Identity, and this method logs no begin or end markers.
                response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, storageSystemId);
                PelnetiaLogger.LogCriticalError(string.Format("The credentials for Storagesystem {0} is not configured", storageSystemId));
                return response;
            }

            PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));

            PelnetiaLogger.LogTrace("Getting a connection from pool");

            // The pool is chosen from the request carried on the task input, not from the current
            // thread.
            using (PelnetiaObjectHandle<StorageConnection> connectionHandle = PoolFactory.GetStorageConnectionPool(taskinput.Request).GetResource(storageSystemId))
            {
                var storageConnection = connectionHandle.Instance;

                PelnetiaLogger.LogTrace("Creating connection parameters");
                Command getLunCmd = new Command("Get-NcExportRule");
                getLunCmd.Parameters.Add("Controller", connectionHandle.Instance.StorageSystem);

                IEnumerable<ExportRuleInfo> exportRuleInfoList = null;
                try
                {
                    PelnetiaLogger.LogTrace("invoking command");
                    exportRuleInfoList = storageConnection.PSInvoker.RunCommand<ExportRuleInfo>(getLunCmd);
                    PelnetiaLogger.LogTrace("invoking command-done");
                    // When no rules come back, the response is returned with no rules added and no
                    // error code.
                    if (exportRuleInfoList == null || exportRuleInfoList.Count() <= 0)
                    {
                        PelnetiaLogger.LogTrace("Get-NcExportRule returned no vserver information");
                        return response;
                    }

                    // Each record is converted in order. A null record becomes a null entry,
                    // because ConvertToExportRule returns null for null input.
                    foreach (var elem in exportRuleInfoList)
                    {
                        ExportRule exportRule = ConvertToExportRule(elem);
                        response.ExportRuleList.Add(exportRule);
                    }
                }
                catch (System.Exception e)
                {
                    // The conversion loop runs inside this try, so conversion errors are also
                    // wrapped as enumeration failures.
                    PelnetiaException pelnetiaException = PelnetiaException.ProcessPstException(e, SDResources.VSERVERM_FAILEDTOEN_477);
                    PelnetiaLogger.LogError("Failed to enumerate Vserver information.");
                    throw pelnetiaException;
                }
            }

            return response;
        }

        /// <summary>
        /// Converts the exportRuleInfo to ExportRule
        /// </summary>
        public static ExportRule ConvertToExportRule(ExportRuleInfo exportRuleInfo)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (exportRuleInfo == null)
                {
                    return null;
                }

                ExportRule exportRule = new ExportRule();
                exportRule.PolicyName = exportRuleInfo.PolicyName as string;
                exportRule.Protocol = exportRuleInfo.Protocol;
                exportRule.VserverName = exportRuleInfo.VserverName as string;
                exportRule.ClientMatch = exportRuleInfo.ClientMatch as string;
                // Each security-flavor list starts null and is created when its first flavor
                // arrives. A rule with no read-only flavors therefore leaves
                // ReadOnlySecurityFlavor null, not empty. The same holds for the read-write and
                // superuser lists below.
                foreach (var readOnlyFlavor in exportRuleInfo.RoRule)
                {
                    if (exportRule.ReadOnlySecurityFlavor == null)
                    {
                        exportRule.ReadOnlySecurityFlavor = new List<SmSecurityFlavor>() { new SmSecurityFlavor() { SecurityFlavor = readOnlyFlavor } };
                    }
                    else
                    {
                        exportRule.ReadOnlySecurityFlavor.Add(new SmSecurityFlavor(readOnlyFlavor));
                    }
                }

                foreach (var readWriteFlavor in exportRuleInfo.RwRule)
                {
                    if (exportRule.ReadWriteSecurityFlavor == null)
                    {
                        exportRule.ReadWriteSecurityFlavor = new List<SmSecurityFlavor>() { new SmSecurityFlavor(readWriteFlavor) };
                    }
                    else
                    {
                        exportRule.ReadWriteSecurityFlavor.Add(new SmSecurityFlavor(readWriteFlavor));
                    }
                }

                // System.Convert is fully qualified because this class declares its own Convert
                // method. A null index gives 0, and a negative value or one above UInt32.MaxValue
                // throws OverflowException.
                exportRule.Index = System.Convert.ToUInt32(exportRuleInfo.RuleIndex);

                foreach (var superUserFlavor in exportRuleInfo.SuperUserSecurity)
                {
                    if (exportRule.SuperUserSecurity == null)
                    {
                        exportRule.SuperUserSecurity = new List<SmSecurityFlavor>() { new SmSecurityFlavor(superUserFlavor) };
                    }
                    else
                    {
                        exportRule.SuperUserSecurity.Add(new SmSecurityFlavor(superUserFlavor));
                    }
                }
                // These three text fields use "as string", so a value that is not a string becomes
                // null. The two flags below are copied as they are.
                exportRule.AnonymousUserId = exportRuleInfo.AnonymousUserId as string;
                exportRule.ExportChownMode = exportRuleInfo.ExportChownMode as string;
                exportRule.ExportNtfsUnixSecurityOps = exportRuleInfo.ExportNtfsUnixSecurityOps as string;
                exportRule.IsAllowDevIsEnabled = exportRuleInfo.IsAllowDevIsEnabled;
                exportRule.IsAllowSetUidEnabled = exportRuleInfo.IsAllowSetUidEnabled;

                return exportRule;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Copies the policy id, name and vserver straight across. Null input returns null.
        /// </summary>
        public static ExportPolicy ConvertToExportPolicy(ExportPolicyInfo exportPolicyInfo)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (exportPolicyInfo == null)
                {
                    return null;
                }

                ExportPolicy exportPolicy = new ExportPolicy();
                exportPolicy.PolicyId = exportPolicyInfo.PolicyId;
                exportPolicy.PolicyName = exportPolicyInfo.PolicyName;
                exportPolicy.Vserver = exportPolicyInfo.Vserver;

                return exportPolicy;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Reading each task's Result blocks until that task finishes and rethrows a faulted task's
        /// error inside an AggregateException. Null tasks, and tasks whose response or result is
        /// null, are skipped. Rules are appended to the given response in task order, so for tasks
        /// returning 2 and 3 rules, the first task's 2 rules come before the second task's 3.
        /// </summary>
        public static void GenerateResponse(List<Task<GetVserverExportRuleResponse>> task, GetVserverExportRuleResponse response)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                foreach (var temp in task)
                {
                    if (temp != null && temp.Result != null && temp.Result.Result != null)
                    {
                        response.ExportRuleList.AddRange(temp.Result.ExportRuleList);
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
