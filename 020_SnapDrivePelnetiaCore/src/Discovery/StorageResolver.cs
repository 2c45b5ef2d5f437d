using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using VirtualizationAPI;
using Microsoft.Win32;

namespace SnapDrive.Pelnetia.Core.Discovery
{
	public abstract class StorageResolver
	{
		/// <summary>
		/// Returns the resource object graph for the given host resources.
		/// </summary>
		/// <param name="hostResources">The host resource for which the object graph has to be generated.</param>
		/// <returns>The corresponding storage resources in a Dictionary collection.</returns>
		public abstract Dictionary<SDStorageResource, SDStorageObjectGraph> GetResourceObjectGraphsForHostResources(IEnumerable<SDStorageResource> hostResources);
		/// <summary>
		/// Implementations receive the graph after the base lookup and may get null, because the
		/// public methods pass on whatever the lookup returned.
		/// </summary>
		public abstract void ResolveVirtualDiskStorageLayout(Dictionary<SDStorageResource, SDStorageObjectGraph> graph);
		/// <summary>
		/// Converts the given list of host resources into corresponding storage resources tree.
		/// </summary>
		/// <param name="hostResources">The host resources that needs to be converted.</param>
		/// <param name="getDetailedInfo">Should we collect more info</param>
		/// <returns>The storage resources in a Dictionary collection.</returns>
		public Dictionary<SDStorageResource, SDStorageObjectGraph> Convert(IEnumerable<SDStorageResource> hostResources, bool getDetailedInfo = false, bool getFlexCloneLevel = false)
		{
			PelnetiaLogger.LogBeginFunction();
			Dictionary<SDStorageResource, SDStorageObjectGraph> graph = null;
			try
			{
				graph = GetResourceObjectGraphsForHostResources(hostResources);
				if (getDetailedInfo)
				{
					// Detailed info is always resolved with the DataOnTap resolver, whatever the
					// OS type of the storage systems in the graph.
					var untieAndCloningInfoProvider = StorageFootprintResolverStrategy.GetStorageFootprintResolver(StorageSystemOSType.DataOntap);
					untieAndCloningInfoProvider.SetStorageDetailInfo(graph, getFlexCloneLevel);
				}
				ResolveVirtualDiskStorageLayout(graph);
			}
			catch (PelnetiaException manageabilityException)
			{
				PelnetiaLogger.LogError(String.Format("Convert caught exception. Error code: {0}. Details: {1} ", manageabilityException.ErrorCode, manageabilityException.Message));
			}
			catch (Exception ex)
			{
				PelnetiaLogger.LogError(String.Format("Convert caught exception. Details: {0} ", ex.Message));
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
			return graph;
		}


		/// <summary>
		/// Gets the Storage system resources for the corresponding host.
		/// </summary>
		/// <param name="hostName"> specify hostname to get the metadata info from the remote machine</param>
		/// <param name="storageSystems">The list of storage systems registered with the agent.</param>
		/// <param name="storageSystemOSType">The OS type of the storage systems in the list.</param>
		/// <param name="flashrayResourceObjectGraphs">The flash array resource object graphs, if any.</param>
		/// <returns>Dictionary collection of the storage resources for the host resources; there can be multiple luns across storage systems so this is an aggregation of them</returns>
		public Dictionary<SDStorageResource, SDStorageObjectGraph> GetResourceObjectGraphs(string hostName, IEnumerable<SDStorageSystemId> storageSystems,
			out StorageSystemOSType storageSystemOSType, out Dictionary<SDStorageResource, SDStorageObjectGraph> flashrayResourceObjectGraphs)
		{
			PelnetiaLogger.LogBeginFunction();
			Dictionary<SDStorageResource, SDStorageObjectGraph> graph = null;
			flashrayResourceObjectGraphs = null;
			// The out values are set before the try block so they are defined even when the lookup
			// throws. If that happens, the caller sees DataOnTap and a null flash array graph.
			storageSystemOSType = StorageSystemOSType.DataOntap;
			
			try
			{
				// The discovery method depends on the local machine's OS version, not on hostName:
				// Windows Server 2008 R2 uses VDS, and every other version uses SMAPI.
				if (WmiHelper.IsWS2008R2(Environment.MachineName))
				{
					graph = VdsToStorageResolver.GetResourceObjectGraphs(hostName, storageSystems, out storageSystemOSType, out flashrayResourceObjectGraphs);
				}
				else
				{
					graph = SmapiToStorageResolver.GetResourceObjectGraphs(hostName, storageSystems, out storageSystemOSType, out flashrayResourceObjectGraphs);
				}
				ResolveVirtualDiskStorageLayout(graph);
			}
			catch (PelnetiaException manageabilityException)
			{
				PelnetiaLogger.LogError(String.Format("GetResourceObjectGraphs caught exception. Error code: {0}. Details: {1} ", manageabilityException.ErrorCode, manageabilityException.Message));
			}
			catch (Exception ex)
			{
				PelnetiaLogger.LogError(String.Format("GetResourceObjectGraphs caught exception. Details: {0}", ex.Message));
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
			return graph;
		}
	}
}
