/*
 * Creates sis-clone LUNs from snapshots and then host resources for them, working in parallel over
 * the storage systems keyed in CloneMappingInfo. CreateClone walks each storage system's clone
 * map, assigns each LUN a new GUID-named path in its source volume, and asks the snapshot
 * management service to clone the source LUN from the recorded snapshot. CreateResources gives
 * each mapped resource to the strategy chosen for the request and stores the created resource on
 * its clone info. Both methods only read CloneMappingInfo, which the constructors set to an empty
 * map, so it must be filled before either is called.
 */
using System;
using System.Threading.Tasks;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Discovery;
using SnapDrive.Pelnetia.Core.Storage;
using System.ServiceModel;
using SnapDrive.Pelnetia.Common.Infrastructure;
using Utils = SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Configuration;

namespace SnapDrive.Pelnetia.Core
{
	public class SnapshotConnectSisCloneStrategy : SnapshotConnectCloneStrategy
	{
		public SnapshotConnectSisCloneStrategy()
		{
			CloneMappingInfo = new StorageSystemCloneMappingInfo();
		}

		/// <summary>
		/// Graph and Request are kept for the base strategy, and the parallel methods cast Request
		/// to SmRequestBase for every worker thread.
		/// </summary>
		public SnapshotConnectSisCloneStrategy(StorageSystemResourceGraphInfo graph, SDSnapshotConnectRequest1 request)
		{
			Graph = graph;
			Request = request;
			CloneMappingInfo = new StorageSystemCloneMappingInfo();
		}

		public override void CreateClone()
		{
			try
			{
				PelnetiaLogger.LogBeginFunction();

				Parallel.ForEach(CloneMappingInfo.StorageSystemCloneMap.Keys, storageSystem =>
					{
						// Parallel.ForEach bodies can run on pool threads, so the request is
						// stored in each thread's local storage before any service call.
						ThreadLocalStorage.SetSmRequestBase((SmRequestBase)Request); // Required by child tasks
						CloneMappingInfo cloneMappingInfo = null;
						bool getCloneMappingInfoResult = CloneMappingInfo.StorageSystemCloneMap.TryGetValue(storageSystem, out cloneMappingInfo);
						if (!getCloneMappingInfoResult || cloneMappingInfo == null)
						{
							PelnetiaLogger.LogError("CreateSisCloneLuns-CloneMappingInfo does not exist");
							return;
						}

						foreach (var resource in cloneMappingInfo.CloneMap.Keys)
						{
							ResourceCloneInfo cloneInfo = null;
							// Get the clone info object for the given resource
							bool getCloneInfoResult = cloneMappingInfo.CloneMap.TryGetValue(resource, out cloneInfo);
							if (!getCloneInfoResult || cloneInfo == null)
							{
								PelnetiaLogger.LogError("CloneInfo does not exist for resource");
								// This return leaves the whole lambda, so any remaining resources
								// of this storage system are not cloned.
								return;
							}
							PelnetiaLogger.LogTrace("Creating sis-clone");

							string storage_Snapshot_Guid = cloneInfo.SnapLocator.SnapshotName;
							string sourceVolName = Utils.PathUtils.GetVolumeNameFromLunPath(cloneInfo.StorageSystemLUN.LunPath);
							string sourceLunName = Utils.PathUtils.GetLunNameFromLunPath(cloneInfo.StorageSystemLUN.LunPath);

							//Generate a unique lun name
							string flexCloneLunName = String.Format("{0}{1}{2}.rws", "{", Guid.NewGuid().ToString(), "}");
							
							// With sourceVolName "vol1", the path becomes "/vol/vol1/{guid}.rws".
							// The clone stays in the source volume, and the path is recorded even
							// if cloning below is skipped or fails.
							cloneInfo.NewStorageSystemLUN.LunPath = String.Format("/vol/{0}/{1}", sourceVolName, flexCloneLunName);
							string[] uncPath = { cloneInfo.StorageSystemLUN.LunPath };
							// The request is sent only when the source path is not a UNC path.
							bool uncPathToFenceOff = Utils.CifsShareUtils.CheckIfUncPaths(uncPath);
							if (!uncPathToFenceOff)
							{
								CreateCloneRequest createCloneRequest = new CreateCloneRequest(
									sourceVolName,
									sourceLunName,
									flexCloneLunName,
									storage_Snapshot_Guid,
									storageSystem);

								CreateCloneResponse createCloneResponse =
									StorageServiceProviderFactory.SnapshotMgmtServiceProvider.CreateClone(createCloneRequest);

								// A null response, a null result or any error other than Success
								// counts as a failure. It is logged and not thrown, so the other
								// resources still get cloned.
								if (createCloneResponse == null || createCloneResponse.Result == null || createCloneResponse.Result.SDError != SDError.Success)
								{
									PelnetiaLogger.LogError("Failed to create sis-clone: " + createCloneRequest.ToString());
									if (createCloneResponse != null && createCloneResponse.Result != null && !string.IsNullOrEmpty(createCloneResponse.Result.Message))
									{
										PelnetiaLogger.LogError(createCloneResponse.Result.Message);
									}
								}
							}
						} // resource
					});
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
		}


		public override void CreateResources()
		{
			try
			{
				PelnetiaLogger.LogBeginFunction();

				Parallel.ForEach(CloneMappingInfo.StorageSystemCloneMap.Keys, storageSystem =>
					{
						PelnetiaLogger.LogTrace(String.Format("Storage System:  {0}", storageSystem));

						// Get the clone mapping info for the storage system.
						CloneMappingInfo cloneMappingInfo = null;
						bool getCloneMappingInfoResult = CloneMappingInfo.StorageSystemCloneMap.TryGetValue(storageSystem, out cloneMappingInfo);
						if (!getCloneMappingInfoResult || cloneMappingInfo == null)
						{
							PelnetiaLogger.LogError("CloneMappingInfo does not exist for vserver");
							return;
						}

						// Resources within one storage system are also handled in parallel. Each
						// iteration writes only to its own cloneInfo, and the shared map is only
						// read.
						Parallel.ForEach(cloneMappingInfo.CloneMap.Keys, resource =>
						{
							ThreadLocalStorage.SetSmRequestBase((SmRequestBase)Request); // Required by child tasks

							SDStorageResource residualResource = null;
							ResourceCloneInfo cloneInfo = null;

							PelnetiaLogger.LogTrace(String.Format("Resource:  {0}", resource));

							//Get the clone info object for the given resource
							bool getCloneInfoResult = cloneMappingInfo.CloneMap.TryGetValue(resource, out cloneInfo);
							if (!getCloneInfoResult || cloneInfo == null)
							{
								PelnetiaLogger.LogError("CloneInfo does not exist for resource");
								return;
							}

							PelnetiaLogger.LogTrace("Invoking strategy::createresource ");

							// The strategy is chosen from the request for each resource. Its
							// result is kept on cloneInfo whether it succeeded or not, so callers
							// can inspect every outcome.
							cloneInfo.Result = SnapConnectStrategyManager.GetSnapConnectStrategy(Request).CreateResource(storageSystem, resource, cloneInfo, Request, out residualResource);

							// NewResource is set only on success (SDError 0) with a returned
							// resource, and otherwise keeps its earlier value.
							if (cloneInfo.Result != null &&
								cloneInfo.Result.SDError == 0 &&
								residualResource != null)
							{
								cloneInfo.NewResource = residualResource;
							}
							PelnetiaLogger.LogTrace("Invoking strategy::createresource - complete");

						});
					});
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
		}


		public override void RemoveFailedCloneVolumes()
		{
			try
			{
				PelnetiaLogger.LogBeginFunction();

				PelnetiaLogger.LogTrace("Not implemented yet.");
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
		}
	}
}
