/*
 * Converts SnapMirror data from the storage layer into the SMCoreContracts types used by the rest
 * of the program, and runs two larger flows on top of those conversions. The data arrives either
 * as typed DataONTAP objects or as PowerShell PSObjects. One flow collects the SnapMirror
 * relationships of the cluster-mode storage systems visible to the current user operation context.
 * The other polls SnapMirror history until a restore operation reports a result or the configured
 * attempts run out. Most methods wrap their body in begin/end logging through try/finally, so the
 * end entry is written even when an exception escapes. The only shared state is the pair of retry
 * settings, which the restore wait reloads from configuration on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using System.Management.Automation;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;
using DataONTAP.C.Types.SnapmirrorPolicy;
using DataONTAP.C.Types.Snapmirror;
using sd = SnapDrive.Resources.SDResources;

namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// All members are static, so callers use the helpers without creating an instance; the two
    /// retry fields are the only state it keeps.
    /// </summary>
    public class SnapMirrorHelper
    {
        #region Generic
        /// <summary>
        /// Upper bound on SnapMirror history queries in WaitForSnapMirrorRestoreComplete. It is
        /// overwritten from configuration at the start of every call, so the value held here is
        /// whatever the last call read.
        /// </summary>
        private static int maxRetrySnapMirrorHistory;
        /// <summary>
        /// Seconds to sleep between history queries. It is multiplied by 1000 before Thread.Sleep,
        /// so a setting of 5 pauses 5000 ms.
        /// </summary>
        private static int retryIntervalSnapMirrorHistory;

        /// <summary>
        /// Maps typed SnapmirrorInfo records to contract objects one by one through Convert,
        /// skipping null entries, so the result can be shorter than the input. A null or empty
        /// input returns null rather than an empty list, so callers must check for null. The input
        /// is enumerated twice, once by Count() and once by the loop.
        /// </summary>
        public static List<SMCoreContracts.SnapMirrorInfo> GetSnapMirrorInfo(IEnumerable<SnapmirrorInfo> pstMirrorInfo)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (pstMirrorInfo == null || pstMirrorInfo.Count() <= 0)
                {
                    PelnetiaLogger.LogError("pstMirrorInfo == null or empty", null);
                    return null;
                }
                
                List<SMCoreContracts.SnapMirrorInfo> list = new List<SMCoreContracts.SnapMirrorInfo>();
                foreach (SnapmirrorInfo pSnapMirrorInfo in pstMirrorInfo)
                {
                    if (pSnapMirrorInfo != null)
                    {
                        SMCoreContracts.SnapMirrorInfo sMSMInfo = Convert(pSnapMirrorInfo);
                        list.Add(sMSMInfo);
                    }
                }
                return list;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Same contract as the typed overload, but for PSObject records such as a PowerShell
        /// pipeline produces. Each object goes through the PSObject overload of Convert, which
        /// reads its members by name.
        /// </summary>
        public static List<SMCoreContracts.SnapMirrorInfo> GetSnapMirrorInfo(IEnumerable<PSObject> pstMirrorInfo)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (pstMirrorInfo == null || pstMirrorInfo.Count() <= 0)
                {
                    PelnetiaLogger.LogError("pstMirrorInfo == null or empty", null);
                    return null;
                }

                List<SMCoreContracts.SnapMirrorInfo> list = new List<SMCoreContracts.SnapMirrorInfo>();
                foreach (PSObject pSnapMirrorInfo in pstMirrorInfo)
                {
                    if (pSnapMirrorInfo != null)
                    {
                        SMCoreContracts.SnapMirrorInfo sSMInfo = Convert(pSnapMirrorInfo);
                        list.Add(sSMInfo);
                    }
                }
                return list;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Copies each field of a typed record into a new contract object. Where a source property
        /// holds a value of another runtime type, the `as` conversion yields null instead of
        /// throwing. For example, a timestamp boxed as a long of 1700000000 becomes null for an
        /// int? field, because a boxed long does not unbox to int. Lag is filled from LagTime here,
        /// whereas the PSObject overload reads a member named Lag.
        /// </summary>
        public static SMCoreContracts.SnapMirrorInfo Convert(SnapmirrorInfo pstMirror)
        {
            if (pstMirror == null)
                return null;
            var smInfo = new SMCoreContracts.SnapMirrorInfo
            {
                Destination = pstMirror.DestinationLocation as string,
                DestinationCluster = pstMirror.DestinationCluster as string,
                DestinationVolume = pstMirror.DestinationVolume as string,
                DestinationVserver = pstMirror.DestinationVserver as string,
                Source = pstMirror.SourceLocation as string,
                SourceCluster = pstMirror.SourceCluster as string,
                SourceVolume = pstMirror.SourceVolume as string,
                SourceVserver = pstMirror.SourceVserver as string,
                ExportedSnapshot = pstMirror.ExportedSnapshot as string,
                ExportedSnapshotTimestamp = pstMirror.ExportedSnapshotTimestamp as int?,
                ExportedSnapshotTimestampDT = pstMirror.ExportedSnapshotTimestampDT,
                IsHealthy = pstMirror.IsHealthy,
                MaxTransferRate = pstMirror.MaxTransferRate as Int64?,
                MirrorState = pstMirror.MirrorState as string,
                NewestSnapshot = pstMirror.NewestSnapshot as string,
                NewestSnapshotTimestamp = pstMirror.NewestSnapshotTimestamp as int?,
                NewestSnapshotTimestampDT = pstMirror.NewestSnapshotTimestampDT,
                Policy = pstMirror.Policy as string,
                RelationshipProgress = pstMirror.RelationshipProgress as decimal?,
                RelationshipStatus = pstMirror.RelationshipStatus as string,
                RelationshipType = pstMirror.RelationshipType as string,
                Schedule = pstMirror.Schedule as string,
                SnapshotCheckpoint = pstMirror.SnapshotCheckpoint as decimal?,
                SnapshotProgress = pstMirror.SnapshotProgress as decimal?,
                TransferSnapshot = pstMirror.TransferSnapshot as string,
                Tries = pstMirror.Tries as Int64?,
                Vserver = pstMirror.Vserver as string,
                Lag = pstMirror.LagTime as Int64?
            };
            return smInfo;
        }

        /// <summary>
        /// Builds the same contract object from a PowerShell object by looking up each member by
        /// name. Every named member must exist on the object, because the indexer result is
        /// dereferenced for .Value directly. A member that exists but holds another type becomes
        /// null through `as`, for instance a string in IsHealthy. DateTime and bool values are read
        /// as nullable types, so an absent value stays null instead of taking a default.
        /// </summary>
        public static SMCoreContracts.SnapMirrorInfo Convert(PSObject pstMirror)
        {
            if (pstMirror == null)
                return null;
            var smInfo = new SMCoreContracts.SnapMirrorInfo
            {
                Destination = pstMirror.Properties["DestinationLocation"].Value as string,
                DestinationCluster = pstMirror.Properties["DestinationCluster"].Value as string,
                DestinationVolume = pstMirror.Properties["DestinationVolume"].Value as string,
                DestinationVserver = pstMirror.Properties["DestinationVserver"].Value as string,
                Source = pstMirror.Properties["SourceLocation"].Value as string,
                SourceCluster = pstMirror.Properties["SourceCluster"].Value as string,
                SourceVolume = pstMirror.Properties["SourceVolume"].Value as string,
                SourceVserver = pstMirror.Properties["SourceVserver"].Value as string,
                ExportedSnapshot = pstMirror.Properties["ExportedSnapshot"].Value as string,
                ExportedSnapshotTimestamp = pstMirror.Properties["ExportedSnapshotTimestamp"].Value as int?,
                ExportedSnapshotTimestampDT = pstMirror.Properties["ExportedSnapshotTimestampDT"].Value as DateTime?,
                IsHealthy = pstMirror.Properties["IsHealthy"].Value as bool?,
                MaxTransferRate = pstMirror.Properties["MaxTransferRate"].Value as Int64?,
                MirrorState = pstMirror.Properties["MirrorState"].Value as string,
                NewestSnapshot = pstMirror.Properties["NewestSnapshot"].Value as string,
                NewestSnapshotTimestamp = pstMirror.Properties["NewestSnapshotTimestamp"].Value as int?,
                NewestSnapshotTimestampDT = pstMirror.Properties["NewestSnapshotTimestampDT"].Value as DateTime?,
                Policy = pstMirror.Properties["Policy"].Value as string,
                RelationshipProgress = pstMirror.Properties["RelationshipProgress"].Value as decimal?,
                RelationshipStatus = pstMirror.Properties["RelationshipStatus"].Value as string,
                RelationshipType = pstMirror.Properties["RelationshipType"].Value as string,
                Schedule = pstMirror.Properties["Schedule"].Value as string,
                SnapshotCheckpoint = pstMirror.Properties["SnapshotCheckpoint"].Value as decimal?,
                SnapshotProgress = pstMirror.Properties["SnapshotProgress"].Value as decimal?,
                TransferSnapshot = pstMirror.Properties["TransferSnapshot"].Value as string,
                Tries = pstMirror.Properties["Tries"].Value as Int64?,
                Vserver = pstMirror.Properties["Vserver"].Value as string,
                Lag = pstMirror.Properties["Lag"].Value as Int64?
            };
            return smInfo;
        }

        /// <summary>
        /// Turns each PSObject from a job-start call into a SnapMirrorRestoreJobResult, producing
        /// one entry per input element in input order. Every element must be non-null, because none
        /// is skipped here. The operation id is read from the member named ResultOperationId. A
        /// null or empty input returns null.
        /// </summary>
        public static List<SnapMirrorRestoreJobResult> GetJobStartResult(IEnumerable<PSObject> pstJobStartResults)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (pstJobStartResults == null || pstJobStartResults.Count() <= 0)
                {
                    PelnetiaLogger.LogError("pstJobStartResult == null or empty", null);
                    return null;
                }
                
                List<SnapMirrorRestoreJobResult> list = new List<SnapMirrorRestoreJobResult>();
                foreach (PSObject pstJobStart in pstJobStartResults)
                {
                    var jobStartResult = new SnapMirrorRestoreJobResult();
                    jobStartResult.ErrorCode = pstJobStart.Properties["ErrorCode"].Value as Int64?;
                    jobStartResult.ErrorMessage = pstJobStart.Properties["ErrorMessage"].Value as string;
                    jobStartResult.JobId = pstJobStart.Properties["JobId"].Value as decimal?;
                    jobStartResult.OperationId = pstJobStart.Properties["ResultOperationId"].Value as string;
                    jobStartResult.Status = pstJobStart.Properties["Status"].Value as string;
                    list.Add(jobStartResult);
                }
                return list;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Turns an API result into either a quiet return or a PelnetiaException. A null result
        /// throws with the API name prepended to a resource message. Errno 0 returns after a trace.
        /// Any other Errno throws with a localized message built from the name, error number,
        /// status and reason. zapi is used only as text in the log entries and messages.
        /// </summary>
        public static void CheckApiResult(string zapi, GaldaLor.Ontapi.ApiResult result)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (result == null)
                {
                    throw new SMCoreContracts.PelnetiaException(zapi + sd.SNAPMIRR_RETURNEDNU_460);
                }

                // Errno 0 is the only value treated as success; any nonzero value, positive or
                // negative, falls through to the throw below.
                if (result != null
                    && result.Errno == 0)
                {
                    PelnetiaLogger.LogTrace(zapi + " is successful", null);
                    return;
                }

                // Null status and reason are replaced with empty strings on the caller's own
                // result object, so after this method throws the caller sees empty strings where
                // there were nulls.
                if (result.FailureReason == null)
                {
                    result.FailureReason = String.Empty;
                }

                if (result.APIStatus == null)
                {
                    result.APIStatus = String.Empty;
                }

                // The exception carries the localized resource text, while the log line below uses
                // a fixed English format, so log entries read the same whatever resources are
                // loaded.
                string msg = String.Format(sd.SNAPMIRR_0FAILEDERR_461, zapi, result.Errno, result.APIStatus,
                    result.FailureReason);
                    
                PelnetiaLogger.LogError(String.Format("{0} failed. Errno = {1}, Status = {2}, Reason = {3}", zapi,
                    result.Errno, result.APIStatus, result.FailureReason), null);

                throw new PelnetiaException(msg);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Copies the four status flags from the volume status result. The volume name comes from
        /// the request, not from the result. Neither argument is checked for null.
        /// </summary>
        public static VolumeSnapmirrorStatus GetVolumeSnapmirrorStatus(GaldaLor.Ontapi.Filer.C.Snapmirror820.SnapmirrorGetVolumeStatusResult result,
            VolumeSnapmirrorStatusRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                return new VolumeSnapmirrorStatus
                {
                    IsSource = result.IsSource,
                    IsDestination = result.IsDestination,
                    IsTransferInProgress = result.IsTransferInProgress,
                    IsTransferBroken = result.IsTransferBroken,
                    Volume = request.Volume
                };
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Collects SnapMirror relationships for the cluster-mode storage systems selected by the
        /// current user operation context, adding one entry per system that returns at least one
        /// relationship. It never returns null: with no configured systems, or when every query
        /// fails, the list inside is simply empty. A failure on one system is logged and skipped,
        /// and the remaining systems are still queried.
        /// </summary>
        public static StorageSystemSnapMirrorInfoList GetStorageSystemSnapMirrorInfoList()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                var mirrorInfoList = new StorageSystemSnapMirrorInfoList();
                // This check looks at StorageSystems, while the selection below walks
                // CModeStorageSystems. When that second collection yields nothing, the method
                // passes this check and still returns an empty list.
                if (StorageSystemManager.StorageSystems == null || StorageSystemManager.StorageSystems.Count() <= 0)
                {
                    PelnetiaLogger.LogError("No storage systems configured", null);
                    return mirrorInfoList;
                }
                
                // The user name stored for the current thread serves as the operation context and
                // decides which systems are selected below.
                var operationContext = ThreadLocalStorage.UserName;
                PelnetiaLogger.LogTrace(string.Format("UserOperationContext: '{0}'", string.IsNullOrEmpty(operationContext) ? "<none>" : operationContext), null);

                List<SDStorageSystemId> storageSystemsOC = null;

                // With a context, only cluster-mode systems whose OperationContext matches it,
                // ignoring case under the current culture, are kept. A system without a context is
                // compared as an empty string, so it never matches a non-empty context.
                if (!string.IsNullOrEmpty(operationContext))
                {
                    storageSystemsOC = (from x in StorageSystemManager.CModeStorageSystems
                                        where (string.IsNullOrEmpty(x.OperationContext)
                                        ? string.Empty
                                        : x.OperationContext).Equals(operationContext,
                                        StringComparison.CurrentCultureIgnoreCase)
                                        select x).ToList();
                }
                else
                {
                    // Without a context, systems that are equal apart from their user context are
                    // collapsed, keeping the first occurrence in CModeStorageSystems order. For
                    // example, one controller registered under contexts A and B yields only the A
                    // entry when A comes first. The nested scan compares each system with every
                    // entry kept so far.
                    storageSystemsOC = new List<SDStorageSystemId>();

                    bool isAlreadyAdded;
                    foreach (var ss in StorageSystemManager.CModeStorageSystems)
                    {
                        PelnetiaLogger.LogTrace(string.Format("CModeStorageSystems Storage System : {0}, User Operation Context: {1}", ss.Identity, string.IsNullOrEmpty(ss.OperationContext) ? "<none>" : ss.OperationContext), null);
                        isAlreadyAdded = false;
                        foreach (var storageSystemOC in storageSystemsOC)
                        {
                            if (storageSystemOC.UsercontextInsensitiveEquals(ss))
                            {
                                isAlreadyAdded = true;
                                PelnetiaLogger.LogTrace(string.Format("Already added to SDStorageSystemIdList,  Storage System : {0}",ss.Identity), null);
                                break;
                            }
                        }
                        if (!isAlreadyAdded)
                        {
                            storageSystemsOC.Add(ss);
                            PelnetiaLogger.LogTrace(string.Format("Added to SDStorageSystemIdList,  Storage System : {0}", ss.Identity), null);
                        }
                    }
                }

                // These two traces only log the final selection; they do not change it.
                PelnetiaLogger.LogTrace(string.Format("SDStorageSystemIdList: '{0}'", storageSystemsOC.Count()), null);
                foreach (var storageSystem in storageSystemsOC)
                {
                    PelnetiaLogger.LogTrace(string.Format("Final SDStorageSystemIdList: Identity : {0}", storageSystem.Identity), null);
                }

                foreach (var storageSystem in storageSystemsOC)
                {
                    try
                    {
                        var request = new GetSnapMirrorInfoRequest(storageSystem.Identity);
                        var response = StorageServiceProviderFactory.SnapMirrorManagementServiceProvider.GetSnapMirrorInfo(request);
                        // A missing response, a missing result or any nonzero SDError skips the
                        // system after logging, and the loop moves on to the next one.
                        if (response == null || response.Result == null || response.Result.SDError != 0)
                        {
                            //Log error and continue
                            PelnetiaLogger.LogError(string.Format("Failed to get snapmirror relationships [StorageSystem: {0} as destination]", storageSystem.Identity), null);
                            continue;
                        }

                        // A successful call that returns no relationships is skipped too, so such
                        // systems do not appear in the result at all.
                        if (response.SnapMirrorInfo == null || response.SnapMirrorInfo.Count() <= 0)
                        {
                            //Log error and continue
                            PelnetiaLogger.LogError(string.Format("No snapmirror relationships exists for StorageSystem: {0} as destination", storageSystem.Identity), null);
                            continue;
                        }
                        
                        // Pairs the system id with its relationships, so callers can tell which
                        // system each list came from.
                        var mirrorInfo = new StorageSystemSnapMirrorInfo(storageSystem, response.SnapMirrorInfo);
                        PelnetiaLogger.LogTrace(string.Format("Add to mirrorInfoList.StorageSystemSnapMirrorList: StorageSystem '{0}', SnapMirrorInfo '{1}'",
                            storageSystem.Identity, response.SnapMirrorInfo.Count()), null);
                        mirrorInfoList.StorageSystemSnapMirrorList.Add(mirrorInfo);
                    }
                    catch (Exception ex)
                    {
                        // An exception from one system's query is logged here and swallowed, so a
                        // single unreachable system does not stop the remaining ones from being
                        // queried.
                        PelnetiaLogger.LogError(string.Format("An error occured while retrieving SnapMirror relationships for StorageSystem: {0}", storageSystem.Identity), null);
                        PelnetiaLogger.LogError(ex);
                    }
                }

                return mirrorInfoList;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion Generic

        /// <summary>
        /// Flattens SnapMirror policies into one list with an entry per rule, each entry stamped
        /// with its policy's name. Two policies with 3 and 2 rules give 5 entries. A null policy,
        /// or one with a null rule list, contributes nothing. A null or empty input returns null,
        /// not an empty list.
        /// </summary>
        public static List<RetentionPolicyRule> GenerateRetentionPolicyRules(IEnumerable<SnapmirrorPolicyInfo> pstMirrorPolicyInfo)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (pstMirrorPolicyInfo == null || pstMirrorPolicyInfo.Count() <= 0)
                {
                    PelnetiaLogger.LogError("pstMirrorPolicyInfo == null or empty", null);
                    return null;
                }
                
                List<SMCoreContracts.RetentionPolicyRule> list =
                    new List<SMCoreContracts.RetentionPolicyRule>();
                foreach (SnapmirrorPolicyInfo pSnapMirrorPolicyInfo in pstMirrorPolicyInfo)
                {
                    if (pSnapMirrorPolicyInfo != null && pSnapMirrorPolicyInfo.SnapmirrorPolicyRules != null)
                    {
                        foreach (SnapmirrorPolicyRuleInfo pSnapMirrorPolicyRuleInfo in pSnapMirrorPolicyInfo.SnapmirrorPolicyRules)
                        {
                            var sMSMPolicyRuleInfo = new SMCoreContracts.RetentionPolicyRule();
                            sMSMPolicyRuleInfo.SnapMirrorPolicy = pSnapMirrorPolicyInfo.PolicyName as string;
                            sMSMPolicyRuleInfo.SnapLabel = pSnapMirrorPolicyRuleInfo.SnapmirrorLabel as string;
                            sMSMPolicyRuleInfo.NumberOfSnapsToKeep = pSnapMirrorPolicyRuleInfo.Keep as string;
                            // Warn is converted to text only when present, so an absent threshold
                            // leaves WarnThreshold at its default.
                            if (pSnapMirrorPolicyRuleInfo.Warn != null)
                            {
                                sMSMPolicyRuleInfo.WarnThreshold = System.Convert.ToString(pSnapMirrorPolicyRuleInfo.Warn);
                            }
                            // PreserveSnapsSpecified records whether Preserve had a value, which
                            // lets consumers tell an unset flag from an explicit false.
                            sMSMPolicyRuleInfo.PreserveSnaps = pSnapMirrorPolicyRuleInfo.Preserve;
                            sMSMPolicyRuleInfo.PreserveSnapsSpecified = pSnapMirrorPolicyRuleInfo.Preserve.HasValue;

                            list.Add(sMSMPolicyRuleInfo);
                        }
                    }
                }
                return list;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Maps each non-null history record into a contract object, so the output can be shorter
        /// than the input, and returns null for a null or empty input. Each field is copied only
        /// when its source is non-null, so a missing source value leaves the target's default in
        /// place instead of overwriting it.
        /// </summary>
        public static List<SnapMirrorHistoryInfo> GenerateSnapMirrorHistoryInfoList(IEnumerable<SnapmirrorHistoryInfo> pstSnapmirrorHistoryInfo)
        {

            try
            {
                PelnetiaLogger.LogBeginFunction();
                if (pstSnapmirrorHistoryInfo == null || pstSnapmirrorHistoryInfo.Count() <= 0)
                {
                    PelnetiaLogger.LogError("pstSnapmirrorHistoryInfo is null or empty", null);
                    return null;
                }
                
                List<SMCoreContracts.SnapMirrorHistoryInfo> list = new List<SnapMirrorHistoryInfo>();
                foreach (SnapmirrorHistoryInfo pSnapmirrorHistoryInfo in pstSnapmirrorHistoryInfo)
                {
                    if (pSnapmirrorHistoryInfo != null)
                    {
                        var snapmirrorHistoryInfo = new SnapMirrorHistoryInfo();

                        if (pSnapmirrorHistoryInfo.Result != null)
                        {
                            snapmirrorHistoryInfo.Result = pSnapmirrorHistoryInfo.Result as string;
                        }

                        if (pSnapmirrorHistoryInfo.AdditionalInfo != null)
                        {
                            snapmirrorHistoryInfo.AdditionalInfo = pSnapmirrorHistoryInfo.AdditionalInfo as string;
                        }

                        if (pSnapmirrorHistoryInfo.OperationId != null)
                        {
                            snapmirrorHistoryInfo.OperationId = pSnapmirrorHistoryInfo.OperationId as string;
                        }

                        if (pSnapmirrorHistoryInfo.OperationType != null)
                        {
                            snapmirrorHistoryInfo.OperationType = pSnapmirrorHistoryInfo.OperationType as string;
                        }

                        if (pSnapmirrorHistoryInfo.RelationshipGroupType != null)
                        {
                            snapmirrorHistoryInfo.RelationshipGroupType = pSnapmirrorHistoryInfo.RelationshipGroupType as string;
                        }

                        if (pSnapmirrorHistoryInfo.RelationshipId != null)
                        {
                            snapmirrorHistoryInfo.RelationshipId = pSnapmirrorHistoryInfo.RelationshipId as string;
                        }

                        if (pSnapmirrorHistoryInfo.DestinationLocation != null)
                        {
                            snapmirrorHistoryInfo.DestinationLocation = pSnapmirrorHistoryInfo.DestinationLocation as string;
                        }

                        if (pSnapmirrorHistoryInfo.DestinationVolume != null)
                        {
                            snapmirrorHistoryInfo.DestinationVolume = pSnapmirrorHistoryInfo.DestinationVolume as string;
                        }

                        if (pSnapmirrorHistoryInfo.DestinationVserver != null)
                        {
                            snapmirrorHistoryInfo.DestinationVserver = pSnapmirrorHistoryInfo.DestinationVserver as string;
                        }

                        if (pSnapmirrorHistoryInfo.SourceLocation != null)
                        {
                            snapmirrorHistoryInfo.SourceLocation = pSnapmirrorHistoryInfo.SourceLocation as string;
                        }

                        if (pSnapmirrorHistoryInfo.SourceVolume != null)
                        {
                            snapmirrorHistoryInfo.SourceVolume = pSnapmirrorHistoryInfo.SourceVolume as string;
                        }

                        if (pSnapmirrorHistoryInfo.SourceVserver != null)
                        {
                            snapmirrorHistoryInfo.SourceVserver = pSnapmirrorHistoryInfo.SourceVserver as string;
                        }

                        // EndTime and StartTime are assigned as they are, without an `as`
                        // conversion.
                        if (pSnapmirrorHistoryInfo.EndTime != null)
                        {
                            snapmirrorHistoryInfo.EndTime = pSnapmirrorHistoryInfo.EndTime;
                        }

                        if (pSnapmirrorHistoryInfo.StartTime != null)
                        {
                            snapmirrorHistoryInfo.StartTime = pSnapmirrorHistoryInfo.StartTime;
                        }

                        list.Add(snapmirrorHistoryInfo);
                    }
                }

                return list;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #region Restore 

        /// <summary>
        /// Wait until we know for certain that the snapmirror restore operation is successful or not.
        /// </summary>
        /// <param name="request">Restore request object</param>
        /// <param name="operationId">Restore operations Id</param>
        /// <param name="response">Restore response object</param>
        public static void WaitForSnapMirrorRestoreComplete(SnapMirrorRestoreRequest request, string operationId, SnapMirrorRestoreResponse response)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Retry count and interval are read from configuration on every call and stored in
                // the static fields, so a changed setting takes effect at the next restore wait.
                maxRetrySnapMirrorHistory = ConfigManager.GetConfigSettingMaxRetrySnapMirrorHistory();
                retryIntervalSnapMirrorHistory = ConfigManager.GetConfigSettingRetryIntervalSnapMirrorHistory();

                // History is queried on the destination vserver and restricted to this single
                // operation id.
                var snapmirrorHistoryRequest = new SnapMirrorHistoryRequest();
                snapmirrorHistoryRequest.StorageSystem = request.DestinationVserver;
                snapmirrorHistoryRequest.OperationIds = new string[] { operationId };

                bool response_status = false;
                // iRetry counts attempts from 1. The do-while runs the query at least once, and
                // the test ++iRetry <= maxRetrySnapMirrorHistory allows max attempts when max is 1
                // or more. With max 3, the queries run with iRetry 1, 2 and 3, then iRetry becomes
                // 4 and the loop ends. A max of 0 or less still yields one attempt.
                int iRetry = 1;
                do
                {
                    var snapmirrorHistoryResponse = StorageServiceProviderFactory.SnapMirrorManagementServiceProvider.SnapMirrorHistory(snapmirrorHistoryRequest);

                    // No response, an SDError of 105, or an empty history list all count as no
                    // result yet, and the method sleeps for the interval before querying again.
                    // The sleep also runs after the last attempt, so a full timeout with max 3 and
                    // interval 5 spends about 15 seconds sleeping, plus the query time.
                    if (snapmirrorHistoryResponse == null || snapmirrorHistoryResponse.Result.SDError == 105 || snapmirrorHistoryResponse.SnapMirrorHistoryInfoList == null || snapmirrorHistoryResponse.SnapMirrorHistoryInfoList.Count() <= 0)
                    {
                        PelnetiaLogger.LogTrace(string.Format("{0} - Wait {1} sec for operationId {2}", iRetry, retryIntervalSnapMirrorHistory, operationId), null);

                        System.Threading.Thread.Sleep(retryIntervalSnapMirrorHistory * 1000);
                    }
                    else
                    {
                        // Set as soon as any history entry arrives; this is what skips the timeout
                        // handling after the loop.
                        response_status = true;

                        // Picks the first entry whose OperationId equals this operation's id,
                        // compared exactly and case-sensitively.
                        var snapmirrorHistoryInfo = snapmirrorHistoryResponse.SnapMirrorHistoryInfoList.Where(info => !string.IsNullOrEmpty(info.OperationId) && info.OperationId.Equals(operationId)).First();

                        if (snapmirrorHistoryInfo != null)
                        {
                            PelnetiaLogger.LogTrace(string.Format("Result: {0}", snapmirrorHistoryInfo.Result), null);

                            // Only a Result of "failure", ignoring case, counts as failure; every
                            // other text takes the success branch below.
                            if (snapmirrorHistoryInfo.Result.Equals("failure", StringComparison.OrdinalIgnoreCase))
                            {
                                // On failure, the error code becomes 102. A description of the
                                // operation type, result, restored files and source snapshot is
                                // appended to any message already on the response, followed by a
                                // newline.
                                response.Result.SDError = 102;
                                response.Result.Message +=
                                    string.Format(
                                        sd.SNAPMIRROR_RESTORE_TIMEOUT,
                                        snapmirrorHistoryInfo.OperationType,
                                        snapmirrorHistoryInfo.Result,
                                        string.Join(",", request.RestoreFileList),
                                        request.SourceSnapshot) + Environment.NewLine;
                            }
                            else
                            {
                                // On success, the message is replaced rather than appended, using
                                // the history Result text, which is also copied into the job
                                // status. response.JobResult must therefore be non-null.
                                response.Result.SDError = 0;
                                response.Result.Message = snapmirrorHistoryInfo.Result;
                                response.JobResult.Status = snapmirrorHistoryInfo.Result;
                                PelnetiaLogger.LogTrace(response.Result.Message, null);
                            }

                            // break leaves the loop without incrementing iRetry, so the retry
                            // count logged below is one less than the number of attempts made:
                            // success on the second query logs 1.
                            break;
                        }
                    }
                } while (++iRetry <= maxRetrySnapMirrorHistory);

                PelnetiaLogger.LogTrace(string.Format("Total retry: {0}", (iRetry - 1)), null);

                // Reached when no attempt returned any history. The response gets the same error
                // code 102 as a reported failure, and a timeout text naming the destination
                // vserver, files and snapshot is appended to the existing message.
                if (!response_status)
                {
                    response.Result.SDError = 102;

                    var cancelMessage = string.Format("The restore from storage timed out. Please lookup the operation status in destination storage controller: {0}, resolve any issues and retry the operation.", request.DestinationVserver);
                    response.Result.Message +=
                        string.Format("{0}. The restore operation is not completed on {1} from snapshot {2}",
                            cancelMessage,
                            string.Join(",", request.RestoreFileList),
                            request.SourceSnapshot) + Environment.NewLine;

                    PelnetiaLogger.LogTrace(response.Result.Message, null);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion Restore
    }
}
