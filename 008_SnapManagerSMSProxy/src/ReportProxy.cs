/*
 * Requests backup, recovery, clone, job-summary and plugin-backup reports from the remote
 * ReportService endpoint. Unlike the other proxies here, each method first rejects a null request
 * with ArgumentException. It then builds the URL with RestAdapter.ConfigureURL and, only when
 * ServiceLocator.ServiceManager.UseWebService is set, POSTs the request through
 * RestAdapter.Invoke. No logging happens, and with the flag off each method returns null.
 */
using System;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapManager.SMSProxy
{
    internal class ReportProxy : ISMReportService
    {
        #region ISMReportService Members

        /// <summary>
        /// Static, so one shared value serves every instance; all five methods pass it to
        /// ConfigureURL.
        /// </summary>
        private static readonly string ReportService = "ReportService.svc";

        public SmCreateBackupReportResponse CreateBackupReport(SmCreateBackupReportRequest request)
        {
            // Fails fast: the exception is thrown even when web service mode is off, so a null
            // request never quietly yields a null response.
            if (null == request)
            {
                throw new ArgumentException("Request cannot be null.");
            }
            string url = RestAdapter.ConfigureURL(request, ReportService, "CreateBackupReport"); ;
            SmCreateBackupReportResponse response = null;
            // Without braces, only the Invoke assignment below is conditional; the return runs
            // either way.
            if (ServiceLocator.ServiceManager.UseWebService)
                response = RestAdapter.Invoke<SmCreateBackupReportRequest, SmCreateBackupReportResponse>(request, "POST", url, false, false);
            return response;
        }

        /// <summary>
        /// The recovery and clone report contracts lack the Create prefix the method names carry;
        /// the operation strings follow the method names.
        /// </summary>
        public SmRecoveryReportResponse CreateRecoveryReport(SmRecoveryReportRequest request )
        {
            if (null == request)
            {
                throw new ArgumentException("Request cannot be null.");
            }
            string url = RestAdapter.ConfigureURL(request, ReportService, "CreateRecoveryReport");
            SmRecoveryReportResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
                response = RestAdapter.Invoke<SmRecoveryReportRequest, SmRecoveryReportResponse>(request, "POST", url, false, false);
            return response;
        }

        public SmCloneReportResponse CreateCloneReport(SmCloneReportRequest request)
        {
            if (null == request)
            {
                throw new ArgumentException("Request cannot be null.");
            }
            string url = RestAdapter.ConfigureURL(request, ReportService, "CreateCloneReport");
            SmCloneReportResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
                response = RestAdapter.Invoke<SmCloneReportRequest, SmCloneReportResponse>(request, "POST", url, false, false);
            return response;
        }

        public SmCreateJobSummaryReportResponse CreateJobSummaryReport(SmCreateJobSummaryReportRequest request)
        {
            if (null == request)
            {
                throw new ArgumentException("Request cannot be null.");
            }
            string url = RestAdapter.ConfigureURL(request, ReportService, "CreateJobSummaryReport"); ;
            SmCreateJobSummaryReportResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
                response = RestAdapter.Invoke<SmCreateJobSummaryReportRequest, SmCreateJobSummaryReportResponse>(request, "POST", url, false, false);
            return response;
        }

        /// <summary>
        /// Plugin backup reports go to the same service file as the others; only the operation name
        /// and contracts change.
        /// </summary>
        public SmPluginBackupReportResponse CreatePluginBackupReport(SmPluginBackupReportRequest request)
        {
            if (null == request)
            {
                throw new ArgumentException("Request cannot be null.");
            }
            string url = RestAdapter.ConfigureURL(request, ReportService, "CreatePluginBackupReport"); ;
            SmPluginBackupReportResponse response = null;
            if (ServiceLocator.ServiceManager.UseWebService)
                response = RestAdapter.Invoke<SmPluginBackupReportRequest, SmPluginBackupReportResponse>(request, "POST", url, false, false);
            return response;
        }

        #endregion
    }
}
