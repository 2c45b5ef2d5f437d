/*
 * Wraps each remote operation of a web API in a typed method that posts a request object and
 * returns the response WebAPIClient produces. An instance is built with a session string, and
 * every method passes that session, the shared SdCmdlet.SMSWebAPIconfiguration and a pair of
 * strings naming a group and an operation to a single WebAPIClient call. All methods follow one
 * pattern. Each logs entry and makes the call. On failure it logs a fixed message and the
 * exception and rethrows. It logs exit in a finally block, so entry and exit entries stay paired.
 * The two storage lookups at the top use PostXML and the rest use Post. Outside the constructor
 * the class assigns no fields, so its methods can be called in any order.
 */
using System;
using SnapDrive.Pelnetia.Common.Logging;
namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// TRequest and TResponse are fixed when the instance is created, so one proxy handles just one
    /// request type and one response type. Operations whose payloads differ need a separate
    /// instance per type pair, each given the session.
    /// </summary>
    public class SMSWebAPIProxy<TRequest, TResponse>
    {
        /// <summary>
        /// The session value captured at construction is passed unchanged as the last argument of
        /// every WebAPIClient call below; nothing in this class checks it for null or empty.
        /// </summary>
        string smsession;
        /// <summary>
        /// Only stores the session string; no remote call or logging happens during construction.
        /// </summary>
        public SMSWebAPIProxy(string Session)
        {
            smsession = Session;
        }
        /// <summary>
        /// Uses PostXML rather than the Post used by most methods, with group "StorageResolution"
        /// and operation "SDGetStorage".
        /// </summary>
        public TResponse GetStorage(TRequest request)
        {
            // Entry log; the matching exit entry is written in the finally block whether the call
            // returns or throws.
            PelnetiaLogger.LogBeginFunction();
            // result starts as the default for TResponse (null for reference types), but it is
            // returned only from inside the try after the call completes; a failed call throws
            // instead of returning it.
            TResponse result = default(TResponse);
            try
            {
                // The methods in this class differ only in Post versus PostXML, these two string
                // arguments and the failure message. To add an operation, copy a method and change
                // those three things.
                result = WebAPIClient.PostXML<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "StorageResolution", "SDGetStorage", smsession);
                return result;
            }
            catch (Exception ex)
            {
                // The fixed message records which operation failed, and the next line logs the
                // exception itself; both are written before the rethrow, so the failure is logged
                // here even if a caller later catches it.
                PelnetiaLogger.LogError("Failed to get storage");
                PelnetiaLogger.LogError(ex);
                // The exception goes back to the caller; no method in this class swallows an error
                // or turns it into a default response.
                throw ex;
            }
            finally
            {
                // Runs after both the return and the rethrow, keeping begin and end log entries
                // balanced for every call.
                PelnetiaLogger.LogEndFunction();
            }

        }

        /// <summary>
        /// Same shape as GetStorage and also uses PostXML, with group "StorageResolution" and
        /// operation "SDGetActiveStorages". Its own failure message lets the logs tell the two
        /// lookups apart.
        /// </summary>
        public TResponse GetActiveStorage(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.PostXML<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "StorageResolution", "SDGetActiveStorages", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to get active storage");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Uses Post with group "ProvisionDisk" and operation "CreateDisk". Every method from here
        /// to the end of the class uses Post.
        /// </summary>
        public TResponse CreateDisk(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "ProvisionDisk", "CreateDisk", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to provision disk");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Group "ProvisionDisk", operation "ConnectDisk". The proxy does not check whether a disk
        /// was created first, so any needed order between disk operations rests with the caller.
        /// </summary>
        public TResponse ConnectDisk(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "ProvisionDisk", "ConnectDisk", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to connect disk");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Group "ProvisionDisk", operation "DeleteDisk". The request is passed through as given,
        /// so whatever identifies the disk must already be set on it by the caller.
        /// </summary>
        public TResponse DeleteDisk(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "ProvisionDisk", "DeleteDisk", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to delete disk");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Group "ProvisionDisk", operation "SizeDisk". Any size values have to be inside the
        /// request object, since the proxy adds only the configuration, the two strings and the
        /// session.
        /// </summary>
        public TResponse SizeDisk(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "ProvisionDisk", "SizeDisk", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to size disk");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }


        /// <summary>
        /// Group "ProvisionDisk", operation "DisConnectDisk", spelled with a capital C in both the
        /// method name and the operation string.
        /// </summary>
        public TResponse DisConnectDisk(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "ProvisionDisk", "DisConnectDisk", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to disconnect disk");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Group "IGroup", operation "CreateIGroup". The IGroup methods below share this group
        /// string and vary only the operation.
        /// </summary>
        public TResponse CreateIGroup(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "IGroup", "CreateIGroup", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to Create IGroup");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Group "IGroup", operation "DeleteIGroup". A failure is logged with "Failed to Delete
        /// IGroup" and then thrown on to the caller.
        /// </summary>
        public TResponse DeleteIGroup(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "IGroup", "DeleteIGroup", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to Delete IGroup");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Group "IGroup", operation "RenameIGroup". Any naming data has to be carried in the
        /// request, as the proxy sends nothing else of its own besides the session and
        /// configuration.
        /// </summary>
        public TResponse RenameIGroup(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "IGroup", "RenameIGroup", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to Rename IGroup");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        
        /// <summary>
        /// Group "IGroup", operation "GetIGroups" in the plural. It is kept apart from GetIGroup
        /// below only by that operation string and the log message.
        /// </summary>
        public TResponse GetIGroups(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "IGroup", "GetIGroups", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to Get IGroups");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Group "IGroup", operation "GetIGroup" in the singular. Pick between this and GetIGroups
        /// by the operation wanted, since both take the same TRequest of the instance.
        /// </summary>
        public TResponse GetIGroup(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "IGroup", "GetIGroup", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to Get IGroup");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Group "IGroup", operation "AddInitiatorToIGroup"; this is the last method in the IGroup
        /// group.
        /// </summary>
        public TResponse AddInitiatorToIGroup(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "IGroup", "AddInitiatorToIGroup", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to add initiator to IGroup");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Group "Snapshot", operation "CreateSnapshot". The same group string is used by the
        /// dismount, mount, remove, rename and clone methods below.
        /// </summary>
        public TResponse CreateSnapshot(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "Snapshot", "CreateSnapshot", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to Create Snapshot");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Group "Snapshot", but the operation string is "SDSnapshotDisconnect", not the method
        /// name. Search by that string when tracing this call.
        /// </summary>
        public TResponse DisMountSnapshot(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                // Unlike most methods here, the operation string does not repeat the method name.
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "Snapshot", "SDSnapshotDisconnect", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to Dismount Snapshot");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Group "Snapshot", operation "SDSnapshotConnect". As with DisMountSnapshot, the operation
        /// string differs from the method name.
        /// </summary>
        public TResponse MountSnapshot(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "Snapshot", "SDSnapshotConnect", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to Mount Snapshot");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Group "Snapshot", operation "RemoveSnapshot".
        /// </summary>
        public TResponse RemoveSnapshot(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "Snapshot", "RemoveSnapshot", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to Remove Snapshot");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Group "Snapshot", operation "RenameSnapshot". The request must carry whatever the rename
        /// needs, as with the other methods.
        /// </summary>
        public TResponse RenameSnapshot(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "Snapshot", "RenameSnapshot", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to Rename Snapshot");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Group "Configuration", operation "GetStorageConnection". It uses Post, not the PostXML
        /// used by the two storage lookups at the top.
        /// </summary>
        public TResponse GetStorageConnection(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "Configuration", "GetStorageConnection", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to get storage connection");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Group "Configuration", operation "RemoveStorageConnection". Failures log "Failed to
        /// remove storage connection" before being thrown on.
        /// </summary>
        public TResponse RemoveStorageConnection(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "Configuration", "RemoveStorageConnection", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to remove storage connection");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Group "FCP", operation "GetFCPInitiator"; this is the only method that sends the "FCP"
        /// group.
        /// </summary>
        public TResponse GetFCPInitiator(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "FCP", "GetFCPInitiator", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to get FCP initiator");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Group "ISCSI", operation "ConnectIscsiTarget". The four ISCSI methods share this group
        /// string, written in capitals here, while the operation strings use "Iscsi".
        /// </summary>
        public TResponse ConnectIscsiTarget(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "ISCSI", "ConnectIscsiTarget", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to connect ISCSI target");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Group "ISCSI", operation "DisConnectIscsiTarget", with the same capital C spelling as
        /// DisConnectDisk.
        /// </summary>
        public TResponse DisConnectIscsiTarget(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "ISCSI", "DisConnectIscsiTarget", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to disconnect Iscsi Target");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        
        /// <summary>
        /// Group "ISCSI", operation "GetIscsiInitiator".
        /// </summary>
        public TResponse GetIscsiInitiator(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "ISCSI", "GetIscsiInitiator", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to get Iscsi Initiator");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Group "ISCSI", operation "GetIscsiTarget".
        /// </summary>
        public TResponse GetIscsiTarget(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "ISCSI", "GetIscsiTarget", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to get Iscsi Target");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// The group and the operation are both "ProvisionCIFSShare". The same group string is also
        /// sent by RemoveCIFSShare and StartSpaceReclaimation.
        /// </summary>
        public TResponse ProvisionCIFSShare(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "ProvisionCIFSShare", "ProvisionCIFSShare", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to provision CIFS share");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Group "ProvisionCIFSShare", operation "RemoveCIFSShare".
        /// </summary>
        public TResponse RemoveCIFSShare(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "ProvisionCIFSShare", "RemoveCIFSShare", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to remove CIFS share");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Group "LunManagement", operation "CreateLUNMapping". The strings are sent as written, so
        /// the mixed "Lun"/"LUN" casing has to be kept exactly.
        /// </summary>
        public TResponse CreateLUNMapping(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "LunManagement", "CreateLUNMapping", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to create LUN mapping");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Group "LunManagement", operation "DeleteLUNMapping".
        /// </summary>
        public TResponse DeleteLUNMapping(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "LunManagement", "DeleteLUNMapping", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to delete LUN mapping");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Group "LunManagement", operation "GetLunMappingInfo", spelled "Lun" here rather than
        /// "LUN".
        /// </summary>
        public TResponse GetLunMappingInfo(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "LunManagement", "GetLunMappingInfo", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to get LUN mapping");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Sent with group "Snapshot" and operation "MountClone", so clone mounting shares its
        /// group string with the snapshot methods.
        /// </summary>
        public TResponse MountClone(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "Snapshot", "MountClone", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to mount clone");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Sent with group "ProvisionCIFSShare" and operation "StartSpaceReclaimation", spelled the
        /// same way in the method name and the string. On failure it logs "Failed to space
        /// reclaimation".
        /// </summary>
        public TResponse StartSpaceReclaimation(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "ProvisionCIFSShare", "StartSpaceReclaimation", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to space reclaimation");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        
        /// <summary>
        /// Group "AluaManagement", operation "GetSdAluaPaths". The last three methods share this
        /// group and follow the same log, call and rethrow pattern.
        /// </summary>
        public TResponse GetSdAluaPaths(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "AluaManagement", "GetSdAluaPaths", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to get alua paths");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Group "AluaManagement", operation "RepairSdAluaPaths".
        /// </summary>
        public TResponse RepairSdAluaPaths(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "AluaManagement", "RepairSdAluaPaths", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to repair alua paths");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Group "AluaManagement", operation "SetSdAluaPaths". Like every method above, it rethrows
        /// any failure and writes the exit log entry in its finally block.
        /// </summary>
        public TResponse SetSdAluaPaths(TRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            TResponse result = default(TResponse);
            try
            {
                result = WebAPIClient.Post<TRequest, TResponse>(request, SdCmdlet.SMSWebAPIconfiguration, "AluaManagement", "SetSdAluaPaths", smsession);
                return result;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("Failed to set alua paths");
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }   
}
