/*
 * Classifies path strings. One method tests for a volume GUID path such as \\?\Volume{GUID}, the
 * other for a bare drive letter, optionally followed by a colon and then a backslash. Both return
 * false for null or empty input.
 */
using System;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Common.Infrastructure.Utils
{
	public static class SANMountUtils
    {
        public static bool IsItAVolumeName(string path)
        {
            PelnetiaLogger.LogBeginFunction();
            var retValue = false;
            try
            {
                // The path is upper-cased before matching, and the pattern is anchored only at the
                // start. The braces are optional and any text after the GUID still matches.
                if (string.IsNullOrEmpty(path))
                    return retValue;

                // check if this is a volume name, like '\\?\Volume{10f3daf7-9778-11e2-b1f9-6c3be52a531e}\'
                retValue = Regex.IsMatch(path.ToUpper(),
                    @"^\\\\(\?)\\VOLUME(\{){0,1}[0-9A-F]{8}\-[0-9a-fA-F]{4}\-[0-9A-F]{4}\-[0-9A-F]{4}\-[0-9A-F]{12}(\}){0,1}");
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(string.Format("IsItAVolumeName: exception caught for path '{0}', path"), e);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return retValue;
        }

        public static bool IsItADriveLetter(string path)
        {
            var retValue = false;

            try
            {
                if (string.IsNullOrEmpty(path))
                    return retValue;

                // Length picks the pattern. "C", "C:" and "C:\" pass, while "1:" fails and any
                // path longer than 3 characters, such as "C:\x", stays false.
                if (path.Length == 1)
                    retValue = Regex.IsMatch(path, "^[A-Za-z]");
                else if (path.Length == 2)
                    retValue = Regex.IsMatch(path, "^[A-Za-z]:");
                else if (path.Length == 3)
                    retValue = Regex.IsMatch(path, @"^[A-Za-z]:\\");

            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(string.Format("GetSANLocationFromPath: exception caught for path '{0}', path"), e);
            }
            return retValue;
        }

        
    }
}
