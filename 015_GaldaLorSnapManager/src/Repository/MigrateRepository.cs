/*
 * Moves a SQL Server database's data and log files to a new folder: it takes the database offline,
 * detaches it, copies each file with its access rules to request.Path, attaches it from the copies
 * and then deletes the originals. Failures in the offline, detach, copy and attach steps try to
 * put the database back as it was before returning a -1 result or throwing. After a successful
 * move, files in a DS_SC_Repository folder next to the first original file are moved into a
 * matching folder under the destination. One SmoDb instance serves every step.
 */
using GaldaLor.SmSqlSMO;
using SMCoreContracts;
using SnapMgrHelper;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Security.AccessControl;
using SnapMgrContracts;

namespace GaldaLor.SnapManager.Repository
{
    public static class MigrateRepository
    {
        /// <summary>
        /// Yields code -1 for input that is not a SmSqlDb or for an offline, detach or copy
        /// failure, while any exception, including a failed attach to the new paths, is logged and
        /// rethrown as a new Exception, so callers must handle both a -1 result and a throw.
        /// </summary>
        public static SMResult RepositoryMigration(SmProtectRepositoryRequest request)
        {
            SMResult result = new SMResult();
            SmSqlDb snapCenterDB = request.SnapCenterDb as SmSqlDb;
            SmoDb smoDb = null;
            // The as cast gives null for any other database type, which is rejected before any SQL
            // work starts.
            if (snapCenterDB != null)
            {
                smoDb = new SmoDb(snapCenterDB.SQLInstance, snapCenterDB.Auth);
            }
            else
            {
                result.Set(-1, "Invalid input request");
                return result;
            }
            try
            {
                if (smoDb.OfflineDatabase(snapCenterDB.Name))
                {
                    if (!smoDb.DetachDatabase(snapCenterDB.Name))
                    {
                        LogUtility.WriteLog(eLogLevel.Warning, "Failed to detach the database");
                        // The state is re-read after Refresh so the database is brought back
                        // online only if it was left offline.
                        smoDb.Refresh();
                        if (smoDb.IsDatabaseInOfflineState(snapCenterDB.Name))
                        {
                            smoDb.OnlineDatabase(snapCenterDB.Name);
                        }
                        result.Set(-1, "Failed to detach the database");
                        return result;
                    }
                }
                else
                {
                    LogUtility.WriteLog(eLogLevel.Warning, "Failed to get the database offline");
                    smoDb.Refresh();
                    if (smoDb.IsDatabaseInOfflineState(snapCenterDB.Name))
                    {
                        smoDb.OnlineDatabase(snapCenterDB.Name);
                    }
                    result.Set(-1, "Cannot bring the database offline before detaching");
                    return result;
                }
                // orgFileList gathers every data file of every filegroup, then the log files, and
                // newFileList receives destination paths in the same order, so both lists index
                // the same files.
                StringCollection orgFileList = new StringCollection();
                StringCollection newFileList = new StringCollection();
                snapCenterDB.SqlDbFileGroups.ForEach(delegate (SmSqlFileGroup files)
                {
                    files.AppFiles.ForEach(appFile =>
                    {
                        orgFileList.Add(appFile.Path);

                    });
                });

                snapCenterDB.SqlDbLogFiles.ForEach(files =>
                {

                    orgFileList.Add(files.Path);

                });

                foreach (string filePath in orgFileList)
                {
                    // Only the file name is kept: D:\data\db.mdf with request.Path E:\new becomes
                    // E:\new\db.mdf.
                    string destinationPath = Path.Combine(request.Path, Path.GetFileName(filePath));

                    if (!CopyDatabaseFiles(filePath, destinationPath))
                    {
                        smoDb.AttachDatabase(snapCenterDB, null);
                        result.Set(-1, "Unable to copy the Database files to the new location attaching the database from old path");
                        return result;
                    }
                    newFileList.Add(destinationPath);
                }

                if (!smoDb.AttachDatabase(snapCenterDB, newFileList))
                {
                    // The error text is captured before the reattach call below, then the copies
                    // are deleted and the error thrown into the catch.
                    String error = smoDb.Result._message;
                    smoDb.AttachDatabase(snapCenterDB, orgFileList);
                    foreach (string filePath in newFileList)
                    {
                        File.Delete(filePath);
                    }
                    throw new Exception(error);
                }
                // Originals are deleted only after the attach from the new paths has succeeded.
                foreach (string filePath in orgFileList)
                {
                    File.Delete(filePath);
                }
                // The metadata source is the folder holding the first original file, and the
                // destination is request.Path.
                String newLocation = Path.GetDirectoryName(orgFileList[0]);
                MoveBackupMetadata(newLocation, request.Path);
            }
            catch (Exception ex)
            {
                result.Set(-1, string.Format("Migrating the Repository table failed for reason : {0} ", ex.Message));
                LogUtility.WriteLog(eLogLevel.Error, "Migrating the Repository table failed for reason : " + ex.Message);
                throw new Exception("Migrating the Repository table failed for reason : " + ex.Message);
            }
            return result;
        }

        private static void MoveBackupMetadata(string sourceFilePath, string desinationPath)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "MoveBackupMetadata Start");
            var sourceDirPath = Path.Combine(sourceFilePath, "DS_SC_Repository");
            // With no metadata folder at the source there is nothing to move, so the method
            // returns without creating the destination folder.
            if (!Directory.Exists(sourceDirPath)) return;

            var destinationDirPath = Path.Combine(desinationPath, "DS_SC_Repository");
            if (!Directory.Exists(destinationDirPath))
                Directory.CreateDirectory(destinationDirPath);

            var files = Directory.GetFiles(sourceDirPath);
            foreach (var filePath in files)
            {
                var fileName = Path.GetFileName(filePath);
                var destFilePath = Path.Combine(destinationDirPath, fileName);
                // Files already present at the destination are left at the source rather than
                // overwritten.
                if (!(File.Exists(destFilePath)))
                    File.Move(filePath, destFilePath);
            }
        }

        /// <summary>
        /// Returns false instead of throwing, after logging any exception from the copy or
        /// permission steps, so the caller can reattach the database from its original paths.
        /// </summary>
        private static bool CopyDatabaseFiles(String sourcePath, String DestinationPath)
        {
            try
            {
                LogUtility.WriteLog(eLogLevel.Verbose, "CopyDatabaseFile Start");
                // Overwrite is true, so a file of the same name already at the destination is
                // replaced.
                File.Copy(sourcePath, DestinationPath, true);

                FileInfo sourceFile = new FileInfo(sourcePath);
                FileInfo destinationFile = new FileInfo(DestinationPath);

                FileSecurity fileSecurity = sourceFile.GetAccessControl();
                // Marks the copied access list as protected from inheritance while keeping
                // inherited rules as explicit ones, so the destination folder's inheritable rules
                // do not replace the source file's permissions.
                fileSecurity.SetAccessRuleProtection(true, true);

                LogUtility.WriteLog(eLogLevel.Verbose, "File Security details");
                LogUtility.WriteLog(eLogLevel.Verbose, " File1 Access control details " + fileSecurity.ToString());
                destinationFile.SetAccessControl(fileSecurity);
                FileSecurity destinationSecurity = destinationFile.GetAccessControl();
                LogUtility.WriteLog(eLogLevel.Verbose, " File2 Access control details " + destinationSecurity.ToString());
                return true;
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "Exception occurred " + ex.Message);
            }
            return false;
        }
    }
}
