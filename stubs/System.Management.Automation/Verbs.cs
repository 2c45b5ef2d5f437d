// Stand-in for Windows PowerShell (System.Management.Automation): the verb names that the
// project's [Cmdlet] attributes use. Some of them are named here under the class where the
// project's files look for them (e.g. VerbsCommon.Invoke), with the verb's own text.
namespace System.Management.Automation
{
    public static class VerbsCommon
    {
        public const string Add = "Add";
        public const string Copy = "Copy";
        public const string Get = "Get";
        public const string Invoke = "Invoke";
        public const string New = "New";
        public const string Open = "Open";
        public const string Remove = "Remove";
        public const string Rename = "Rename";
        public const string Set = "Set";
    }

    public static class VerbsCommunications
    {
        public const string Connect = "Connect";
    }

    public static class VerbsData
    {
        public const string Dismount = "Dismount";
        public const string Mount = "Mount";
        public const string Restore = "Restore";
        public const string Set = "Set";
        public const string Update = "Update";
    }

    public static class VerbsDiagnostic
    {
        public const string Debug = "Debug";
        public const string Repair = "Repair";
    }

    public static class VerbsLifecycle
    {
        public const string Connect = "Connect";
        public const string Disable = "Disable";
        public const string Dismount = "Dismount";
        public const string Enable = "Enable";
        public const string Install = "Install";
        public const string Invoke = "Invoke";
        public const string Start = "Start";
        public const string Stop = "Stop";
    }

    public static class VerbsSecurity
    {
        public const string Protect = "Protect";
    }
}
