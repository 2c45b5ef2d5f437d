/*
 * A WCF contract for generating backup, recovery, clone, job summary and plugin backup reports,
 * each a POST to its name taking one request object.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;

namespace SnapMgrContracts {

    [ServiceContract]
    public interface ISMReportService {

        [OperationContract]
        [WebInvoke(UriTemplate = "CreateBackupReport", Method = "POST")]
        SmCreateBackupReportResponse CreateBackupReport(SmCreateBackupReportRequest request);

        /// <summary>
        /// The recovery and clone reports use type names without the Create prefix, unlike the
        /// backup and job summary types.
        /// </summary>
        [WebInvoke(UriTemplate = "CreateRecoveryReport", Method = "POST")]
        [OperationContract]
        SmRecoveryReportResponse CreateRecoveryReport(SmRecoveryReportRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "CreateCloneReport", Method = "POST")]
        SmCloneReportResponse CreateCloneReport(SmCloneReportRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "CreateJobSummaryReport", Method = "POST")]
        SmCreateJobSummaryReportResponse CreateJobSummaryReport(SmCreateJobSummaryReportRequest request);

        [WebInvoke(UriTemplate = "CreatePluginBackupReport", Method = "POST")]
        [OperationContract]
        SmPluginBackupReportResponse CreatePluginBackupReport(SmPluginBackupReportRequest request);
    }
}
