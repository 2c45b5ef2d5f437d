/*
 * Request and response for the SnapMirror status of one volume. The request names the storage
 * system and the volume. The response holds a status message and a VolumeSnapmirrorStatus whose
 * nullable flags may stay unset.
 */
using System;

namespace SMCoreContracts
{
    public class VolumeSnapmirrorStatus
    {
        public Boolean? IsSource { get; set; }
        public Boolean? IsDestination { get; set; }
        public Boolean? IsTransferInProgress { get; set; }
        public Boolean? IsTransferBroken { get; set; }
        public string Volume { get; set; }
        public string Vserver { get; set; }
    }

    public class VolumeSnapmirrorStatusRequest : SmRequestBase
    {
        public string StorageSystem { get; set; }
        public string Volume { get; set; }

        public VolumeSnapmirrorStatusRequest() : base()
        {
        }

        public VolumeSnapmirrorStatusRequest(string storageSystem, string volume)
        {
            Volume = volume;
            StorageSystem = storageSystem;
        }
    }

    public class VolumeSnapmirrorStatusResponse: SmResponseBase
    {
        public VolumeSnapmirrorStatus VolumeSnapMirrorStatus { get; set; }
        public SDMessage Result { get; set; }

        /// <summary>
        /// Result starts as an empty message, while VolumeSnapMirrorStatus stays null until a
        /// caller sets it.
        /// </summary>
        public VolumeSnapmirrorStatusResponse() : base()
        {
            Result = new SDMessage();
        }
    }
}
