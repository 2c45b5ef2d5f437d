namespace SMCoreContracts
{
    using System;
    using System.Runtime.Serialization;
    
    [Serializable]
    [DataContract(Namespace = "")]
    public class SmDataPath
    {
        /// <summary>
        /// Gets or Sets the path for the filesystem to export
        /// </summary>
        [DataMember(Order = 0)]
        public string DataPath { get; set; }

        /// <summary>
        /// Declaring the one-argument constructor drops the implicit default, so this keeps
        /// parameterless creation available.
        /// </summary>
        public SmDataPath() { }

        public SmDataPath(string dataPath)
        {
            DataPath = dataPath;
        }

    }
}
