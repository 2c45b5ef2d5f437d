/*
 * Parses report names into their parts. SplitReportPathObject's constructor strips an optional job
 * prefix and calls SMReportUtility.SplitReportPath for the id, timestamp text and status. It then
 * turns the timestamp into a DateTime and classifies the report as a restore or as one of four
 * backup kinds. The two static comparers let report lists sort by parsed time or by raw name.
 * ModifiyVMNameForReport is separate and replaces characters that cannot appear in file names.
 */
using System;

using GaldaLor.SnapManager.Log;


namespace SnapMgrContracts
{
    public class SplitReportPathObject
    {
        public string Reportname;

        public bool bRestore;
        public bool bOndemand;
        public bool bCrashConsistentBackup;
        public ReportEnum eType;

        public string strId = string.Empty;
        public string strTime = string.Empty;
        public DateTime dtTime = DateTime.Now;
        public string strStatus = string.Empty;
        public string strType = "";
        public string strTypeShortForm = "";
        public string strDataset = "";
        public string strPolicy = "";
        public string strVM = "";
        public string strPGname = "";
        public string reportNameWithoutResult;
        public string reportNamewithoutUserData;



        public SplitReportPathObject(string reportname)
        {
            this.Reportname = reportname;
            bCrashConsistentBackup = false;

            //Remove the prefix of PG job name, if any
            if (Reportname.Contains("_[job]-ac"))
            {
                // The -ac and -cc markers are tested before plain "_[job]" because both contain
                // it. LastIndexOf keeps everything after the last marker, and the text before the
                // marker becomes strPGname: for "PG1_[job]-acX_Y", strPGname is "PG1" and the rest
                // is "X_Y".
                reportNamewithoutUserData = Reportname.Substring(Reportname.LastIndexOf("_[job]-ac") + ("_[job]-ac").Length);
                strPGname = Reportname.Substring(0, Reportname.Length - reportNamewithoutUserData.Length - ("_[job]-ac").Length);
            }
            else if (Reportname.Contains("_[job]-cc"))
            {
                // Only the -cc marker makes a backup crash consistent; every other name is treated
                // as application consistent.
                bCrashConsistentBackup = true;
                reportNamewithoutUserData = Reportname.Substring(Reportname.LastIndexOf("_[job]-cc") + ("_[job]-cc").Length);
                strPGname = Reportname.Substring(0, Reportname.Length - reportNamewithoutUserData.Length - ("_[job]-cc").Length);
            }
            else if (Reportname.Contains("_[job]"))
            {
                reportNamewithoutUserData = Reportname.Substring(Reportname.LastIndexOf("_[job]") + ("_[job]").Length);
                strPGname = Reportname.Substring(0, Reportname.Length - reportNamewithoutUserData.Length - ("_[job]").Length);
            }
            else
            {
                reportNamewithoutUserData = Reportname;
            }

            //Split the report path to get timestamp and dataset/VM names as applicable
            SMReportUtility.SplitReportPath(reportNamewithoutUserData, out strId, out strTime, out strStatus);

            // Case-insensitive check for the on-demand tag anywhere in the name after the prefix;
            // without it the report counts as scheduled.
            if (reportNamewithoutUserData.ToLower().IndexOf("[ondemand]") > -1)
            {
                bOndemand = true;
            }


            try
            {
                char[] splitboards = { '_', '-', '.' };
                // The timestamp is expected as six numbers joined by '_', '-' or '.', read as
                // month, day, year, hour, minute, second, as in "MM-DD-YYYY_hh.mm.ss". Any other
                // count is only logged, and dtTime keeps its construction-time value.
                string[] part = strTime.Split(splitboards);

                //If the timestamp is incorrect then Convert.ToInt32 would throw an exception
                if (part.Length == 6)
                {
                    dtTime = new DateTime(
                        Convert.ToInt32(part[2]),//Year
                        Convert.ToInt32(part[0]),//Month
                        Convert.ToInt32(part[1]), //Day
                        Convert.ToInt32(part[3]),//Hour
                        Convert.ToInt32(part[4]),//Minutes
                        Convert.ToInt32(part[5]));//Seconds
                }
                else
                {
                    LogUtility.WriteLog("Incorrect Time stamp on Report name " + strTime);
                }
            }
            catch (Exception e)
            {
                // Non-numeric or out-of-range parts land here; dtTime again stays at the time the
                // object was built.
                LogUtility.WriteLog(eLogLevel.Error, "Incorrect Time stamp  format on Report name " + strTime + ", " + e.Message);
            }

            // Splits on '_' a second time for classification: exactly four parts means a restore
            // report, and any other count means a backup whose first two parts are dataset and
            // policy. "DS1_Pol1_MM-DD-YYYY_hh.mm.ss_Completed" gives five parts, so strDataset is
            // "DS1" and strPolicy is "Pol1". "VM1_MM-DD-YYYY_hh.mm.ss_Completed" gives four, so
            // strVM is "VM1".
            string[] strVMOrDataset = reportNamewithoutUserData.Split(new string[] { "_" }, StringSplitOptions.None);

            //Result format is same for DataSet & VM. 
            //In case of VM there are additional fields in the report. 
            if (strVMOrDataset.Length == 4)
            {
                //Get the VM name from the report path
                if (Reportname.Contains("_[job]"))
                {
                    // With a job prefix, the whole text before the last "_[job]" is used as the VM
                    // name.
                    strVM = Reportname.Substring(0, Reportname.LastIndexOf("_[job]"));
                }
                else
                {
                    strVM = strVMOrDataset[0];
                }
                bRestore = true;
            }
            else
            {
                if (Reportname.Contains("_[job]-ac"))
                {
                    strDataset = Reportname.Substring(0, Reportname.LastIndexOf("_[job]-ac"));
                }
                else if (Reportname.Contains("_[job]-cc"))
                {
                    strDataset = Reportname.Substring(0, Reportname.LastIndexOf("_[job]-cc"));
                }
                else if (Reportname.Contains("_[job]"))
                {
                    strDataset = Reportname.Substring(0, Reportname.LastIndexOf("_[job]"));
                }
                else
                {
                    strDataset = strVMOrDataset[0];
                }
                // A name that splits into a single part throws here, uncaught, so every report
                // name needs at least one '_'.
                strPolicy = strVMOrDataset[1];
            }


            // Restore wins over the on-demand and crash flags. The last four branches cover every
            // flag pair, so strType is always set. eType is only assigned for restores and
            // otherwise keeps its default.
            if (bRestore)
            {
                strType = "Restore";
                strTypeShortForm = strType;
                eType = ReportEnum.RestoreReport;
            }
            else if (bOndemand && bCrashConsistentBackup)
            {
                strType = "On Demand Crash Consistent Backup";
                strTypeShortForm = "Crash Consistent";
            }
            else if (bOndemand && bCrashConsistentBackup == false)
            {
                strType = "On Demand Application Consistent Backup";
                strTypeShortForm = "Application Consistent";
            }
            else if (bOndemand == false && bCrashConsistentBackup == true)
            {
                strType = "Scheduled Crash Consistent Backup";
                strTypeShortForm = "Crash Consistent";
            }
            else if (bOndemand == false && bCrashConsistentBackup == false)
            {
                strType = "Scheduled Application Consistent Backup";
                strTypeShortForm = "Application Consistent";
            }

            // Drops everything from the last '_' on; in the formats above this removes the status
            // part.
            reportNameWithoutResult = Reportname.Substring(0, Reportname.LastIndexOf("_"));
        }

        /// <summary>
        /// Comparison function used to sort reports based on their timestamp
        /// </summary>
        public static int CompareReportByTime(SmPgReportInfo x1, SmPgReportInfo x2)
        {
            // Each comparison reparses both names, building two objects and possibly logging.
            // Reports whose timestamp fails to parse sort as the moment they were parsed.
            SplitReportPathObject split1 = new SplitReportPathObject(x1.Report);
            SplitReportPathObject split2 = new SplitReportPathObject(x2.Report);

            return split1.dtTime.CompareTo(split2.dtTime);
        }

        /// <summary>
        /// Comparison function to sort reports based on their names
        /// </summary>
        public static int CompareReportName(SmPgReportInfo x1, SmPgReportInfo x2)
        {
            // Culture-sensitive string comparison of the raw report names, including any job
            // prefix.
            return x1.Report.CompareTo(x2.Report);
        }


    }

    public class SMReportUtility
    {
        /// <summary>
        /// Replaces each of the nine listed characters with '-', so "a:b/c" becomes "a-b-c"; null
        /// or empty input comes back unchanged.
        /// </summary>
        public static string ModifiyVMNameForReport(string VmName)
        {
            LogUtility.WriteLog("ReportHelper::GetHostForReport-Enter");
            if (string.IsNullOrEmpty(VmName))
            {
                return VmName;
            }

            LogUtility.WriteLog("Name: " + VmName);
            char[] invalidFileNameChars = { '\"', '<', '>', '|', ':', '*', '?', '\\', '/' };

            foreach (char c in invalidFileNameChars)
            {
                VmName = VmName.Replace(c, '-');
            }
            LogUtility.WriteLog("Name: " + VmName);
            return VmName;
        }

        /// <summary>
        /// Fills id, timestamp text and status from a report name. Every output starts empty, and
        /// anything thrown inside is logged and swallowed, leaving the outputs as far as they got.
        /// </summary>
        public static void SplitReportPath(string Reportname, out string strId, out string strTime, out string strStatus)
        {
            strId = string.Empty;
            strTime = string.Empty;
            strStatus = string.Empty;

            string reportNamewithoutUserData="";
            
            try
            {
                //Remove the _[job] or _[job]-ac prefix, 
                //If we don't remove then there would some extra elements in the array below
                
                if (Reportname.Contains("_[job]-ac"))
                {
                    reportNamewithoutUserData = Reportname.Substring(Reportname.LastIndexOf("_[job]-ac") + ("_[job]-ac").Length);
                }
                else if (Reportname.Contains("_[job]-cc"))
                {
                    reportNamewithoutUserData = Reportname.Substring(Reportname.LastIndexOf("_[job]-cc") + ("_[job]-cc").Length);
                }
                else if (Reportname.Contains("_[job]"))
                {
                    reportNamewithoutUserData = Reportname.Substring(Reportname.LastIndexOf("_[job]") + ("_[job]").Length);
                }
                else
                {
                    reportNamewithoutUserData = Reportname;
                }

                string[] strFolders = reportNamewithoutUserData.Split(new string[] { "_" }, StringSplitOptions.None);

                // Five or more parts: timestamp and status come from the last three, so extra
                // leading pieces are ignored. In this branch and the next two, strId is the full
                // name, prefix included.
                if (strFolders.Length >= 5)
                {
                    //VM report. We would have to ignore lastfolder /testVM/Global/2009-10-26_10_03_07_Completed          
                    strId = Reportname;
                    strTime = string.Format("{0}_{1}", strFolders[strFolders.Length - 3], strFolders[strFolders.Length - 2]);
                    strStatus = strFolders[strFolders.Length - 1];
                }
                else if (strFolders.Length == 4)
                {
                    //Data set report. We would have to ignore lastfolder /dataset/Global/2009-10-26_10_03_07_Completed                
                    strId = Reportname;
                    strTime = string.Format("{0}_{1}", strFolders[1], strFolders[2]);
                    strStatus = strFolders[3];

                }
                else if (strFolders.Length == 3)
                {
                    //Looks like the report given by customer.                  
                    strId = Reportname;
                    strTime = string.Format("{0}_{1}", strFolders[0], strFolders[1]);
                    strStatus = strFolders[2];
                }
                else
                {
                    if (strFolders.Length < 2)
                    {
                        // Caught just below, so a one-part name only produces a log entry and
                        // empty outputs.
                        throw new Exception("report name is not in correct format");
                    }
                    if (strFolders.Length == 2)
                    {
                        // With two parts, the second part minus its last four characters is the
                        // timestamp, and strStatus stays empty. A second part shorter than four
                        // characters throws and is logged, after strId is already set.
                        strId = strFolders[0];
                        strTime = strFolders[1].Substring(0, strFolders[1].Length - 4);
                    }
                }
            }
            catch (Exception e)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Splitpath thrown an exception reason = " + e.Message);
            }
        }

    }
}
