using System;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Discovery;
using SnapDrive.Pelnetia.Core.Storage;
using System.ServiceModel;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
	// Get SnapshotDisconnectCloningStrategy
	public class SnapshotDisconnectCloningStrategyManager
	{
		/// <summary>
		/// When false, a flex-clone strategy is returned; when true, a sis-clone strategy.
		/// </summary>
		public static SnapshotDisconnectCloneStrategy GetCloningStrategy(bool useSisClone,
											  StorageSystemResourceGraphInfo graph,
											  SDSnapshotDisconnectRequest1 request)
		{
			if (!useSisClone)
			{
				return new SnapshotDisconnectFlexCloneStrategy(graph, request);
			}
			else
			{
				return new SnapshotDisconnectSisCloneStrategy(graph, request);
			}
		}
	}

	public class SnapshotDisconnectSisCloneStrategy : SnapshotDisconnectCloneStrategy
	{
		public SnapshotDisconnectSisCloneStrategy()
		{
			CloneVolumeMappingInfo = new StorageSystemVolumeMappingInfo();
			
			//Uninitialized response will sent succuessfully to agent side
			//code so need to initialize it here.
			response = new SDSnapshotDisconnectResponse1();
		}

		public SnapshotDisconnectSisCloneStrategy(StorageSystemResourceGraphInfo graph,
											 SDSnapshotDisconnectRequest1 request)
		{
			Graph = graph;
			Request = request;
			CloneVolumeMappingInfo = new StorageSystemVolumeMappingInfo();
			//Uninitialized response will sent succuessfully to agent side
			//code so need to initialize it here.
			response = new SDSnapshotDisconnectResponse1();
		}

		public override void RemoveClones()
		{
		}

		// Initialize the snapdisconnect info object.
		public override void InitializeSnapDisconnectInfo()
		{
			try
			{
				PelnetiaLogger.LogBeginFunction();

				// The status starts as success, so an empty or missing graph returns with a
				// success message and an empty volume map.
				response.Message = new SDMessage();
				response.Message.SDError = (int)SDError.Success;

				if (Graph == null || Graph.StorageSystemResourceGraph == null ||
					Graph.StorageSystemResourceGraph.Count() <= 0)
				{
					PelnetiaLogger.LogError("Error: Invalid resource graph");
					return;
				}

				// Group by per storage system.
				foreach (var storageSystem in Graph.StorageSystemResourceGraph)
				{
					var volumeMappingInfo = new VolumeMappingInfo();
					foreach (var resource in storageSystem.Value.ResourceGraph)
					{
						var storageSystemResource = resource.Value.GetStorageSystemResource();
						// Resources with no storage-side volume are left out of the volume map.
						if (storageSystemResource != null && storageSystemResource.Volume != null)
						{
							var volume = storageSystemResource.Volume;
							// If the volume is only a flexclone and not a sisclone, throw exception.
							if (volume.IsFlexClone.HasValue && volume.IsFlexClone == true)
							{
								string errmsg = String.Format(SDResources.SNAPDISCON_NOT_SISCLON, volume.ResourceName, resource.Value.HostResource.ResourceName);
								PelnetiaException ex = new PelnetiaException(errmsg);
								PelnetiaLogger.LogError(errmsg);
								throw ex;
							}
							//Add the input graph to the graph tree.
							volumeMappingInfo.AddResource(new RemoveVolumeInfo(volume), resource.Value.HostResource);
						}
					}
					//Map the volume to the storagesystem.
					CloneVolumeMappingInfo.StorageSystemVolumeMap.Add(storageSystem.Key, volumeMappingInfo);
				}
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
		}
	}
}
