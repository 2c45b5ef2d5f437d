/*
 * Web API endpoints for the repository: migrating its database, restoring it from a backup, and
 * listing backups by their metadata XML files under "DS_SC_Repository". Static helpers delete and
 * rename those XML files. Each method logs entry and exit and turns exceptions into -1 on its
 * response instead of throwing. Migration and restore each build a fresh workflow, call Initialize
 * before Execute, and copy the workflow's error into the response.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.Http;
using System.Xml.Serialization;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapMgrCoreService.RepositoryManagement
{
    public class RepositoryManagementController : ApiController
    {
        [HttpPost]
        public SmMigrateScRepositoryResponse MigrateScRepository(SmProtectRepositoryRequest request)
        {
            LogUtility.WriteLog("Enter " + MethodBase.GetCurrentMethod().Name);
            var response = new SmMigrateScRepositoryResponse();
            if (request == null)
            {
                response.Result.Set(-1, "request must not be null");
                return response;
            }
            var jobId = request.GetJobIdOrDefault();
            try
            {
                // HostName is required because it seeds "SnapCenterDbHost" and the response's
                // HostName.
                if (request.HostName == null)
                {
                    throw new Exception("request.HostName must not be null");
                }
                LogUtility.SetJobContext(jobId);
                var workflow = new MigrateRepositoryWorkflow();
                workflow.WorkflowContext.Set("SnapCenterDbHost", request.HostName);
                response.HostName = request.HostName;
                // Initialize must run before Execute, because it is what adds the two migration
                // activities.
                workflow.Initialize(request);
                workflow.Execute(request);
                LogUtility.WriteLog(workflow.Error._errorCode == 0 ? "ProtectRepositoryWorkflow completed successfully" : "ProtectRepositoryWorkflow failed");


                // Code 112 from PrepareMigrateActivity means the destination already holds the
                // database, so it is reported as success with an empty message.
                if (workflow.Error._errorCode == 112)
                {
                    workflow.Error.Set(0, "");
                }
                response.Result._errorCode = workflow.Error._errorCode;
                response.Result._message = workflow.Error._message;
                // This reads back the host, which PrepareMigrateActivity may have replaced with
                // the discovered host for a clustered instance.
                response.HostName = workflow.WorkflowContext.Get("SnapCenterDbHost").ToString();
            }
            catch (Exception ex)
            {
                response.Result.Set(-1, ex.Message);
                LogUtility.WriteLog(eLogLevel.Error, "MigrateScRepository: {0}", ex.Message);
            }
            finally
            {
                LogUtility.WriteLog("Exit " + MethodBase.GetCurrentMethod().Name);
                // The job file is closed on every path, including when a missing HostName throws
                // before SetJobContext runs.
                LogUtility.CloseJobFile(jobId);
            }
            return response;
        }

        [HttpPost]
        public SMResult RestoreScRepository(SmRecoveryRepositoryRequest request)
        {
            LogUtility.WriteLog("Enter " + MethodBase.GetCurrentMethod().Name);
            var returnResponse = new SMResult();
            try
            {
                if (request == null)
                {
                    throw new Exception("request must not be null");
                }
                if (string.IsNullOrWhiteSpace(request.Path))
                {
                    throw new Exception("Path must not be null");
                }
                if (string.IsNullOrWhiteSpace(request.BackupName))
                {
                    throw new Exception("BackupName must not be null");
                }
                var workflow = new RestoreRepositoryWorkflow();
                workflow.Initialize(request);
                workflow.Execute(request);
                LogUtility.WriteLog(workflow.Error._errorCode == 0 ? "RestoreRepositoryWorkflow completed successfully" : "RestoreRepositoryWorkflow failed");
                returnResponse._errorCode = workflow.Error._errorCode;
                returnResponse._message = workflow.Error._message;
            }
            catch (Exception ex)
            {
                returnResponse.Set(-1, ex.Message);
                LogUtility.WriteLog(eLogLevel.Error, "RestoreScRepository: {0}", ex.Message);
            }
            finally
            {
                LogUtility.WriteLog("Exit " + MethodBase.GetCurrentMethod().Name);
            }
            return returnResponse;
        }

        [HttpPost]
        public SmRepositoryBackupResponse GetRepositoryBackups(SmRepositoryBackupRequest request)
        {
            LogUtility.WriteLog("Enter " + MethodBase.GetCurrentMethod().Name);
            var response = new SmRepositoryBackupResponse();
            try
            {
                if (request == null)
                {
                    throw new Exception("request must not be null");
                }
                if (string.IsNullOrWhiteSpace(request.Path))
                {
                    throw new Exception("Path must not be null");
                }
                var repositoryPath = Path.Combine(request.Path, "DS_SC_Repository");
                if (!Directory.Exists(repositoryPath))
                {
                    throw new Exception("The path: " + repositoryPath + " does not exist");
                }
                var files = Directory.GetFiles(repositoryPath, "*.xml");

                foreach (var file in files)
                {
                    // For example, "bk1.xml" is listed as "bk1", the form that RestoreScRepository
                    // expects as BackupName.
                    response.RepositoryBackupList.Add(Path.GetFileNameWithoutExtension(file));
                }
                // An existing folder with no XML files is still reported as -1.
                if (response.RepositoryBackupList.Count <= 0)
                {
                    response.Result.Set(-1, "No snapshots available.");
                }
            }
            catch (Exception ex)
            {
                response.Result.Set(-1, ex.Message);
                LogUtility.WriteLog(eLogLevel.Error, "GetRepositoryBackups: {0}", ex.Message);
            }
            finally
            {
                LogUtility.WriteLog("Exit " + MethodBase.GetCurrentMethod().Name);
            }
            return response;
        }

        /// <summary>
        /// Each backup Id is a full file path. A single Id ending in "*.xml" deletes every XML file
        /// in that Id's directory; otherwise each named file is deleted on its own.
        /// </summary>
        public static SmDeleteBackupsResponse DeleteRepositoryBackups(SmDeleteBackupsRequest request)
        {
            LogUtility.WriteLog("Enter " + MethodBase.GetCurrentMethod().Name);
            var response = new SmDeleteBackupsResponse();
            try
            {
                if (request == null)
                {
                    throw new Exception("request must not be null");
                }
                if (request.Backups == null)
                {
                    throw new Exception("Backups must not be null");
                }

                // For example, "D:\Repo\DS_SC_Repository\*.xml" clears that folder. A missing
                // directory returns success without deleting anything.
                if (request.Backups.Count == 1 && request.Backups[0].Id.EndsWith("*.xml", StringComparison.CurrentCultureIgnoreCase))
                {
                    // delete all the xml files at the location of the first request

                    var tgtdir = Path.GetDirectoryName(request.Backups[0].Id);
                    if (!Directory.Exists(tgtdir)) return response;

                    var backupFiles = Directory.GetFiles(tgtdir, "*.xml");
                    foreach (string backupFile in backupFiles)
                    {
                        // One file's failure does not stop the loop, so the response keeps the
                        // message of the last failure.
                        try
                        {
                            File.Delete(backupFile);
                        }
                        catch (Exception ex)
                        {
                            response.Result.Set(-1, ex.Message);
                            LogUtility.WriteLog(eLogLevel.Error, "DeleteRepositoryBackups: {0}", ex.Message);
                        }
                    }

                    return response;
                }

                // delete the xml with the specific name

                request.Backups.ForEach(bkup =>
                {
                    try
                    {
                        // A missing file is only logged and skipped, so it does not fail the
                        // response.
                        if (!File.Exists(bkup.Id))
                        {
                            LogUtility.WriteLog(eLogLevel.Error, "Could not find respository backup : [{0}]", bkup.Id);
                            return;
                        }
                        LogUtility.WriteLog(eLogLevel.Info, "Deleting repository backup: [{0}]", bkup.Id);
                        File.Delete(bkup.Id);
                    }
                    catch (Exception ex)
                    {
                        // Errors are caught per backup, so the remaining backups are still tried
                        // and later errors overwrite earlier messages.
                        response.Result.Set(-1, ex.Message);
                        LogUtility.WriteLog(eLogLevel.Error, "DeleteRepositoryBackups: {0}", ex.Message);
                    }
                });
            }
            catch (Exception ex)
            {
                response.Result.Set(-1, ex.Message);
                LogUtility.WriteLog(eLogLevel.Error, "DeleteRepositoryBackups: {0}", ex.Message);
            }
            finally
            {
                LogUtility.WriteLog("Exit " + MethodBase.GetCurrentMethod().Name);
            }
            return response;
        }

        /// <summary>
        /// Rewrites a backup's metadata file in place. It sets the primary and every co-backup name
        /// to NewBackupName and, in each snapshot name, replaces every occurrence of the old
        /// BackupName. For example, old "bk1", new "bk2" and snapshot "snap_bk1_0" give
        /// "snap_bk2_0". Empty snapshot names are left unchanged.
        /// </summary>
        private static void RenameSnapshotsInBackupMetada(SmUpdateBackupRequest request, string strRepositoryXMLFile)
        {
            XmlSerializer serializer=new XmlSerializer(typeof(SmBackupInfo));
            StreamReader reader=new StreamReader(strRepositoryXMLFile);
           
            var backupInfo= (SmBackupInfo)serializer.Deserialize(reader);

            backupInfo.PrimaryBackup.BackupName = request.NewBackupName;

            foreach (SmBackupComponentInfo bkupComponentInfo in backupInfo.PrimaryBackup.BackupComponents)
            {
                foreach (SmSnapshotInfo snapShotInfo in bkupComponentInfo.SmSnapshots)
                {
                    if (!string.IsNullOrEmpty(snapShotInfo.SnapshotLocator.SnapshotName))
                    {
                        snapShotInfo.SnapshotLocator.SnapshotName = snapShotInfo.SnapshotLocator.SnapshotName.Replace(request.Backup.BackupName, request.NewBackupName);
                    }
                }
            }

            foreach (SmBackup bkup in backupInfo.CoBackups)
            {
                bkup.BackupName = request.NewBackupName;
                foreach (SmBackupComponentInfo bkupComponentInfo in bkup.BackupComponents)
                {
                    foreach (SmSnapshotInfo snapShotInfo in bkupComponentInfo.SmSnapshots)
                    {
                        if (!string.IsNullOrEmpty(snapShotInfo.SnapshotLocator.SnapshotName))
                        {
                            snapShotInfo.SnapshotLocator.SnapshotName = snapShotInfo.SnapshotLocator.SnapshotName.Replace(request.Backup.BackupName,request.NewBackupName);
                        }
                    }
                }
                
            }
            // The reader must be closed before a StreamWriter opens the same file, which it then
            // overwrites with the updated metadata.
            reader.Close();
            var writer = new StreamWriter(strRepositoryXMLFile);
            serializer.Serialize(writer, backupInfo);
            writer.Close();
        }

        /// <summary>
        /// Moves the backup's XML file from its Id path to "&lt;dir&gt;\&lt;NewBackupName&gt;.xml"
        /// and then rewrites the names inside it. For example, Id "D:\R\bk1.xml" with NewBackupName
        /// "bk2" gives "D:\R\bk2.xml". The replacement inside the file uses
        /// request.Backup.BackupName, not the name in the Id.
        /// </summary>
        public static SmUpdateBackupResponse RenameRepositoryBackup(SmUpdateBackupRequest request)
        {
            LogUtility.WriteLog("Enter " + MethodBase.GetCurrentMethod().Name);
            var response = new SmUpdateBackupResponse();
            try
            {
                if (request == null)
                {
                    throw new Exception("request must not be null");
                }
                if (request.Backup == null || string.IsNullOrWhiteSpace(request.Backup.Id))
                {
                    throw new Exception("Backup must not be null");
                }

                if (!File.Exists(request.Backup.Id))
                {
                    var message = string.Format("Could not find repository backup : [{0}]", request.Backup.Id);
                    LogUtility.WriteLog(eLogLevel.Error, message);
                    throw new Exception(message);
                }

                var dir = Path.GetDirectoryName(request.Backup.Id);
                if (string.IsNullOrEmpty(dir) == false)
                {
                    // File.Move throws if the target file already exists, and the error is
                    // returned as -1 before the metadata is touched.
                    File.Move(request.Backup.Id, Path.Combine(dir, request.NewBackupName + ".xml"));
                }

                RenameSnapshotsInBackupMetada(request, Path.Combine(dir, request.NewBackupName + ".xml"));
            }
            catch (Exception ex)
            {
                response.Result.Set(-1, ex.Message);
                LogUtility.WriteLog(eLogLevel.Error, "RenameRepositoryBackup: {0}", ex.Message);
            }
            finally
            {
                LogUtility.WriteLog("Exit " + MethodBase.GetCurrentMethod().Name);
            }
            return response;
        }
    }
}
