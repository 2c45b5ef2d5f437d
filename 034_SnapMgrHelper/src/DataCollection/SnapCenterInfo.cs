/*
 * Plain property bag holding a version string, counts of hosts, plugins, datasets, policies,
 * backups, clones, jobs and users, and per-plugin-type counts. It has no logic, and every value is
 * settable.
 */
namespace SnapMgrHelper.DataCollection
{
    public class SnapCenterInfo
    {
        public string Version { get; set; }

        public long Hosts { get; set; }

        public long Plugins { get; set; }

        public long Datasets { get; set; }

        public long Policies { get; set; }

        public long Backups { get; set; }

        public long Clones { get; set; }

        public long Jobs { get; set; }

        public long Users { get; set; }

        public long VscPlugins { get; set; }

        public long SmhvPlugins { get; set; }

        public long SdwPlugins { get; set; }

        public long SmsqlPlugins { get; set; }

        public long SmoPlugins { get; set; }

        public long SduPlugins { get; set; }

    }

}
