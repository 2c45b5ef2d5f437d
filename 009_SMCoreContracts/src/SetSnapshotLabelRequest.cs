/*
 * Request to set a snapshot's label, optionally naming the snapshot by locator, with base request
 * data passed to SmRequestBase.
 */
using System;
using System.Runtime.Serialization;

namespace SMCoreContracts
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class SetSnapshotLabelRequest : SmRequestBase
    {
        [DataMember]
        public SnapshotLocator SnapLocator { get; set; }
        [DataMember]
        public string Label { get; set; }

        public SetSnapshotLabelRequest()
            : base()
        {
        }

        /// <summary>
        /// This overload leaves SnapLocator null and sets only the label and the base request data.
        /// </summary>
        public SetSnapshotLabelRequest(string label, SmRequestBase smRequestBase)
            : base(smRequestBase)
        {
            Label = label;
        }

        public SetSnapshotLabelRequest(SnapshotLocator snapLocator, string label, SmRequestBase smRequestBase)
            : base(smRequestBase)
        {
            SnapLocator = snapLocator;
            Label = label;
        }
    }
}
