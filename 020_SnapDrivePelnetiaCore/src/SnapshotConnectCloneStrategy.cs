/*
 * Runs a snapshot connect as a fixed sequence in which subclasses supply the storage-specific
 * steps. Execute first builds CloneMappingInfo from Graph and Request: one CloneMappingInfo per
 * storage system, holding a ResourceCloneInfo per resource. It then lets the connect strategy fill
 * in each clone description. The subclass creates clones and resources, GenerateResponse reads
 * each ResourceCloneInfo.Result into the reply, and failed clone volumes are removed only when
 * that reply is not a success. A resource counts as connected only if some step set its Result to
 * success.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SnapDrive.Pelnetia.Core
{
    public abstract class SnapshotConnectCloneStrategy
    {
        /// <summary>
        /// Input graph keyed by storage system name; InitializeSnapConnectInfo only reads it.
        /// </summary>
        public StorageSystemResourceGraphInfo Graph { get; set; }
        /// <summary>
        /// Output of InitializeSnapConnectInfo and shared state for the subclass steps and
        /// GenerateResponse. Both constructors create it, so it starts empty rather than null.
        /// </summary>
        public StorageSystemCloneMappingInfo CloneMappingInfo { get; set; }
        public SDSnapshotConnectRequest1 Request { get; set; }
        /// <summary>
        /// Leaves Graph and Request null. Both must be assigned before Execute, since
        /// GenerateResponse reads Request without a check.
        /// </summary>
        public SnapshotConnectCloneStrategy()
        {
            CloneMappingInfo = new StorageSystemCloneMappingInfo();
        }
        public SnapshotConnectCloneStrategy(StorageSystemResourceGraphInfo graph,SDSnapshotConnectRequest1 request)
        {
            this.Graph = graph;
            this.Request = request;
            CloneMappingInfo = new StorageSystemCloneMappingInfo();
        }

        /// <summary>
        /// Subclass steps, called by Execute in the order CreateClone, CreateResources;
        /// RemoveFailedCloneVolumes runs only after a non-success response.
        /// </summary>
        public abstract void CreateClone();
        public abstract void CreateResources();
        public abstract void RemoveFailedCloneVolumes();

        #region templatemethod

        /// <summary>
        /// There is no catch, so an exception from any step skips cleanup and propagates. A failed
        /// response is not thrown; it is returned after RemoveFailedCloneVolumes.
        /// </summary>
        public SDSnapshotConnectResponse1 Execute()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SDSnapshotConnectResponse1 connectResponse = null;

                PelnetiaLogger.LogTrace("Initializing Snap connect info");
                InitializeSnapConnectInfo();

                PelnetiaLogger.LogTrace("Creating clone");
                CreateClone();

                PelnetiaLogger.LogTrace("Creating resources");
                CreateResources();

                PelnetiaLogger.LogTrace("Generating response");
                connectResponse= GenerateResponse();

                if (connectResponse.Message.SDError != SDResult.SA_SUCCESS)
                {
                    PelnetiaLogger.LogTrace("Removing failed clones");
                    RemoveFailedCloneVolumes();
                }
                
                return connectResponse;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        /// <summary>
        /// Works in two passes. The first registers every resource's volume, with the request's
        /// clone-name prefix, in its storage system's VolumeMappingInfo and creates the resource's
        /// ResourceCloneInfo. The second starts only once every system is registered; it looks each
        /// volume up again to get its CloneVolumeInfo and passes that to the strategy's
        /// UpdateCloneResource.
        /// </summary>
        public void InitializeSnapConnectInfo()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // A missing or empty graph is logged and leaves the clone map empty; Execute still
                // carries on, and GenerateResponse then finds no resources to report.
                if (Graph == null || Graph.StorageSystemResourceGraph == null || Graph.StorageSystemResourceGraph.Count() <= 0)
                {
                    PelnetiaLogger.LogError("Error: Invalid resource graph");
                    return;
                }
                foreach (KeyValuePair<string, ResourceGraphInfo> item in Graph.StorageSystemResourceGraph)
                {
                    CloneMappingInfo cloneMappingInfo = new CloneMappingInfo();
                    
                    //Iterate through each resource and map to its volume information
                    foreach (KeyValuePair<SDStorageResource, SDStorageObjectGraph> resourcePair in item.Value.ResourceGraph)
                    {
                        SnapshotLocator sl = Request.GetSnapLocator(resourcePair.Key);
                        // The prefix comes from the request and is the same for every resource.
                        string cloneVolumePrefix = Request.SnapshotConnectParams.PrefixForVolumeCloneName;
                        ISDStorageSystemResource resourceSSR = resourcePair.Value.GetStorageSystemResource();
                        cloneMappingInfo.VolumeMappingInfo.AddVolume(resourceSSR, sl, cloneVolumePrefix);

                        ResourceCloneInfo rci = new ResourceCloneInfo(resourcePair.Key, resourceSSR, sl);
                        cloneMappingInfo.CloneMap[resourcePair.Key] = rci;
                    }

                    this.CloneMappingInfo.StorageSystemCloneMap.Add(item.Key, cloneMappingInfo);
                }

                //call UpdateCloneResource to update clone information
                foreach (KeyValuePair<string, CloneMappingInfo> item in this.CloneMappingInfo.StorageSystemCloneMap)
                {
                    foreach (KeyValuePair<SDStorageResource, ResourceCloneInfo> pair in item.Value.CloneMap)
                    {
                        string volumeName = pair.Value.StorageResource.Volume.Name;
                        CloneVolumeInfo cloneVolumeInfo = item.Value.VolumeMappingInfo.GetCloneVolumeInfo(volumeName);
                        // The strategy is chosen anew for each resource but only from the
                        // request's first snapshot, so all resources get the same strategy type.
                        SnapConnectStrategyManager.GetSnapConnectStrategy(Request).UpdateCloneResource(pair.Value, cloneVolumeInfo, Request);
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        //After executing each clone step, the clone status is appended to this response, 
        // after all steps are executed, this response is sent back to the client 
        public SDSnapshotConnectResponse1 GenerateResponse()
        {
            try
            {
                string aggregatedMessage = string.Empty;

                PelnetiaLogger.LogBeginFunction();
                SDSnapshotConnectResponse1 generatedResponse = new SDSnapshotConnectResponse1();
                generatedResponse.Message = new SDMessage();
                // The response starts as success and is switched to SA_FAILED by the first failed
                // resource; it never switches back.
                generatedResponse.Message.SDError = SDResult.SA_SUCCESS;
                // Only the first snapshot is reported as the source, and its name is used in every
                // failure message.
                generatedResponse.ConnectedFromSnapshot = this.Request.SnapshotConnectParams.SnapshotToConnect[0];

                List<ConnectedResource1> connectedResourceList = new List<ConnectedResource1>();

                string nameOfTheSnapshotFromWhichWeCloned = 
                    this.Request.SnapshotConnectParams.SnapshotToConnect[0].SnapshotName;

                foreach (KeyValuePair<string, CloneMappingInfo> item in this.CloneMappingInfo.StorageSystemCloneMap)
                {
                    
                    PelnetiaLogger.LogTrace(string.Format("Storage system: {0}", item.Key));

                    foreach (KeyValuePair<SDStorageResource, ResourceCloneInfo> pair in item.Value.CloneMap)
                    {
                        PelnetiaLogger.LogTrace(string.Format("Resource: {0}", pair.Key));

                        // A null Result counts as failure, so resources that no step reached are
                        // reported as failed.
                        if (pair.Value.Result != null && 
                            pair.Value.Result.SDError == SDResult.SA_SUCCESS)
                        {
                            ConnectedResource1 connectedResource = new ConnectedResource1();
                            connectedResourceList.Add(connectedResource);
                            connectedResource.StorageResourceMapping = new StorageResourceMapping1();
                            connectedResource.StorageResourceMapping.OriginalStorageResource = pair.Key;

                            if (pair.Value.NewResource != null)
                            {
                                PelnetiaLogger.LogTrace(string.Format("NewResource: {0}",
                                    connectedResource.StorageResourceMapping.NewStorageResource));
                            }
                            
                            PelnetiaLogger.LogTrace(string.Format("snap connect successful - [Resource: {0}]", pair.Key));
                            // The new resource is whatever the strategy stored in NewResource; it
                            // may be null, which is still reported as connected.
                            connectedResource.StorageResourceMapping.NewStorageResource = pair.Value.NewResource;
                        }
                        else if (pair.Value.Result == null ||
                                    pair.Value.Result.SDError != SDResult.SA_SUCCESS)
                        {
                            string errorString = string.Empty;
                            generatedResponse.Message.SDError = SDResult.SA_FAILED;

                            // Each failure line starts with the formatted
                            // SNAPCONNECT_RESOURCES_FAILED text for the resource and snapshot
                            // name. It is followed by any message already on the response and then
                            // by the step's own result message.
                            errorString += string.Format(SDResources.SNAPCONNECT_RESOURCES_FAILED, pair.Key.ToString(), nameOfTheSnapshotFromWhichWeCloned );
                            
                            if (string.IsNullOrEmpty(generatedResponse.Message.Message) == false)
                            {
                                errorString += " " + generatedResponse.Message.Message;
                            }

                            if ((pair.Value.Result != null) && (pair.Value.Result.Message != null))
                            {
                                errorString += " " + pair.Value.Result.Message;

                                //for connecting FlexGroup
                                if (pair.Value.Result.Message.ToLower().Contains("aggregate")
                                    && pair.Value.Result.Message.ToLower().Contains("does not exist"))
                                {
                                    string infoMessage = string.Format(SDResources.SNAPCONNECT_AGGR_NOT,
                                        pair.Value.StorageSystemDirectory.Volume.Name,
                                        pair.Value.StorageSystemDirectory.Volume.Vserver);
                                    errorString += " " + infoMessage;
                                }
                            }

                            PelnetiaLogger.LogError(string.Format("Snap connect failed - [Resource: {0}]", pair.Key));
                            PelnetiaLogger.LogError(errorString);

                            // Each failure goes on its own line in the aggregated text.
                            aggregatedMessage += errorString;
                            aggregatedMessage += Environment.NewLine;
                        }
                    }
                }

                // ConnectedResources is set only when at least one resource succeeded; otherwise
                // it stays at its default.
                if (connectedResourceList != null && connectedResourceList.Count() > 0)
                {
                    generatedResponse.ConnectedResources = connectedResourceList.ToArray();
                }

                if (generatedResponse.Message.SDError != SDResult.SA_SUCCESS)
                {
                    // The final message is the SNAPCONNECT_FAILED text followed directly by the
                    // per-resource lines, with no separator between them.
                    generatedResponse.Message.Message = SDResources.SNAPCONNECT_FAILED;
                    //Add the individual message
                    generatedResponse.Message.Message += aggregatedMessage;

                    PelnetiaLogger.LogError(generatedResponse.Message.Message);
                }
                else
                {
                    PelnetiaLogger.LogTrace("Snapconnect - successful!");
                }

                return generatedResponse;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
        #endregion
    }
}
