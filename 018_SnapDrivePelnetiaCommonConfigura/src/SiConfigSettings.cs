/*
 * Reads feature flags and version numbers from the application's appSettings on every property
 * access, with no caching. Each getter falls back to a fixed default when its key is missing,
 * empty or unreadable. Every exception raised while reading or parsing is swallowed and turned
 * into that default, so a broken configuration never surfaces from these getters.
 */
using System;
using System.Configuration;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Common.Configuration
{
    public static class SiConfigSettings
    {
        private static readonly String KEY_FORWARD_REQUEST_STORAGE_CONNECTION_SETTING  = "Forward_Request_Storage_Connection_Setting";
        private static readonly String DISCOVER_VMDKS = "discover_vmdks";
        private static readonly String ONTAP_MAJOR_VERSION = "majorversion";
        private static readonly String ONTAP_MINOR_VERSION = "minorversion";
        private static readonly String USE_CSM = "USE_CSM";
        private static readonly String MOUNT_RDM_AS_DIRECT_SC = "MOUNT_RDM_AS_DIRECT_SC";

        /// <summary>
        /// This flag defaults to true, so forwarding of storage connection requests stays on unless
        /// the setting turns it off.
        /// </summary>
        public static bool CanForwardStorageConnectionRequest
        {
            get
            {
                bool defaultValue = true;
                try
                {
                    String tmp = ConfigurationManager.AppSettings[KEY_FORWARD_REQUEST_STORAGE_CONNECTION_SETTING];

                    if(string.IsNullOrEmpty(tmp))
                    {
                        return defaultValue;
                    }

                    // Only "0" turns the flag off; any other value, such as "false" or "no",
                    // leaves it true.
                    if(0 == string.Compare(tmp, "0", true))
                    {
                        return false;
                    }
                    
                    return defaultValue;
                }
                catch(ConfigurationErrorsException)
                {
                    return defaultValue;
                }
                catch(Exception)
                {
                    return defaultValue;
                }
            }
        }
        public static bool ShouldDiscoverVMDKs
        {
            get
            {
                bool defaultValue = true;
                try
                {
                    String tmp = ConfigurationManager.AppSettings[DISCOVER_VMDKS];

                    if(string.IsNullOrEmpty(tmp))
                    {
                        return defaultValue;
                    }

                    // As with forwarding, only "0" disables discovery, and every other non-empty
                    // value keeps it on.
                    if(0 == string.Compare(tmp, "0", true))
                    {
                        return false;
                    }
                    
                    return defaultValue;
                }
                catch(ConfigurationErrorsException)
                {
                    return defaultValue;
                }
                catch(Exception)
                {
                    return defaultValue;
                }
                catch
                {
                    return defaultValue;
                }
            }
        }

        /// <summary>
        /// When nothing usable is configured, the version defaults are 1 for major and 20 for
        /// minor.
        /// </summary>
        public static int OntapMajorVersion
        {
            get
            {
                int defaultValue = 1;
                try
                {
                    String tmp = ConfigurationManager.AppSettings[ONTAP_MAJOR_VERSION];
                    // defaultValue is overwritten only after Convert.ToInt32 succeeds, so a value
                    // like "abc" (FormatException) or "99999999999" (OverflowException) lands in a
                    // catch and returns 1.
                    if (!String.IsNullOrEmpty(tmp))
                    {
                        defaultValue = Convert.ToInt32(tmp);
                    }
                    return defaultValue;
                }
                catch (ConfigurationErrorsException)
                {
                    return defaultValue;
                }
                catch (Exception)
                {
                    return defaultValue;
                }
                catch
                {
                    return defaultValue;
                }
            }
        }

        public static int OntapMinorVersion
        {
            get
            {
                int defaultValue = 20;
                try
                {
                    String tmp = ConfigurationManager.AppSettings[ONTAP_MINOR_VERSION];
                    if (!String.IsNullOrEmpty(tmp))
                    {
                        // Parsing works as for the major version, with 20 as the fallback: "7"
                        // returns 7, while an empty or unparsable value returns 20.
                        defaultValue = Convert.ToInt32(tmp);
                    }
                    return defaultValue;
                }
                catch (ConfigurationErrorsException)
                {
                    return defaultValue;
                }
                catch (Exception)
                {
                    return defaultValue;
                }
                catch
                {
                    return defaultValue;
                }
            }
        }
        
        public static bool IsUseCSM
        {
            get
            {
                // This flag is opt-in: it defaults to false, and its check is the reverse of the
                // forwarding flag.
                bool defaultValue = false;

                try
                {
                    String tmp = ConfigurationManager.AppSettings[USE_CSM];

                    if (string.IsNullOrEmpty(tmp))
                    {
                        return defaultValue;
                    }

                    // Only "1" enables it; "true", "yes" or "2" all leave it false.
                    if (0 == string.Compare(tmp, "1", true))
                    {
                        return true;
                    }

                    return defaultValue;
                }
                catch (ConfigurationErrorsException)
                {
                    return defaultValue;
                }
                catch (Exception)
                {
                    return defaultValue;
                }
                catch
                {
                    return defaultValue;
                }
            }
        }

        public static bool MountRDMAsDirect
        {
            get
            {
                bool defaultValue = false;

                try
                {
                    String tmp = ConfigurationManager.AppSettings[MOUNT_RDM_AS_DIRECT_SC];

                    if (string.IsNullOrEmpty(tmp))
                    {
                        return defaultValue;
                    }

                    // Mounting RDMs as direct is enabled only by the exact value "1"; anything
                    // else, including a read error, yields false.
                    if (0 == string.Compare(tmp, "1", true))
                    {
                        return true;
                    }

                    return defaultValue;
                }
                catch (ConfigurationErrorsException)
                {
                    return defaultValue;
                }
                catch (Exception)
                {
                    return defaultValue;
                }
                catch
                {
                    return defaultValue;
                }
            }
        }
    }
}
