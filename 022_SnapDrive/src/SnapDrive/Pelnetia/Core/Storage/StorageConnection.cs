/*
 * Connects to a storage system described by an SDStorageSystemId. It first tries Data ONTAP
 * through the Connect-NcController PowerShell cmdlet. When the OS type is unset and that attempt
 * fails for a reason other than bad credentials, it falls back to a FlashRay HTTPS session. On
 * success it keeps an NcController and writes the OS type, mode and ONTAPI version back into the
 * same id object it was given. Constructing with an id does the whole connection, and every
 * failure reaches the caller as a PelnetiaException. DisposeManaged releases the PowerShell
 * helper.
 */
using System;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Threading;
using SnapDrive.HostUtilities;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.C;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.PowerShell;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core.Storage
{
    public class StorageConnection : PelnetiaDisposableBase
    {
        /// <summary>
        /// On ONTAP this is the controller returned by the cmdlet; on FlashRay it is built from the
        /// identity alone. It stays null until a connection succeeds.
        /// </summary>
        public NcController StorageSystem { get; private set;}
        /// <summary>
        /// Holds the same reference the caller passed in, so the OS type, Mode and version written
        /// by the connect methods are visible through the caller's id as well.
        /// </summary>
        public SDStorageSystemId StorageSystemId { get; private set; }

        /// <summary>
        /// Created by InitializeONTAP and kept even if that attempt fails and FlashRay is used
        /// afterwards; null only when ONTAP was never tried.
        /// </summary>
        public DataOntapPSTHelper PSInvoker { get; private set; }

        /// <summary>
        /// Leaves every property null and makes no connection.
        /// </summary>
        public StorageConnection()
            : base()
        {
        }

        /// <summary>
        /// Connects at once; any failure propagates out of the constructor, so no unconnected
        /// instance escapes.
        /// </summary>
        public StorageConnection(SDStorageSystemId storageSystemId)
        {
            Initialize(storageSystemId);
        }
        /// <summary>
        /// Returns a connected instance or throws an PelnetiaException; it never returns an unconnected
        /// object.
        /// </summary>
        public static StorageConnection GetStorageConnection(SDStorageSystemId storageSystemId)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                StorageConnection storageConn = new StorageConnection(storageSystemId);
                return storageConn;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        protected void Initialize(SDStorageSystemId storageSystemId)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // A null or invalid id fails before any connection is tried. The PelnetiaException
                // thrown here passes through the PelnetiaException catch unwrapped.
                if ( null == storageSystemId || false == storageSystemId.IsValid )
                {
                    PelnetiaException nex = new PelnetiaException(SDResources.STORAGEC_STORAGESYS_274, SDResources.STORAGEC_PLEASECHEC_275);
                    PelnetiaLogger.LogError(nex.ToString());
                    throw nex;
                }

                // An unset OS type and an explicit DataOntap type both try ONTAP first.
                if (!storageSystemId.StorageSystemOSType.HasValue
                            || storageSystemId.StorageSystemOSType.Value == StorageSystemOSType.DataOntap)
                {
                    try
                    {
                        InitializeONTAP(storageSystemId);
                        // The early return matters when the cmdlet yields no objects. No exception
                        // is raised and the OS type stays unset, so without this return the
                        // FlashRay block would also run.
                        return;
                    }
                    catch (Exception ex)
                    {
                        PelnetiaLogger.LogTrace(string.Format("InitializeONTAP() throw exception: {0}", ex.Message));
                        if (ex.InnerException != null)
                        {
                            PelnetiaLogger.LogTrace(string.Format("InitializeONTAP() ex.InnerException: {0}", ex.InnerException.Message));
                            if (ex.InnerException.InnerException != null)
                            {
                                PelnetiaLogger.LogTrace(string.Format("InitializeONTAP() ex.InnerException.InnerException: {0}", ex.InnerException.InnerException.Message));
                            }
                        }

                        // Only an id with an unset OS type, whose error is not a credentials
                        // failure, falls through to FlashRay. For example, an unset type with a
                        // timeout message falls through, while a DataOntap type or an "Incorrect
                        // credentials for " message rethrows.
                        if (storageSystemId.StorageSystemOSType.HasValue || ex.Message.CaseInsensitiveContains("Incorrect credentials for "))
                        {
                            throw ex;
                        }
                        PelnetiaLogger.LogTrace("Failed to connect to DataONTAP. Try to connect to Flashray.");
                    }
                }

                // Reached for an unset type after ONTAP failed, or for an explicit Flashray type.
                // Any other type value connects nothing and returns normally with StorageSystem
                // still null.
                if (!storageSystemId.StorageSystemOSType.HasValue
                            || storageSystemId.StorageSystemOSType.Value == StorageSystemOSType.Flashray)
                {
                    InitializeFlashray(storageSystemId);
                }
            }
            catch (PelnetiaException ex)
            {
                // PelnetiaExceptions already carry a user-facing message and are rethrown as they are;
                // only other exceptions get wrapped below with the storage system name.
                throw ex;
            }
            catch (Exception ex)
            {
                // Uses the identity in the message when present; a null id or an empty identity
                // leaves the name blank.
                string ssid = string.Empty;
                if (storageSystemId != null && !string.IsNullOrEmpty(storageSystemId.Identity))
                    ssid = storageSystemId.Identity;

                // The resource text is formatted with the identity as its {0} argument, and a line
                // break separates the failure line from the hint line.
                string errMsg = string.Format(SDResources.STORAGEC_FAILEDTOCO_276 + Environment.NewLine + SDResources.STORAGEC_PLEASECHEC_277, ssid);
                PelnetiaLogger.LogError(errMsg, ex);
                PelnetiaException nex = new PelnetiaException(errMsg, ex);
                throw nex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        protected void InitializeONTAP(SDStorageSystemId storageSystemId)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // Stored before connecting, so the id is kept even when the connection attempt
                // fails.
                StorageSystemId = storageSystemId;
                PelnetiaLogger.LogTrace("Creating PS helper");
                PSInvoker = new DataOntapPSTHelper();
                Command cmd = new Command("Connect-NcController");
                // A preferred IP takes precedence over Identity as the cmdlet's Name argument.
                if (String.IsNullOrEmpty(storageSystemId.PreferredIpAddress))
                {
                    PelnetiaLogger.LogTrace(string.Format("PreferredIpAddress is not specified. Connecting to StorageSystem: {0}",  storageSystemId.Identity));
                    cmd.Parameters.Add("Name", StorageSystemId.Identity);
                }
                else
                {
                    PelnetiaLogger.LogTrace(string.Format("Connecting to preferred IP: {0}", storageSystemId.PreferredIpAddress));
                    cmd.Parameters.Add("Name", StorageSystemId.PreferredIpAddress);
                }

                if (storageSystemId.TransportType != null)
                {
                    PelnetiaLogger.LogTrace(string.Format("TransportType: {0}", storageSystemId.TransportType.Value.ToString()));
                    // The transport enum's name is added as a switch parameter set to true, so
                    // each enum name must match a switch that Connect-NcController accepts.
                    cmd.Parameters.Add(storageSystemId.TransportType.Value.ToString(), true);
                }

                if (storageSystemId.Port != null)
                {
                    PelnetiaLogger.LogTrace(string.Format("Port: {0}", storageSystemId.Port.Value));
                    cmd.Parameters.Add("Port", storageSystemId.Port.Value);
                }
                // A zero or negative timeout is ignored, and the cmdlet keeps its own default.
                if (storageSystemId.Timeout != null)
                {
                    if (storageSystemId.Timeout > 0)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Timeout: {0}", storageSystemId.Timeout.Value));
                        cmd.Parameters.Add("Timeout", storageSystemId.Timeout.Value);

                    }
                }
                PelnetiaLogger.LogTrace(string.Format("UserName: {0}", (string.IsNullOrEmpty(storageSystemId.UserName) ? "<empty>" : storageSystemId.UserName)));
                // The user name is logged, but the password is only placed in the PSCredential.
                PSCredential credentials = new PSCredential(storageSystemId.UserName, storageSystemId.Password);
                cmd.Parameters.Add("Credential", credentials);
                Pipeline pipeline = PSInvoker.NewPipeline(cmd);
                PelnetiaLogger.LogTrace("invoking cmdlet");
                try
                {
                    // Every returned object must be an NcController. The first object of any other
                    // type aborts with a connection failure.
                    Collection<PSObject> colResult = pipeline.Invoke();
                    foreach (PSObject result in colResult)
                    {
                        if (result.BaseObject is NcController)
                        {
                            PelnetiaLogger.LogTrace("Connect-NcController-successful");
                            StorageSystem = result.BaseObject as NcController;
                            // Mode is cleared first and refilled from the controller below; OS
                            // type is fixed to DataOntap once a controller comes back.
                            StorageSystemId.Mode = string.Empty;
                            StorageSystemId.StorageSystemOSType = StorageSystemOSType.DataOntap;
                            if (StorageSystem != null)
                            {
                                PelnetiaLogger.LogTrace(string.Format("storage system = {0}, OntapiMajorVersion = {1}, OntapiMinorVersion = {2}, Version = {3}", 
                                    storageSystemId.Identity, StorageSystem.OntapiMajorVersion, StorageSystem.OntapiMinorVersion, StorageSystem.Version));
                                StorageSystemId.OntapiMajorVersion = StorageSystem.OntapiMajorVersion;
                                StorageSystemId.OntapiMinorVersion = StorageSystem.OntapiMinorVersion;
                                StorageSystemId.Version = StorageSystem.Version;
                                StorageSystemId.Mode = StorageSystem.Mode;
                                // Check if retrieved ONTAPI version is supported
                                int requiredOntapMajorVersion = SiConfigSettings.OntapMajorVersion;
                                int requiredOntapMinorVersion = SiConfigSettings.OntapMinorVersion;
                                PelnetiaLogger.LogTrace(string.Format("Required OntapiMajorVersion = {0}, OntapiMinorVersion = {1}", requiredOntapMajorVersion, requiredOntapMinorVersion));

                                // Compares major version first, then minor. For example, with a
                                // required 1.20, a controller at 1.15 fails, 1.25 passes, and 2.0
                                // passes whatever its minor is.
                                if (StorageSystem.OntapiMajorVersion < requiredOntapMajorVersion ||
                                    ((StorageSystem.OntapiMajorVersion == requiredOntapMajorVersion) && (StorageSystem.OntapiMinorVersion < requiredOntapMinorVersion)))
                                {
                                    PelnetiaException ex = new PelnetiaException(string.Format(SDResources.DATAONTAP_VERSION, storageSystemId.Identity, StorageSystem.Version),
                                        SDResources.DATAONTAP_SN_VERSION);

                                    PelnetiaLogger.LogError(ex.ToString());
                                    throw ex;
                                }
                            }
                        }
                        else
                        {
                            // Built with the identity rather than the preferred IP, so the message
                            // names the system the caller asked for.
                            PelnetiaException ex = new PelnetiaException(string.Format(SDResources.STORAGEC_FAILEDTOCO_276, storageSystemId.Identity), SDResources.STORAGEC_PLEASECHEC_277);
                            PelnetiaLogger.LogError(ex.ToString());
                            throw ex;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure inside the pipeline, including the PelnetiaExceptions thrown above,
                    // is replaced by the inner exception that the helper returns, so callers see
                    // the cmdlet's underlying error rather than the PowerShell wrapper.
                    throw HostUtilities.GeneralUtilities.GetInnerException(ex);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        protected void InitializeFlashray(SDStorageSystemId storageSystemId)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                StorageSystemId = storageSystemId;
                // Only the identity goes into the session URL; the preferred IP, port and
                // transport settings are not used on this path.
                string url = FlashRayHelper.ConstructURL("https://{0}/webmapi/sessions", storageSystemId.Identity);
                PelnetiaLogger.LogTrace(string.Format("Connecting to StorageSystem: {0}", url));
                string sessionToken;
                // Fetching the token serves as the connection check. The token lives in a local
                // and is not kept on the instance.
                FlashRayHelper.GetSessionToken(url, storageSystemId, out sessionToken);
                PelnetiaLogger.LogTrace("Get session token-successful");
                StorageSystemId.StorageSystemOSType = StorageSystemOSType.Flashray;
                StorageSystemId.Mode = string.Empty;
                // This controller is created from the name alone and carries no data from the
                // FlashRay session.
                StorageSystem = new NcController(storageSystemId.Identity);
                if (StorageSystem != null)
                {
                    // FlashRay systems are recorded with a fixed ONTAPI version of 1.0, since no
                    // version is read from the array.
                    StorageSystemId.OntapiMajorVersion = 1;
                    StorageSystemId.OntapiMinorVersion = 0;
                }
                else
                {
                    PelnetiaException ex = new PelnetiaException(string.Format(SDResources.STORAGEC_FAILEDTOCO_276, storageSystemId.Identity),
                        SDResources.STORAGEC_PLEASECHEC_277);
                    PelnetiaLogger.LogError(ex.ToString());
                    throw ex;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Only the PowerShell helper needs releasing; the FlashRay path holds no disposable
        /// resource on this object.
        /// </summary>
        protected override void DisposeManaged()
        {
            if (PSInvoker != null)
            {
                PSInvoker.Dispose();
            }
        }
    }
}
