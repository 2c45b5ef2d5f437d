/*
 * Checks and carries out volume provisioning and volume removal, and turns any failure into a
 * response object. For provisioning, ValidateRequest builds the final VolumeSettings from an XML
 * template, a named template file or the request's own VolumeInfo, applies the request's values
 * onto a template, and checks the required fields. ProvisionVolume then forwards those settings to
 * the volume management service provider, and ProcessError maps an exception into a
 * ProvisionVolumeResponse. Removal follows the same shape through the SDGetRemoveVolumeRequest
 * overload of ValidateRequest, then DeleteVolume and ProcessRemoveError. Every method logs its
 * entry and logs its exit in a finally block.
 */
using System;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Resources;
using SnapDrive.Pelnetia.Common.Infrastructure;

namespace SnapDrive.Pelnetia.Core
{
    public static class VolumeProvisioningManager
    {
        /// <summary>
        /// The request must carry at least one of TemplateXML, Template or VolumeInfo, otherwise
        /// this throws. TemplateXML is used over Template when both are non-empty, and VolumeInfo
        /// alone is used only when neither template is given. The returned settings have always
        /// passed ValidateSettings.
        /// </summary>
        public static VolumeSettings ValidateRequest(ProvisionVolumeRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (request == null ||
                    (request.Template == null && request.TemplateXML == null && request.VolumeInfo == null))
                {
                    var ex = new PelnetiaException
                        (SDResources.CIFSSHAR_ERRORINVAL_383,
                            SDResources.BACKUPHE_PLEASECHEC_339);

                    PelnetiaLogger.LogError(ex);

                    throw ex;
                }

                // When a template is used, settings stays null until the overlay step below
                // assigns it.
                VolumeSettings settings = null;
                VolumeProvisioningSettings templateSettings = null;

                if (!string.IsNullOrEmpty(request.TemplateXML))
                {
                    PelnetiaLogger.LogTrace(string.Format("Template XML [{0}]", request.TemplateXML));
                    templateSettings = ProvisioningHelper.DeSerializeTemplateSettings<VolumeProvisioningSettings>
                        (request.TemplateXML);
                }
                else if (!string.IsNullOrEmpty(request.Template))
                {
                    PelnetiaLogger.LogTrace(string.Format("Template [{0}]", request.Template));

                    templateSettings = ProvisioningHelper.GetTemplateSettings<VolumeProvisioningSettings>
                        (request.Template);
                    
                }
                else
                {
                    PelnetiaLogger.LogTrace("No template has been specified");

                    // Without a template, VolumeInfo is used as it stands. Take Template set to an
                    // empty string and VolumeInfo null: the request passes the first check because
                    // Template is non-null, lands here with null, and ValidateSettings then throws
                    // its null-settings message.
                    settings = request.VolumeInfo;
                }

                // The template condition is tested again so that a template that loaded as null,
                // or that has no VolumeSettings section, fails with a provisioning error instead
                // of reaching ValidateSettings.
                if (!string.IsNullOrEmpty(request.Template)
                    || !string.IsNullOrEmpty(request.TemplateXML))
                {
                    if (templateSettings == null
                        || templateSettings.VolumeSettings == null)
                    {
                        var ex = new PelnetiaException
                            (SDResources.VOLUMEPR_ERRORPROVI_386,
                                SDResources.VOLUMEPR_PLEASEMAKE_387);

                        PelnetiaLogger.LogError(ex.ToString());

                        throw ex;
                    }

                    PelnetiaLogger.LogTrace("Overlaying settings");

                    // The result is the template's own VolumeSettings instance after
                    // OverrideSettings has been called on it with the request's VolumeInfo. It is
                    // not a separate object.
                    settings = OverlaySettings(templateSettings.VolumeSettings, request.VolumeInfo);
                }

                PelnetiaLogger.LogTrace("Validating settings");

                ValidateSettings(settings);

                return settings;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// When one argument is null, the other is returned untouched. When both are present,
        /// OverrideSettings is called on the template object and that same object is returned, so
        /// the deserialized template is changed in place.
        /// </summary>
        private static VolumeSettings OverlaySettings(VolumeSettings templateSettings, VolumeSettings settings)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (settings == null)
                {
                    PelnetiaLogger.LogTrace("No settings are overriden from the template");

                    return templateSettings;
                }

                if (templateSettings == null)
                {
                    PelnetiaLogger.LogTrace("No template is specified");

                    return settings;
                }

                PelnetiaLogger.LogTrace("Overriding settings..");

                templateSettings.OverrideSettings(settings);

                return templateSettings;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Collects every missing required field (storage system, name, size, junction path and
        /// aggregate) into one message and throws once, so the caller sees all the problems
        /// together. Each appended entry starts with a newline. For example, when only Name and
        /// Size are empty, the text becomes the header, two newlines, the name message, a newline
        /// and the size message.
        /// </summary>
        public static void ValidateSettings(VolumeSettings settings)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                string message = string.Empty;

                // A null settings object gets a single message and skips the field checks.
                if (settings == null)
                {
                    message = SDResources.VOLUMEPR_THEVOLUMEP_388;
                }
                else
                {
                    if (string.IsNullOrEmpty(settings.StorageSystem))
                    {
                        message = SDResources.VOLUMEPR_STORAGESYS_389;
                    }

                    if (string.IsNullOrEmpty(settings.Name))
                    {
                        message += Environment.NewLine + SDResources.VOLUMEPR_THENAMEOFT_390;
                    }

                    if (string.IsNullOrEmpty(settings.Size))
                    {
                        message += Environment.NewLine + SDResources.VOLUMEPR_THESIZEOFT_391;
                    }

                    if (string.IsNullOrEmpty(settings.JunctionPath))
                    {
                        message += Environment.NewLine + SDResources.VOLUMEPR_THEJUNCTIO_392;
                    }

                    if (string.IsNullOrEmpty(settings.Aggregate))
                    {
                        message += Environment.NewLine + SDResources.VOLUMEPR_AGGREGATE_395;
                    }
                }

                if (!string.IsNullOrEmpty(message))
                {
                    message = SDResources.VOLUMEPR_INVALIDINP_393 + Environment.NewLine + message;
                    var ex = new PelnetiaException(message);

                    PelnetiaLogger.LogError(ex);

                    throw ex;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Wraps the validated settings in a fresh request and hands it to the volume management
        /// service provider. Exceptions from the provider are not caught here and reach the caller,
        /// where ProcessError can turn them into a response.
        /// </summary>
        public static ProvisionVolumeResponse ProvisionVolume(VolumeSettings settings)
        {
            ProvisionVolumeResponse prr = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                prr = StorageServiceProviderFactory.VolumeManagementServiceProvider.ProvisionVolume(
                    new ProvisionVolumeRequest(settings));

                return prr;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// A PelnetiaException becomes an SDMessage through its explicit conversion and keeps its
        /// own error code and text. Any other exception gets error code 102 and a generic
        /// provisioning-failure message followed by the exception's description. Both paths then
        /// append the check-logs hint on a new line.
        /// </summary>
        public static ProvisionVolumeResponse ProcessError(Exception ex)
        {
            var response = new ProvisionVolumeResponse();

            try
            {
                PelnetiaLogger.LogBeginFunction();

                var pelnetiaEx = ex as PelnetiaException;
                if (pelnetiaEx != null)
                {
                    response.Result = (SDMessage)pelnetiaEx;
                }
                else
                {
                    response.Result = new SDMessage();
                    response.Result.SDError = 102;
                    response.Result.Message = String.Format("{0}{1}{2}",
                        SDResources.VOLUMEPR_PROVISIONI_394, Environment.NewLine, PelnetiaException.GetErrorDescription(ex, false));
                }

                response.Result.Message += Environment.NewLine + SDResources.CHECK_LOGS;

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Requires a non-null request with both Name and StorageSystem set, and then requires the
        /// storage system to resolve through NetworkResourceIdCache. The resolved id is not kept,
        /// so the lookup only decides whether to throw.
        /// </summary>
        public static void ValidateRequest(SDGetRemoveVolumeRequest request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (request == null
                    || string.IsNullOrEmpty(request.Name) || string.IsNullOrEmpty(request.StorageSystem))
                {
                    var ex = new PelnetiaException
                        (SDResources.VOLUMEDEL_INVALIDINP,
                            SDResources.BACKUPHE_PLEASECHEC_339);

                    PelnetiaLogger.LogError(ex);

                    throw ex;
                }

                var snId = NetworkResourceIdCache.Resolve(request.StorageSystem);
                if (snId == null)
                {
                    var ex = new PelnetiaException
                        (String.Format(SDResources.SNAPSHOT_NOSTORAGEV_449, request.StorageSystem));

                    PelnetiaLogger.LogError(ex);

                    throw ex;
                }

            }

            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Removes a volume in three ordered steps on the same storage system and name: dismount
        /// it, set it offline, then remove it. Each step's response is checked before the next
        /// call. At the first step whose SDError is not success, the error is logged and that
        /// step's Result is returned, so later steps are not attempted and the volume may be left
        /// dismounted or offline.
        /// </summary>
        public static SDGetRemoveVolumeResponse DeleteVolume(SDGetRemoveVolumeRequest request)
        {
            SDGetRemoveVolumeResponse response = new SDGetRemoveVolumeResponse();
            // The response starts out as success and goes back unchanged only when all three steps
            // succeed.
            response.Result.SDError = SnapDrive.Resources.Messages.PR_EXITCODE_SUCCESS;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                var dismountVolReq = new DismountVolumeRequest();
                dismountVolReq.StorageSystem = request.StorageSystem;
                dismountVolReq.Name = request.Name;

                var dismountVolResp =
                    StorageServiceProviderFactory.VolumeManagementServiceProvider.DismountVolume(dismountVolReq);
                if (dismountVolResp == null || dismountVolResp.Result.SDError != SnapDrive.Resources.Messages.PR_EXITCODE_SUCCESS)
                {
                    PelnetiaLogger.LogError(String.Format(SDResources.SNAPDISCON_VOLDISMNT_FAILD, request.Name));
                    response.Result = dismountVolResp.Result;
                    return response;
                }

                var setStateReq = new SetVolumeStateRequest();
                setStateReq.StorageSystem = request.StorageSystem;
                setStateReq.Name = request.Name;
                setStateReq.VolumeState = VolumeState.offline;

                var setStateResp =
                    StorageServiceProviderFactory.VolumeManagementServiceProvider.SetVolumeState(
                        setStateReq);
                if (setStateResp == null || setStateResp.Result.SDError != SnapDrive.Resources.Messages.PR_EXITCODE_SUCCESS)
                {
                    PelnetiaLogger.LogError(String.Format(SDResources.SNAPDISCON_VOLOFF_FAILD, request.Name));
                    response.Result = setStateResp.Result;
                    return response;
                }

                // The incoming removal request is passed to the provider as it is, unlike the two
                // earlier steps, which each build their own request from its name and storage
                // system.
                var removeResp =
                    StorageServiceProviderFactory.VolumeManagementServiceProvider.RemoveVolume(request);
                if (removeResp == null || removeResp.Result.SDError != SnapDrive.Resources.Messages.PR_EXITCODE_SUCCESS)
                {
                    PelnetiaLogger.LogError(String.Format(SDResources.SNAPDISCON_VOLREM_FAILD, request.Name));
                    response.Result = removeResp.Result;
                    return response;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Mirrors ProcessError for removal. A PelnetiaException converts directly; any other
        /// exception becomes code 102 with the removal-failure message and the exception's
        /// description. Both paths end with the check-logs hint.
        /// </summary>
        public static SDGetRemoveVolumeResponse ProcessRemoveError(Exception ex)
        {
            var response = new SDGetRemoveVolumeResponse();

            try
            {
                PelnetiaLogger.LogBeginFunction();

                var pelnetiaEx = ex as PelnetiaException;
                if (pelnetiaEx != null)
                {
                    response.Result = (SDMessage)pelnetiaEx;
                }
                else
                {
                    response.Result = new SDMessage();
                    response.Result.SDError = 102;
                    response.Result.Message = String.Format("{0}{1}{2}",
                        SDResources.VOLUMEPR_PROVISIONI_REM, Environment.NewLine, PelnetiaException.GetErrorDescription(ex, false));
                }

                response.Result.Message += Environment.NewLine + SDResources.CHECK_LOGS;

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}
