/*
 * Detects whether the machine is a VMware guest by querying WMI for the computer model and the
 * BIOS serial number, and reports the answer through the GUESTOSFOUND property of a COM suite
 * extension object. IsGuestOS is the entry point: it casts the dispatch object, presets the
 * property to "0", then runs the model check and, only if that is false, the BIOS check. WMI
 * failures are rethrown as COMException and then logged and swallowed by IsGuestOS, which returns
 * ERROR_SUCCESS at its end.
 */
using System;
using System.Runtime.InteropServices;
using System.Management;

namespace SWInstallerHelper
{
    public class EsxServerClass
    {
        // return codes
        private const uint ERROR_INSTALL_FAILURE = 1603;
        private const uint ERROR_SUCCESS         = 0;

        private ISuiteExtension GetExtensionFromDispatch(object pDispatch)
        {
            // Non-COM arguments are rejected here; a COM object that does not implement
            // ISuiteExtension fails later, at the cast, with InvalidCastException.
            if (!Marshal.IsComObject(pDispatch))
            {
                throw new System.ContextMarshalException("Invalid dispatch object passed to CLR method.");
            }

            return ((ISuiteExtension)pDispatch);
        }

        /// <summary>
        /// Check WMI Win32_BIOS against SerialNumber = "VMware-" or "VMW"
        /// </summary>
        private bool IsVmareBiosID(ISuiteExtension suiteExtension)
        {
            suiteExtension.LogInfo("EsxServer::IsVmareBiosID()");

            bool bVmwareFlag = false;
            string WMIPropertyValue = null;

            try
            {
                ManagementObjectSearcher wmi = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BIOS");

                // Get BIOS and check for VMware- or VMW in BIOS SerialNumber
                foreach (ManagementObject queryObj in wmi.Get())
                {
                    // Each instance overwrites the value, so when WMI returns several BIOS
                    // instances only the last serial number is tested.
                    WMIPropertyValue = (string)queryObj["SerialNumber"];
                }

                if (WMIPropertyValue != null)
                {
                    // Contains is a case-sensitive ordinal match, so a serial such as "vmware-..."
                    // in lower case would not match either pattern.
                    if (WMIPropertyValue.Contains("VMware-") || WMIPropertyValue.Contains("VMW"))
                    {
                        bVmwareFlag = true;
                    }
                }
            }
            catch (ManagementException e)
            {
                suiteExtension.LogInfo("EsxServer::IsVmareBiosID() - Failed to get :" + e.Message);
                // Converting to COMException lets the failure reach IsGuestOS, which catches it.
                throw new COMException(string.Format("Failed to get SerialNumber- {0}", e.Message));
            }
            suiteExtension.LogInfo("EsxServer::IsVmareBiosID: bVmwareFlag = " + bVmwareFlag);

            return bVmwareFlag;
        }

        /// <summary>
        /// Check WMI Win32_ComputerSystem against Model = "VMware"
        /// </summary>
        private bool IsVmareModelName(ISuiteExtension suiteExtension)
        {
            suiteExtension.LogInfo("EsxServer::IsVmareModelName()");

            bool bVmwareFlag = false;
            string WMIPropertyValue = null;

            try
            {
                ManagementObjectSearcher wmi = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_ComputerSystem");

                // Get Computer Model and check to determine if it is a VMware
                foreach (ManagementObject queryObj in wmi.Get())
                {
                    // Unlike the BIOS check, only the first instance's Model is kept; later
                    // instances are skipped.
                    if (WMIPropertyValue == null)
                    {
                        WMIPropertyValue = (string)queryObj["Model"];
                    }
                }

                // Case-sensitive substring test, so a model such as "VMware Virtual Platform"
                // matches.
                if ((WMIPropertyValue != null) && (WMIPropertyValue.Contains("VMware")))
                {
                    bVmwareFlag = true;
                }
            }

            catch (ManagementException e)
            {
                suiteExtension.LogInfo("EsxServer::IsVmareModelName() - Failed to get VMTOOLS registry:" + e.Message);
                throw new COMException(string.Format("Failed to get Model - {0}", e.Message));
            }
            
            suiteExtension.LogInfo("IsVmareModelName: bVmwareFlag = " + bVmwareFlag);

            return bVmwareFlag;

        }

        public UInt32 IsGuestOS(object pDispatch)
        {
            ISuiteExtension suiteExtension = null;

            try
            {
                suiteExtension = GetExtensionFromDispatch(pDispatch);

                // Presetting "0" keeps the property defined even when a check below throws.
                suiteExtension.set_Property("GUESTOSFOUND", "0");
                suiteExtension.LogInfo("EsxServer::IsGuestOS()");

                //Check to determine if it is a VMware
                if (IsVmareModelName(suiteExtension) || IsVmareBiosID(suiteExtension))
                {
                    suiteExtension.set_Property("GUESTOSFOUND", "1");
                }
            }
            catch (Exception e)
            {
                // Null here means the dispatch conversion failed, so there is no logger to report
                // through.
                if (suiteExtension != null)
                {
                    suiteExtension.LogInfo("EsxServer::IsGuestOS() - Failed to get IsGuestOS: Exception message: " + e.Message);
                }
            }
            if (suiteExtension != null)
            {
                suiteExtension.LogInfo("EsxServer::IsGuestOS()");
            }
            // Success is returned even after a failure; callers read the outcome from
            // GUESTOSFOUND.
            return ERROR_SUCCESS;
        }
    }

}
