using SMCoreContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using SnapDrive.Resources;
using ResourceType = SMCoreContracts.ResourceType;
namespace SnapDrive.Client.PSModule
{
    /// <summary>
    /// Common class for volumesplit or snapstart class
    /// </summary>
    public class SdVolumeSplitCmdlet : SdCmdlet
    {
        /// <summary>
        /// Gets or sets the Mounted Snapshots for which estimate of Split is requested
        /// Can be a string, or an object containing the colon-separated Mountpoint and VserverName in special instance of the method overload
        /// </summary>
        [Parameter(ParameterSetName = "Path", Mandatory = true, ValueFromPipelineByPropertyName = true, HelpMessage =
           "Comma separated list of mounted snapshots for which to get the estimate of split(s). The following types are allowed " + 
           "string, 'SMCoreContracts.SDCIFSShare', 'SDStorageResource' of type 'SDSMBShare'")]
        [Alias("ids","AccessPoint")]
        public object[] Path { get; set; }

        /// <summary>
        /// Protected so that derived split cmdlets update the same flag that their status reporting
        /// uses.
        /// </summary>
        protected bool bOperationSuccess = true;

        protected override void BeginProcessing()
        {
            WriteDebug(string.Format("{0} begin processing",this.MyCmdletName));
            base.BeginProcessing();
        }

        protected override void EndProcessing()
        {
            WriteDebug(string.Format("{0} end processing", this.MyCmdletName));
            base.EndProcessing();

        }

        /// <summary>
        /// Helper method to validate volume split or snapstart cmdlet request.
        /// Throws terminating error if jobid, vservername are not populated.
        /// Dont add any validation for Path paramater, this will break backward compatibility.
        /// </summary>
        /// <param name="jobid"></param>
        /// <param name="vsserver"></param>
        protected void ValidateJobandStorageSystem(string[] jobid, string vsserver)
        {
            //console.exe volumesplit -jobid 1028 //no storage system name specified
            //console.exe volumesplit -storagesystem <name> //-jobid not specified
            if (jobid == null || (jobid.Count() <=0 || string.IsNullOrEmpty(vsserver)))
            {
                // Fails when there are no job ids or the storage system name is empty. The target
                // object is an empty string, not the cmdlet.
                ThrowTerminatingError(new ErrorRecord(new ArgumentException(SDResources.VOLUMESPLIT_REQUEST_INVALID),
                                                      SDResources.VOLUMESPLIT_REQUEST_INVALID,
                                                      ErrorCategory.InvalidArgument, string.Empty));
            }

            //jobid is a string array, make sure that all the ids are numeric
            decimal q = 0;

            foreach (string idstr in jobid)
            {
                // Each id only has to parse as a decimal, so values such as "1.5" or "-3" are
                // accepted.
                if (!Decimal.TryParse(idstr, out q))
                {
                    ThrowTerminatingError(new ErrorRecord(new ArgumentException(SDResources.VOLUMESPLIT_REQUEST_INVALID),
                                                          SDResources.VOLUMESPLIT_REQUEST_INVALID,
                                                          ErrorCategory.InvalidArgument, jobid));

                    // Unreachable after a throw; it would only end the loop early if
                    // ThrowTerminatingError returned.
                    break;
                }
            }
        }

        /// <summary>
        /// Get the list of SDStorageResources corresponding to the id supplied
        /// </summary>
        protected List<SDStorageResource> GetResources()
        {
            //Makes the Volumesplit command backward compatible with V2.1.x.
            if (Path == null || Path.Length <= 0)
            {
                // Null rather than an empty list means no Path was given; callers have to tell
                // this apart from an empty match.
                return(null);
            }

            // Resolves through the base class overload that takes the raw pipeline objects.
            List<SDStorageResource> storageResources = GetResources(Path);

            return storageResources;
        }

        protected void ValidatePath(List<SDStorageResource> storageResources)
        {
            // Both null and empty are terminating errors with the ObjectNotFound category.
            if (storageResources == null || storageResources.Count <= 0)
            {
                ThrowTerminatingError(new ErrorRecord(new ArgumentNullException(
                                                      SDResources.GETSDSNA_RESOURCESS_1),
                                                      SDResources.GETSDSNA_PLEASECHEC_2,
                                                      ErrorCategory.ObjectNotFound,
                                                      this));

                // Unreachable after ThrowTerminatingError; it only matters if that call returned.
                return;
            }

            foreach (SDStorageResource r in storageResources)
            {
                // both cifs and CSV resource 
                if (r.ResourceType != ResourceType.SDCSV && r.ResourceType != ResourceType.SDSMBShare)
                {
                    ThrowTerminatingError(new ErrorRecord(new ArgumentNullException(
                                                      SDResources.GETSDSNA_RESOURCESS_1),
                                                      SDResources.GETSDSNA_PLEASECHEC_2,
                                                      ErrorCategory.ObjectNotFound,
                                                      this));

                    return;
                }
            }
        }
    }
}
