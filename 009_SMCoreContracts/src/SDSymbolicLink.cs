namespace SMCoreContracts
{
    using System;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// Link and Target are public fields; turning them into properties with the same names leaves
    /// the serialized form unchanged.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class SDSymbolicLink
    {
        /// <summary>
        /// Gets or Sets Link as relative path to Source Mount Point
        /// </summary>
        [DataMember(Order = 0)]
        public string Link;

        /// <summary>
        /// Gets or Sets Target as relative path to Source Mount Point
        /// </summary>
        [DataMember(Order = 1)]
        public string Target;
    }
}
