/*
 * Reads the no_detailed_logging app setting and returns true only when it equals yes, ignoring
 * case. A missing, empty or other value, or any exception while reading configuration, gives
 * false, so detailed logging stays on by default.
 */
using System;

namespace SnapMgrHelper
{
        public class SmConfigManager
        {
           
            public static bool NoDetailedExceptionLogging()
            {
               
                try
                {
                    var localAppSettings = System.Configuration.ConfigurationManager.AppSettings;
                    string config=localAppSettings["no_detailed_logging"];
                    if (String.IsNullOrEmpty(config))
                    {
                        //default log the information
                        return false;
                    }

                    if (config.ToLower() == "yes".ToLower())
                    {
                        return true;
                    }

                    if(config.ToLower()=="no".ToLower())
                    {
                        return false;
                    }
                    return false;
                }
                catch (Exception exp)
                {
                    // Configuration read errors are swallowed, so callers get the default instead
                    // of an exception.
                    return false;
                }


            }

           

        }
    }
