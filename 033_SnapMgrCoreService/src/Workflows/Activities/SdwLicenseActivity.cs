/*
 * Checks that the Windows plug-in is licensed on this host. Execute delegates to the static
 * CheckLicense, which other code can also call with its own storage names. CheckLicense reads
 * LicenseType from the plug-in's Licenses key in the 64-bit registry view. PerStorage checks a
 * storage license for the unique storage names, and PerHost validates the stored host key through
 * the native LicenseManage.dll. Any other license type passes unchecked.
 */
using System.Collections.Generic;
using SnapMgrCoreResource;
using SnapManager.Rbac;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Linq;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SMCoreContracts;
using SnapMgrHelper;

namespace SnapMgrCoreService.Workflows.Activities
{
    /// <summary>
    /// Checks the Windows Plugin Product License
    /// </summary>
    public class SdwLicenseActivity : SmActivity
    {
        /// <summary>
        /// Product identifier passed to IsLicenseKeyValid. Because it is a constant within byte
        /// range, it converts implicitly to the byte parameter.
        /// </summary>
        const int product_sdw_key = 77;
        const string Sdw_ProductName = "SnapCenter Plug-in for Microsoft Windows";

        /// <summary>
        /// CharSet.Auto marshals the key string as Unicode on Windows.
        /// </summary>
        [DllImport("LicenseManage.dll", CharSet = CharSet.Auto)]
        static extern bool IsLicenseKeyValid(string lpLicenseKey, byte current_pid);

        public SdwLicenseActivity()
        {
            this.Name = "SnapCenter Plug-in for Microsoft Windows License";
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("SdwLicenseActivity Started");
            Result = new SMResult();
            LogUtility.WriteLog("CheckLicense for SnapDrive");

            try
            {
               // Per-storage names come from this workflow's context and request. Any exception,
               // such as one from a missing registry value, becomes -1 with the message.
               Result=CheckLicense(workflowContext, request);
            }
            catch (System.Exception e)
            {
                Result.Set(-1, e.Message);
                LogUtility.WriteLog("SdwLicenseActivity failed to execute " + e.Message);

            }
            return Result;
        }

        public static SMResult CheckLicense(SmWorkflowContext workflowContext = null, SmRequest request = null, List<string> StorageNames = null)
        {
            SMResult Result = new SMResult();
            RegistryKey pKey = null;
            string sdwLicenseType = string.Empty;
            string SdwcKey = string.Empty;

            // A missing Licenses key means no installation and fails with the not-found message.
            pKey = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64).OpenSubKey(
                    @"System\CurrentControlSet\Services\SCWPluginService\Licenses");

            if (pKey == null)
            {
                LogUtility.WriteLog("No SnapDrive installation found");
                Result.Set(-1, string.Format(SnapMgrResourceAccessor.GetString("PLUGIN_LICENSE_NOTFOUND"), Sdw_ProductName));
                return Result;
            }
            // GetValue returns null for an absent value, so ToString throws. Only an empty string
            // reaches the IsNullOrEmpty check.
            sdwLicenseType = pKey.GetValue("LicenseType").ToString();

            if (string.IsNullOrEmpty(sdwLicenseType))
            {
                LogUtility.WriteLog("No SnapDrive LicenseType found");
                Result.Set(-1, string.Format(SnapMgrResourceAccessor.GetString("PLUGIN_LICENSE_NOTFOUND"), Sdw_ProductName));
                return Result;
            }

            LogUtility.WriteLog("SnapDrive LicenseType found");

            if (sdwLicenseType == "PerStorage")
            {
                LogUtility.WriteLog("SnapDrive Licensed for PerStorage");

                // Without a context or request, the caller's StorageNames list is used as given.
                if (workflowContext != null && request != null)
                    Result = LicenseHelper.GetUniqueStorageNames(workflowContext,
                                                request, ref StorageNames);

                // An error from collecting names is returned as is. Zero storage names returns
                // success without any storage check.
                if (Result._errorCode != 0 || StorageNames.Count() <= 0)
                    return Result;

                Result = LicenseHelper.CheckStorageLicense(StorageNames);
                if (Result._errorCode != 0)
                    return Result;
            }

            if (sdwLicenseType == "PerHost")
            {
                LogUtility.WriteLog("SnapDrive Licensed for PerHost");
                pKey = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64).OpenSubKey(
                           @"System\CurrentControlSet\Services\SCWPluginService\Licenses");

                if (pKey != null)
                {

                    // LPSM holds the encrypted host key, which is decrypted before the native
                    // validity check.
                    SdwcKey = pKey.GetValue("LPSM").ToString();
                    bool valid = IsLicenseKeyValid(SmEncryption.Decrypt("SnapDrive", SdwcKey), product_sdw_key);
                    if (!valid)
                    {
                        LogUtility.WriteLog("Invalid SnapDrive License");
                        Result.Set(-1, string.Format(SnapMgrResourceAccessor.GetString("PLUGIN_LICENSE_NOTVALID"), Sdw_ProductName));
                        return Result;
                    }
                    // The PerHost path returns here whether the key is valid or not. A passing
                    // PerStorage check falls through to the final return.
                    return Result;
                }
            }
            return Result;
        }
    }
}
