/*
 * Holds the minimum supported version, 6.4.1, and checks a file version against it part by part.
 */
using System;

namespace SnapMgrContracts
{
    public static class SupportedSnapDriveVersion
	{
        //6.4.1 Version of SnapDrive supported by SnapManager2.2.2
        public static int MajorVersion = 6;
        public static int MinorVersion = 4;
        public static int BuildPart = 1;

        /// <summary>
        /// Built once when the type initializes, so reassigning the three numbers later does not
        /// change this string.
        /// </summary>
        public static string SupportedSnapDriveVersionStr = MajorVersion + "." + MinorVersion + "." + BuildPart;
        /// <summary>
        /// Compares major, then minor, then build, deciding at the first part that differs; equal
        /// versions pass. For example, 6.4.0 fails on build and 6.5.0 passes on minor.
        /// </summary>
        public static bool VersionSupported(FileVersionDetails CurrentFileVersion)
        {
            if (CurrentFileVersion.FileMajorPart > MajorVersion)
                return true;
            if (CurrentFileVersion.FileMajorPart < MajorVersion)
                return false;
            if (CurrentFileVersion.FileMinorPart > MinorVersion)
                return true;
            if (CurrentFileVersion.FileMinorPart < MinorVersion)
                return false;
            if (CurrentFileVersion.FileBuildPart > BuildPart)
                return true;
            if (CurrentFileVersion.FileBuildPart < BuildPart)
                return false;
            return true;            
        }
	}
}
