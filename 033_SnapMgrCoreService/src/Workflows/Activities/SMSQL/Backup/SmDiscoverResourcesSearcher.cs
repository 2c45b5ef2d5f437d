/*
 * Splits a list of discovered resources into successive groups of up to DatabasesPerGroup
 * selectable entries for SQL backup. Each call to Next resumes after the last visited resource. It
 * puts failed, non-selectable or excluded databases into NonSelectableResources, and untyped
 * targets into SelectableResources. Both lists are cleared at the start of each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SMCoreContracts;

namespace SnapMgrCoreService.Workflows.Activities.SMSQL.Backup
{
    class SmDiscoverResourcesSearcher
    {
        #region Members

        /// <summary>
        /// Position of the last visited resource; -1 means nothing has been visited yet.
        /// </summary>
        private int _index;

        #endregion

        #region Properties

        public int DatabasesPerGroup { get; private set; }

        public List<SmObjectOperationResult> Resources { get; private set; }

        public List<SmObjectOperationResult> SelectableResources { get; private set; }

        public List<SmObjectOperationResult> NonSelectableResources { get; private set; }

        public string SnapCenterDatabaseId { get ; private set; }

        #endregion

        public SmDiscoverResourcesSearcher(List<SmObjectOperationResult> resources, int databasesPerGroup, string snapCenterDatabaseId)
        {
            // An empty list or a group size of zero is rejected; snapCenterDatabaseId may be null
            // or blank.
            if (resources == null || resources.Any() == false || databasesPerGroup == 0)
            {
                throw new ArgumentException("Value cannot be null/zero or empty");
            }
            Resources = resources;
            DatabasesPerGroup = databasesPerGroup;

            SelectableResources = new List<SmObjectOperationResult>();
            NonSelectableResources = new List<SmObjectOperationResult>();
            SnapCenterDatabaseId = snapCenterDatabaseId;
            _index = -1;
        }

        public void Reset()
        {
            SelectableResources.Clear();
            NonSelectableResources.Clear();
        }

        public bool HasNext()
        {
            // True while at least one entry after _index has not been visited.
            return _index < Resources.Count - 1;
        }

        public bool Next()
        {
            // Reset clears only the two lists and does not rewind _index.
            Reset();

            if (HasNext() == false)
            {
                return false;
            }

            // Move to next resource
            while (++_index < Resources.Count)
            {
                // Search only valid databases
                if (Resources[_index].Result != null && Resources[_index].Result.Failed())
                {
                    // Entries whose prior result already failed are set aside without inspecting
                    // their target.
                    NonSelectableResources.Add(Resources[_index]);
                    continue;
                }

                // Targets that are not SmSqlDb are treated as selectable.
                var smSqlDb = Resources[_index].Target as SmSqlDb;
                if (smSqlDb == null)
                {
                    SnapMgrContracts.LogUtility.WriteLog("SmDiscoverResourcesSearcher - Default type found");
                    SelectableResources.Add(Resources[_index]);
                    continue;
                }

                // A blank id disables the exclusion. Otherwise the database whose id matches it,
                // ignoring case, is never selectable.
                bool snapCenterDb = !string.IsNullOrWhiteSpace(SnapCenterDatabaseId) && SnapCenterDatabaseId.Equals(smSqlDb.Id, StringComparison.CurrentCultureIgnoreCase);

                if (smSqlDb.IsSelectable == true && snapCenterDb == false)
                {
                    SelectableResources.Add(Resources[_index]);
                    // Stopping here leaves _index on the last selected entry, so the next call
                    // starts just after it. For example, with 5 valid databases and a group size
                    // of 2, the calls return indexes 0–1, then 2–3, then 4, and after that HasNext
                    // is false.
                    if (SelectableResources.Count == DatabasesPerGroup)
                    {
                        break;
                    }
                }
                else
                {
                    // The INVALID_RESOURCE text, formatted with the database id, is appended to
                    // the resource's own result. A new result is created first if there was none,
                    // so the message reaches the caller's list.
                    Resources[_index].Result = Resources[_index].Result ?? new SMResult();
                    Resources[_index].Result._message += string.Format(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("INVALID_RESOURCE"), smSqlDb.Id);
                    NonSelectableResources.Add(Resources[_index]);
                }
            }

            // Returns true once any entries were visited, even if no selectable resource was
            // found.
            return true;
        }
    }
}
