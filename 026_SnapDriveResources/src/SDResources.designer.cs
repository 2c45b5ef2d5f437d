namespace SnapDrive.Resources
{
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class SDResources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SDResources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((object.ReferenceEquals(resourceMan, null)))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SnapDrive.Resources.SDResources", typeof(SDResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string ALUA_GET_FAILED
        {
            get
            {
                return ResourceManager.GetString("ALUA_GET_FAILED", resourceCulture);
            }
        }

        public static string ALUA_MONITOR_FAILED
        {
            get
            {
                return ResourceManager.GetString("ALUA_MONITOR_FAILED", resourceCulture);
            }
        }

        public static string ALUA_SET_FAILED
        {
            get
            {
                return ResourceManager.GetString("ALUA_SET_FAILED", resourceCulture);
            }
        }

        public static string BACKUPHE_BACKUPOF0F_346
        {
            get
            {
                return ResourceManager.GetString("BACKUPHE_BACKUPOF0F_346", resourceCulture);
            }
        }

        public static string BACKUPHE_BACKUPOPER_342
        {
            get
            {
                return ResourceManager.GetString("BACKUPHE_BACKUPOPER_342", resourceCulture);
            }
        }

        public static string BACKUPHE_BACKUPOPER_343
        {
            get
            {
                return ResourceManager.GetString("BACKUPHE_BACKUPOPER_343", resourceCulture);
            }
        }

        public static string BACKUPHE_BACKUPOPER_344
        {
            get
            {
                return ResourceManager.GetString("BACKUPHE_BACKUPOPER_344", resourceCulture);
            }
        }

        public static string BACKUPHE_BACKUPOPER_348
        {
            get
            {
                return ResourceManager.GetString("BACKUPHE_BACKUPOPER_348", resourceCulture);
            }
        }

        public static string BACKUPHE_ERRORINVAL_338
        {
            get
            {
                return ResourceManager.GetString("BACKUPHE_ERRORINVAL_338", resourceCulture);
            }
        }

        public static string BACKUPHE_ERRORINVAL_340
        {
            get
            {
                return ResourceManager.GetString("BACKUPHE_ERRORINVAL_340", resourceCulture);
            }
        }

        public static string BACKUPHE_FAILEDTODE_347
        {
            get
            {
                return ResourceManager.GetString("BACKUPHE_FAILEDTODE_347", resourceCulture);
            }
        }

        public static string BACKUPHE_PLEASECHEC_339
        {
            get
            {
                return ResourceManager.GetString("BACKUPHE_PLEASECHEC_339", resourceCulture);
            }
        }

        public static string BACKUPHE_PLEASECHEC_341
        {
            get
            {
                return ResourceManager.GetString("BACKUPHE_PLEASECHEC_341", resourceCulture);
            }
        }

        public static string BACKUPHE_PLEASECHEC_345
        {
            get
            {
                return ResourceManager.GetString("BACKUPHE_PLEASECHEC_345", resourceCulture);
            }
        }

        public static string BACKUPMA_PLEASEMAKE_349
        {
            get
            {
                return ResourceManager.GetString("BACKUPMA_PLEASEMAKE_349", resourceCulture);
            }
        }

        public static string BESTPRAC_ACL_DESC
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_ACL_DESC", resourceCulture);
            }
        }

        public static string BESTPRAC_ACL_ERROR
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_ACL_ERROR", resourceCulture);
            }
        }

        public static string BESTPRAC_ACL_IMPACT
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_ACL_IMPACT", resourceCulture);
            }
        }

        public static string BESTPRAC_ACL_PROB
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_ACL_PROB", resourceCulture);
            }
        }

        public static string BESTPRAC_ACL_RES
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_ACL_RES", resourceCulture);
            }
        }

        public static string BESTPRAC_ACL_RULE
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_ACL_RULE", resourceCulture);
            }
        }

        public static string BESTPRAC_ACL_SUCCESS
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_ACL_SUCCESS", resourceCulture);
            }
        }

        public static string BESTPRAC_DEBUG_FAILED
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_DEBUG_FAILED", resourceCulture);
            }
        }

        public static string BESTPRAC_EXP_POL_DESC
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_EXP_POL_DESC", resourceCulture);
            }
        }

        public static string BESTPRAC_EXP_POL_ERROR
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_EXP_POL_ERROR", resourceCulture);
            }
        }

        public static string BESTPRAC_EXP_POL_IMPACT
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_EXP_POL_IMPACT", resourceCulture);
            }
        }

        public static string BESTPRAC_EXP_POL_PROB
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_EXP_POL_PROB", resourceCulture);
            }
        }

        public static string BESTPRAC_EXP_POL_RES
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_EXP_POL_RES", resourceCulture);
            }
        }

        public static string BESTPRAC_EXP_POL_RULE
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_EXP_POL_RULE", resourceCulture);
            }
        }

        public static string BESTPRAC_EXP_POL_SUCCESS
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_EXP_POL_SUCCESS", resourceCulture);
            }
        }

        public static string BESTPRAC_NOT_APPLICABLE
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_NOT_APPLICABLE", resourceCulture);
            }
        }

        public static string BESTPRAC_NOVSERVER
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_NOVSERVER", resourceCulture);
            }
        }

        public static string BESTPRAC_SHARE_PROP_DESC
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_SHARE_PROP_DESC", resourceCulture);
            }
        }

        public static string BESTPRAC_SHARE_PROP_ERROR
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_SHARE_PROP_ERROR", resourceCulture);
            }
        }

        public static string BESTPRAC_SHARE_PROP_IMPACT
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_SHARE_PROP_IMPACT", resourceCulture);
            }
        }

        public static string BESTPRAC_SHARE_PROP_PROB
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_SHARE_PROP_PROB", resourceCulture);
            }
        }

        public static string BESTPRAC_SHARE_PROP_RES
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_SHARE_PROP_RES", resourceCulture);
            }
        }

        public static string BESTPRAC_SHARE_PROP_RULE
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_SHARE_PROP_RULE", resourceCulture);
            }
        }

        public static string BESTPRAC_SHARE_PROP_SUCCESS
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_SHARE_PROP_SUCCESS", resourceCulture);
            }
        }

        public static string BESTPRAC_STORCONN_DESC
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_STORCONN_DESC", resourceCulture);
            }
        }

        public static string BESTPRAC_STORCONN_ERROR
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_STORCONN_ERROR", resourceCulture);
            }
        }

        public static string BESTPRAC_STORCONN_IMPACT
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_STORCONN_IMPACT", resourceCulture);
            }
        }

        public static string BESTPRAC_STORCONN_PROB
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_STORCONN_PROB", resourceCulture);
            }
        }

        public static string BESTPRAC_STORCONN_RES
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_STORCONN_RES", resourceCulture);
            }
        }

        public static string BESTPRAC_STORCONN_RULE
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_STORCONN_RULE", resourceCulture);
            }
        }

        public static string BESTPRAC_STORCONN_SUCCESS
        {
            get
            {
                return ResourceManager.GetString("BESTPRAC_STORCONN_SUCCESS", resourceCulture);
            }
        }

        public static string CHECK_ACCESSIBILITY
        {
            get
            {
                return ResourceManager.GetString("CHECK_ACCESSIBILITY", resourceCulture);
            }
        }

        public static string CHECK_LOGS
        {
            get
            {
                return ResourceManager.GetString("CHECK_LOGS", resourceCulture);
            }
        }

        public static string CIFS_REMOVING
        {
            get
            {
                return ResourceManager.GetString("CIFS_REMOVING", resourceCulture);
            }
        }

        public static string CIFSREM_INVALIDRES
        {
            get
            {
                return ResourceManager.GetString("CIFSREM_INVALIDRES", resourceCulture);
            }
        }

        public static string CIFSSERV_CIFSSERVER_350
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_CIFSSERVER_350", resourceCulture);
            }
        }

        public static string CIFSSERV_ERRORFAILE_228
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_ERRORFAILE_228", resourceCulture);
            }
        }

        public static string CIFSSERV_ERRORFAILE_230
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_ERRORFAILE_230", resourceCulture);
            }
        }

        public static string CIFSSERV_ERRORTHECR_227
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_ERRORTHECR_227", resourceCulture);
            }
        }

        public static string CIFSSERV_ERRORTHEGE_218
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_ERRORTHEGE_218", resourceCulture);
            }
        }

        public static string CIFSSERV_ERRORTHEGE_226
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_ERRORTHEGE_226", resourceCulture);
            }
        }

        public static string CIFSSERV_FAILEDTOCR_235
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_FAILEDTOCR_235", resourceCulture);
            }
        }

        public static string CIFSSERV_FAILEDTOGE_219
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_FAILEDTOGE_219", resourceCulture);
            }
        }

        public static string CIFSSERV_FAILEDTOGE_220
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_FAILEDTOGE_220", resourceCulture);
            }
        }

        public static string CIFSSERV_FAILEDTOGE_352
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_FAILEDTOGE_352", resourceCulture);
            }
        }

        public static string CIFSSERV_FAILEDTOGE_353
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_FAILEDTOGE_353", resourceCulture);
            }
        }

        public static string CIFSSERV_FAILEDTOGE_354
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_FAILEDTOGE_354", resourceCulture);
            }
        }

        public static string CIFSSERV_FAILEDTOPR_236
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_FAILEDTOPR_236", resourceCulture);
            }
        }

        public static string CIFSSERV_FAILEDTOREM
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_FAILEDTOREM", resourceCulture);
            }
        }

        public static string CIFSSERV_INVALIDINP_231
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_INVALIDINP_231", resourceCulture);
            }
        }

        public static string CIFSSERV_INVALIDRES_233
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_INVALIDRES_233", resourceCulture);
            }
        }

        public static string CIFSSERV_NULL_234
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_NULL_234", resourceCulture);
            }
        }

        public static string CIFSSERV_PLEASEVERI_232
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_PLEASEVERI_232", resourceCulture);
            }
        }

        public static string CIFSSERV_RESOLUTION_229
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_RESOLUTION_229", resourceCulture);
            }
        }

        public static string CIFSSERV_STORAGESYS_351
        {
            get
            {
                return ResourceManager.GetString("CIFSSERV_STORAGESYS_351", resourceCulture);
            }
        }

        public static string CIFSSERVDEL_INVALIDINP
        {
            get
            {
                return ResourceManager.GetString("CIFSSERVDEL_INVALIDINP", resourceCulture);
            }
        }

        public static string CIFSSHAD_EMSFAIL_286
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAD_EMSFAIL_286", resourceCulture);
            }
        }

        public static string CIFSSHAD_ERRORFAILE_242
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAD_ERRORFAILE_242", resourceCulture);
            }
        }

        public static string CIFSSHAD_ERROROCCUR_239
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAD_ERROROCCUR_239", resourceCulture);
            }
        }

        public static string CIFSSHAD_FAILEDTOAD_240
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAD_FAILEDTOAD_240", resourceCulture);
            }
        }

        public static string CIFSSHAD_FAILEDTOAD_357
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAD_FAILEDTOAD_357", resourceCulture);
            }
        }

        public static string CIFSSHAD_FAILEDTOSA_359
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAD_FAILEDTOSA_359", resourceCulture);
            }
        }

        public static string CIFSSHAD_FILE0DOESN_355
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAD_FILE0DOESN_355", resourceCulture);
            }
        }

        public static string CIFSSHAD_GETCIFSSHA_360
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAD_GETCIFSSHA_360", resourceCulture);
            }
        }

        public static string CIFSSHAD_INVALIDINP_356
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAD_INVALIDINP_356", resourceCulture);
            }
        }

        public static string CIFSSHAD_INVALIDREQ_287
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAD_INVALIDREQ_287", resourceCulture);
            }
        }

        public static string CIFSSHAD_RESOLUTION_238
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAD_RESOLUTION_238", resourceCulture);
            }
        }

        public static string CIFSSHAD_THEINPUTSP_237
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAD_THEINPUTSP_237", resourceCulture);
            }
        }

        public static string CIFSSHAD_THEINPUTSP_241
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAD_THEINPUTSP_241", resourceCulture);
            }
        }

        public static string CIFSSHAD_THEINPUTSP_358
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAD_THEINPUTSP_358", resourceCulture);
            }
        }

        public static string CIFSSHAR_CIFSSERVER_368
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_CIFSSERVER_368", resourceCulture);
            }
        }

        public static string CIFSSHAR_CREATIONOF_454
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_CREATIONOF_454", resourceCulture);
            }
        }

        public static string CIFSSHAR_EITHERCIFS_450
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_EITHERCIFS_450", resourceCulture);
            }
        }

        public static string CIFSSHAR_ERRORINVAL_383
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_ERRORINVAL_383", resourceCulture);
            }
        }

        public static string CIFSSHAR_FAILEDTOGE_361
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_FAILEDTOGE_361", resourceCulture);
            }
        }

        public static string CIFSSHAR_FAILEDTOGE_362
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_FAILEDTOGE_362", resourceCulture);
            }
        }

        public static string CIFSSHAR_FAILEDTOGE_363
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_FAILEDTOGE_363", resourceCulture);
            }
        }

        public static string CIFSSHAR_FAILEDTOGE_365
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_FAILEDTOGE_365", resourceCulture);
            }
        }

        public static string CIFSSHAR_FAILEDTOGE_367
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_FAILEDTOGE_367", resourceCulture);
            }
        }

        public static string CIFSSHAR_FAILEDTOGE_369
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_FAILEDTOGE_369", resourceCulture);
            }
        }

        public static string CIFSSHAR_IGNORINGRE_370
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_IGNORINGRE_370", resourceCulture);
            }
        }

        public static string CIFSSHAR_INVALIDCIF_210
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_INVALIDCIF_210", resourceCulture);
            }
        }

        public static string CIFSSHAR_INVALIDINP_453
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_INVALIDINP_453", resourceCulture);
            }
        }

        public static string CIFSSHAR_INVALIDOBJ_366
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_INVALIDOBJ_366", resourceCulture);
            }
        }

        public static string CIFSSHAR_STORAGETOSHARE
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_STORAGETOSHARE", resourceCulture);
            }
        }

        public static string CIFSSHAR_TARGETSTOR_364
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_TARGETSTOR_364", resourceCulture);
            }
        }

        public static string CIFSSHAR_THECIFSPRO_449
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_THECIFSPRO_449", resourceCulture);
            }
        }

        public static string CIFSSHAR_THENAMEOFT_451
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_THENAMEOFT_451", resourceCulture);
            }
        }

        public static string CIFSSHAR_THEPATHFOR_452
        {
            get
            {
                return ResourceManager.GetString("CIFSSHAR_THEPATHFOR_452", resourceCulture);
            }
        }

        public static string CLOUD_VENDOR_UNAVAILABLE
        {
            get
            {
                return ResourceManager.GetString("CLOUD_VENDOR_UNAVAILABLE", resourceCulture);
            }
        }

        public static string CLUSTERRESOURCEOWNERNODE_EMPTY
        {
            get
            {
                return ResourceManager.GetString("CLUSTERRESOURCEOWNERNODE_EMPTY", resourceCulture);
            }
        }

        public static string CMDLET_SMS_AUTHENTICATION_FAILED
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_AUTHENTICATION_FAILED", resourceCulture);
            }
        }

        public static string CMDLET_SMS_CONFIG_BASE_URL_NOTSET
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_CONFIG_BASE_URL_NOTSET", resourceCulture);
            }
        }

        public static string CMDLET_SMS_CONFIG_NOT_FOUND
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_CONFIG_NOT_FOUND", resourceCulture);
            }
        }

        public static string CMDLET_SMS_CREDENTIAL_PASSWORD
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_CREDENTIAL_PASSWORD", resourceCulture);
            }
        }

        public static string CMDLET_SMS_CREDENTIAL_PROMPT
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_CREDENTIAL_PROMPT", resourceCulture);
            }
        }

        public static string CMDLET_SMS_CREDENTIAL_USERNAME
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_CREDENTIAL_USERNAME", resourceCulture);
            }
        }

        public static string CMDLET_SMS_ENABLE_STANDALONE_REGISTRY_VALUE_FAIL
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_ENABLE_STANDALONE_REGISTRY_VALUE_FAIL", resourceCulture);
            }
        }

        public static string CMDLET_SMS_ERROR_USER_NAME_EMPTY
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_ERROR_USER_NAME_EMPTY", resourceCulture);
            }
        }

        public static string CMDLET_SMS_FAILED_TO_LOGIN
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_FAILED_TO_LOGIN", resourceCulture);
            }
        }

        public static string CMDLET_SMS_INVALID_BASE_URL
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_INVALID_BASE_URL", resourceCulture);
            }
        }

        public static string CMDLET_SMS_INVALID_ROLE_NAME
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_INVALID_ROLE_NAME", resourceCulture);
            }
        }

        public static string CMDLET_SMS_INVALID_SET_STANDALONE_OPTION
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_INVALID_SET_STANDALONE_OPTION", resourceCulture);
            }
        }

        public static string CMDLET_SMS_INVALID_SNAP_CENTER_SERVER_NAME
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_INVALID_SNAP_CENTER_SERVER_NAME", resourceCulture);
            }
        }

        public static string CMDLET_SMS_NOT_INTEGRATED
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_NOT_INTEGRATED", resourceCulture);
            }
        }

        public static string CMDLET_SMS_OPEN_SESSION_FIRST
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_OPEN_SESSION_FIRST", resourceCulture);
            }
        }

        public static string CMDLET_SMS_OPEN_SESSION_PLUGIN_MESSAGE
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_OPEN_SESSION_PLUGIN_MESSAGE", resourceCulture);
            }
        }

        public static string CMDLET_SMS_OPEN_SESSION_STANDALONE_MESSAGE
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_OPEN_SESSION_STANDALONE_MESSAGE", resourceCulture);
            }
        }

        public static string CMDLET_SMS_REQUEST_PROCESS_ERROR
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_REQUEST_PROCESS_ERROR", resourceCulture);
            }
        }

        public static string CMDLET_SMS_SNAPDRIVECONFIGURATION_ERROR_WRITING
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_SNAPDRIVECONFIGURATION_ERROR_WRITING", resourceCulture);
            }
        }

        public static string CMDLET_SMS_SNAPDRIVECONFIGURATION_FILE_NOT_FOUND
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_SNAPDRIVECONFIGURATION_FILE_NOT_FOUND", resourceCulture);
            }
        }

        public static string CMDLET_SMS_VERBOSE_END_LOGIN
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_VERBOSE_END_LOGIN", resourceCulture);
            }
        }

        public static string CMDLET_SMS_VERBOSE_START_LOGIN
        {
            get
            {
                return ResourceManager.GetString("CMDLET_SMS_VERBOSE_START_LOGIN", resourceCulture);
            }
        }

        public static string COMMONUT_ACCESSDENI_315
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_ACCESSDENI_315", resourceCulture);
            }
        }

        public static string COMMONUT_DATASETMEM_328
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_DATASETMEM_328", resourceCulture);
            }
        }

        public static string COMMONUT_DATASETNOT_327
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_DATASETNOT_327", resourceCulture);
            }
        }

        public static string COMMONUT_DFMISNOTCO_320
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_DFMISNOTCO_320", resourceCulture);
            }
        }

        public static string COMMONUT_DFMISNOTPR_321
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_DFMISNOTPR_321", resourceCulture);
            }
        }

        public static string COMMONUT_ERROROCCUR_199
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_ERROROCCUR_199", resourceCulture);
            }
        }

        public static string COMMONUT_ILLEGALDAT_329
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_ILLEGALDAT_329", resourceCulture);
            }
        }

        public static string COMMONUT_INVALIDINP_316
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_INVALIDINP_316", resourceCulture);
            }
        }

        public static string COMMONUT_INVALIDLUN_331
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_INVALIDLUN_331", resourceCulture);
            }
        }

        public static string COMMONUT_INVALIDSTO_324
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_INVALIDSTO_324", resourceCulture);
            }
        }

        public static string COMMONUT_LUNALREADY_330
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_LUNALREADY_330", resourceCulture);
            }
        }

        public static string COMMONUT_MOUNTPOINT_322
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_MOUNTPOINT_322", resourceCulture);
            }
        }

        public static string COMMONUT_NOHOSTINIT_325
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_NOHOSTINIT_325", resourceCulture);
            }
        }

        public static string COMMONUT_NOTIMPLEME_314
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_NOTIMPLEME_314", resourceCulture);
            }
        }

        public static string COMMONUT_NOTSUPPORT_326
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_NOTSUPPORT_326", resourceCulture);
            }
        }

        public static string COMMONUT_OPERATIONP_319
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_OPERATIONP_319", resourceCulture);
            }
        }

        public static string COMMONUT_SNAPDRIVEI_333
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_SNAPDRIVEI_333", resourceCulture);
            }
        }

        public static string COMMONUT_SNAPSHOTNA_332
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_SNAPSHOTNA_332", resourceCulture);
            }
        }

        public static string COMMONUT_SPECIFIEDH_317
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_SPECIFIEDH_317", resourceCulture);
            }
        }

        public static string COMMONUT_SPECIFIEDO_318
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_SPECIFIEDO_318", resourceCulture);
            }
        }

        public static string COMMONUT_SUCCEEDED_313
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_SUCCEEDED_313", resourceCulture);
            }
        }

        public static string COMMONUT_UNKNOWNERR_198
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_UNKNOWNERR_198", resourceCulture);
            }
        }

        public static string COMMONUT_UNSUPPORTE_323
        {
            get
            {
                return ResourceManager.GetString("COMMONUT_UNSUPPORTE_323", resourceCulture);
            }
        }

        public static string CONFIG_CATEGORY_NAME
        {
            get
            {
                return ResourceManager.GetString("CONFIG_CATEGORY_NAME", resourceCulture);
            }
        }

        public static string CONFIG_STORAGE_CREDENTIALS_NONE
        {
            get
            {
                return ResourceManager.GetString("CONFIG_STORAGE_CREDENTIALS_NONE", resourceCulture);
            }
        }

        public static string CONFIGCH_INVALIDNUL_124
        {
            get
            {
                return ResourceManager.GetString("CONFIGCH_INVALIDNUL_124", resourceCulture);
            }
        }

        public static string CONFIGEN_ENCRYPTION_126
        {
            get
            {
                return ResourceManager.GetString("CONFIGEN_ENCRYPTION_126", resourceCulture);
            }
        }

        public static string CONFIGEN_FAILEDTODE_131
        {
            get
            {
                return ResourceManager.GetString("CONFIGEN_FAILEDTODE_131", resourceCulture);
            }
        }

        public static string CONFIGEN_FAILEDTOEN_132
        {
            get
            {
                return ResourceManager.GetString("CONFIGEN_FAILEDTOEN_132", resourceCulture);
            }
        }

        public static string CONFIGEN_INVALIDNUL_125
        {
            get
            {
                return ResourceManager.GetString("CONFIGEN_INVALIDNUL_125", resourceCulture);
            }
        }

        public static string CONFIGEN_INVALIDNUL_127
        {
            get
            {
                return ResourceManager.GetString("CONFIGEN_INVALIDNUL_127", resourceCulture);
            }
        }

        public static string CONFIGEN_INVALIDNUL_128
        {
            get
            {
                return ResourceManager.GetString("CONFIGEN_INVALIDNUL_128", resourceCulture);
            }
        }

        public static string CONFIGEN_INVALIDNUL_129
        {
            get
            {
                return ResourceManager.GetString("CONFIGEN_INVALIDNUL_129", resourceCulture);
            }
        }

        public static string CONFIGEN_INVALIDNUL_130
        {
            get
            {
                return ResourceManager.GetString("CONFIGEN_INVALIDNUL_130", resourceCulture);
            }
        }

        public static string CONFIGER_INVALIDNUL_134
        {
            get
            {
                return ResourceManager.GetString("CONFIGER_INVALIDNUL_134", resourceCulture);
            }
        }

        public static string CONFIGER_INVALIDNUL_140
        {
            get
            {
                return ResourceManager.GetString("CONFIGER_INVALIDNUL_140", resourceCulture);
            }
        }

        public static string CONFIGER_NOTATTEMPT_146
        {
            get
            {
                return ResourceManager.GetString("CONFIGER_NOTATTEMPT_146", resourceCulture);
            }
        }

        public static string CONFIGER_PLEASERUNT_135
        {
            get
            {
                return ResourceManager.GetString("CONFIGER_PLEASERUNT_135", resourceCulture);
            }
        }

        public static string CONFIGER_PLEASERUNT_141
        {
            get
            {
                return ResourceManager.GetString("CONFIGER_PLEASERUNT_141", resourceCulture);
            }
        }

        public static string CONFIGER_REQUESTEDS_137
        {
            get
            {
                return ResourceManager.GetString("CONFIGER_REQUESTEDS_137", resourceCulture);
            }
        }

        public static string CONFIGER_REQUESTEDS_143
        {
            get
            {
                return ResourceManager.GetString("CONFIGER_REQUESTEDS_143", resourceCulture);
            }
        }

        public static string CONFIGER_REQUESTEDS_145
        {
            get
            {
                return ResourceManager.GetString("CONFIGER_REQUESTEDS_145", resourceCulture);
            }
        }

        public static string CONFIGER_UNEXPECTED_147
        {
            get
            {
                return ResourceManager.GetString("CONFIGER_UNEXPECTED_147", resourceCulture);
            }
        }

        public static string CONFIGER_UNEXPECTED_148
        {
            get
            {
                return ResourceManager.GetString("CONFIGER_UNEXPECTED_148", resourceCulture);
            }
        }

        public static string CONFIGER_UNKNOWNEXC_133
        {
            get
            {
                return ResourceManager.GetString("CONFIGER_UNKNOWNEXC_133", resourceCulture);
            }
        }

        public static string CONFIGER_UNKOWNPATH_139
        {
            get
            {
                return ResourceManager.GetString("CONFIGER_UNKOWNPATH_139", resourceCulture);
            }
        }

        public static string CONFIGPR_FAILEDLOAD_154
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_FAILEDLOAD_154", resourceCulture);
            }
        }

        public static string CONFIGPR_FAILEDTOSA_161
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_FAILEDTOSA_161", resourceCulture);
            }
        }

        public static string CONFIGPR_INVALIDNUL_163
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_INVALIDNUL_163", resourceCulture);
            }
        }

        public static string CONFIGPR_INVALIDSET_156
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_INVALIDSET_156", resourceCulture);
            }
        }

        public static string CONFIGPR_INVALIDSET_164
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_INVALIDSET_164", resourceCulture);
            }
        }

        public static string CONFIGPR_NOSETTINGS_168
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_NOSETTINGS_168", resourceCulture);
            }
        }

        public static string CONFIGPR_NULLOREMPT_160
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_NULLOREMPT_160", resourceCulture);
            }
        }

        public static string CONFIGPR_NULLSETTIN_153
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_NULLSETTIN_153", resourceCulture);
            }
        }

        public static string CONFIGPR_NULLSETTIN_155
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_NULLSETTIN_155", resourceCulture);
            }
        }

        public static string CONFIGPR_NULLSETTIN_158
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_NULLSETTIN_158", resourceCulture);
            }
        }

        public static string CONFIGPR_SETTINGIDE_162
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_SETTINGIDE_162", resourceCulture);
            }
        }

        public static string CONFIGPR_SETTINGIDE_167
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_SETTINGIDE_167", resourceCulture);
            }
        }

        public static string CONFIGPR_THELISTOFS_283
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_THELISTOFS_283", resourceCulture);
            }
        }

        public static string CONFIGPR_UNABLETOCA_165
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_UNABLETOCA_165", resourceCulture);
            }
        }

        public static string CONFIGPR_UNABLETODE_159
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_UNABLETODE_159", resourceCulture);
            }
        }

        public static string CONFIGPR_UNABLETOSA_157
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_UNABLETOSA_157", resourceCulture);
            }
        }

        public static string CONFIGPR_UNEXPECTED_149
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_UNEXPECTED_149", resourceCulture);
            }
        }

        public static string CONFIGPR_UNEXPECTED_150
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_UNEXPECTED_150", resourceCulture);
            }
        }

        public static string CONFIGPR_UNEXPECTED_151
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_UNEXPECTED_151", resourceCulture);
            }
        }

        public static string CONFIGPR_UNEXPECTED_152
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_UNEXPECTED_152", resourceCulture);
            }
        }

        public static string CONFIGPR_UNEXPECTED_166
        {
            get
            {
                return ResourceManager.GetString("CONFIGPR_UNEXPECTED_166", resourceCulture);
            }
        }

        public static string CONFIGSE_ALLOCATEBY_176
        {
            get
            {
                return ResourceManager.GetString("CONFIGSE_ALLOCATEBY_176", resourceCulture);
            }
        }

        public static string CONFIGSE_CONFIGURAT_174
        {
            get
            {
                return ResourceManager.GetString("CONFIGSE_CONFIGURAT_174", resourceCulture);
            }
        }

        public static string CONFIGSE_CONFIGURAT_175
        {
            get
            {
                return ResourceManager.GetString("CONFIGSE_CONFIGURAT_175", resourceCulture);
            }
        }

        public static string CONFIGSE_FILE_177
        {
            get
            {
                return ResourceManager.GetString("CONFIGSE_FILE_177", resourceCulture);
            }
        }

        public static string CONFIGSE_INVALIDCON_169
        {
            get
            {
                return ResourceManager.GetString("CONFIGSE_INVALIDCON_169", resourceCulture);
            }
        }

        public static string CONFIGSE_INVALIDUND_170
        {
            get
            {
                return ResourceManager.GetString("CONFIGSE_INVALIDUND_170", resourceCulture);
            }
        }

        public static string CONFIGSE_INVALIDUND_171
        {
            get
            {
                return ResourceManager.GetString("CONFIGSE_INVALIDUND_171", resourceCulture);
            }
        }

        public static string CONFIGSE_INVALIDUND_172
        {
            get
            {
                return ResourceManager.GetString("CONFIGSE_INVALIDUND_172", resourceCulture);
            }
        }

        public static string CONFIGSE_PATH_178
        {
            get
            {
                return ResourceManager.GetString("CONFIGSE_PATH_178", resourceCulture);
            }
        }

        public static string CONFIGSE_UNEXPECTED_173
        {
            get
            {
                return ResourceManager.GetString("CONFIGSE_UNEXPECTED_173", resourceCulture);
            }
        }

        public static string CONFIGST_FAILEDTOAL_179
        {
            get
            {
                return ResourceManager.GetString("CONFIGST_FAILEDTOAL_179", resourceCulture);
            }
        }

        public static string CONFIGST_FAILEDTOLO_180
        {
            get
            {
                return ResourceManager.GetString("CONFIGST_FAILEDTOLO_180", resourceCulture);
            }
        }

        public static string CONFIGUR_UNABLETOCR_181
        {
            get
            {
                return ResourceManager.GetString("CONFIGUR_UNABLETOCR_181", resourceCulture);
            }
        }

        public static string COULD_NOT_DETERMINE_VSERVER_INFO
        {
            get
            {
                return ResourceManager.GetString("COULD_NOT_DETERMINE_VSERVER_INFO", resourceCulture);
            }
        }

        public static string CREATESN_NOTABLETOD_247
        {
            get
            {
                return ResourceManager.GetString("CREATESN_NOTABLETOD_247", resourceCulture);
            }
        }

        public static string CREATESN_OPERATIONS_246
        {
            get
            {
                return ResourceManager.GetString("CREATESN_OPERATIONS_246", resourceCulture);
            }
        }

        public static string CREATESN_SNAPSHOTOP_244
        {
            get
            {
                return ResourceManager.GetString("CREATESN_SNAPSHOTOP_244", resourceCulture);
            }
        }

        public static string CREATESN_SNAPSHOTOP_245
        {
            get
            {
                return ResourceManager.GetString("CREATESN_SNAPSHOTOP_245", resourceCulture);
            }
        }

        public static string CREATESN_SNAPSHOTOP_248
        {
            get
            {
                return ResourceManager.GetString("CREATESN_SNAPSHOTOP_248", resourceCulture);
            }
        }

        public static string CREATESN_SNAPSHOTOP_249
        {
            get
            {
                return ResourceManager.GetString("CREATESN_SNAPSHOTOP_249", resourceCulture);
            }
        }

        public static string CREATESN_SNAPSHOTOP_250
        {
            get
            {
                return ResourceManager.GetString("CREATESN_SNAPSHOTOP_250", resourceCulture);
            }
        }

        public static string CREATESN_THESNAPSHO_243
        {
            get
            {
                return ResourceManager.GetString("CREATESN_THESNAPSHO_243", resourceCulture);
            }
        }

        public static string DATAONTAP_SN_VERSION
        {
            get
            {
                return ResourceManager.GetString("DATAONTAP_SN_VERSION", resourceCulture);
            }
        }

        public static string DATAONTAP_VERSION
        {
            get
            {
                return ResourceManager.GetString("DATAONTAP_VERSION", resourceCulture);
            }
        }

        public static string DELETE_MOUNTPT_FAILED
        {
            get
            {
                return ResourceManager.GetString("DELETE_MOUNTPT_FAILED", resourceCulture);
            }
        }

        public static string DELETESD_VSPHERE_ERROR
        {
            get
            {
                return ResourceManager.GetString("DELETESD_VSPHERE_ERROR", resourceCulture);
            }
        }

        public static string DESTINATIONSTORAGELOCATION_NOT_SPECIFIED
        {
            get
            {
                return ResourceManager.GetString("DESTINATIONSTORAGELOCATION_NOT_SPECIFIED", resourceCulture);
            }
        }

        public static string DISCOVER_FAILEDTODE_371
        {
            get
            {
                return ResourceManager.GetString("DISCOVER_FAILEDTODE_371", resourceCulture);
            }
        }

        public static string DISMOUNT_RESOURCE
        {
            get
            {
                return ResourceManager.GetString("DISMOUNT_RESOURCE", resourceCulture);
            }
        }

        public static string DOES_NOT_EXIST
        {
            get
            {
                return ResourceManager.GetString("DOES_NOT_EXIST", resourceCulture);
            }
        }

        public static string DRIVE_LETTER_CLUSTER_ERROR_INFO
        {
            get
            {
                return ResourceManager.GetString("DRIVE_LETTER_CLUSTER_ERROR_INFO", resourceCulture);
            }
        }

        public static string DRIVE_LETTER_CLUSTER_INFO_NOT_FOUND
        {
            get
            {
                return ResourceManager.GetString("DRIVE_LETTER_CLUSTER_INFO_NOT_FOUND", resourceCulture);
            }
        }

        public static string DRIVE_LETTER_LIST
        {
            get
            {
                return ResourceManager.GetString("DRIVE_LETTER_LIST", resourceCulture);
            }
        }

        public static string EMPTY_LUN_UUID
        {
            get
            {
                return ResourceManager.GetString("EMPTY_LUN_UUID", resourceCulture);
            }
        }

        public static string EMSAUTOS_ERRORFAILE_372
        {
            get
            {
                return ResourceManager.GetString("EMSAUTOS_ERRORFAILE_372", resourceCulture);
            }
        }

        public static string EMSAUTOS_ERRORINVAL_374
        {
            get
            {
                return ResourceManager.GetString("EMSAUTOS_ERRORINVAL_374", resourceCulture);
            }
        }

        public static string EMSAUTOS_ERRORSENDI_373
        {
            get
            {
                return ResourceManager.GetString("EMSAUTOS_ERRORSENDI_373", resourceCulture);
            }
        }

        public static string EMSAUTOS_FAILEDTOSE_456
        {
            get
            {
                return ResourceManager.GetString("EMSAUTOS_FAILEDTOSE_456", resourceCulture);
            }
        }

        public static string EMSAUTOS_THEREQUEST_455
        {
            get
            {
                return ResourceManager.GetString("EMSAUTOS_THEREQUEST_455", resourceCulture);
            }
        }

        public static string ENSURE_SNAPRESTORE_LICENSE
        {
            get
            {
                return ResourceManager.GetString("ENSURE_SNAPRESTORE_LICENSE", resourceCulture);
            }
        }

        public static string ENUM_DISKS_FAILED
        {
            get
            {
                return ResourceManager.GetString("ENUM_DISKS_FAILED", resourceCulture);
            }
        }

        public static string ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED
        {
            get
            {
                return ResourceManager.GetString("ENUMERATION_SNAPMIRROR_RELATIONSHIP_FAILED", resourceCulture);
            }
        }

        public static string ERR_INVALID_RES_TYPE
        {
            get
            {
                return ResourceManager.GetString("ERR_INVALID_RES_TYPE", resourceCulture);
            }
        }

        public static string ERROR_GET_SESSION_TOKEN
        {
            get
            {
                return ResourceManager.GetString("ERROR_GET_SESSION_TOKEN", resourceCulture);
            }
        }

        public static string FAIL_RESTORE_SUB_LUN
        {
            get
            {
                return ResourceManager.GetString("FAIL_RESTORE_SUB_LUN", resourceCulture);
            }
        }

        public static string FAILED_ADD_RESOURCE_TO_CSV
        {
            get
            {
                return ResourceManager.GetString("FAILED_ADD_RESOURCE_TO_CSV", resourceCulture);
            }
        }

        public static string FAILED_CREATE_ROLLBACK_CONTEXT
        {
            get
            {
                return ResourceManager.GetString("FAILED_CREATE_ROLLBACK_CONTEXT", resourceCulture);
            }
        }

        public static string FAILED_CREATE_SISCLONE
        {
            get
            {
                return ResourceManager.GetString("FAILED_CREATE_SISCLONE", resourceCulture);
            }
        }

        public static string FAILED_DELETE_DISK
        {
            get
            {
                return ResourceManager.GetString("FAILED_DELETE_DISK", resourceCulture);
            }
        }

        public static string FAILED_DELETE_DISK_HAS_MP
        {
            get
            {
                return ResourceManager.GetString("FAILED_DELETE_DISK_HAS_MP", resourceCulture);
            }
        }

        public static string FAILED_DISCONNECT_DISK_HAS_MP
        {
            get
            {
                return ResourceManager.GetString("FAILED_DISCONNECT_DISK_HAS_MP", resourceCulture);
            }
        }

        public static string FAILED_ENABLE_HEALTH_MONITORING
        {
            get
            {
                return ResourceManager.GetString("FAILED_ENABLE_HEALTH_MONITORING", resourceCulture);
            }
        }

        public static string FAILED_GET_FOOTPRINT_FROM_RESOURCE
        {
            get
            {
                return ResourceManager.GetString("FAILED_GET_FOOTPRINT_FROM_RESOURCE", resourceCulture);
            }
        }

        public static string FAILED_GET_LUN_INFO
        {
            get
            {
                return ResourceManager.GetString("FAILED_GET_LUN_INFO", resourceCulture);
            }
        }

        public static string FAILED_GET_LUNMAPPING_INFO
        {
            get
            {
                return ResourceManager.GetString("FAILED_GET_LUNMAPPING_INFO", resourceCulture);
            }
        }

        public static string FAILED_GET_SNAPMIRRORPOLICY
        {
            get
            {
                return ResourceManager.GetString("FAILED_GET_SNAPMIRRORPOLICY", resourceCulture);
            }
        }

        public static string FAILED_GET_SNAPSHOT_TYPE
        {
            get
            {
                return ResourceManager.GetString("FAILED_GET_SNAPSHOT_TYPE", resourceCulture);
            }
        }

        public static string FAILED_GET_STORAGE_FEATURE_STATUS
        {
            get
            {
                return ResourceManager.GetString("FAILED_GET_STORAGE_FEATURE_STATUS", resourceCulture);
            }
        }

        public static string FAILED_GET_VOL_INFO
        {
            get
            {
                return ResourceManager.GetString("FAILED_GET_VOL_INFO", resourceCulture);
            }
        }

        public static string FAILED_LOCK_DISMOUNT_VOLUME
        {
            get
            {
                return ResourceManager.GetString("FAILED_LOCK_DISMOUNT_VOLUME", resourceCulture);
            }
        }

        public static string FAILED_MOVE_RESOURCE_TO_AVAILALESTORAGE
        {
            get
            {
                return ResourceManager.GetString("FAILED_MOVE_RESOURCE_TO_AVAILALESTORAGE", resourceCulture);
            }
        }

        public static string FAILED_MOVE_RESOURCE_TO_TEMPGROUP
        {
            get
            {
                return ResourceManager.GetString("FAILED_MOVE_RESOURCE_TO_TEMPGROUP", resourceCulture);
            }
        }

        public static string FAILED_REMOVE_RESOURCE_FROM_CSV
        {
            get
            {
                return ResourceManager.GetString("FAILED_REMOVE_RESOURCE_FROM_CSV", resourceCulture);
            }
        }

        public static string FAILED_REMOVE_SNAPMIRRORPOLICYRULE
        {
            get
            {
                return ResourceManager.GetString("FAILED_REMOVE_SNAPMIRRORPOLICYRULE", resourceCulture);
            }
        }

        public static string FAILED_RESUME_CLUSTER_RESOURCE
        {
            get
            {
                return ResourceManager.GetString("FAILED_RESUME_CLUSTER_RESOURCE", resourceCulture);
            }
        }

        public static string FAILED_SET_ORIG_LUN_SIGNATURE
        {
            get
            {
                return ResourceManager.GetString("FAILED_SET_ORIG_LUN_SIGNATURE", resourceCulture);
            }
        }

        public static string FAILED_SET_ORIG_LUN_SIGNATURE_BCKP
        {
            get
            {
                return ResourceManager.GetString("FAILED_SET_ORIG_LUN_SIGNATURE_BCKP", resourceCulture);
            }
        }

        public static string FAILED_SET_SNAPMIRRORPOLICYRULE
        {
            get
            {
                return ResourceManager.GetString("FAILED_SET_SNAPMIRRORPOLICYRULE", resourceCulture);
            }
        }

        public static string FAILED_SFSR
        {
            get
            {
                return ResourceManager.GetString("FAILED_SFSR", resourceCulture);
            }
        }

        public static string FAILED_SUSPEND_CLUSTER_RESOURCE
        {
            get
            {
                return ResourceManager.GetString("FAILED_SUSPEND_CLUSTER_RESOURCE", resourceCulture);
            }
        }

        public static string FAILED_SUSPEND_RESOURCE
        {
            get
            {
                return ResourceManager.GetString("FAILED_SUSPEND_RESOURCE", resourceCulture);
            }
        }

        public static string FAILED_TO_CHECK_CLUSTER
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_CHECK_CLUSTER", resourceCulture);
            }
        }

        public static string FAILED_TO_CLEANUP
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_CLEANUP", resourceCulture);
            }
        }

        public static string FAILED_TO_COPY
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_COPY", resourceCulture);
            }
        }

        public static string FAILED_TO_CREATE
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_CREATE", resourceCulture);
            }
        }

        public static string FAILED_TO_CREATE_LUN
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_CREATE_LUN", resourceCulture);
            }
        }

        public static string FAILED_TO_CREATE_LUN_ERROR
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_CREATE_LUN_ERROR", resourceCulture);
            }
        }

        public static string FAILED_TO_CREATE_LUN_MAPPING
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_CREATE_LUN_MAPPING", resourceCulture);
            }
        }

        public static string FAILED_TO_CREATE_LUN_MAPPING_ERROR
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_CREATE_LUN_MAPPING_ERROR", resourceCulture);
            }
        }

        public static string FAILED_TO_DELETE_LUN
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_DELETE_LUN", resourceCulture);
            }
        }

        public static string FAILED_TO_DELETE_LUN_ERROR
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_DELETE_LUN_ERROR", resourceCulture);
            }
        }

        public static string FAILED_TO_GET_CLUSTER_SVC
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_GET_CLUSTER_SVC", resourceCulture);
            }
        }

        public static string FAILED_TO_GET_DISK_INFO
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_GET_DISK_INFO", resourceCulture);
            }
        }

        public static string FAILED_TO_GET_LUN
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_GET_LUN", resourceCulture);
            }
        }

        public static string FAILED_TO_GET_LUN_ERROR
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_GET_LUN_ERROR", resourceCulture);
            }
        }

        public static string FAILED_TO_GET_VOLUME_FROM_RESOURCE
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_GET_VOLUME_FROM_RESOURCE", resourceCulture);
            }
        }

        public static string FAILED_TO_INITIALIZE_DISK
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_INITIALIZE_DISK", resourceCulture);
            }
        }

        public static string FAILED_TO_MAP_LUN
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_MAP_LUN", resourceCulture);
            }
        }

        public static string FAILED_TO_MOUNT_DISK
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_MOUNT_DISK", resourceCulture);
            }
        }

        public static string FAILED_TO_OPEN_FILE
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_OPEN_FILE", resourceCulture);
            }
        }

        public static string FAILED_TO_REMOVE_IGROUP
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_REMOVE_IGROUP", resourceCulture);
            }
        }

        public static string FAILED_TO_REMOVE_IGROUP_ERROR
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_REMOVE_IGROUP_ERROR", resourceCulture);
            }
        }

        public static string FAILED_TO_RENAME_IGROUP
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_RENAME_IGROUP", resourceCulture);
            }
        }

        public static string FAILED_TO_RESIZE_LUN
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_RESIZE_LUN", resourceCulture);
            }
        }

        public static string FAILED_TO_RESIZE_LUN_ERROR
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_RESIZE_LUN_ERROR", resourceCulture);
            }
        }

        public static string FAILED_TO_SET_ACL
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_SET_ACL", resourceCulture);
            }
        }

        public static string FAILED_TO_SET_PARTITION_ATTRIBUTE
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_SET_PARTITION_ATTRIBUTE", resourceCulture);
            }
        }

        public static string FAILED_TO_UNMAP_LUN
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_UNMAP_LUN", resourceCulture);
            }
        }

        public static string FAILED_TO_UNMAP_LUN_ERROR
        {
            get
            {
                return ResourceManager.GetString("FAILED_TO_UNMAP_LUN_ERROR", resourceCulture);
            }
        }

        public static string FCP_EVENT_LOG_ERROR
        {
            get
            {
                return ResourceManager.GetString("FCP_EVENT_LOG_ERROR", resourceCulture);
            }
        }

        public static string FILE_MGR_FLUSH_EXCEPTION
        {
            get
            {
                return ResourceManager.GetString("FILE_MGR_FLUSH_EXCEPTION", resourceCulture);
            }
        }

        public static string FILE_MGR_FLUSH_UNKNOWN
        {
            get
            {
                return ResourceManager.GetString("FILE_MGR_FLUSH_UNKNOWN", resourceCulture);
            }
        }

        public static string FLR_FILEINFO_FAIL
        {
            get
            {
                return ResourceManager.GetString("FLR_FILEINFO_FAIL", resourceCulture);
            }
        }

        public static string GET_NC_LUN_NOT_FOUND
        {
            get
            {
                return ResourceManager.GetString("GET_NC_LUN_NOT_FOUND", resourceCulture);
            }
        }

        public static string GET_SNAPMIRROR_POLICYRULE_FAILED
        {
            get
            {
                return ResourceManager.GetString("GET_SNAPMIRROR_POLICYRULE_FAILED", resourceCulture);
            }
        }

        public static string GET_SNAPMIRROR_POLICYRULES
        {
            get
            {
                return ResourceManager.GetString("GET_SNAPMIRROR_POLICYRULES", resourceCulture);
            }
        }

        public static string GET_SNAPMIRROR_POLICYRULES_FAILED
        {
            get
            {
                return ResourceManager.GetString("GET_SNAPMIRROR_POLICYRULES_FAILED", resourceCulture);
            }
        }

        public static string GET_SNAPMIRROR_POLICYRULES_OK
        {
            get
            {
                return ResourceManager.GetString("GET_SNAPMIRROR_POLICYRULES_OK", resourceCulture);
            }
        }

        public static string GET_SNAPMIRROR_POLICYRULES_ON
        {
            get
            {
                return ResourceManager.GetString("GET_SNAPMIRROR_POLICYRULES_ON", resourceCulture);
            }
        }

        public static string GETACTIVESTORAGES_OPERATION_FAILED
        {
            get
            {
                return ResourceManager.GetString("GETACTIVESTORAGES_OPERATION_FAILED", resourceCulture);
            }
        }

        public static string GETACTIVESTORAGES_OPERATION_SOME_FAILED
        {
            get
            {
                return ResourceManager.GetString("GETACTIVESTORAGES_OPERATION_SOME_FAILED", resourceCulture);
            }
        }

        public static string GETACTIVESTORAGES_PROCESS_FAILED
        {
            get
            {
                return ResourceManager.GetString("GETACTIVESTORAGES_PROCESS_FAILED", resourceCulture);
            }
        }

        public static string GETACTIVESTORAGES_REQUEST_NULL
        {
            get
            {
                return ResourceManager.GetString("GETACTIVESTORAGES_REQUEST_NULL", resourceCulture);
            }
        }

        public static string GETACTIVESTORAGES_TASK_INCOMPLETE
        {
            get
            {
                return ResourceManager.GetString("GETACTIVESTORAGES_TASK_INCOMPLETE", resourceCulture);
            }
        }

        public static string GETACTIVESTORAGESFILESYSTEM_PROCESS_FAILED
        {
            get
            {
                return ResourceManager.GetString("GETACTIVESTORAGESFILESYSTEM_PROCESS_FAILED", resourceCulture);
            }
        }

        public static string GETCIFSS_ERRORINVAL_255
        {
            get
            {
                return ResourceManager.GetString("GETCIFSS_ERRORINVAL_255", resourceCulture);
            }
        }

        public static string GETCIFSS_ERRORSHARE_254
        {
            get
            {
                return ResourceManager.GetString("GETCIFSS_ERRORSHARE_254", resourceCulture);
            }
        }

        public static string GETCIFSS_ERRORSOMEO_253
        {
            get
            {
                return ResourceManager.GetString("GETCIFSS_ERRORSOMEO_253", resourceCulture);
            }
        }

        public static string GETCIFSS_ERRORTHESP_252
        {
            get
            {
                return ResourceManager.GetString("GETCIFSS_ERRORTHESP_252", resourceCulture);
            }
        }

        public static string GETCIFSS_NOCIFSSHAR_251
        {
            get
            {
                return ResourceManager.GetString("GETCIFSS_NOCIFSSHAR_251", resourceCulture);
            }
        }

        public static string GETSD_VSPHERE_ERROR
        {
            get
            {
                return ResourceManager.GetString("GETSD_VSPHERE_ERROR", resourceCulture);
            }
        }

        public static string GETSDCIF_GOTSHADOWC_302
        {
            get
            {
                return ResourceManager.GetString("GETSDCIF_GOTSHADOWC_302", resourceCulture);
            }
        }

        public static string GETSDCIF_NOMATCHING_303
        {
            get
            {
                return ResourceManager.GetString("GETSDCIF_NOMATCHING_303", resourceCulture);
            }
        }

        public static string GETSDCIF_NOVALIDCIF_300
        {
            get
            {
                return ResourceManager.GetString("GETSDCIF_NOVALIDCIF_300", resourceCulture);
            }
        }

        public static string GETSDCIF_REQUESTING_301
        {
            get
            {
                return ResourceManager.GetString("GETSDCIF_REQUESTING_301", resourceCulture);
            }
        }

        public static string GETSDSNA_NOSNAPSHOT_3
        {
            get
            {
                return ResourceManager.GetString("GETSDSNA_NOSNAPSHOT_3", resourceCulture);
            }
        }

        public static string GETSDSNA_PLEASECHEC_2
        {
            get
            {
                return ResourceManager.GetString("GETSDSNA_PLEASECHEC_2", resourceCulture);
            }
        }

        public static string GETSDSNA_RESOURCESS_1
        {
            get
            {
                return ResourceManager.GetString("GETSDSNA_RESOURCESS_1", resourceCulture);
            }
        }

        public static string GETSDSNA_SNAPHOTENU_5
        {
            get
            {
                return ResourceManager.GetString("GETSDSNA_SNAPHOTENU_5", resourceCulture);
            }
        }

        public static string GETSDSNA_SNAPSHOTEN_4
        {
            get
            {
                return ResourceManager.GetString("GETSDSNA_SNAPSHOTEN_4", resourceCulture);
            }
        }

        public static string GETSDSTO_ANERROROCC_22
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_ANERROROCC_22", resourceCulture);
            }
        }

        public static string GETSDSTO_CIFSSHARE0_7
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_CIFSSHARE0_7", resourceCulture);
            }
        }

        public static string GETSDSTO_DEFAULTSET_19
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_DEFAULTSET_19", resourceCulture);
            }
        }

        public static string GETSDSTO_FAILEDTOGE_15
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_FAILEDTOGE_15", resourceCulture);
            }
        }

        public static string GETSDSTO_FAILEDTOGE_16
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_FAILEDTOGE_16", resourceCulture);
            }
        }

        public static string GETSDSTO_FAILEDTOGE_17
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_FAILEDTOGE_17", resourceCulture);
            }
        }

        public static string GETSDSTO_FAILEDTORE_26
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_FAILEDTORE_26", resourceCulture);
            }
        }

        public static string GETSDSTO_INPUTPATH0_8
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_INPUTPATH0_8", resourceCulture);
            }
        }

        public static string GETSDSTO_LUN
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_LUN", resourceCulture);
            }
        }

        public static string GETSDSTO_NULL_18
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_NULL_18", resourceCulture);
            }
        }

        public static string GETSDSTO_OBTAINEDST_14
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_OBTAINEDST_14", resourceCulture);
            }
        }

        public static string GETSDSTO_PATHMUSTBE_11
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_PATHMUSTBE_11", resourceCulture);
            }
        }

        public static string GETSDSTO_PATHMUSTBE_12
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_PATHMUSTBE_12", resourceCulture);
            }
        }

        public static string GETSDSTO_REPORTSLOG_23
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_REPORTSLOG_23", resourceCulture);
            }
        }

        public static string GETSDSTO_REQUESTING_13
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_REQUESTING_13", resourceCulture);
            }
        }

        public static string GETSDSTO_REQUESTING_24
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_REQUESTING_24", resourceCulture);
            }
        }

        public static string GETSDSTO_SETTINGSCO_25
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_SETTINGSCO_25", resourceCulture);
            }
        }

        public static string GETSDSTO_THE0OPERAT_20
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_THE0OPERAT_20", resourceCulture);
            }
        }

        public static string GETSDSTO_THELOGSWIN_21
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_THELOGSWIN_21", resourceCulture);
            }
        }

        public static string GETSDSTO_UNEXPECTED_10
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_UNEXPECTED_10", resourceCulture);
            }
        }

        public static string GETSDSTO_UNEXPECTED_27
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_UNEXPECTED_27", resourceCulture);
            }
        }

        public static string GETSDSTO_UNEXPECTED_9
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_UNEXPECTED_9", resourceCulture);
            }
        }

        public static string GETSDSTO_VALIDATING_6
        {
            get
            {
                return ResourceManager.GetString("GETSDSTO_VALIDATING_6", resourceCulture);
            }
        }

        public static string GETSDVM_FAILEDTOGE_31
        {
            get
            {
                return ResourceManager.GetString("GETSDVM_FAILEDTOGE_31", resourceCulture);
            }
        }

        public static string GETSDVM_FAILEDTOGE_32
        {
            get
            {
                return ResourceManager.GetString("GETSDVM_FAILEDTOGE_32", resourceCulture);
            }
        }

        public static string GETSDVM_GETSDVMFAI_29
        {
            get
            {
                return ResourceManager.GetString("GETSDVM_GETSDVMFAI_29", resourceCulture);
            }
        }

        public static string GETSDVM_PROCESSING_28
        {
            get
            {
                return ResourceManager.GetString("GETSDVM_PROCESSING_28", resourceCulture);
            }
        }

        public static string GETSDVM_REQUESTING_30
        {
            get
            {
                return ResourceManager.GetString("GETSDVM_REQUESTING_30", resourceCulture);
            }
        }

        public static string GETTING_SNAPMIRROR_POLICY_FAILED
        {
            get
            {
                return ResourceManager.GetString("GETTING_SNAPMIRROR_POLICY_FAILED", resourceCulture);
            }
        }

        public static string GETVOLUM_ERRORJUNCT_459
        {
            get
            {
                return ResourceManager.GetString("GETVOLUM_ERRORJUNCT_459", resourceCulture);
            }
        }

        public static string GETVOLUM_ERRORTHESP_457
        {
            get
            {
                return ResourceManager.GetString("GETVOLUM_ERRORTHESP_457", resourceCulture);
            }
        }

        public static string GETVOLUM_ERRORVOLUM_463
        {
            get
            {
                return ResourceManager.GetString("GETVOLUM_ERRORVOLUM_463", resourceCulture);
            }
        }

        public static string GETVOLUM_THESPECIFI_458
        {
            get
            {
                return ResourceManager.GetString("GETVOLUM_THESPECIFI_458", resourceCulture);
            }
        }

        public static string HOSTTOST_CURRENTVER_376
        {
            get
            {
                return ResourceManager.GetString("HOSTTOST_CURRENTVER_376", resourceCulture);
            }
        }

        public static string HOSTTOST_DUPLICATER_377
        {
            get
            {
                return ResourceManager.GetString("HOSTTOST_DUPLICATER_377", resourceCulture);
            }
        }

        public static string HOSTTOST_EMPTYCOLLE_380
        {
            get
            {
                return ResourceManager.GetString("HOSTTOST_EMPTYCOLLE_380", resourceCulture);
            }
        }

        public static string HOSTTOST_ERRORINVAL_381
        {
            get
            {
                return ResourceManager.GetString("HOSTTOST_ERRORINVAL_381", resourceCulture);
            }
        }

        public static string HOSTTOST_ERRORSTORA_382
        {
            get
            {
                return ResourceManager.GetString("HOSTTOST_ERRORSTORA_382", resourceCulture);
            }
        }

        public static string HOSTTOST_FOUNDMULTI_375
        {
            get
            {
                return ResourceManager.GetString("HOSTTOST_FOUNDMULTI_375", resourceCulture);
            }
        }

        public static string HOSTTOST_RESOURCESW_378
        {
            get
            {
                return ResourceManager.GetString("HOSTTOST_RESOURCESW_378", resourceCulture);
            }
        }

        public static string HOSTTOST_RNRESOURCE_379
        {
            get
            {
                return ResourceManager.GetString("HOSTTOST_RNRESOURCE_379", resourceCulture);
            }
        }

        public static string HYPERVVM_ERRORINGET_197
        {
            get
            {
                return ResourceManager.GetString("HYPERVVM_ERRORINGET_197", resourceCulture);
            }
        }

        public static string HYPERVVM_GETSTORAGE_281
        {
            get
            {
                return ResourceManager.GetString("HYPERVVM_GETSTORAGE_281", resourceCulture);
            }
        }

        public static string HYPERVVM_GETSTORAGE_282
        {
            get
            {
                return ResourceManager.GetString("HYPERVVM_GETSTORAGE_282", resourceCulture);
            }
        }

        public static string HYPERVVM_NOVMSDISCO_279
        {
            get
            {
                return ResourceManager.GetString("HYPERVVM_NOVMSDISCO_279", resourceCulture);
            }
        }

        public static string HYPERVVM_NULLCIFSSH_280
        {
            get
            {
                return ResourceManager.GetString("HYPERVVM_NULLCIFSSH_280", resourceCulture);
            }
        }

        public static string HYPERVVM_SDGETVIRTU_278
        {
            get
            {
                return ResourceManager.GetString("HYPERVVM_SDGETVIRTU_278", resourceCulture);
            }
        }

        public static string IGROUP_ADDINITIATOR
        {
            get
            {
                return ResourceManager.GetString("IGROUP_ADDINITIATOR", resourceCulture);
            }
        }

        public static string IGROUP_CREATEIGROUP
        {
            get
            {
                return ResourceManager.GetString("IGROUP_CREATEIGROUP", resourceCulture);
            }
        }

        public static string IGROUP_GETIGROUP
        {
            get
            {
                return ResourceManager.GetString("IGROUP_GETIGROUP", resourceCulture);
            }
        }

        public static string IGROUP_REMOVEIGROUP
        {
            get
            {
                return ResourceManager.GetString("IGROUP_REMOVEIGROUP", resourceCulture);
            }
        }

        public static string IGROUP_RENAMEIGROUP
        {
            get
            {
                return ResourceManager.GetString("IGROUP_RENAMEIGROUP", resourceCulture);
            }
        }

        public static string INACCESSIBLE_DETAILS
        {
            get
            {
                return ResourceManager.GetString("INACCESSIBLE_DETAILS", resourceCulture);
            }
        }

        public static string INITIATORS_NOT_SUPPLIED
        {
            get
            {
                return ResourceManager.GetString("INITIATORS_NOT_SUPPLIED", resourceCulture);
            }
        }

        public static string INVALID_CLONE_INFO
        {
            get
            {
                return ResourceManager.GetString("INVALID_CLONE_INFO", resourceCulture);
            }
        }

        public static string INVALID_HOST_VOLUME
        {
            get
            {
                return ResourceManager.GetString("INVALID_HOST_VOLUME", resourceCulture);
            }
        }

        public static string INVALID_INITIATOR_DISK
        {
            get
            {
                return ResourceManager.GetString("INVALID_INITIATOR_DISK", resourceCulture);
            }
        }

        public static string INVALID_INITIATOR_IGROUP
        {
            get
            {
                return ResourceManager.GetString("INVALID_INITIATOR_IGROUP", resourceCulture);
            }
        }

        public static string INVALID_INPUT_DISK
        {
            get
            {
                return ResourceManager.GetString("INVALID_INPUT_DISK", resourceCulture);
            }
        }

        public static string INVALID_INPUT_FOR_LUN_CREATION
        {
            get
            {
                return ResourceManager.GetString("INVALID_INPUT_FOR_LUN_CREATION", resourceCulture);
            }
        }

        public static string INVALID_INPUT_FOR_LUN_DELETION
        {
            get
            {
                return ResourceManager.GetString("INVALID_INPUT_FOR_LUN_DELETION", resourceCulture);
            }
        }

        public static string INVALID_INPUT_FOR_LUN_EMUNERATION
        {
            get
            {
                return ResourceManager.GetString("INVALID_INPUT_FOR_LUN_EMUNERATION", resourceCulture);
            }
        }

        public static string INVALID_INPUT_FOR_SNAPMIRROR_POLICYRULES_OP
        {
            get
            {
                return ResourceManager.GetString("INVALID_INPUT_FOR_SNAPMIRROR_POLICYRULES_OP", resourceCulture);
            }
        }

        public static string INVALID_INPUT_GET_SNAPMIRRORPOLICY
        {
            get
            {
                return ResourceManager.GetString("INVALID_INPUT_GET_SNAPMIRRORPOLICY", resourceCulture);
            }
        }

        public static string INVALID_INPUT_REMOVE_SNAPMIRRORPOLICYRULE
        {
            get
            {
                return ResourceManager.GetString("INVALID_INPUT_REMOVE_SNAPMIRRORPOLICYRULE", resourceCulture);
            }
        }

        public static string INVALID_INPUT_SET_SNAPMIRRORPOLICYRULE
        {
            get
            {
                return ResourceManager.GetString("INVALID_INPUT_SET_SNAPMIRRORPOLICYRULE", resourceCulture);
            }
        }

        public static string INVALID_MOUNT_POINT
        {
            get
            {
                return ResourceManager.GetString("INVALID_MOUNT_POINT", resourceCulture);
            }
        }

        public static string INVALID_REQ_FEATURE_STATUS
        {
            get
            {
                return ResourceManager.GetString("INVALID_REQ_FEATURE_STATUS", resourceCulture);
            }
        }

        public static string INVALID_REQ_SERVICE_LICENSE
        {
            get
            {
                return ResourceManager.GetString("INVALID_REQ_SERVICE_LICENSE", resourceCulture);
            }
        }

        public static string INVALID_RESOURCES_NAME
        {
            get
            {
                return ResourceManager.GetString("INVALID_RESOURCES_NAME", resourceCulture);
            }
        }

        public static string INVALID_RESPONSE_GET_SNAPMIRRORPOLICY
        {
            get
            {
                return ResourceManager.GetString("INVALID_RESPONSE_GET_SNAPMIRRORPOLICY", resourceCulture);
            }
        }

        public static string INVALID_RESPONSE_REMOVE_SNAPMIRRORPOLICYRULE
        {
            get
            {
                return ResourceManager.GetString("INVALID_RESPONSE_REMOVE_SNAPMIRRORPOLICYRULE", resourceCulture);
            }
        }

        public static string INVALID_RESPONSE_SET_SNAPMIRRORPOLICYRULE
        {
            get
            {
                return ResourceManager.GetString("INVALID_RESPONSE_SET_SNAPMIRRORPOLICYRULE", resourceCulture);
            }
        }

        public static string INVALID_RESULT_FEATURE_STATUS_LIST_INFO
        {
            get
            {
                return ResourceManager.GetString("INVALID_RESULT_FEATURE_STATUS_LIST_INFO", resourceCulture);
            }
        }

        public static string INVALID_SAN_MOUNT
        {
            get
            {
                return ResourceManager.GetString("INVALID_SAN_MOUNT", resourceCulture);
            }
        }

        public static string INVALID_STORAGE_SYSTEM
        {
            get
            {
                return ResourceManager.GetString("INVALID_STORAGE_SYSTEM", resourceCulture);
            }
        }

        public static string INVOKESD_ANAUTOSUPP_305
        {
            get
            {
                return ResourceManager.GetString("INVOKESD_ANAUTOSUPP_305", resourceCulture);
            }
        }

        public static string INVOKESD_INVOCATION_308
        {
            get
            {
                return ResourceManager.GetString("INVOKESD_INVOCATION_308", resourceCulture);
            }
        }

        public static string INVOKESD_NOVALIDCIF_304
        {
            get
            {
                return ResourceManager.GetString("INVOKESD_NOVALIDCIF_304", resourceCulture);
            }
        }

        public static string INVOKESD_NOVALIDCIF_309
        {
            get
            {
                return ResourceManager.GetString("INVOKESD_NOVALIDCIF_309", resourceCulture);
            }
        }

        public static string INVOKESD_NOVALIDSTORAGE_312
        {
            get
            {
                return ResourceManager.GetString("INVOKESD_NOVALIDSTORAGE_312", resourceCulture);
            }
        }

        public static string INVOKESD_SENDINGEMS_306
        {
            get
            {
                return ResourceManager.GetString("INVOKESD_SENDINGEMS_306", resourceCulture);
            }
        }

        public static string INVOKESD_SNAPMIRROR_123
        {
            get
            {
                return ResourceManager.GetString("INVOKESD_SNAPMIRROR_123", resourceCulture);
            }
        }

        public static string INVOKESD_THEAUTOSUP_307
        {
            get
            {
                return ResourceManager.GetString("INVOKESD_THEAUTOSUP_307", resourceCulture);
            }
        }

        public static string INVOKESD_THESNAPMIR_311
        {
            get
            {
                return ResourceManager.GetString("INVOKESD_THESNAPMIR_311", resourceCulture);
            }
        }

        public static string INVOKESD_UPDATINGSN_310
        {
            get
            {
                return ResourceManager.GetString("INVOKESD_UPDATINGSN_310", resourceCulture);
            }
        }

        public static string LEGACY_SET_STORAGE_CONNECTION_MIXED_LIF
        {
            get
            {
                return ResourceManager.GetString("LEGACY_SET_STORAGE_CONNECTION_MIXED_LIF", resourceCulture);
            }
        }

        public static string LUN_DELETING
        {
            get
            {
                return ResourceManager.GetString("LUN_DELETING", resourceCulture);
            }
        }

        public static string LUN_DISCOVERY_NULL
        {
            get
            {
                return ResourceManager.GetString("LUN_DISCOVERY_NULL", resourceCulture);
            }
        }

        public static string LUN_MAP_OK
        {
            get
            {
                return ResourceManager.GetString("LUN_MAP_OK", resourceCulture);
            }
        }

        public static string LUN_MGMT_FAILED_GET_ATTRIBUTE
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_FAILED_GET_ATTRIBUTE", resourceCulture);
            }
        }

        public static string LUN_MGMT_FAILED_GET_DISKID
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_FAILED_GET_DISKID", resourceCulture);
            }
        }

        public static string LUN_MGMT_FAILED_GET_GEOMETRY
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_FAILED_GET_GEOMETRY", resourceCulture);
            }
        }

        public static string LUN_MGMT_FAILED_GET_SIGNATURE
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_FAILED_GET_SIGNATURE", resourceCulture);
            }
        }

        public static string LUN_MGMT_FAILED_GET_SIZE
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_FAILED_GET_SIZE", resourceCulture);
            }
        }

        public static string LUN_MGMT_FAILED_LUN_READ_RAW
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_FAILED_LUN_READ_RAW", resourceCulture);
            }
        }

        public static string LUN_MGMT_FAILED_LUN_WRITE_RAW
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_FAILED_LUN_WRITE_RAW", resourceCulture);
            }
        }

        public static string LUN_MGMT_FAILED_READ_RAW_DATA
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_FAILED_READ_RAW_DATA", resourceCulture);
            }
        }

        public static string LUN_MGMT_FAILED_SET_ATTRIBUTE
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_FAILED_SET_ATTRIBUTE", resourceCulture);
            }
        }

        public static string LUN_MGMT_FAILED_SET_DISKID
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_FAILED_SET_DISKID", resourceCulture);
            }
        }

        public static string LUN_MGMT_FAILED_SET_SIGNATURE
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_FAILED_SET_SIGNATURE", resourceCulture);
            }
        }

        public static string LUN_MGMT_FAILED_WRITE_RAW_DATA
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_FAILED_WRITE_RAW_DATA", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVALID_RESPONSE_GEOMETRY
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVALID_RESPONSE_GEOMETRY", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVALID_RESPONSE_GETATTRIBUTE
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVALID_RESPONSE_GETATTRIBUTE", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVALID_RESPONSE_GETLUN
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVALID_RESPONSE_GETLUN", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVALID_RESPONSE_GETSIGNATURE
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVALID_RESPONSE_GETSIGNATURE", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVALID_RESPONSE_READ_RAW_DATA
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVALID_RESPONSE_READ_RAW_DATA", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVALID_RESPONSE_SETATTRIBUTE
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVALID_RESPONSE_SETATTRIBUTE", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVALID_RESPONSE_SETSIGNATURE
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVALID_RESPONSE_SETSIGNATURE", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVALID_RESPONSE_WRITE_RAW_DATA
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVALID_RESPONSE_WRITE_RAW_DATA", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVALIDE_INPUT_GEOMETR
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVALIDE_INPUT_GEOMETR", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVALIDE_INPUT_GEOMETRY
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVALIDE_INPUT_GEOMETRY", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVLAID_INPUT_GET_DISKID
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVLAID_INPUT_GET_DISKID", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVLAID_INPUT_GETATTRIBUTE
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVLAID_INPUT_GETATTRIBUTE", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVLAID_INPUT_GETSIGNATURE
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVLAID_INPUT_GETSIGNATURE", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVLAID_INPUT_LUNSIZE
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVLAID_INPUT_LUNSIZE", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVLAID_INPUT_READ_RAW_DATA
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVLAID_INPUT_READ_RAW_DATA", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVLAID_INPUT_SET_DISKID
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVLAID_INPUT_SET_DISKID", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVLAID_INPUT_SETATTRIBUTE
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVLAID_INPUT_SETATTRIBUTE", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVLAID_INPUT_SETSIGNATURE
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVLAID_INPUT_SETSIGNATURE", resourceCulture);
            }
        }

        public static string LUN_MGMT_INVLAID_INPUT_WRITE_RAW_DATA
        {
            get
            {
                return ResourceManager.GetString("LUN_MGMT_INVLAID_INPUT_WRITE_RAW_DATA", resourceCulture);
            }
        }

        public static string LUN_NO_STIREAGE_FOOTPRINT
        {
            get
            {
                return ResourceManager.GetString("LUN_NO_STIREAGE_FOOTPRINT", resourceCulture);
            }
        }

        public static string LUN_NOT_OWNED_BY_CURRENT_NODE
        {
            get
            {
                return ResourceManager.GetString("LUN_NOT_OWNED_BY_CURRENT_NODE", resourceCulture);
            }
        }

        public static string LUN_PATH_PARSE_ERROR
        {
            get
            {
                return ResourceManager.GetString("LUN_PATH_PARSE_ERROR", resourceCulture);
            }
        }

        public static string LUN_REMOVE_OK
        {
            get
            {
                return ResourceManager.GetString("LUN_REMOVE_OK", resourceCulture);
            }
        }

        public static string LUN_TO_BE_REMOVE
        {
            get
            {
                return ResourceManager.GetString("LUN_TO_BE_REMOVE", resourceCulture);
            }
        }

        public static string LUN_UNMAPPED_OK
        {
            get
            {
                return ResourceManager.GetString("LUN_UNMAPPED_OK", resourceCulture);
            }
        }

        public static string MOUNT_CLONE_IGROUP_ERROR
        {
            get
            {
                return ResourceManager.GetString("MOUNT_CLONE_IGROUP_ERROR", resourceCulture);
            }
        }

        public static string MOUNT_RESOURCE
        {
            get
            {
                return ResourceManager.GetString("MOUNT_RESOURCE", resourceCulture);
            }
        }

        public static string NETWORKI_FAILEDTOGE_257
        {
            get
            {
                return ResourceManager.GetString("NETWORKI_FAILEDTOGE_257", resourceCulture);
            }
        }

        public static string NETWORKI_FAILEDTOGE_258
        {
            get
            {
                return ResourceManager.GetString("NETWORKI_FAILEDTOGE_258", resourceCulture);
            }
        }

        public static string NETWORKI_THEGETNETW_256
        {
            get
            {
                return ResourceManager.GetString("NETWORKI_THEGETNETW_256", resourceCulture);
            }
        }

        public static string NETWORKR_FAILEDTOGE_206
        {
            get
            {
                return ResourceManager.GetString("NETWORKR_FAILEDTOGE_206", resourceCulture);
            }
        }

        public static string NETWORKR_FAILEDTOGE_207
        {
            get
            {
                return ResourceManager.GetString("NETWORKR_FAILEDTOGE_207", resourceCulture);
            }
        }

        public static string NETWORKR_HOSTNAMEIS_200
        {
            get
            {
                return ResourceManager.GetString("NETWORKR_HOSTNAMEIS_200", resourceCulture);
            }
        }

        public static string NETWORKR_HOSTNAMEIS_204
        {
            get
            {
                return ResourceManager.GetString("NETWORKR_HOSTNAMEIS_204", resourceCulture);
            }
        }

        public static string NETWORKR_IPADDRESSI_202
        {
            get
            {
                return ResourceManager.GetString("NETWORKR_IPADDRESSI_202", resourceCulture);
            }
        }

        public static string NETWORKR_NETWORKRES_205
        {
            get
            {
                return ResourceManager.GetString("NETWORKR_NETWORKRES_205", resourceCulture);
            }
        }

        public static string NETWORKR_UNABLETORE_201
        {
            get
            {
                return ResourceManager.GetString("NETWORKR_UNABLETORE_201", resourceCulture);
            }
        }

        public static string NETWORKR_UNABLETORE_203
        {
            get
            {
                return ResourceManager.GetString("NETWORKR_UNABLETORE_203", resourceCulture);
            }
        }

        public static string NEWSDCIF_CIFSSHAREC_35
        {
            get
            {
                return ResourceManager.GetString("NEWSDCIF_CIFSSHAREC_35", resourceCulture);
            }
        }

        public static string NEWSDCIF_CREATINGCI_33
        {
            get
            {
                return ResourceManager.GetString("NEWSDCIF_CREATINGCI_33", resourceCulture);
            }
        }

        public static string NEWSDCIF_THECIFSSHA_34
        {
            get
            {
                return ResourceManager.GetString("NEWSDCIF_THECIFSSHA_34", resourceCulture);
            }
        }

        public static string NEWSDSNA_BACKINGUPC_36
        {
            get
            {
                return ResourceManager.GetString("NEWSDSNA_BACKINGUPC_36", resourceCulture);
            }
        }

        public static string NEWSDSNA_BACKUPFAIL_38
        {
            get
            {
                return ResourceManager.GetString("NEWSDSNA_BACKUPFAIL_38", resourceCulture);
            }
        }

        public static string NEWSDVOL_CREATINGVO_39
        {
            get
            {
                return ResourceManager.GetString("NEWSDVOL_CREATINGVO_39", resourceCulture);
            }
        }

        public static string NEWSDVOL_CREATIONOF_41
        {
            get
            {
                return ResourceManager.GetString("NEWSDVOL_CREATIONOF_41", resourceCulture);
            }
        }

        public static string NO_FEATURES_EXIST
        {
            get
            {
                return ResourceManager.GetString("NO_FEATURES_EXIST", resourceCulture);
            }
        }

        public static string NO_LUN_EXIST
        {
            get
            {
                return ResourceManager.GetString("NO_LUN_EXIST", resourceCulture);
            }
        }

        public static string NO_SAME_TIME_SMB_SAN_RESTORE
        {
            get
            {
                return ResourceManager.GetString("NO_SAME_TIME_SMB_SAN_RESTORE", resourceCulture);
            }
        }

        public static string NO_SNAPMIRROR_FOUND_FOR_VOLUME
        {
            get
            {
                return ResourceManager.GetString("NO_SNAPMIRROR_FOUND_FOR_VOLUME", resourceCulture);
            }
        }

        public static string NO_SNAPMIRROR_IN_REGISTEREDVSERVERS
        {
            get
            {
                return ResourceManager.GetString("NO_SNAPMIRROR_IN_REGISTEREDVSERVERS", resourceCulture);
            }
        }

        public static string NO_SNAPMIRROR_RELATIONSHIP
        {
            get
            {
                return ResourceManager.GetString("NO_SNAPMIRROR_RELATIONSHIP", resourceCulture);
            }
        }

        public static string NO_SNAPMIRROR_RELATIONSHIPS_FOUND
        {
            get
            {
                return ResourceManager.GetString("NO_SNAPMIRROR_RELATIONSHIPS_FOUND", resourceCulture);
            }
        }

        public static string NO_SNAPMIRROR_RETENTIONRULE
        {
            get
            {
                return ResourceManager.GetString("NO_SNAPMIRROR_RETENTIONRULE", resourceCulture);
            }
        }

        public static string NO_SNAPRESTORE_LICENSE
        {
            get
            {
                return ResourceManager.GetString("NO_SNAPRESTORE_LICENSE", resourceCulture);
            }
        }

        public static string NO_SNAPSHOTS_FOUND
        {
            get
            {
                return ResourceManager.GetString("NO_SNAPSHOTS_FOUND", resourceCulture);
            }
        }

        public static string NOT_SDFILESYSTEM_TYPE
        {
            get
            {
                return ResourceManager.GetString("NOT_SDFILESYSTEM_TYPE", resourceCulture);
            }
        }

        public static string NOT_SDSTORAGESYSTEMLUN_TYPE
        {
            get
            {
                return ResourceManager.GetString("NOT_SDSTORAGESYSTEMLUN_TYPE", resourceCulture);
            }
        }

        public static string NSFEXCEP_ERRORRESOL_478
        {
            get
            {
                return ResourceManager.GetString("NSFEXCEP_ERRORRESOL_478", resourceCulture);
            }
        }

        public static string NSFEXCEP_HELPLINK0_480
        {
            get
            {
                return ResourceManager.GetString("NSFEXCEP_HELPLINK0_480", resourceCulture);
            }
        }

        public static string NSFEXCEP_SOURCE0_479
        {
            get
            {
                return ResourceManager.GetString("NSFEXCEP_SOURCE0_479", resourceCulture);
            }
        }

        public static string OPERATIO_THEOPERATI_42
        {
            get
            {
                return ResourceManager.GetString("OPERATIO_THEOPERATI_42", resourceCulture);
            }
        }

        public static string OPERATIO_THEOPERATI_43
        {
            get
            {
                return ResourceManager.GetString("OPERATIO_THEOPERATI_43", resourceCulture);
            }
        }

        public static string OPERATIO_THEOPERATI_44
        {
            get
            {
                return ResourceManager.GetString("OPERATIO_THEOPERATI_44", resourceCulture);
            }
        }

        public static string OPERATIO_THEOPERATI_45
        {
            get
            {
                return ResourceManager.GetString("OPERATIO_THEOPERATI_45", resourceCulture);
            }
        }

        public static string OPERATION_FAILED
        {
            get
            {
                return ResourceManager.GetString("OPERATION_FAILED", resourceCulture);
            }
        }

        public static string OPERATION_SUCCESSFUL
        {
            get
            {
                return ResourceManager.GetString("OPERATION_SUCCESSFUL", resourceCulture);
            }
        }

        public static string PLUGIN_DISCOVER_ERROR
        {
            get
            {
                return ResourceManager.GetString("PLUGIN_DISCOVER_ERROR", resourceCulture);
            }
        }

        public static string PLUGIN_DISCOVERY_FAILED
        {
            get
            {
                return ResourceManager.GetString("PLUGIN_DISCOVERY_FAILED", resourceCulture);
            }
        }

        public static string PORTSET_ADDPORTSET
        {
            get
            {
                return ResourceManager.GetString("PORTSET_ADDPORTSET", resourceCulture);
            }
        }

        public static string PORTSET_ADDPORTSET_FAILED
        {
            get
            {
                return ResourceManager.GetString("PORTSET_ADDPORTSET_FAILED", resourceCulture);
            }
        }

        public static string PORTSET_CREATEPORTSET
        {
            get
            {
                return ResourceManager.GetString("PORTSET_CREATEPORTSET", resourceCulture);
            }
        }

        public static string PORTSET_CREATEPORTSET_FAILED
        {
            get
            {
                return ResourceManager.GetString("PORTSET_CREATEPORTSET_FAILED", resourceCulture);
            }
        }

        public static string PORTSET_LISTINFO
        {
            get
            {
                return ResourceManager.GetString("PORTSET_LISTINFO", resourceCulture);
            }
        }

        public static string PORTSET_LISTINFO_FAILED
        {
            get
            {
                return ResourceManager.GetString("PORTSET_LISTINFO_FAILED", resourceCulture);
            }
        }

        public static string PORTSET_REMOVINGPORT
        {
            get
            {
                return ResourceManager.GetString("PORTSET_REMOVINGPORT", resourceCulture);
            }
        }

        public static string PORTSET_REMOVINGPORT_FAILED
        {
            get
            {
                return ResourceManager.GetString("PORTSET_REMOVINGPORT_FAILED", resourceCulture);
            }
        }

        public static string PORTSET_REMOVINGPORTSET
        {
            get
            {
                return ResourceManager.GetString("PORTSET_REMOVINGPORTSET", resourceCulture);
            }
        }

        public static string PORTSET_REMOVINGPORTSET_FAILED
        {
            get
            {
                return ResourceManager.GetString("PORTSET_REMOVINGPORTSET_FAILED", resourceCulture);
            }
        }

        public static string PORTSET_REMOVINGPORTSET_SUCCESS
        {
            get
            {
                return ResourceManager.GetString("PORTSET_REMOVINGPORTSET_SUCCESS", resourceCulture);
            }
        }

        public static string PROGRESS_SET_STORAGE_CONNECTION
        {
            get
            {
                return ResourceManager.GetString("PROGRESS_SET_STORAGE_CONNECTION", resourceCulture);
            }
        }

        public static string PROGRESS_WAIT
        {
            get
            {
                return ResourceManager.GetString("PROGRESS_WAIT", resourceCulture);
            }
        }

        public static string PROV_AUTO_MOUNT_POINT_FAIL
        {
            get
            {
                return ResourceManager.GetString("PROV_AUTO_MOUNT_POINT_FAIL", resourceCulture);
            }
        }

        public static string PROVISIO_ERRORTEMPL_385
        {
            get
            {
                return ResourceManager.GetString("PROVISIO_ERRORTEMPL_385", resourceCulture);
            }
        }

        public static string PROVISIO_TEMPLATENA_384
        {
            get
            {
                return ResourceManager.GetString("PROVISIO_TEMPLATENA_384", resourceCulture);
            }
        }

        public static string PS_COMMAND_ERROR_SPLITER
        {
            get
            {
                return ResourceManager.GetString("PS_COMMAND_ERROR_SPLITER", resourceCulture);
            }
        }

        public static string PSHELPER_FAILEDCREA_214
        {
            get
            {
                return ResourceManager.GetString("PSHELPER_FAILEDCREA_214", resourceCulture);
            }
        }

        public static string PSHELPER_FAILEDTOCR_217
        {
            get
            {
                return ResourceManager.GetString("PSHELPER_FAILEDTOCR_217", resourceCulture);
            }
        }

        public static string PSHELPER_FAILEDTORU_216
        {
            get
            {
                return ResourceManager.GetString("PSHELPER_FAILEDTORU_216", resourceCulture);
            }
        }

        public static string PSHELPER_IMPORTMODU_211
        {
            get
            {
                return ResourceManager.GetString("PSHELPER_IMPORTMODU_211", resourceCulture);
            }
        }

        public static string PSHELPER_IMPORTMODU_212
        {
            get
            {
                return ResourceManager.GetString("PSHELPER_IMPORTMODU_212", resourceCulture);
            }
        }

        public static string PSHELPER_INPUTCOMMA_213
        {
            get
            {
                return ResourceManager.GetString("PSHELPER_INPUTCOMMA_213", resourceCulture);
            }
        }

        public static string PSHELPER_INPUTCOMMA_215
        {
            get
            {
                return ResourceManager.GetString("PSHELPER_INPUTCOMMA_215", resourceCulture);
            }
        }

        public static string QTREE_FAILEDTOQUERY
        {
            get
            {
                return ResourceManager.GetString("QTREE_FAILEDTOQUERY", resourceCulture);
            }
        }

        public static string QTREE_FAILEDTOQUERYINFO
        {
            get
            {
                return ResourceManager.GetString("QTREE_FAILEDTOQUERYINFO", resourceCulture);
            }
        }

        public static string QTREE_INVALIDRESPONSE
        {
            get
            {
                return ResourceManager.GetString("QTREE_INVALIDRESPONSE", resourceCulture);
            }
        }

        public static string READ_NCDIRECTORY_INVALIDRES
        {
            get
            {
                return ResourceManager.GetString("READ_NCDIRECTORY_INVALIDRES", resourceCulture);
            }
        }

        public static string REMOTE_FLUSH_BUF_FAILED
        {
            get
            {
                return ResourceManager.GetString("REMOTE_FLUSH_BUF_FAILED", resourceCulture);
            }
        }

        public static string REMOVE_SNAPMIRROR_POLICYRULE_FAILED
        {
            get
            {
                return ResourceManager.GetString("REMOVE_SNAPMIRROR_POLICYRULE_FAILED", resourceCulture);
            }
        }

        public static string REMOVE_SNAPMIRROR_POLICYRULE_FAILED_DETAILS
        {
            get
            {
                return ResourceManager.GetString("REMOVE_SNAPMIRROR_POLICYRULE_FAILED_DETAILS", resourceCulture);
            }
        }

        public static string REMOVE_SNAPMIRROR_POLICYRULE_ON
        {
            get
            {
                return ResourceManager.GetString("REMOVE_SNAPMIRROR_POLICYRULE_ON", resourceCulture);
            }
        }

        public static string REMOVE_SNAPMIRROR_POLICYRULES
        {
            get
            {
                return ResourceManager.GetString("REMOVE_SNAPMIRROR_POLICYRULES", resourceCulture);
            }
        }

        public static string REMOVE_SNAPMIRROR_POLICYRULES_OK
        {
            get
            {
                return ResourceManager.GetString("REMOVE_SNAPMIRROR_POLICYRULES_OK", resourceCulture);
            }
        }

        public static string REMOVEBA_ERRORINVAL_395
        {
            get
            {
                return ResourceManager.GetString("REMOVEBA_ERRORINVAL_395", resourceCulture);
            }
        }

        public static string REMOVEBA_ERRORINVAL_396
        {
            get
            {
                return ResourceManager.GetString("REMOVEBA_ERRORINVAL_396", resourceCulture);
            }
        }

        public static string REMOVEBA_ERRORINVAL_397
        {
            get
            {
                return ResourceManager.GetString("REMOVEBA_ERRORINVAL_397", resourceCulture);
            }
        }

        public static string REMOVEBA_ERRORREMOV_399
        {
            get
            {
                return ResourceManager.GetString("REMOVEBA_ERRORREMOV_399", resourceCulture);
            }
        }

        public static string REMOVEBA_PLEASECHEC_398
        {
            get
            {
                return ResourceManager.GetString("REMOVEBA_PLEASECHEC_398", resourceCulture);
            }
        }

        public static string REMOVESD_0STORAGECO_55
        {
            get
            {
                return ResourceManager.GetString("REMOVESD_0STORAGECO_55", resourceCulture);
            }
        }

        public static string REMOVESD_ALL_60
        {
            get
            {
                return ResourceManager.GetString("REMOVESD_ALL_60", resourceCulture);
            }
        }

        public static string REMOVESD_DOYOUWANTT_56
        {
            get
            {
                return ResourceManager.GetString("REMOVESD_DOYOUWANTT_56", resourceCulture);
            }
        }

        public static string REMOVESD_DOYOUWANTTPARENTS
        {
            get
            {
                return ResourceManager.GetString("REMOVESD_DOYOUWANTTPARENTS", resourceCulture);
            }
        }

        public static string REMOVESD_FAILEDTODE_54
        {
            get
            {
                return ResourceManager.GetString("REMOVESD_FAILEDTODE_54", resourceCulture);
            }
        }

        public static string REMOVESD_FAILEDTORE_59
        {
            get
            {
                return ResourceManager.GetString("REMOVESD_FAILEDTORE_59", resourceCulture);
            }
        }

        public static string REMOVESD_INPUTISNUL_48
        {
            get
            {
                return ResourceManager.GetString("REMOVESD_INPUTISNUL_48", resourceCulture);
            }
        }

        public static string REMOVESD_REMOVESNAP_46
        {
            get
            {
                return ResourceManager.GetString("REMOVESD_REMOVESNAP_46", resourceCulture);
            }
        }

        public static string REMOVESD_REMOVESNAP_49
        {
            get
            {
                return ResourceManager.GetString("REMOVESD_REMOVESNAP_49", resourceCulture);
            }
        }

        public static string REMOVESD_REMOVINGTH_50
        {
            get
            {
                return ResourceManager.GetString("REMOVESD_REMOVINGTH_50", resourceCulture);
            }
        }

        public static string REMOVESD_REQUESTING_57
        {
            get
            {
                return ResourceManager.GetString("REMOVESD_REQUESTING_57", resourceCulture);
            }
        }

        public static string REMOVESD_SETTINGSCO_58
        {
            get
            {
                return ResourceManager.GetString("REMOVESD_SETTINGSCO_58", resourceCulture);
            }
        }

        public static string REMOVESD_THEPATHORS_47
        {
            get
            {
                return ResourceManager.GetString("REMOVESD_THEPATHORS_47", resourceCulture);
            }
        }

        public static string REMOVESD_THEREMOVES_51
        {
            get
            {
                return ResourceManager.GetString("REMOVESD_THEREMOVES_51", resourceCulture);
            }
        }

        public static string REMOVESD_THEREMOVES_53
        {
            get
            {
                return ResourceManager.GetString("REMOVESD_THEREMOVES_53", resourceCulture);
            }
        }

        public static string REMOVESD_UNEXPECTED_61
        {
            get
            {
                return ResourceManager.GetString("REMOVESD_UNEXPECTED_61", resourceCulture);
            }
        }

        public static string REMOVESD_VSPHERE_01
        {
            get
            {
                return ResourceManager.GetString("REMOVESD_VSPHERE_01", resourceCulture);
            }
        }

        public static string REMOVESDPARENTCLONE
        {
            get
            {
                return ResourceManager.GetString("REMOVESDPARENTCLONE", resourceCulture);
            }
        }

        public static string RENAMESD_INVALIDRES_64
        {
            get
            {
                return ResourceManager.GetString("RENAMESD_INVALIDRES_64", resourceCulture);
            }
        }

        public static string RENAMESD_NEWNAMEFOR_62
        {
            get
            {
                return ResourceManager.GetString("RENAMESD_NEWNAMEFOR_62", resourceCulture);
            }
        }

        public static string RENAMESD_NOQUALIFYI_63
        {
            get
            {
                return ResourceManager.GetString("RENAMESD_NOQUALIFYI_63", resourceCulture);
            }
        }

        public static string RENAMESD_RENAMEOPER_65
        {
            get
            {
                return ResourceManager.GetString("RENAMESD_RENAMEOPER_65", resourceCulture);
            }
        }

        public static string RENAMESD_RENAMESNAP_66
        {
            get
            {
                return ResourceManager.GetString("RENAMESD_RENAMESNAP_66", resourceCulture);
            }
        }

        public static string RENAMESN_ERRORINVAL_402
        {
            get
            {
                return ResourceManager.GetString("RENAMESN_ERRORINVAL_402", resourceCulture);
            }
        }

        public static string RENAMESN_ERRORINVAL_403
        {
            get
            {
                return ResourceManager.GetString("RENAMESN_ERRORINVAL_403", resourceCulture);
            }
        }

        public static string RENAMESN_ERRORINVAL_405
        {
            get
            {
                return ResourceManager.GetString("RENAMESN_ERRORINVAL_405", resourceCulture);
            }
        }

        public static string RENAMESN_FAILEDTOGE_409
        {
            get
            {
                return ResourceManager.GetString("RENAMESN_FAILEDTOGE_409", resourceCulture);
            }
        }

        public static string RENAMESN_INVALIDSTO_407
        {
            get
            {
                return ResourceManager.GetString("RENAMESN_INVALIDSTO_407", resourceCulture);
            }
        }

        public static string RENAMESN_INVALIDSTO_408
        {
            get
            {
                return ResourceManager.GetString("RENAMESN_INVALIDSTO_408", resourceCulture);
            }
        }

        public static string RENAMESN_PLEASECHEC_404
        {
            get
            {
                return ResourceManager.GetString("RENAMESN_PLEASECHEC_404", resourceCulture);
            }
        }

        public static string RENAMESN_RENAMEBACK_400
        {
            get
            {
                return ResourceManager.GetString("RENAMESN_RENAMEBACK_400", resourceCulture);
            }
        }

        public static string RENAMESN_RESOLUTION_401
        {
            get
            {
                return ResourceManager.GetString("RENAMESN_RESOLUTION_401", resourceCulture);
            }
        }

        public static string REPLICAT_ANERROROCC_413
        {
            get
            {
                return ResourceManager.GetString("REPLICAT_ANERROROCC_413", resourceCulture);
            }
        }

        public static string REPLICAT_ANERROROCC_416
        {
            get
            {
                return ResourceManager.GetString("REPLICAT_ANERROROCC_416", resourceCulture);
            }
        }

        public static string REPLICAT_ERRORINVAL_410
        {
            get
            {
                return ResourceManager.GetString("REPLICAT_ERRORINVAL_410", resourceCulture);
            }
        }

        public static string REPLICAT_ERRORINVAL_411
        {
            get
            {
                return ResourceManager.GetString("REPLICAT_ERRORINVAL_411", resourceCulture);
            }
        }

        public static string REPLICAT_NOSNAPSHOT_414
        {
            get
            {
                return ResourceManager.GetString("REPLICAT_NOSNAPSHOT_414", resourceCulture);
            }
        }

        public static string REPLICAT_NOSNAPSHOT_415
        {
            get
            {
                return ResourceManager.GetString("REPLICAT_NOSNAPSHOT_415", resourceCulture);
            }
        }

        public static string REPLICAT_NOSNAPSHOTVSERVER_416
        {
            get
            {
                return ResourceManager.GetString("REPLICAT_NOSNAPSHOTVSERVER_416", resourceCulture);
            }
        }

        public static string REPLICAT_PLEASECHEC_412
        {
            get
            {
                return ResourceManager.GetString("REPLICAT_PLEASECHEC_412", resourceCulture);
            }
        }

        public static string REPLICAT_SNAPMIRROR_418
        {
            get
            {
                return ResourceManager.GetString("REPLICAT_SNAPMIRROR_418", resourceCulture);
            }
        }

        public static string REPLICAT_SNAPMIRROR_419
        {
            get
            {
                return ResourceManager.GetString("REPLICAT_SNAPMIRROR_419", resourceCulture);
            }
        }

        public static string REPLICAT_SNAPMIRROR_420
        {
            get
            {
                return ResourceManager.GetString("REPLICAT_SNAPMIRROR_420", resourceCulture);
            }
        }

        public static string REPLICAT_STORAGELAY_421
        {
            get
            {
                return ResourceManager.GetString("REPLICAT_STORAGELAY_421", resourceCulture);
            }
        }

        public static string REPLICAT_STORAGEVOL_422
        {
            get
            {
                return ResourceManager.GetString("REPLICAT_STORAGEVOL_422", resourceCulture);
            }
        }

        public static string REPLICAT_UPDATESNAP_417
        {
            get
            {
                return ResourceManager.GetString("REPLICAT_UPDATESNAP_417", resourceCulture);
            }
        }

        public static string REQUEST_CANNOT_BE_NULL
        {
            get
            {
                return ResourceManager.GetString("REQUEST_CANNOT_BE_NULL", resourceCulture);
            }
        }

        public static string RESOURCE_ERRORCOULD_425
        {
            get
            {
                return ResourceManager.GetString("RESOURCE_ERRORCOULD_425", resourceCulture);
            }
        }

        public static string RESOURCE_ERRORCOULD_426
        {
            get
            {
                return ResourceManager.GetString("RESOURCE_ERRORCOULD_426", resourceCulture);
            }
        }

        public static string RESOURCE_ERRORFAILE_423
        {
            get
            {
                return ResourceManager.GetString("RESOURCE_ERRORFAILE_423", resourceCulture);
            }
        }

        public static string RESOURCE_FAILEDTODE_424
        {
            get
            {
                return ResourceManager.GetString("RESOURCE_FAILEDTODE_424", resourceCulture);
            }
        }

        public static string RESOURCE_FAILEDTOGE_209
        {
            get
            {
                return ResourceManager.GetString("RESOURCE_FAILEDTOGE_209", resourceCulture);
            }
        }

        public static string RESOURCE_GRAPH_INVALID
        {
            get
            {
                return ResourceManager.GetString("RESOURCE_GRAPH_INVALID", resourceCulture);
            }
        }

        public static string RESOURCE_INVALIDIDE_208
        {
            get
            {
                return ResourceManager.GetString("RESOURCE_INVALIDIDE_208", resourceCulture);
            }
        }

        public static string RESTORE_FILE_EXIST
        {
            get
            {
                return ResourceManager.GetString("RESTORE_FILE_EXIST", resourceCulture);
            }
        }

        public static string RESTORE_FOLLOWING_SNAPSHOTS
        {
            get
            {
                return ResourceManager.GetString("RESTORE_FOLLOWING_SNAPSHOTS", resourceCulture);
            }
        }

        public static string RESTOREB_DETAILSFAI_440
        {
            get
            {
                return ResourceManager.GetString("RESTOREB_DETAILSFAI_440", resourceCulture);
            }
        }

        public static string RESTOREB_DETAILSTHE_441
        {
            get
            {
                return ResourceManager.GetString("RESTOREB_DETAILSTHE_441", resourceCulture);
            }
        }

        public static string RESTOREB_ERRORCLONE_436
        {
            get
            {
                return ResourceManager.GetString("RESTOREB_ERRORCLONE_436", resourceCulture);
            }
        }

        public static string RESTOREB_ERRORCLONE_437
        {
            get
            {
                return ResourceManager.GetString("RESTOREB_ERRORCLONE_437", resourceCulture);
            }
        }

        public static string RESTOREB_ERRORINVAL_427
        {
            get
            {
                return ResourceManager.GetString("RESTOREB_ERRORINVAL_427", resourceCulture);
            }
        }

        public static string RESTOREB_ERRORINVAL_428
        {
            get
            {
                return ResourceManager.GetString("RESTOREB_ERRORINVAL_428", resourceCulture);
            }
        }

        public static string RESTOREB_ERRORINVAL_429
        {
            get
            {
                return ResourceManager.GetString("RESTOREB_ERRORINVAL_429", resourceCulture);
            }
        }

        public static string RESTOREB_ERRORINVAL_430
        {
            get
            {
                return ResourceManager.GetString("RESTOREB_ERRORINVAL_430", resourceCulture);
            }
        }

        public static string RESTOREB_ERRORINVAL_431
        {
            get
            {
                return ResourceManager.GetString("RESTOREB_ERRORINVAL_431", resourceCulture);
            }
        }

        public static string RESTOREB_ERRORINVAL_432
        {
            get
            {
                return ResourceManager.GetString("RESTOREB_ERRORINVAL_432", resourceCulture);
            }
        }

        public static string RESTOREB_ERRORINVAL_433
        {
            get
            {
                return ResourceManager.GetString("RESTOREB_ERRORINVAL_433", resourceCulture);
            }
        }

        public static string RESTOREB_ERRORINVAL_434
        {
            get
            {
                return ResourceManager.GetString("RESTOREB_ERRORINVAL_434", resourceCulture);
            }
        }

        public static string RESTOREB_ERRORRESTO_438
        {
            get
            {
                return ResourceManager.GetString("RESTOREB_ERRORRESTO_438", resourceCulture);
            }
        }

        public static string RESTOREB_ERRORSNAPS_435
        {
            get
            {
                return ResourceManager.GetString("RESTOREB_ERRORSNAPS_435", resourceCulture);
            }
        }

        public static string RESTOREB_FAILEDTOGE_442
        {
            get
            {
                return ResourceManager.GetString("RESTOREB_FAILEDTOGE_442", resourceCulture);
            }
        }

        public static string RESTOREB_PLEASECHEC_434
        {
            get
            {
                return ResourceManager.GetString("RESTOREB_PLEASECHEC_434", resourceCulture);
            }
        }

        public static string RESTOREB_PLEASECHEC_443
        {
            get
            {
                return ResourceManager.GetString("RESTOREB_PLEASECHEC_443", resourceCulture);
            }
        }

        public static string RESTOREB_RESTOREBAC_439
        {
            get
            {
                return ResourceManager.GetString("RESTOREB_RESTOREBAC_439", resourceCulture);
            }
        }

        public static string RESTORES_FAILEDTORE_78
        {
            get
            {
                return ResourceManager.GetString("RESTORES_FAILEDTORE_78", resourceCulture);
            }
        }

        public static string RESTORES_FORCERESTO_70
        {
            get
            {
                return ResourceManager.GetString("RESTORES_FORCERESTO_70", resourceCulture);
            }
        }

        public static string RESTORES_PATH0_71
        {
            get
            {
                return ResourceManager.GetString("RESTORES_PATH0_71", resourceCulture);
            }
        }

        public static string RESTORES_PATHINPUTI_73
        {
            get
            {
                return ResourceManager.GetString("RESTORES_PATHINPUTI_73", resourceCulture);
            }
        }

        public static string RESTORES_RESTORESNA_67
        {
            get
            {
                return ResourceManager.GetString("RESTORES_RESTORESNA_67", resourceCulture);
            }
        }

        public static string RESTORES_RESTORESNA_68
        {
            get
            {
                return ResourceManager.GetString("RESTORES_RESTORESNA_68", resourceCulture);
            }
        }

        public static string RESTORES_RESTORESNA_77
        {
            get
            {
                return ResourceManager.GetString("RESTORES_RESTORESNA_77", resourceCulture);
            }
        }

        public static string RESTORES_RESTORINGT_74
        {
            get
            {
                return ResourceManager.GetString("RESTORES_RESTORINGT_74", resourceCulture);
            }
        }

        public static string RESTORES_SNAPSHOT0_69
        {
            get
            {
                return ResourceManager.GetString("RESTORES_SNAPSHOT0_69", resourceCulture);
            }
        }

        public static string RESTORES_THEPATHINP_72
        {
            get
            {
                return ResourceManager.GetString("RESTORES_THEPATHINP_72", resourceCulture);
            }
        }

        public static string RESTORES_THERESTORE_75
        {
            get
            {
                return ResourceManager.GetString("RESTORES_THERESTORE_75", resourceCulture);
            }
        }

        public static string SD_PROCESSING_INPUT
        {
            get
            {
                return ResourceManager.GetString("SD_PROCESSING_INPUT", resourceCulture);
            }
        }

        public static string SDCHANNE_FAILEDTOES_312
        {
            get
            {
                return ResourceManager.GetString("SDCHANNE_FAILEDTOES_312", resourceCulture);
            }
        }

        public static string SDCMDLET_OPS_FAILURE_284
        {
            get
            {
                return ResourceManager.GetString("SDCMDLET_OPS_FAILURE_284", resourceCulture);
            }
        }

        public static string SDCMDLET_OPS_SUCCESS_285
        {
            get
            {
                return ResourceManager.GetString("SDCMDLET_OPS_SUCCESS_285", resourceCulture);
            }
        }

        public static string SDCMDLET_PATHMUSTBE_79
        {
            get
            {
                return ResourceManager.GetString("SDCMDLET_PATHMUSTBE_79", resourceCulture);
            }
        }

        public static string SDCMDLET_PATHMUSTBE_80
        {
            get
            {
                return ResourceManager.GetString("SDCMDLET_PATHMUSTBE_80", resourceCulture);
            }
        }

        public static string SDCONFIG_0OFTHE1REQ_183
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_0OFTHE1REQ_183", resourceCulture);
            }
        }

        public static string SDCONFIG_0OFTHE1REQ_492
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_0OFTHE1REQ_492", resourceCulture);
            }
        }

        public static string SDCONFIG_CLUSTERNODE_521
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_CLUSTERNODE_521", resourceCulture);
            }
        }

        public static string SDCONFIG_CLUSTERNODE_522
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_CLUSTERNODE_522", resourceCulture);
            }
        }

        public static string SDCONFIG_DEFAULT_SETTINGS_NOT_FOUND
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_DEFAULT_SETTINGS_NOT_FOUND", resourceCulture);
            }
        }

        public static string SDCONFIG_FAILEDTOPR_486
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_FAILEDTOPR_486", resourceCulture);
            }
        }

        public static string SDCONFIG_FAILEDTOPR_498
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_FAILEDTOPR_498", resourceCulture);
            }
        }

        public static string SDCONFIG_FAILEDTOPR_519
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_FAILEDTOPR_519", resourceCulture);
            }
        }

        public static string SDCONFIG_FAILEDTOPR_520
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_FAILEDTOPR_520", resourceCulture);
            }
        }

        public static string SDCONFIG_FAILEDTORE_505
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_FAILEDTORE_505", resourceCulture);
            }
        }

        public static string SDCONFIG_FAILEDTORE_518
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_FAILEDTORE_518", resourceCulture);
            }
        }

        public static string SDCONFIG_FILE_NOTFOUND
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_FILE_NOTFOUND", resourceCulture);
            }
        }

        public static string SDCONFIG_GETSTORAGE_493
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_GETSTORAGE_493", resourceCulture);
            }
        }

        public static string SDCONFIG_GETSTORAGE_494
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_GETSTORAGE_494", resourceCulture);
            }
        }

        public static string SDCONFIG_GETSTORAGE_495
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_GETSTORAGE_495", resourceCulture);
            }
        }

        public static string SDCONFIG_REMOVESTOR_499
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_REMOVESTOR_499", resourceCulture);
            }
        }

        public static string SDCONFIG_REMOVESTOR_500
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_REMOVESTOR_500", resourceCulture);
            }
        }

        public static string SDCONFIG_REMOVESTOR_501
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_REMOVESTOR_501", resourceCulture);
            }
        }

        public static string SDCONFIG_REMOVESTOR_502
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_REMOVESTOR_502", resourceCulture);
            }
        }

        public static string SDCONFIG_REMOVESTOR_503
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_REMOVESTOR_503", resourceCulture);
            }
        }

        public static string SDCONFIG_REQUESTFOR_481
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_REQUESTFOR_481", resourceCulture);
            }
        }

        public static string SDCONFIG_REQUESTSET_482
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_REQUESTSET_482", resourceCulture);
            }
        }

        public static string SDCONFIG_REQUESTSET_483
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_REQUESTSET_483", resourceCulture);
            }
        }

        public static string SDCONFIG_RETRIEVEST_497
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_RETRIEVEST_497", resourceCulture);
            }
        }

        public static string SDCONFIG_SAVESTORAG_485
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_SAVESTORAG_485", resourceCulture);
            }
        }

        public static string SDCONFIG_SUCCESSFUL_182
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_SUCCESSFUL_182", resourceCulture);
            }
        }

        public static string SDCONFIG_SUCCESSFUL_484
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_SUCCESSFUL_484", resourceCulture);
            }
        }

        public static string SDCONFIG_SUCCESSFUL_490
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_SUCCESSFUL_490", resourceCulture);
            }
        }

        public static string SDCONFIG_SUCCESSFUL_491
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_SUCCESSFUL_491", resourceCulture);
            }
        }

        public static string SDCONFIG_SUCCESSFUL_496
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_SUCCESSFUL_496", resourceCulture);
            }
        }

        public static string SDCONFIG_THEOPERATI_184
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_THEOPERATI_184", resourceCulture);
            }
        }

        public static string SDCONFIG_THEOPERATI_185
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_THEOPERATI_185", resourceCulture);
            }
        }

        public static string SDCONFIG_UNKNOWNNUL_504
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_UNKNOWNNUL_504", resourceCulture);
            }
        }

        public static string SDCONFIG_UNKNOWNSTO_503
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_UNKNOWNSTO_503", resourceCulture);
            }
        }

        public static string SDCONFIG_VALIDATEST_487
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_VALIDATEST_487", resourceCulture);
            }
        }

        public static string SDCONFIG_VALIDATEST_488
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_VALIDATEST_488", resourceCulture);
            }
        }

        public static string SDCONFIG_VALIDATEST_489
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_VALIDATEST_489", resourceCulture);
            }
        }

        public static string SDCONFIG_VALIDATETH_506
        {
            get
            {
                return ResourceManager.GetString("SDCONFIG_VALIDATETH_506", resourceCulture);
            }
        }

        public static string SDCONNECT_ISCSI_TARGET_ALREADY_EXIST
        {
            get
            {
                return ResourceManager.GetString("SDCONNECT_ISCSI_TARGET_ALREADY_EXIST", resourceCulture);
            }
        }

        public static string SDCONNECT_ISCSI_TARGET_EXCEPTION
        {
            get
            {
                return ResourceManager.GetString("SDCONNECT_ISCSI_TARGET_EXCEPTION", resourceCulture);
            }
        }

        public static string SDCONNECT_ISCSI_TARGET_FAILED
        {
            get
            {
                return ResourceManager.GetString("SDCONNECT_ISCSI_TARGET_FAILED", resourceCulture);
            }
        }

        public static string SDCONNECT_ISCSI_TARGET_FAILED_1
        {
            get
            {
                return ResourceManager.GetString("SDCONNECT_ISCSI_TARGET_FAILED_1", resourceCulture);
            }
        }

        public static string SDCONNECT_ISCSI_TARGET_FAILED_WITH_ERROR
        {
            get
            {
                return ResourceManager.GetString("SDCONNECT_ISCSI_TARGET_FAILED_WITH_ERROR", resourceCulture);
            }
        }

        public static string SDCONNECT_ISCSI_TARGET_FAILED_WITH_NULL_RESULT
        {
            get
            {
                return ResourceManager.GetString("SDCONNECT_ISCSI_TARGET_FAILED_WITH_NULL_RESULT", resourceCulture);
            }
        }

        public static string SDCONNECT_ISCSI_TARGET_REQUEST
        {
            get
            {
                return ResourceManager.GetString("SDCONNECT_ISCSI_TARGET_REQUEST", resourceCulture);
            }
        }

        public static string SDCONNECT_ISCSI_TARGET_SUCCESSFUL
        {
            get
            {
                return ResourceManager.GetString("SDCONNECT_ISCSI_TARGET_SUCCESSFUL", resourceCulture);
            }
        }

        public static string SDDISCONNECT_ISCSI_TARGET_EXCEPTION
        {
            get
            {
                return ResourceManager.GetString("SDDISCONNECT_ISCSI_TARGET_EXCEPTION", resourceCulture);
            }
        }

        public static string SDDISCONNECT_ISCSI_TARGET_FAILED
        {
            get
            {
                return ResourceManager.GetString("SDDISCONNECT_ISCSI_TARGET_FAILED", resourceCulture);
            }
        }

        public static string SDDISCONNECT_ISCSI_TARGET_FAILED_1
        {
            get
            {
                return ResourceManager.GetString("SDDISCONNECT_ISCSI_TARGET_FAILED_1", resourceCulture);
            }
        }

        public static string SDDISCONNECT_ISCSI_TARGET_FAILED_WITH_ERROR
        {
            get
            {
                return ResourceManager.GetString("SDDISCONNECT_ISCSI_TARGET_FAILED_WITH_ERROR", resourceCulture);
            }
        }

        public static string SDDISCONNECT_ISCSI_TARGET_FAILED_WITH_NULL_RESULT
        {
            get
            {
                return ResourceManager.GetString("SDDISCONNECT_ISCSI_TARGET_FAILED_WITH_NULL_RESULT", resourceCulture);
            }
        }

        public static string SDDISCONNECT_ISCSI_TARGET_REQUEST
        {
            get
            {
                return ResourceManager.GetString("SDDISCONNECT_ISCSI_TARGET_REQUEST", resourceCulture);
            }
        }

        public static string SDDISCONNECT_ISCSI_TARGET_SUCCESSFUL
        {
            get
            {
                return ResourceManager.GetString("SDDISCONNECT_ISCSI_TARGET_SUCCESSFUL", resourceCulture);
            }
        }

        public static string SDGET_FCP_INITIATORS_EXCEPTION
        {
            get
            {
                return ResourceManager.GetString("SDGET_FCP_INITIATORS_EXCEPTION", resourceCulture);
            }
        }

        public static string SDGET_FCP_INITIATORS_FAILED
        {
            get
            {
                return ResourceManager.GetString("SDGET_FCP_INITIATORS_FAILED", resourceCulture);
            }
        }

        public static string SDGET_FCP_INITIATORS_FAILED_1
        {
            get
            {
                return ResourceManager.GetString("SDGET_FCP_INITIATORS_FAILED_1", resourceCulture);
            }
        }

        public static string SDGET_FCP_INITIATORS_FAILED_WITH_ERROR
        {
            get
            {
                return ResourceManager.GetString("SDGET_FCP_INITIATORS_FAILED_WITH_ERROR", resourceCulture);
            }
        }

        public static string SDGET_FCP_INITIATORS_FAILED_WITH_NULL_RESULT
        {
            get
            {
                return ResourceManager.GetString("SDGET_FCP_INITIATORS_FAILED_WITH_NULL_RESULT", resourceCulture);
            }
        }

        public static string SDGET_FCP_INITIATORS_REQUEST
        {
            get
            {
                return ResourceManager.GetString("SDGET_FCP_INITIATORS_REQUEST", resourceCulture);
            }
        }

        public static string SDGET_FCP_INITIATORS_SUCCESSFUL
        {
            get
            {
                return ResourceManager.GetString("SDGET_FCP_INITIATORS_SUCCESSFUL", resourceCulture);
            }
        }

        public static string SDGET_ISCSI_INITIATORS_EXCEPTION
        {
            get
            {
                return ResourceManager.GetString("SDGET_ISCSI_INITIATORS_EXCEPTION", resourceCulture);
            }
        }

        public static string SDGET_ISCSI_INITIATORS_FAILED
        {
            get
            {
                return ResourceManager.GetString("SDGET_ISCSI_INITIATORS_FAILED", resourceCulture);
            }
        }

        public static string SDGET_ISCSI_INITIATORS_FAILED_1
        {
            get
            {
                return ResourceManager.GetString("SDGET_ISCSI_INITIATORS_FAILED_1", resourceCulture);
            }
        }

        public static string SDGET_ISCSI_INITIATORS_FAILED_WITH_ERROR
        {
            get
            {
                return ResourceManager.GetString("SDGET_ISCSI_INITIATORS_FAILED_WITH_ERROR", resourceCulture);
            }
        }

        public static string SDGET_ISCSI_INITIATORS_FAILED_WITH_NULL_RESULT
        {
            get
            {
                return ResourceManager.GetString("SDGET_ISCSI_INITIATORS_FAILED_WITH_NULL_RESULT", resourceCulture);
            }
        }

        public static string SDGET_ISCSI_INITIATORS_REQUEST
        {
            get
            {
                return ResourceManager.GetString("SDGET_ISCSI_INITIATORS_REQUEST", resourceCulture);
            }
        }

        public static string SDGET_ISCSI_INITIATORS_SUCCESSFUL
        {
            get
            {
                return ResourceManager.GetString("SDGET_ISCSI_INITIATORS_SUCCESSFUL", resourceCulture);
            }
        }

        public static string SDGET_ISCSI_TARGETS_EXCEPTION
        {
            get
            {
                return ResourceManager.GetString("SDGET_ISCSI_TARGETS_EXCEPTION", resourceCulture);
            }
        }

        public static string SDGET_ISCSI_TARGETS_FAILED
        {
            get
            {
                return ResourceManager.GetString("SDGET_ISCSI_TARGETS_FAILED", resourceCulture);
            }
        }

        public static string SDGET_ISCSI_TARGETS_FAILED_1
        {
            get
            {
                return ResourceManager.GetString("SDGET_ISCSI_TARGETS_FAILED_1", resourceCulture);
            }
        }

        public static string SDGET_ISCSI_TARGETS_FAILED_WITH_ERROR
        {
            get
            {
                return ResourceManager.GetString("SDGET_ISCSI_TARGETS_FAILED_WITH_ERROR", resourceCulture);
            }
        }

        public static string SDGET_ISCSI_TARGETS_FAILED_WITH_NULL_RESULT
        {
            get
            {
                return ResourceManager.GetString("SDGET_ISCSI_TARGETS_FAILED_WITH_NULL_RESULT", resourceCulture);
            }
        }

        public static string SDGET_ISCSI_TARGETS_REQUEST
        {
            get
            {
                return ResourceManager.GetString("SDGET_ISCSI_TARGETS_REQUEST", resourceCulture);
            }
        }

        public static string SDGET_ISCSI_TARGETS_SUCCESSFUL
        {
            get
            {
                return ResourceManager.GetString("SDGET_ISCSI_TARGETS_SUCCESSFUL", resourceCulture);
            }
        }

        public static string SDSETSTORAGECONNECTION_INVALIDREQUEST
        {
            get
            {
                return ResourceManager.GetString("SDSETSTORAGECONNECTION_INVALIDREQUEST", resourceCulture);
            }
        }

        public static string SDSTORAG_FAILEDTOGE_511
        {
            get
            {
                return ResourceManager.GetString("SDSTORAG_FAILEDTOGE_511", resourceCulture);
            }
        }

        public static string SDSTORAG_FAILEDTOGE_512
        {
            get
            {
                return ResourceManager.GetString("SDSTORAG_FAILEDTOGE_512", resourceCulture);
            }
        }

        public static string SDSTORAG_FAILEDTOPR_513
        {
            get
            {
                return ResourceManager.GetString("SDSTORAG_FAILEDTOPR_513", resourceCulture);
            }
        }

        public static string SDSTORAG_HOSTTOSTOR_510
        {
            get
            {
                return ResourceManager.GetString("SDSTORAG_HOSTTOSTOR_510", resourceCulture);
            }
        }

        public static string SDSTORAG_SDGETFILESTORA
        {
            get
            {
                return ResourceManager.GetString("SDSTORAG_SDGETFILESTORA", resourceCulture);
            }
        }

        public static string SDSTORAG_SDGETSTORA_507
        {
            get
            {
                return ResourceManager.GetString("SDSTORAG_SDGETSTORA_507", resourceCulture);
            }
        }

        public static string SDSTORAG_SDGETSTORA_508
        {
            get
            {
                return ResourceManager.GetString("SDSTORAG_SDGETSTORA_508", resourceCulture);
            }
        }

        public static string SDSTORAG_SDGETSTORA_509
        {
            get
            {
                return ResourceManager.GetString("SDSTORAG_SDGETSTORA_509", resourceCulture);
            }
        }

        public static string SDVIRTUA_FAILEDTORE_516
        {
            get
            {
                return ResourceManager.GetString("SDVIRTUA_FAILEDTORE_516", resourceCulture);
            }
        }

        public static string SDVIRTUA_FAILEDTORE_517
        {
            get
            {
                return ResourceManager.GetString("SDVIRTUA_FAILEDTORE_517", resourceCulture);
            }
        }

        public static string SDVIRTUA_SDGETVIRTU_514
        {
            get
            {
                return ResourceManager.GetString("SDVIRTUA_SDGETVIRTU_514", resourceCulture);
            }
        }

        public static string SDVIRTUA_SUCCESSFUL_515
        {
            get
            {
                return ResourceManager.GetString("SDVIRTUA_SUCCESSFUL_515", resourceCulture);
            }
        }

        public static string SDW_FAILED_CONFIGURE_STORAGE_CONNECTION
        {
            get
            {
                return ResourceManager.GetString("SDW_FAILED_CONFIGURE_STORAGE_CONNECTION", resourceCulture);
            }
        }

        public static string SDW_FAILED_REMOVE_STORAGE_CONNECTION
        {
            get
            {
                return ResourceManager.GetString("SDW_FAILED_REMOVE_STORAGE_CONNECTION", resourceCulture);
            }
        }

        public static string SDW_INVALID_STORAGE_CONNECTION_SETTINGS
        {
            get
            {
                return ResourceManager.GetString("SDW_INVALID_STORAGE_CONNECTION_SETTINGS", resourceCulture);
            }
        }

        public static string SESSION_TOKEN_EMPTY
        {
            get
            {
                return ResourceManager.GetString("SESSION_TOKEN_EMPTY", resourceCulture);
            }
        }

        public static string SET_SNAPMIRROR_POLICYRULE_FAILED
        {
            get
            {
                return ResourceManager.GetString("SET_SNAPMIRROR_POLICYRULE_FAILED", resourceCulture);
            }
        }

        public static string SET_SNAPMIRROR_POLICYRULE_FAILED_DETAILS
        {
            get
            {
                return ResourceManager.GetString("SET_SNAPMIRROR_POLICYRULE_FAILED_DETAILS", resourceCulture);
            }
        }

        public static string SET_SNAPMIRROR_POLICYRULE_ON
        {
            get
            {
                return ResourceManager.GetString("SET_SNAPMIRROR_POLICYRULE_ON", resourceCulture);
            }
        }

        public static string SET_SNAPMIRROR_POLICYRULES
        {
            get
            {
                return ResourceManager.GetString("SET_SNAPMIRROR_POLICYRULES", resourceCulture);
            }
        }

        public static string SET_SNAPMIRROR_POLICYRULES_OK
        {
            get
            {
                return ResourceManager.GetString("SET_SNAPMIRROR_POLICYRULES_OK", resourceCulture);
            }
        }

        public static string SETLABEL_ERROR
        {
            get
            {
                return ResourceManager.GetString("SETLABEL_ERROR", resourceCulture);
            }
        }

        public static string SETLABEL_INVALID_RESPONSE
        {
            get
            {
                return ResourceManager.GetString("SETLABEL_INVALID_RESPONSE", resourceCulture);
            }
        }

        public static string SETLABEL_INVALIDINPUT
        {
            get
            {
                return ResourceManager.GetString("SETLABEL_INVALIDINPUT", resourceCulture);
            }
        }

        public static string SETSDSTO_0REQUESTED_89
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_0REQUESTED_89", resourceCulture);
            }
        }

        public static string SETSDSTO_ACONNECTIO_101
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_ACONNECTIO_101", resourceCulture);
            }
        }

        public static string SETSDSTO_ACONNECTIO_97
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_ACONNECTIO_97", resourceCulture);
            }
        }

        public static string SETSDSTO_CONNECTION_91
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_CONNECTION_91", resourceCulture);
            }
        }

        public static string SETSDSTO_CREDENTIAL_86
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_CREDENTIAL_86", resourceCulture);
            }
        }

        public static string SETSDSTO_CREDENTIAL_88
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_CREDENTIAL_88", resourceCulture);
            }
        }

        public static string SETSDSTO_DEFAULTWIT_90
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_DEFAULTWIT_90", resourceCulture);
            }
        }

        public static string SETSDSTO_DOYOUSTILL_113
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_DOYOUSTILL_113", resourceCulture);
            }
        }

        public static string SETSDSTO_DOYOUWANTT_103
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_DOYOUWANTT_103", resourceCulture);
            }
        }

        public static string SETSDSTO_EQUIVALENT_102
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_EQUIVALENT_102", resourceCulture);
            }
        }

        public static string SETSDSTO_FAILEDTOSA_108
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_FAILEDTOSA_108", resourceCulture);
            }
        }

        public static string SETSDSTO_FAILEDTOVA_105
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_FAILEDTOVA_105", resourceCulture);
            }
        }

        public static string SETSDSTO_FAILEDTOVA_96
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_FAILEDTOVA_96", resourceCulture);
            }
        }

        public static string SETSDSTO_INPUTNOTVA_114
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_INPUTNOTVA_114", resourceCulture);
            }
        }

        public static string SETSDSTO_INPUTVALID_111
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_INPUTVALID_111", resourceCulture);
            }
        }

        public static string SETSDSTO_INPUTVALID_115
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_INPUTVALID_115", resourceCulture);
            }
        }

        public static string SETSDSTO_LOGSREPORT_92
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_LOGSREPORT_92", resourceCulture);
            }
        }

        public static string SETSDSTO_PLEASEADJU_95
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_PLEASEADJU_95", resourceCulture);
            }
        }

        public static string SETSDSTO_PLEASEDONO_84
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_PLEASEDONO_84", resourceCulture);
            }
        }

        public static string SETSDSTO_PLEASEPLEA_87
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_PLEASEPLEA_87", resourceCulture);
            }
        }

        public static string SETSDSTO_REMOVEEXIS_99
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_REMOVEEXIS_99", resourceCulture);
            }
        }

        public static string SETSDSTO_REQUESTING_106
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_REQUESTING_106", resourceCulture);
            }
        }

        public static string SETSDSTO_REQUESTING_93
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_REQUESTING_93", resourceCulture);
            }
        }

        public static string SETSDSTO_RESULTSOFT_112
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_RESULTSOFT_112", resourceCulture);
            }
        }

        public static string SETSDSTO_SETTINGSCO_107
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_SETTINGSCO_107", resourceCulture);
            }
        }

        public static string SETSDSTO_SETTINGSCO_94
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_SETTINGSCO_94", resourceCulture);
            }
        }

        public static string SETSDSTO_SETTINGSTO_100
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_SETTINGSTO_100", resourceCulture);
            }
        }

        public static string SETSDSTO_SOITWILLNO_98
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_SOITWILLNO_98", resourceCulture);
            }
        }

        public static string SETSDSTO_SPECIFIEDP_83
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_SPECIFIEDP_83", resourceCulture);
            }
        }

        public static string SETSDSTO_THESUPPORT_82
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_THESUPPORT_82", resourceCulture);
            }
        }

        public static string SETSDSTO_TOUSETHE0P_85
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_TOUSETHE0P_85", resourceCulture);
            }
        }

        public static string SETSDSTO_UNEXPECTED_109
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_UNEXPECTED_109", resourceCulture);
            }
        }

        public static string SETSDSTO_UNEXPECTED_110
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_UNEXPECTED_110", resourceCulture);
            }
        }

        public static string SETSDSTO_UNSUPPORTE_81
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_UNSUPPORTE_81", resourceCulture);
            }
        }

        public static string SETSDSTO_VALIDATEDT_104
        {
            get
            {
                return ResourceManager.GetString("SETSDSTO_VALIDATEDT_104", resourceCulture);
            }
        }

        public static string SETTINGS_DEFAULTSTO_196
        {
            get
            {
                return ResourceManager.GetString("SETTINGS_DEFAULTSTO_196", resourceCulture);
            }
        }

        public static string SETTINGS_INVALIDCON_193
        {
            get
            {
                return ResourceManager.GetString("SETTINGS_INVALIDCON_193", resourceCulture);
            }
        }

        public static string SETTINGS_INVALIDEMP_188
        {
            get
            {
                return ResourceManager.GetString("SETTINGS_INVALIDEMP_188", resourceCulture);
            }
        }

        public static string SETTINGS_INVALIDPOR_189
        {
            get
            {
                return ResourceManager.GetString("SETTINGS_INVALIDPOR_189", resourceCulture);
            }
        }

        public static string SETTINGS_INVALIDSET_186
        {
            get
            {
                return ResourceManager.GetString("SETTINGS_INVALIDSET_186", resourceCulture);
            }
        }

        public static string SETTINGS_INVALIDSET_194
        {
            get
            {
                return ResourceManager.GetString("SETTINGS_INVALIDSET_194", resourceCulture);
            }
        }

        public static string SETTINGS_INVALIDTRA_187
        {
            get
            {
                return ResourceManager.GetString("SETTINGS_INVALIDTRA_187", resourceCulture);
            }
        }

        public static string SETTINGS_PORTCANTBE_190
        {
            get
            {
                return ResourceManager.GetString("SETTINGS_PORTCANTBE_190", resourceCulture);
            }
        }

        public static string SETTINGS_UNDEFINEDO_192
        {
            get
            {
                return ResourceManager.GetString("SETTINGS_UNDEFINEDO_192", resourceCulture);
            }
        }

        public static string SETTINGS_UNKNOWNSTO_195
        {
            get
            {
                return ResourceManager.GetString("SETTINGS_UNKNOWNSTO_195", resourceCulture);
            }
        }

        public static string SETTINGS_USERNAMECA_191
        {
            get
            {
                return ResourceManager.GetString("SETTINGS_USERNAMECA_191", resourceCulture);
            }
        }

        public static string SETVOL_AUTOSIZE_BADRESULT
        {
            get
            {
                return ResourceManager.GetString("SETVOL_AUTOSIZE_BADRESULT", resourceCulture);
            }
        }

        public static string SETVOL_TOTAL_FILES_ERROR
        {
            get
            {
                return ResourceManager.GetString("SETVOL_TOTAL_FILES_ERROR", resourceCulture);
            }
        }

        public static string SETVOLOPT_BADRESULT
        {
            get
            {
                return ResourceManager.GetString("SETVOLOPT_BADRESULT", resourceCulture);
            }
        }

        public static string SFR_FAILURE
        {
            get
            {
                return ResourceManager.GetString("SFR_FAILURE", resourceCulture);
            }
        }

        public static string SFR_FROM_SNAPVAULT_FAILED
        {
            get
            {
                return ResourceManager.GetString("SFR_FROM_SNAPVAULT_FAILED", resourceCulture);
            }
        }

        public static string SFSR_FAILED
        {
            get
            {
                return ResourceManager.GetString("SFSR_FAILED", resourceCulture);
            }
        }

        public static string SFSR_INVALID_INPUT
        {
            get
            {
                return ResourceManager.GetString("SFSR_INVALID_INPUT", resourceCulture);
            }
        }

        public static string SFSR_INVALID_RESPONSE
        {
            get
            {
                return ResourceManager.GetString("SFSR_INVALID_RESPONSE", resourceCulture);
            }
        }

        public static string SIZE_DISK_FAILED_GET_INFO
        {
            get
            {
                return ResourceManager.GetString("SIZE_DISK_FAILED_GET_INFO", resourceCulture);
            }
        }

        public static string SIZE_DISK_FAILED_GET_LUN_INFO
        {
            get
            {
                return ResourceManager.GetString("SIZE_DISK_FAILED_GET_LUN_INFO", resourceCulture);
            }
        }

        public static string SIZE_DISK_INVALID_MOUNT_POINT
        {
            get
            {
                return ResourceManager.GetString("SIZE_DISK_INVALID_MOUNT_POINT", resourceCulture);
            }
        }

        public static string SNAP_CENTER_VIRTUAL_DIRECTORY
        {
            get
            {
                return ResourceManager.GetString("SNAP_CENTER_VIRTUAL_DIRECTORY", resourceCulture);
            }
        }

        public static string SNAPCONNECT_AGGR_NOT
        {
            get
            {
                return ResourceManager.GetString("SNAPCONNECT_AGGR_NOT", resourceCulture);
            }
        }

        public static string SNAPCONNECT_CLONELEVEL
        {
            get
            {
                return ResourceManager.GetString("SNAPCONNECT_CLONELEVEL", resourceCulture);
            }
        }

        public static string SNAPCONNECT_CMDLET_DISMOUNTIN
        {
            get
            {
                return ResourceManager.GetString("SNAPCONNECT_CMDLET_DISMOUNTIN", resourceCulture);
            }
        }

        public static string SNAPCONNECT_CMDLET_ERROR
        {
            get
            {
                return ResourceManager.GetString("SNAPCONNECT_CMDLET_ERROR", resourceCulture);
            }
        }

        public static string SNAPCONNECT_CMDLET_MOUNTIN
        {
            get
            {
                return ResourceManager.GetString("SNAPCONNECT_CMDLET_MOUNTIN", resourceCulture);
            }
        }

        public static string SNAPCONNECT_FAIL
        {
            get
            {
                return ResourceManager.GetString("SNAPCONNECT_FAIL", resourceCulture);
            }
        }

        public static string SNAPCONNECT_FAILED
        {
            get
            {
                return ResourceManager.GetString("SNAPCONNECT_FAILED", resourceCulture);
            }
        }

        public static string SNAPCONNECT_INVALID_INPUT
        {
            get
            {
                return ResourceManager.GetString("SNAPCONNECT_INVALID_INPUT", resourceCulture);
            }
        }

        public static string SNAPCONNECT_RESOURCES_FAILED
        {
            get
            {
                return ResourceManager.GetString("SNAPCONNECT_RESOURCES_FAILED", resourceCulture);
            }
        }

        public static string SNAPCONNECT_VALIDATE_INPUT
        {
            get
            {
                return ResourceManager.GetString("SNAPCONNECT_VALIDATE_INPUT", resourceCulture);
            }
        }

        public static string SNAPDISCON_FAILD
        {
            get
            {
                return ResourceManager.GetString("SNAPDISCON_FAILD", resourceCulture);
            }
        }

        public static string SNAPDISCON_NOT_FLEXCLON
        {
            get
            {
                return ResourceManager.GetString("SNAPDISCON_NOT_FLEXCLON", resourceCulture);
            }
        }

        public static string SNAPDISCON_NOT_SISCLON
        {
            get
            {
                return ResourceManager.GetString("SNAPDISCON_NOT_SISCLON", resourceCulture);
            }
        }

        public static string SNAPDISCON_VOLDISMNT_FAILD
        {
            get
            {
                return ResourceManager.GetString("SNAPDISCON_VOLDISMNT_FAILD", resourceCulture);
            }
        }

        public static string SNAPDISCON_VOLOFF_FAILD
        {
            get
            {
                return ResourceManager.GetString("SNAPDISCON_VOLOFF_FAILD", resourceCulture);
            }
        }

        public static string SNAPDISCON_VOLREM_FAILD
        {
            get
            {
                return ResourceManager.GetString("SNAPDISCON_VOLREM_FAILD", resourceCulture);
            }
        }

        public static string SNAPDISCONNECT_CMDLET_ERROR
        {
            get
            {
                return ResourceManager.GetString("SNAPDISCONNECT_CMDLET_ERROR", resourceCulture);
            }
        }

        public static string SNAPDISCONNECT_CMDLET_SUCCESS
        {
            get
            {
                return ResourceManager.GetString("SNAPDISCONNECT_CMDLET_SUCCESS", resourceCulture);
            }
        }

        public static string SNAPDISCONNECT_FAILED
        {
            get
            {
                return ResourceManager.GetString("SNAPDISCONNECT_FAILED", resourceCulture);
            }
        }

        public static string SNAPMIR_RST_FAILED
        {
            get
            {
                return ResourceManager.GetString("SNAPMIR_RST_FAILED", resourceCulture);
            }
        }

        public static string SNAPMIRR_0FAILEDERR_461
        {
            get
            {
                return ResourceManager.GetString("SNAPMIRR_0FAILEDERR_461", resourceCulture);
            }
        }

        public static string SNAPMIRR_ERRORINVAL_462
        {
            get
            {
                return ResourceManager.GetString("SNAPMIRR_ERRORINVAL_462", resourceCulture);
            }
        }

        public static string SNAPMIRR_FAILEDTOEN_464
        {
            get
            {
                return ResourceManager.GetString("SNAPMIRR_FAILEDTOEN_464", resourceCulture);
            }
        }

        public static string SNAPMIRR_FAILEDTOGE_467
        {
            get
            {
                return ResourceManager.GetString("SNAPMIRR_FAILEDTOGE_467", resourceCulture);
            }
        }

        public static string SNAPMIRR_FAILEDTOUP_466
        {
            get
            {
                return ResourceManager.GetString("SNAPMIRR_FAILEDTOUP_466", resourceCulture);
            }
        }

        public static string SNAPMIRR_INVALID_INPUT
        {
            get
            {
                return ResourceManager.GetString("SNAPMIRR_INVALID_INPUT", resourceCulture);
            }
        }

        public static string SNAPMIRR_INVALIDRES_465
        {
            get
            {
                return ResourceManager.GetString("SNAPMIRR_INVALIDRES_465", resourceCulture);
            }
        }

        public static string SNAPMIRR_RETURNEDNU_460
        {
            get
            {
                return ResourceManager.GetString("SNAPMIRR_RETURNEDNU_460", resourceCulture);
            }
        }

        public static string SNAPMIRROR_RESTORE_TIMEOUT
        {
            get
            {
                return ResourceManager.GetString("SNAPMIRROR_RESTORE_TIMEOUT", resourceCulture);
            }
        }

        public static string SNAPMIRRORLABEL_EMPTY
        {
            get
            {
                return ResourceManager.GetString("SNAPMIRRORLABEL_EMPTY", resourceCulture);
            }
        }

        public static string SNAPSHOT_AGGREGATE_FULL
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_AGGREGATE_FULL", resourceCulture);
            }
        }

        public static string SNAPSHOT_ATTR_FAILED
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_ATTR_FAILED", resourceCulture);
            }
        }

        public static string SNAPSHOT_ENUMERATION_FAILED
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_ENUMERATION_FAILED", resourceCulture);
            }
        }

        public static string SNAPSHOT_ERRORCLONE_270
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_ERRORCLONE_270", resourceCulture);
            }
        }

        public static string SNAPSHOT_ERRORCLONE_271
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_ERRORCLONE_271", resourceCulture);
            }
        }

        public static string SNAPSHOT_ERRORREMOV_262
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_ERRORREMOV_262", resourceCulture);
            }
        }

        public static string SNAPSHOT_ERRORREMOV_263
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_ERRORREMOV_263", resourceCulture);
            }
        }

        public static string SNAPSHOT_ERRORRENAM_267
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_ERRORRENAM_267", resourceCulture);
            }
        }

        public static string SNAPSHOT_ERRORRENAM_268
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_ERRORRENAM_268", resourceCulture);
            }
        }

        public static string SNAPSHOT_ERRORRESTO_269
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_ERRORRESTO_269", resourceCulture);
            }
        }

        public static string SNAPSHOT_ERRORSNAPS_260
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_ERRORSNAPS_260", resourceCulture);
            }
        }

        public static string SNAPSHOT_ERRORSNAPS_273
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_ERRORSNAPS_273", resourceCulture);
            }
        }

        public static string SNAPSHOT_ERRORTHECR_259
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_ERRORTHECR_259", resourceCulture);
            }
        }

        public static string SNAPSHOT_ERRORTHESN_272
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_ERRORTHESN_272", resourceCulture);
            }
        }

        public static string SNAPSHOT_EXISTS
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_EXISTS", resourceCulture);
            }
        }

        public static string SNAPSHOT_INCONSISTENT
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_INCONSISTENT", resourceCulture);
            }
        }

        public static string SNAPSHOT_INPUTERROR_261
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_INPUTERROR_261", resourceCulture);
            }
        }

        public static string SNAPSHOT_INVALIDSNA_444
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_INVALIDSNA_444", resourceCulture);
            }
        }

        public static string SNAPSHOT_NO_SPACE
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_NO_SPACE", resourceCulture);
            }
        }

        public static string SNAPSHOT_NOSTORAGEV_448
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_NOSTORAGEV_448", resourceCulture);
            }
        }

        public static string SNAPSHOT_NOSTORAGEV_449
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_NOSTORAGEV_449", resourceCulture);
            }
        }

        public static string SNAPSHOT_OUT_OF_SPACE
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_OUT_OF_SPACE", resourceCulture);
            }
        }

        public static string SNAPSHOT_OVER_LIMIT
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_OVER_LIMIT", resourceCulture);
            }
        }

        public static string SNAPSHOT_PLEASECHEC_445
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_PLEASECHEC_445", resourceCulture);
            }
        }

        public static string SNAPSHOT_RENAMESNAP_264
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_RENAMESNAP_264", resourceCulture);
            }
        }

        public static string SNAPSHOT_RENAMESNAP_265
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_RENAMESNAP_265", resourceCulture);
            }
        }

        public static string SNAPSHOT_SNAPSHOTEN_446
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_SNAPSHOTEN_446", resourceCulture);
            }
        }

        public static string SNAPSHOT_STORAGELAY_447
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_STORAGELAY_447", resourceCulture);
            }
        }

        public static string SNAPSHOT_TO_BE_REMOVED
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_TO_BE_REMOVED", resourceCulture);
            }
        }

        public static string SNAPSHOT_TO_BE_RENAMED
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_TO_BE_RENAMED", resourceCulture);
            }
        }

        public static string SNAPSHOT_UNXPECTEDO_266
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOT_UNXPECTEDO_266", resourceCulture);
            }
        }

        public static string SNAPSHOTCONNECT_SECONDARY_FAILED
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOTCONNECT_SECONDARY_FAILED", resourceCulture);
            }
        }

        public static string SNAPSHOTDISCONNECT_SECONDARY_FAILED
        {
            get
            {
                return ResourceManager.GetString("SNAPSHOTDISCONNECT_SECONDARY_FAILED", resourceCulture);
            }
        }

        public static string SOURCESTORAGELOCATION_NOT_SPECIFIED
        {
            get
            {
                return ResourceManager.GetString("SOURCESTORAGELOCATION_NOT_SPECIFIED", resourceCulture);
            }
        }

        public static string SPECIFIED_RELATIONSHIP_NOT_EXIST
        {
            get
            {
                return ResourceManager.GetString("SPECIFIED_RELATIONSHIP_NOT_EXIST", resourceCulture);
            }
        }

        public static string STORAGE_RESOURCE_INVALID
        {
            get
            {
                return ResourceManager.GetString("STORAGE_RESOURCE_INVALID", resourceCulture);
            }
        }

        public static string STORAGE_SYSTEM_EMPTY_NAME
        {
            get
            {
                return ResourceManager.GetString("STORAGE_SYSTEM_EMPTY_NAME", resourceCulture);
            }
        }

        public static string STORAGE_SYSTEM_NOT_REGISTERED
        {
            get
            {
                return ResourceManager.GetString("STORAGE_SYSTEM_NOT_REGISTERED", resourceCulture);
            }
        }

        public static string STORAGE_SYSTEM_RESOURCE_GRAPH_INVALID
        {
            get
            {
                return ResourceManager.GetString("STORAGE_SYSTEM_RESOURCE_GRAPH_INVALID", resourceCulture);
            }
        }

        public static string STORAGEC_FAILEDTOCO_276
        {
            get
            {
                return ResourceManager.GetString("STORAGEC_FAILEDTOCO_276", resourceCulture);
            }
        }

        public static string STORAGEC_MISSINGRES_118
        {
            get
            {
                return ResourceManager.GetString("STORAGEC_MISSINGRES_118", resourceCulture);
            }
        }

        public static string STORAGEC_NULLOREMPT_121
        {
            get
            {
                return ResourceManager.GetString("STORAGEC_NULLOREMPT_121", resourceCulture);
            }
        }

        public static string STORAGEC_OVERALLRES_117
        {
            get
            {
                return ResourceManager.GetString("STORAGEC_OVERALLRES_117", resourceCulture);
            }
        }

        public static string STORAGEC_PLEASECHEC_275
        {
            get
            {
                return ResourceManager.GetString("STORAGEC_PLEASECHEC_275", resourceCulture);
            }
        }

        public static string STORAGEC_PLEASECHEC_277
        {
            get
            {
                return ResourceManager.GetString("STORAGEC_PLEASECHEC_277", resourceCulture);
            }
        }

        public static string STORAGEC_SETTINGSNE_116
        {
            get
            {
                return ResourceManager.GetString("STORAGEC_SETTINGSNE_116", resourceCulture);
            }
        }

        public static string STORAGEC_STORAGESYS_274
        {
            get
            {
                return ResourceManager.GetString("STORAGEC_STORAGESYS_274", resourceCulture);
            }
        }

        public static string STORAGEC_UNEXPECTED_119
        {
            get
            {
                return ResourceManager.GetString("STORAGEC_UNEXPECTED_119", resourceCulture);
            }
        }

        public static string STORAGEC_UNEXPECTED_120
        {
            get
            {
                return ResourceManager.GetString("STORAGEC_UNEXPECTED_120", resourceCulture);
            }
        }

        public static string STORAGEC_WARNINGNUL_122
        {
            get
            {
                return ResourceManager.GetString("STORAGEC_WARNINGNUL_122", resourceCulture);
            }
        }

        public static string STORAGES_SETTINGSTO_224
        {
            get
            {
                return ResourceManager.GetString("STORAGES_SETTINGSTO_224", resourceCulture);
            }
        }

        public static string STORAGES_STORAGECON_225
        {
            get
            {
                return ResourceManager.GetString("STORAGES_STORAGECON_225", resourceCulture);
            }
        }

        public static string STORAGES_STORAGESYS_222
        {
            get
            {
                return ResourceManager.GetString("STORAGES_STORAGESYS_222", resourceCulture);
            }
        }

        public static string STORAGES_STORAGESYS_223
        {
            get
            {
                return ResourceManager.GetString("STORAGES_STORAGESYS_223", resourceCulture);
            }
        }

        public static string STORAGESYSTEM_NOT_CONNECTED
        {
            get
            {
                return ResourceManager.GetString("STORAGESYSTEM_NOT_CONNECTED", resourceCulture);
            }
        }

        public static string SVC_INSTALL_PORT
        {
            get
            {
                return ResourceManager.GetString("SVC_INSTALL_PORT", resourceCulture);
            }
        }

        public static string SVC_INSTALL_PORT_ERR
        {
            get
            {
                return ResourceManager.GetString("SVC_INSTALL_PORT_ERR", resourceCulture);
            }
        }

        public static string UNKNOWN
        {
            get
            {
                return ResourceManager.GetString("UNKNOWN", resourceCulture);
            }
        }

        public static string VBSR_FAILED
        {
            get
            {
                return ResourceManager.GetString("VBSR_FAILED", resourceCulture);
            }
        }

        public static string VBSR_INVALID_INPUT
        {
            get
            {
                return ResourceManager.GetString("VBSR_INVALID_INPUT", resourceCulture);
            }
        }

        public static string VBSR_INVALID_RESPONSE
        {
            get
            {
                return ResourceManager.GetString("VBSR_INVALID_RESPONSE", resourceCulture);
            }
        }

        public static string VOL_REMOVAL
        {
            get
            {
                return ResourceManager.GetString("VOL_REMOVAL", resourceCulture);
            }
        }

        public static string VOLCLONE_FAILED
        {
            get
            {
                return ResourceManager.GetString("VOLCLONE_FAILED", resourceCulture);
            }
        }

        public static string VOLCLONE_INVALID_INPUT
        {
            get
            {
                return ResourceManager.GetString("VOLCLONE_INVALID_INPUT", resourceCulture);
            }
        }

        public static string VOLCLONE_INVALID_PST_RESPONSE
        {
            get
            {
                return ResourceManager.GetString("VOLCLONE_INVALID_PST_RESPONSE", resourceCulture);
            }
        }

        public static string VOLCLONE_VOL_FAILED
        {
            get
            {
                return ResourceManager.GetString("VOLCLONE_VOL_FAILED", resourceCulture);
            }
        }

        public static string VOLUMEDEL_FAILEDTOREM
        {
            get
            {
                return ResourceManager.GetString("VOLUMEDEL_FAILEDTOREM", resourceCulture);
            }
        }

        public static string VOLUMEDEL_INVALIDINP
        {
            get
            {
                return ResourceManager.GetString("VOLUMEDEL_INVALIDINP", resourceCulture);
            }
        }

        public static string VOLUMEDEL_INVALIDRES
        {
            get
            {
                return ResourceManager.GetString("VOLUMEDEL_INVALIDRES", resourceCulture);
            }
        }

        public static string VOLUMEDEL_IS_SNAPMIRR
        {
            get
            {
                return ResourceManager.GetString("VOLUMEDEL_IS_SNAPMIRR", resourceCulture);
            }
        }

        public static string VOLUMEDISM_FAILED
        {
            get
            {
                return ResourceManager.GetString("VOLUMEDISM_FAILED", resourceCulture);
            }
        }

        public static string VOLUMEDISM_INVALIDINP
        {
            get
            {
                return ResourceManager.GetString("VOLUMEDISM_INVALIDINP", resourceCulture);
            }
        }

        public static string VOLUMEDISM_INVALIDRES
        {
            get
            {
                return ResourceManager.GetString("VOLUMEDISM_INVALIDRES", resourceCulture);
            }
        }

        public static string VOLUMEMA_ERRORRETRI_469
        {
            get
            {
                return ResourceManager.GetString("VOLUMEMA_ERRORRETRI_469", resourceCulture);
            }
        }

        public static string VOLUMEMA_ERRORTHEGE_468
        {
            get
            {
                return ResourceManager.GetString("VOLUMEMA_ERRORTHEGE_468", resourceCulture);
            }
        }

        public static string VOLUMEMA_FAILEDTOCR_471
        {
            get
            {
                return ResourceManager.GetString("VOLUMEMA_FAILEDTOCR_471", resourceCulture);
            }
        }

        public static string VOLUMEMA_FAILEDTOPR_475
        {
            get
            {
                return ResourceManager.GetString("VOLUMEMA_FAILEDTOPR_475", resourceCulture);
            }
        }

        public static string VOLUMEMA_FAILEDTOUP_474
        {
            get
            {
                return ResourceManager.GetString("VOLUMEMA_FAILEDTOUP_474", resourceCulture);
            }
        }

        public static string VOLUMEMA_INVALIDINP_470
        {
            get
            {
                return ResourceManager.GetString("VOLUMEMA_INVALIDINP_470", resourceCulture);
            }
        }

        public static string VOLUMEMA_INVALIDRES_472
        {
            get
            {
                return ResourceManager.GetString("VOLUMEMA_INVALIDRES_472", resourceCulture);
            }
        }

        public static string VOLUMEMA_INVALIDRES_473
        {
            get
            {
                return ResourceManager.GetString("VOLUMEMA_INVALIDRES_473", resourceCulture);
            }
        }

        public static string VOLUMEPR_AGGREGATE_395
        {
            get
            {
                return ResourceManager.GetString("VOLUMEPR_AGGREGATE_395", resourceCulture);
            }
        }

        public static string VOLUMEPR_ERRORPROVI_386
        {
            get
            {
                return ResourceManager.GetString("VOLUMEPR_ERRORPROVI_386", resourceCulture);
            }
        }

        public static string VOLUMEPR_INVALIDINP_393
        {
            get
            {
                return ResourceManager.GetString("VOLUMEPR_INVALIDINP_393", resourceCulture);
            }
        }

        public static string VOLUMEPR_PLEASEMAKE_387
        {
            get
            {
                return ResourceManager.GetString("VOLUMEPR_PLEASEMAKE_387", resourceCulture);
            }
        }

        public static string VOLUMEPR_PROVISIONI_394
        {
            get
            {
                return ResourceManager.GetString("VOLUMEPR_PROVISIONI_394", resourceCulture);
            }
        }

        public static string VOLUMEPR_PROVISIONI_REM
        {
            get
            {
                return ResourceManager.GetString("VOLUMEPR_PROVISIONI_REM", resourceCulture);
            }
        }

        public static string VOLUMEPR_STORAGESYS_389
        {
            get
            {
                return ResourceManager.GetString("VOLUMEPR_STORAGESYS_389", resourceCulture);
            }
        }

        public static string VOLUMEPR_THEJUNCTIO_392
        {
            get
            {
                return ResourceManager.GetString("VOLUMEPR_THEJUNCTIO_392", resourceCulture);
            }
        }

        public static string VOLUMEPR_THENAMEOFT_390
        {
            get
            {
                return ResourceManager.GetString("VOLUMEPR_THENAMEOFT_390", resourceCulture);
            }
        }

        public static string VOLUMEPR_THESIZEOFT_391
        {
            get
            {
                return ResourceManager.GetString("VOLUMEPR_THESIZEOFT_391", resourceCulture);
            }
        }

        public static string VOLUMEPR_THEVOLUMEP_388
        {
            get
            {
                return ResourceManager.GetString("VOLUMEPR_THEVOLUMEP_388", resourceCulture);
            }
        }

        public static string VOLUMESPLIT_DELETED
        {
            get
            {
                return ResourceManager.GetString("VOLUMESPLIT_DELETED", resourceCulture);
            }
        }

        public static string VOLUMESPLIT_ESTIMATE
        {
            get
            {
                return ResourceManager.GetString("VOLUMESPLIT_ESTIMATE", resourceCulture);
            }
        }

        public static string VOLUMESPLIT_ESTIMATE_FAILED
        {
            get
            {
                return ResourceManager.GetString("VOLUMESPLIT_ESTIMATE_FAILED", resourceCulture);
            }
        }

        public static string VOLUMESPLIT_FAILED
        {
            get
            {
                return ResourceManager.GetString("VOLUMESPLIT_FAILED", resourceCulture);
            }
        }

        public static string VOLUMESPLIT_IDLE
        {
            get
            {
                return ResourceManager.GetString("VOLUMESPLIT_IDLE", resourceCulture);
            }
        }

        public static string VOLUMESPLIT_INVALID_INPUT
        {
            get
            {
                return ResourceManager.GetString("VOLUMESPLIT_INVALID_INPUT", resourceCulture);
            }
        }

        public static string VOLUMESPLIT_PAUSED
        {
            get
            {
                return ResourceManager.GetString("VOLUMESPLIT_PAUSED", resourceCulture);
            }
        }

        public static string VOLUMESPLIT_PLEASE_CHECK
        {
            get
            {
                return ResourceManager.GetString("VOLUMESPLIT_PLEASE_CHECK", resourceCulture);
            }
        }

        public static string VOLUMESPLIT_REQUEST_INVALID
        {
            get
            {
                return ResourceManager.GetString("VOLUMESPLIT_REQUEST_INVALID", resourceCulture);
            }
        }

        public static string VOLUMESPLIT_RUNNING
        {
            get
            {
                return ResourceManager.GetString("VOLUMESPLIT_RUNNING", resourceCulture);
            }
        }

        public static string VOLUMESPLIT_START
        {
            get
            {
                return ResourceManager.GetString("VOLUMESPLIT_START", resourceCulture);
            }
        }

        public static string VOLUMESPLIT_STATUS
        {
            get
            {
                return ResourceManager.GetString("VOLUMESPLIT_STATUS", resourceCulture);
            }
        }

        public static string VOLUMESPLIT_STATUSNOTACLONE
        {
            get
            {
                return ResourceManager.GetString("VOLUMESPLIT_STATUSNOTACLONE", resourceCulture);
            }
        }

        public static string VOLUMESPLIT_STOP
        {
            get
            {
                return ResourceManager.GetString("VOLUMESPLIT_STOP", resourceCulture);
            }
        }

        public static string VOLUMESPLIT_SUCCESS
        {
            get
            {
                return ResourceManager.GetString("VOLUMESPLIT_SUCCESS", resourceCulture);
            }
        }

        public static string VOLUMESPLIT_UNKNOWN
        {
            get
            {
                return ResourceManager.GetString("VOLUMESPLIT_UNKNOWN", resourceCulture);
            }
        }

        public static string VOLUMESPLIT_WAS_STOPPED
        {
            get
            {
                return ResourceManager.GetString("VOLUMESPLIT_WAS_STOPPED", resourceCulture);
            }
        }

        public static string VOLUMESTATE_FAILEDTOSET
        {
            get
            {
                return ResourceManager.GetString("VOLUMESTATE_FAILEDTOSET", resourceCulture);
            }
        }

        public static string VOLUMESTATE_INVALIDINP
        {
            get
            {
                return ResourceManager.GetString("VOLUMESTATE_INVALIDINP", resourceCulture);
            }
        }

        public static string VOLUMESTATE_INVALIDRES
        {
            get
            {
                return ResourceManager.GetString("VOLUMESTATE_INVALIDRES", resourceCulture);
            }
        }

        public static string VOLUMESTATE_INVALIDSTATE
        {
            get
            {
                return ResourceManager.GetString("VOLUMESTATE_INVALIDSTATE", resourceCulture);
            }
        }

        public static string VSERVERM_ERRORINVAL_476
        {
            get
            {
                return ResourceManager.GetString("VSERVERM_ERRORINVAL_476", resourceCulture);
            }
        }

        public static string VSERVERM_FAILEDTOEN_477
        {
            get
            {
                return ResourceManager.GetString("VSERVERM_FAILEDTOEN_477", resourceCulture);
            }
        }

        public static string WARNTHRESHOLD_PRESERVE_ERROR
        {
            get
            {
                return ResourceManager.GetString("WARNTHRESHOLD_PRESERVE_ERROR", resourceCulture);
            }
        }

        public static string XMLSERIA_ANERROROCC_334
        {
            get
            {
                return ResourceManager.GetString("XMLSERIA_ANERROROCC_334", resourceCulture);
            }
        }

        public static string XMLSERIA_ANERROROCC_335
        {
            get
            {
                return ResourceManager.GetString("XMLSERIA_ANERROROCC_335", resourceCulture);
            }
        }

        public static string XMLSERIA_ANERROROCC_336
        {
            get
            {
                return ResourceManager.GetString("XMLSERIA_ANERROROCC_336", resourceCulture);
            }
        }

        public static string XMLSERIA_ANERROROCC_337
        {
            get
            {
                return ResourceManager.GetString("XMLSERIA_ANERROROCC_337", resourceCulture);
            }
        }
    }
}
