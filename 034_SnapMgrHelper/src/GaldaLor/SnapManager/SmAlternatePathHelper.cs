using System.Linq;
using System.Collections.Generic;
using SMCoreContracts;
using SnapMgrCoreResource;
using SnapMgrHelper;

namespace GaldaLor.SnapManager
{
    public class SmAlternatePathHelper
    {
        /// <summary>
        /// validates if alt path destinations for provided paths are all unique or not.
        /// sets an error on the result if an item is not unique.
        /// </summary>
        /// <param name="paths"></param>
        /// <returns></returns>
        public static SMResult ValidateDestinationPaths(List<SmAlternatePath> paths)
        {
            SMResult result = new SMResult();
            if (paths == null || !paths.Any())
            {
                result.Set(-1, "Invalid paths, cannot be null or empty.");
                return result;
            }

            //distinct paths
            if (paths != null)
            {
                // Comparison is case-insensitive, so "D:\Data" and "d:\data" count as one
                // destination. A null DestinationPath or Path throws here rather than failing the
                // result.
                int cout = paths.Select(item => item.DestinationPath.Path.ToLower()).Distinct().Count();
                // Any duplicate shrinks the distinct count, e.g. three entries with two alike give
                // 2 against 3 and set the error.
                if (paths.Count != cout)
                {
                    result.Set(-1, SnapMgrResourceAccessor.GetString(MessageConstants.ALTERNATE_PATH_RESTORE_PATH_VALIDATION_FAILED));
                }
            }
            return result;
        }

    }
}
