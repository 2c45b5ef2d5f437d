/*
 * Loads the stored metadata of one repository backup for a recovery request. Execute checks that
 * the request is a recovery-repository request, then reads "<BackupName>.xml" from the
 * "DS_SC_Repository" folder under the request's Path. It deserializes that file as SmBackupInfo
 * and stores the result on the request's BackupInfo. Failures are not thrown to the caller: a
 * wrong request type, a missing file or a deserialization error becomes error code -1 with the
 * exception message in Result.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;

namespace SnapMgrCoreService.RepositoryManagement.Activities
{
    public class GetScBackupMetadataActivity : SmActivity
    {
        public GetScBackupMetadataActivity()
        {
            Name = "Get SnapCenter Backup Metadata";
        }

        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
            LogUtility.WriteLog("GetScBackupMetadataActivity Started");
            Result = new SMResult();

            try
            {

                var recoveryRepositoryRequest = request as SmRecoveryRepositoryRequest;
                if (recoveryRepositoryRequest == null)
                {
                    throw new Exception("Invalid request");
                }

                // The metadata is stored on the request object rather than returned, because
                // RestoreRepositoryBackupActivity later copies request.BackupInfo into its
                // recovery request.
                recoveryRepositoryRequest.BackupInfo = GetScBackupMetadata(recoveryRepositoryRequest);
            }
            catch (Exception ex)
            {
                Result.Set(-1, ex.Message);
                LogUtility.WriteLog(string.Format("GetScBackupMetadataActivity failed: {0}", ex.Message));

            }
            finally { LogUtility.WriteLog("GetScBackupMetadataActivity End"); }

            return Result;
        }

        private SmBackupInfo GetScBackupMetadata(SmRecoveryRepositoryRequest recoveryRepositoryRequest)
        {
            var scSnapName = recoveryRepositoryRequest.BackupName + ".xml";
            // For example, Path "D:\Repo" and BackupName "bk1" give
            // "D:\Repo\DS_SC_Repository\bk1.xml".
            var scBackupMetadataFile = Path.Combine(recoveryRepositoryRequest.Path, "DS_SC_Repository", scSnapName);

            if (!File.Exists(scBackupMetadataFile))
            {
                LogUtility.WriteLog(eLogLevel.Error, "Backup metadata file does not exists: " + scBackupMetadataFile);

                throw new Exception("Failed to find backup.");
            }

            var serializer = new XmlSerializer(typeof(SmBackupInfo));
            var reader = new StreamReader(scBackupMetadataFile);
            var backuprepository = (SmBackupInfo)serializer.Deserialize(reader);
            reader.Close();

            return backuprepository;
        }
    }
}
