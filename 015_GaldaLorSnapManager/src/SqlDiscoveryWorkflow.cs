/*
 * Runs SQL Server discovery for a host and answers which cluster node owns given SQL objects.
 * DiscoverResource checks for Windows auth, reads failover-cluster network, SQL Server and
 * availability-group resources over WMI with the caller's credentials, then Initialize puts the
 * shared instance, database and group lists into WorkflowContext and chooses the activities.
 * Execute is then called, and UpdateDiscoveryResults reads those lists back into the result.
 * PerformClusterEnumeration must run before Initialize, because the activities are built with
 * lstAgResources and fciInstances. GetClusterResourceOwners reuses the enumeration, adds
 * availability-group databases to the request, maps each instance name to an owner node and groups
 * the objects per node.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Net;
using System.Collections.Generic;
using GaldaLor.SmSqlSMO;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Workflow;
using SnapMgrHelper;
using SmSqlHelper = GaldaLor.SnapManager.SmSqlHelper;
using StringComparison = System.StringComparison;

namespace GaldaLor.SnapManager
{
	/// <summary>
	///  This Workflow gathers SQL Server discovery information (instances, availability groups and databases)
	///  for the host, and resolves the owning cluster nodes of clustered SQL objects.
	/// </summary>
	public class SqlDiscoveryWorkflow:SmWorkflow
	{
		/// <summary>
		/// Starts as the local machine name and is replaced by HostNameFromFqdn of the requested
		/// host when that host name does not contain the local name; Initialize copies it into
		/// WorkflowContext.
		/// </summary>
		public string HostName { get; set; }
		/// <summary>
		/// These three list objects are stored by reference in WorkflowContext, so whatever is
		/// added to them through the context is what UpdateDiscoveryResults reports.
		/// </summary>
		private List<SmSQLServerInstance> sqlInstances = new List<SmSQLServerInstance>();
		private List<SmSqlDb> sqlDbs = new List<SmSqlDb>();
		List<SmSqlAvailabilityGroup> availabilityGroups = new List<SmSqlAvailabilityGroup>();
		/// <summary>
		/// The same object goes into WorkflowContext before its fields are filled, so the copied
		/// user name, passphrase and mode are still visible through the context.
		/// </summary>
		private SmAuth _smLoggedInUserAuth = new SmAuth();
		/// <summary>
		/// Chooses both the activity set in Initialize and whether UpdateDiscoveryResults reports
		/// databases or instances and groups.
		/// </summary>
		private bool bDiscoveryForBackup = false;
		/// <summary>
		/// Maps an instance name to the Auth of the first request object that names it; later
		/// objects for the same instance are ignored.
		/// </summary>
		private Dictionary<string, SmAuth> dic_SmAuthVsSmobject = new Dictionary<string, SmAuth>();
		/// <summary>
		/// These three lists stay null unless PerformClusterEnumeration runs on a cluster node and
		/// the matching WMI query succeeds.
		/// </summary>
		private List<SMClusterResource> lstAgResources;
		private List<SMClusterResource> lstFciNetWork;
		private List<SMClusterResource> lstFciInstance;
		/// <summary>
		/// Replaced as a whole through the out argument of BuildFailOverClusteredInstance; stays
		/// empty on non-cluster nodes.
		/// </summary>
		public List<SmSQLServerInstance> fciInstances = new List<SmSQLServerInstance>();

		public SmResourceResult DiscoverResource(SmDiscoverResourcesRequest request)
		{
			LogManager.Log(eLogLevel.Info, "Start " + MethodBase.GetCurrentMethod().Name);
			HostName = Dns.GetHostName();
			// Contains is case-sensitive. For example, with local name NODE1 and requested host
			// sqlclus.example.local, the check fails, so the short cluster name is used instead.
			if ((request.HostEx != null) && (!string.IsNullOrEmpty(request.HostEx.HostName)) && (!request.HostEx.HostName.Contains(HostName)))
			{
				HostName = GaldaLor.SnapManager.SmSqlHelper.HostNameFromFqdn(request.HostEx.HostName);
				LogManager.Log(eLogLevel.Info, " Windows Cluster Name = " + HostName);
			}
			if ((request.UserOperationContext.User.Auth == null) || (request.UserOperationContext.User.Auth.AuthMode != SmAuthMode.Windows))
			{
				throw new ArgumentException("Invalid Input: request is not valid ");
			}
			// Must come before Initialize, which hands lstAgResources and fciInstances to the
			// activity constructors.
			PerformClusterEnumeration(request.UserOperationContext.User.Auth);
			Initialize(request);
			Execute(request);
			// Update the Results
			var sqlDiscoveryResult = new SmResourceResult();
			sqlDiscoveryResult.PluginCode = SmPluginCode.SMSQL;
			if (request.HostEx == null)
			{
				throw new NullReferenceException("The HostEx parameter is null");
			}
			UpdateDiscoveryResults(sqlDiscoveryResult, request.HostEx.HostName);
			LogManager.Log(eLogLevel.Info, "End " + MethodBase.GetCurrentMethod().Name);
			return sqlDiscoveryResult;
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		public override void Initialize(SmRequest request)
		{
			LogManager.Log(eLogLevel.Info, "Start Initializing SmSql Discovery...");
			var sqlDiscoveryRequest = request as SmDiscoverResourcesRequest;
			if (sqlDiscoveryRequest == null)
			{
				throw new ArgumentException("Request must be of SmDiscoverResourcesRequest type");
			}
			// Runs before the auth fields are copied; the copy still reaches the context because
			// _smLoggedInUserAuth is shared by reference.
			IntializeWorflowContext(request);
			if (request.UserOperationContext.User.Auth != null)
			{
				_smLoggedInUserAuth.UserName = request.UserOperationContext.User.Auth.UserName;
				_smLoggedInUserAuth.Passpharse = request.UserOperationContext.User.Auth.Passpharse;
				_smLoggedInUserAuth.AuthMode = request.UserOperationContext.User.Auth.AuthMode;
			}
			bDiscoveryForBackup = IsDiscoveryForBackup(request);
			// For backup, the request's own instances and databases seed the lists and only
			// database discovery is queued, so no instance or cluster discovery happens.
			if (bDiscoveryForBackup)
			{
				InitializeResources(sqlDiscoveryRequest.ResourceInfo[0]);
				Activities.Add(new DiscoverSqlDatabases());
				return;
			}
			// Only the first ResourceInfo entry is read, so ResourceInfo must hold at least one
			// entry.
			LogUtility.WriteLog(eLogLevel.Info, "Initialisze Request : Resource Count : ", sqlDiscoveryRequest.ResourceInfo[0].Resources.Count);
			if (sqlDiscoveryRequest.ResourceInfo[0].Resources.Count > 0)
			{
				UpdateSmAuthSmObjectDetails(sqlDiscoveryRequest.ResourceInfo[0].Resources);
			}
			string nodeName = string.Empty;
			bool thisNodeIsClusterNode = SMOHelper.IsClusterNode(out nodeName);
			// Chooses the cluster activity when this machine is a cluster node and its name
			// differs, ignoring case, from the short name of the requested host. NODE1 asked about
			// SQLCLUS takes the cluster path, while NODE1 asked about node1.example.local takes
			// the local instance path.
			if (thisNodeIsClusterNode && !string.IsNullOrEmpty(request.HostEx.HostName) && string.Compare(Dns.GetHostName(), SmSqlHelper.HostNameFromFqdn(sqlDiscoveryRequest.HostEx.HostName), StringComparison.CurrentCultureIgnoreCase) != 0)
			{
				Activities.Add(new DiscoverClusterSqlResources(lstAgResources, fciInstances));
			}
			else
			{
				Activities.Add(new DiscoverSqlInstaces(lstAgResources, fciInstances));
			}
			// Database discovery is queued after instance discovery in both non-backup branches.
			Activities.Add(new DiscoverSqlDatabases());
		}

		private void UpdateSmAuthSmObjectDetails(List<SmObject> resources)
		{
			LogUtility.WriteLog(eLogLevel.Info, "Start : " + MethodBase.GetCurrentMethod().Name);
			// Instances are keyed by Name and databases by SQLInstance; whichever object for a
			// given instance comes first supplies its Auth.
			resources.ForEach(res => 
			{var smSqlinstances = res as SmSQLServerInstance;
				var smSqlDb = res as SmSqlDb;
				if (null != smSqlinstances && (!dic_SmAuthVsSmobject.ContainsKey(smSqlinstances.Name)))
				{
					dic_SmAuthVsSmobject.Add(smSqlinstances.Name, smSqlinstances.Auth);
				}
				else if (null != smSqlDb && (!dic_SmAuthVsSmobject.ContainsKey(smSqlDb.SQLInstance)))
				{
					dic_SmAuthVsSmobject.Add(smSqlDb.SQLInstance, smSqlDb.Auth);
				}
			});
			LogUtility.WriteLog(eLogLevel.Info, "End : " + MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// Initializes the worflow context.
		/// </summary>
		private void IntializeWorflowContext(SmRequest request)
		{
			WorkflowContext[SmSqlHelper.HOSTNAME] = HostName;
			WorkflowContext[SmSqlHelper.SQLINSTANCES] = sqlInstances;
			WorkflowContext[SmSqlHelper.DATABASES] = sqlDbs;
			WorkflowContext[SmSqlHelper.AVAILABILITYGROUP] = availabilityGroups;
			WorkflowContext[SmSqlHelper.LOGGED_IN_USER_AUTH] = _smLoggedInUserAuth;
			WorkflowContext[SmSqlHelper.HOSTFQDN] = request.HostEx.HostName;
			WorkflowContext[SmSqlHelper.SMOBJECTvsSMAUTH] = dic_SmAuthVsSmobject;
		}

		/// <summary>
		/// Initializes the Resources
		/// </summary>
		private void InitializeResources(SmDiscoverResourceInfo resources)
		{
			LogManager.Log(eLogLevel.Info, "Start " + MethodBase.GetCurrentMethod().Name);
			resources.Resources.ForEach(objRes =>
			{
				var sqlInstance = objRes as SmSQLServerInstance;
				if (sqlInstance != null)
				{
					// Uses the instance name as its Id.
					sqlInstance.Id = sqlInstance.Name;
					if (sqlInstances != null)
					{
						sqlInstances.Add(sqlInstance);
					}
				}
				else
				{
					var sqlDb = objRes as SmSqlDb;
					if (sqlDb != null && sqlDbs != null)
					{
						// Databases supplied by the request are marked not selectable before they
						// are reported back.
						sqlDb.IsSelectable = false;
						sqlDbs.Add(sqlDb);
					}
				}
			});

			LogManager.Log(eLogLevel.Info, "End " + MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// Updates the SMCore Discovery results .
		/// </summary>
		public void UpdateDiscoveryResults(SmResourceResult sqlDiscoveryResult, string HostFQDN)
		{
			LogUtility.WriteLog(eLogLevel.Info, "Start " + MethodBase.GetCurrentMethod().Name);
			// One SMResult object is shared by every operation result added below.
			var result = new SMResult();

			if (bDiscoveryForBackup)
			{
				LogUtility.WriteLog(eLogLevel.Info, MethodBase.GetCurrentMethod().Name + " Update SqlDbs with Operation Result");
				var dbs = WorkflowContext[SmSqlHelper.DATABASES] as List<SmSqlDb>;
				// Groups by instance and then by database name, keeping the first of each. Two
				// entries for db1 on INST1 produce one result, while db1 on both INST1 and INST2
				// produces two.
				var dbqueryresult = from db in dbs
									group db by db.SQLInstance into g
									select new
									{
										Key = g.Key,
										value = g
									};
				foreach (var q in dbqueryresult)
				{
					IEnumerable<SmSqlDb> groupeddb = from db in q.value
													 group db by db.Name into Db
													 select Db.First();
					groupeddb.ForEach((db) =>
					{
						LogUtility.WriteLog(eLogLevel.Info, "The database that will be sent to SMCore db Name : " + db.Name + "SQL instance : " + db.SQLInstance);
						sqlDiscoveryResult.OperationResults.Add(new SmObjectOperationResult { Target = db, Result = result });
					});
				}
			}
			else
			{
				LogUtility.WriteLog(eLogLevel.Info, MethodBase.GetCurrentMethod().Name + " Update SQL Instances and AGs with Operation Result");
				// Failed casts give null, and null lists are skipped, so nothing is reported for
				// them.
				List<SmSQLServerInstance> smSQLServerInstances = WorkflowContext[SmSqlHelper.SQLINSTANCES] as List<SmSQLServerInstance>;
				List<SmSqlAvailabilityGroup> smSqlAvailabilityGroups = WorkflowContext[SmSqlHelper.AVAILABILITYGROUP] as List<SmSqlAvailabilityGroup>;
				if (smSQLServerInstances != null)
				{
					smSQLServerInstances.ForEach((inst) =>
				   {
					   sqlDiscoveryResult.OperationResults.Add(new SmObjectOperationResult { Target = inst, Result = result });
				   });
				}
				if (smSqlAvailabilityGroups != null)
				{
					smSqlAvailabilityGroups.ForEach(ag =>
					{
						sqlDiscoveryResult.OperationResults.Add(new SmObjectOperationResult { Target = ag, Result = result });
					});
				}
			}

			LogUtility.WriteLog(eLogLevel.Info, "End " + MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// Performs the Cluster Enumeration.
		/// </summary>
		public void PerformClusterEnumeration(SmAuth smAuth)
		{
			LogUtility.WriteLog(eLogLevel.Info, "Start " + MethodBase.GetCurrentMethod().Name);
			// Username and passphrase are both required here, on top of the Windows-mode check
			// done by the callers.
			if (smAuth == null || string.IsNullOrEmpty(smAuth.UserName) || string.IsNullOrEmpty(smAuth.Passpharse))
			{
				throw new ArgumentException("Invalid Input: request is not valid ");
			}
			string nodeName = string.Empty;
			bool thisNodeIsClusterNode = SMOHelper.IsClusterNode(out nodeName);
			// On a non-cluster node nothing is queried, leaving the resource lists null and
			// fciInstances unchanged.
			if (thisNodeIsClusterNode)
			{
				// The failover-instance and availability-group lookups are caught separately, so a
				// failure in one is logged as a warning without stopping the other.
				try
				{
					// Get all the Cluster Resources of Type Instance
					lstFciNetWork = SMWMIClusterWrapper.GetClusterResourcesOfTypeUsingCredentails(ResourceTypes._network, nodeName, smAuth.UserName, smAuth.Passpharse);
					lstFciInstance = SMWMIClusterWrapper.GetClusterResourcesOfTypeUsingCredentails(ResourceTypes._sqlserver, nodeName, smAuth.UserName, smAuth.Passpharse);

					SmSqlHelper.BuildFailOverClusteredInstance(lstFciNetWork, lstFciInstance, out fciInstances);
				}
				catch (Exception ex)
				{
					LogUtility.WriteLog(eLogLevel.Warning, "There are no FCI Instances in the Cluster. Exception Message : " + ex.Message);
				}

				// Get All the Cluster Resources of Type SQLAAG
				try
				{
					lstAgResources = SMWMIClusterWrapper.GetClusterResourcesOfTypeUsingCredentails(ResourceTypes._sqlAg, nodeName, smAuth.UserName, smAuth.Passpharse);
				}
				catch (Exception ex)
				{
					LogUtility.WriteLog(eLogLevel.Warning, "There are no Availability Groups in the Cluster. Exception Message : " + ex.Message);
				}
			}
			LogUtility.WriteLog(eLogLevel.Info, "End " + MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// Returns the Resource owners of the Clustered SQL objects.
		/// </summary>
		/// <param name="request">The Cluster resources owner of objects request.</param>
		public SmGetClusterResourcesOwnerResponse GetClusterResourceOwners(SmGetClusterResourcesOwnerRequest request)
		{
			LogUtility.WriteLog(eLogLevel.Info, "Start " + MethodBase.GetCurrentMethod().Name);
			var resp = new SmGetClusterResourcesOwnerResponse();
			var instanceNamesInNodes = new List<string>();
			if (request.UserOperationContext.User.Auth == null || request.UserOperationContext.User.Auth.AuthMode != SmAuthMode.Windows)
			{
				throw new ArgumentException("Invalid Input: request is not valid ");
			}
			LogUtility.WriteLog(eLogLevel.Info, "Perform Cluster Enumeration");
			PerformClusterEnumeration(request.UserOperationContext.User.Auth);
			LogUtility.WriteLog(eLogLevel.Info, "Extract the Databases from AvailabilityGroup if present");
			// The group databases are appended to request.Resources so their instances are
			// included in the name lookup and the databases themselves receive owner mappings.
			List<SmSqlDb> AgSqlDbs = ExtractSqlDbsFromAg(request);
			AgSqlDbs.ForEach(db => request.Resources.Add(db));
			instanceNamesInNodes = SmSqlHelper.GetInstancesFromSmObject(request);
			// Distinct uses ordinary case-sensitive string equality; it keeps each name once so
			// the Dictionary.Add calls in GetResourceOwnerMapping do not meet repeated keys.
			IEnumerable<string> distinctInstanceNames = instanceNamesInNodes.Distinct();
			var instanceVsOwnerMapping = GetResourceOwnerMapping(distinctInstanceNames, fciInstances);
			return UpdateHostGroupMapping(request, instanceVsOwnerMapping);			
		}

		/// <summary>
		/// Retrieves the Sql Databases from the AvailabilityGroup.
		/// </summary>
		public List<SmSqlDb> ExtractSqlDbsFromAg(SmGetClusterResourcesOwnerRequest request)
		{
			LogUtility.WriteLog(eLogLevel.Info, "Start " + MethodBase.GetCurrentMethod().Name);
			var AgSqlDbs = new List<SmSqlDb>();
			request.Resources.ForEach(res =>
			{
				var agGroup = res as SmSqlAvailabilityGroup;
				if (agGroup != null)
				{
					// Retrieve the list of databases from within the agGroup
					var policy = request.Policy.AppPolicies[0] as SmSqlPolicy;
					SmoDb instancetoConnect = null;
					foreach (SmSqlAvailabilityGroupReplica replica in agGroup.Replicas)
					{
						LogUtility.WriteLog(eLogLevel.Info, MethodBase.GetCurrentMethod().Name + "::SQL Instance " + replica.Name);
						// Each replica is tried in order with the caller's auth until one connects
						// and belongs to the group.
						instancetoConnect = new SmoDb(replica.Name, request.UserOperationContext.User.Auth);
						// Stops at the first replica that connects and reports membership in this
						// group. If none qualifies, instancetoConnect is null and the group's
						// databases are not queried.
						if (instancetoConnect.IsConnected() && instancetoConnect.IsPartOfAg(agGroup.Name))
						{
							break;
						}
						instancetoConnect = null;
					}
					if (instancetoConnect != null)
					{
						AgSqlDbs.AddRange((instancetoConnect.GetAvailabilityGroupDbs(agGroup, policy, request.UserOperationContext.User.Auth)));
					}
				}
			});
			return AgSqlDbs;
		}

		/// <summary>
		///	Retrieves the owning host for each instance specified.
		/// </summary>
		/// <param name="instanceNames">The SQL instances to return the owning host for.</param>
		public static Dictionary<string, string> GetResourceOwnerMapping(IEnumerable<string> instanceNames, List<SmSQLServerInstance> fciInstances) 
		{
			var instVsOwner = new Dictionary<string, string>();
			instanceNames.ForEach(instanceName =>
			{
				// The fallback owner is the ExtractName(instanceName, false) part of the instance
				// name, used when no failover instance matches.
				string instObjectName = SmSqlHelper.ExtractName(instanceName, true);
				string ownerNode = SmSqlHelper.ExtractName(instanceName, false);
				bool bfciFound = false;
				if (fciInstances != null)
				{
					fciInstances.ForEach(fci =>
					{
						instObjectName = SmSqlHelper.ExtractName(fci.Name, true);
						// Matching ignores case. An instance named like a discovered failover
						// instance takes that instance's Owner instead of the fallback from its
						// own name.
						if (instanceName.Equals(fci.Name, StringComparison.CurrentCultureIgnoreCase))
						{
							instVsOwner.Add(instanceName, fci.Owner);
							bfciFound = true;
						}
					});
				}
				if (!bfciFound)
				{
					instVsOwner.Add(instanceName, ownerNode);
				}
			});
			return instVsOwner;
		}


		/// <summary>
		/// Updates the host group mapping.
		/// </summary>
		/// <param name="request">The SmGetClusterResourcesOwnerRequest.</param>
		/// <param name="instVsOwner">The InstVsServer dictionary.</param>
		public static SmGetClusterResourcesOwnerResponse UpdateHostGroupMapping(SmGetClusterResourcesOwnerRequest request, Dictionary<string, string> instVsOwner)
		{
			var resp = new SmGetClusterResourcesOwnerResponse();
			string ownerNode = string.Empty;

			if (request != null && request.Resources != null)
			{
				request.Resources.ForEach(res => 
				{
					// Availability-group objects are neither instances nor databases, so they look
					// up the empty string and normally find no owner.
					string instanceNames = string.Empty;
					var instance = res as SmSQLServerInstance;
					if (instance != null)
					{
						instanceNames = instance.Name;
					}
					else
					{
						var database = res as SmSqlDb;
						if (database != null)
						{
							instanceNames = database.SQLInstance;
						}
					}
					// TryGetValue sets ownerNode to null for a missing key, so objects without a
					// mapped owner are skipped; ownerNode is reassigned for every object.
					instVsOwner.TryGetValue(instanceNames, out ownerNode);
					if (ownerNode == null)
					{
						return;
					}
					UpDateSmObjects(res, ownerNode, ref resp);
				});
			}
			// An empty response still returns normally, carrying an explanatory message.
			if (resp.HostResources.Count <= 0)
			{
				LogUtility.WriteLog(eLogLevel.Error, "No SQL objects found for the current operation");
				resp.Result._message = "No SQL objects found for the current operation";
			}
			return resp;
		}

		private static void UpDateSmObjects(SmObject res, string ownerNode, ref SmGetClusterResourcesOwnerResponse resp)
		{
			var bAddedSuccessuflly = false;
			// The first object always opens a new host mapping.
			if (resp.HostResources.Count <= 0)
			{
				var hostResourceMapping = new SmHostResourceMapping();
				hostResourceMapping.HostName = ownerNode;
				hostResourceMapping.AppObjects.Add(res);
				resp.HostResources.Add(hostResourceMapping);
				return;
			}
			// Every existing mapping whose host equals ownerNode, ignoring case, gets the object.
			// Owners NODE1, node1 and NODE2 therefore give two mappings, because a new one is only
			// made when none matches.
			var ownerResource = from re in resp.HostResources
								group re by re.HostName into resource
								select resource;
			ownerResource.ForEach(resource =>
			{
				resource.ForEach((res1) =>
				{
					if (res1.HostName.Equals(ownerNode, StringComparison.CurrentCultureIgnoreCase))
					{
						bAddedSuccessuflly = true;
						res1.AppObjects.Add(res);
					}
				});
			});
			if (!bAddedSuccessuflly)
			{
				var hostResourceMapping = new SmHostResourceMapping();
				hostResourceMapping.HostName = ownerNode;
				hostResourceMapping.AppObjects.Add(res);
				resp.HostResources.Add(hostResourceMapping);
			}
		}

		/// <summary>
		/// Validates if this is Discovery is for Backup 
		/// </summary>
		private static bool IsDiscoveryForBackup(SmRequest request)
		{
			// The context value is compared to "True" ignoring case; a missing context or a null
			// value means not for backup.
			if ((request.Context != null) && (request.Context["IsDiscoveryForBackup", Types._bool] != null))
			{
				return (string.Compare(request.Context["IsDiscoveryForBackup", Types._bool], true.ToString(), StringComparison.CurrentCultureIgnoreCase) == 0);
			}
			return false;
		}
	}
}
