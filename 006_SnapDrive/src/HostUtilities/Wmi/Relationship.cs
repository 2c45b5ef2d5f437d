using System.Text.RegularExpressions;

namespace SnapDrive.HostUtilities.Wmi
{
    /// <summary>
    /// Generic association wrapper whose class name and namespace are taken from the wrapped
    /// object, so the static ClassName, ClassNamespace and ClassPath, which use a fresh instance,
    /// have no value for it.
    /// </summary>
    public class Relationship : WmiWrapper<Relationship>
    {
        /// <summary>
        /// The leading .* is greedy, so the match is the last quoted value in the path.
        /// </summary>
        private readonly Regex _idMatch = new Regex(@".*(""|')(.*)(""|')");

        private string GetIdFromPath(string path)
        {
            var match = _idMatch.Match(path);
            if (match.Success)
            {
                // The ID is in the second capture group
                return match.Groups[2].Value;
            }
            // Also returned when the path has no quotes; a null path makes Regex.Match throw
            // instead.
            return null;
        }

        private string _WmiClassName;
        public override string WmiClassName => _WmiClassName;

        private string _WmiClassNamespace;
        public override string WmiClassNamespace => _WmiClassNamespace;

        // Have to do initialization since ManagementObject props access will cause API calls and can possibly fail, so breaking this
        // into separate method. We do not want to recover from such errors, it is better to fail
        protected override void initialize()
        {
            GroupComponent = (string)WrappedObject["GroupComponent"];
            PartComponent = (string)WrappedObject["PartComponent"];

            // Set from the live object because this class has no fixed WMI class.
            _WmiClassName = WrappedObject.ClassPath.ClassName;
            _WmiClassNamespace = WrappedObject.ClassPath.NamespacePath;
        }

        public string GroupComponent { get; set; }

        public string PartComponent { get; set; }

        /// <summary>
        /// Identifier taken from the group component path: the text between its last two quote characters
        /// (double or single quotes), or null when the path holds no quoted value.
        /// </summary>
        public string GroupId => GetIdFromPath(GroupComponent);

        /// <summary>
        /// Same rule as GroupId, applied to the part component path.
        /// </summary>
        public string PartId => GetIdFromPath(PartComponent);
    }
}
