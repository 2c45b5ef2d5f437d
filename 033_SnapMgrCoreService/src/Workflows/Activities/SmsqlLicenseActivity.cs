/*
 * Checks that the SQL plug-in is licensed on this host, as one workflow activity. Execute reads
 * LicenseType from the plug-in's Licenses key in the 64-bit registry view. PerStorage collects the
 * unique storage names from the workflow and checks a storage license for them. PerHost decrypts
 * the SERIALNUMBER value and validates it through the native LicenseManage.dll. Any other type
 * passes unchecked, and a missing or invalid license or any exception fails with -1.
 */
using SMCoreContracts;
using SnapMgrCoreService.Workflows.Activities;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Linq;
using SnapMgrCoreResource;
using SnapManager.Rbac;


namespace SnapMgrCoreService.Workflows.Activities
{
    /// <summary>
    /// Checks the SMSQL Plugin Product License
    /// </summary>
    public class SmsqlLicenseActivity : SmActivity
    {
        /// <summary>
        /// Product identifier handed to IsLicenseKeyValid. Being a constant within byte range, it
        /// converts implicitly to the byte parameter.
        /// </summary>
        const int product_smsql_key = 70;
        const string Smsql_ProductName = "SnapManager for SQL";

        [DllImport("LicenseManage.dll", CharSet = CharSet.Auto)]
        static extern bool IsLicenseKeyValid(string lpLicenseKey, byte current_pid);

        public SmsqlLicenseActivity()
        {
            this.Name = "SnapCenter Plug-in for Microsoft SQL Server License";
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("SMSQLLicenseActivity Started");
            Result = new SMResult();
            LogUtility.WriteLog("CheckLicense for SMSQL");
            RegistryKey pKey = null;
            string smsqlLicenseType = string.Empty;
            string smsqlseKey = string.Empty;

            try
            {
                // Without the Licenses key the plug-in counts as not installed, and the not-found
                // message is reported.
                pKey = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64).OpenSubKey(
                    @"System\CurrentControlSet\Services\SCSQLPluginService\Licenses");

                if (pKey == null)
                {
                    LogUtility.WriteLog("No SMSQL installation found");
                    Result.Set(-1, string.Format(SnapMgrResourceAccessor.GetString("PLUGIN_LICENSE_NOTFOUND"), Smsql_ProductName));
                    return Result;
                }
                // An absent LicenseType value makes GetValue return null and ToString throw. That
                // ends in the catch rather than in the not-found branch.
                smsqlLicenseType = pKey.GetValue("LicenseType").ToString();

                if (string.IsNullOrEmpty(smsqlLicenseType))
                {
                    LogUtility.WriteLog("No SMSQL LicenseType found");
                    Result.Set(-1, string.Format(SnapMgrResourceAccessor.GetString("PLUGIN_LICENSE_NOTFOUND"), Smsql_ProductName));
                    return Result;
                }

                LogUtility.WriteLog("SMSQL LicenseType found");


                List<string> StorageNames;

                if (smsqlLicenseType == "PerStorage")
                {
                    LogUtility.WriteLog("SMSQL Licensed for PerStorage");

                    StorageNames = null;

                    // Names always come from the workflow context and request, and an error from
                    // collecting them is returned as is.
                    Result = LicenseHelper.GetUniqueStorageNames(workflowContext,
                        request, ref StorageNames);
                    // With zero storage names the activity returns success without checking any
                    // storage license.
                    if (Result._errorCode != 0 || StorageNames.Count() <= 0)
                        return Result;

                    Result = LicenseHelper.CheckStorageLicense(StorageNames);
                    if (Result._errorCode != 0)
                        return Result;
                }

                if (smsqlLicenseType == "PerHost")
                {
                        LogUtility.WriteLog("SMSQL Licensed for PerHost");
                        pKey = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64).OpenSubKey(
                            @"System\CurrentControlSet\Services\SCSQLPluginService\Licenses");

                        if (pKey != null)
                        {
                            // The SERIALNUMBER value is decrypted before the plain key reaches the
                            // native validator.
                            smsqlseKey = pKey.GetValue("SERIALNUMBER").ToString();
                            bool valid = IsLicenseKeyValid(SmEncryption.Decrypt("SMSQL", smsqlseKey), product_smsql_key);
                            if (!valid)
                            {
                                LogUtility.WriteLog("Invalid SMQSQL License");
                                Result.Set(-1, string.Format(SnapMgrResourceAccessor.GetString("PLUGIN_LICENSE_NOTVALID"), Smsql_ProductName));
                                return Result;
                            }

                            // PerHost returns here whether the key is valid or not. A passing
                            // PerStorage check falls through the PerHost test to the final return.
                            return Result;
                        }
                }
            }
            catch (System.Exception e)
            {
                // Any exception, including registry access or native load failures, gives -1 with
                // the exception message.
                Result.Set(-1, e.Message);
                LogUtility.WriteLog(eLogLevel.Error, "SmsqlLicenseActivity failed to execute " + e.Message);

            }
            return Result;
        }
    }
}
