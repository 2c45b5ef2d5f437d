/*
 * Merges failures from a source list of per-object results into self, matching entries by target
 * Id, and returns a summary SMResult whose message has one line for each merged failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapMgrContracts;

namespace SnapMgrHelper
{
    public static class SmObjectOperationResultsExtension
    {
        /// <summary>
        /// Source entries that did not fail, or whose error code is in ignoreErrorCodes, are
        /// skipped. For a failed entry with a matching Id in self, the matched entry's error code
        /// is set to -1. Its message is then appended to if Failed() reports true, and replaced
        /// otherwise. An unmatched Id is logged and left out of the summary. A null source returns
        /// an empty result.
        /// </summary>
        public static SMResult CopyResults(this List<SmObjectOperationResult> self, List<SmObjectOperationResult> source, List<int> ignoreErrorCodes = null)
        {
            var result = new SMResult();
            if (source == null)
            {
                // No source, nothing to do
                return result;
            }

            // ToDictionary throws on duplicate target Ids in self, and every entry in self needs a
            // non-null Target.
            var operationResults = self.ToDictionary(item => item.Target.Id);

            var ignoreErrors = ignoreErrorCodes != null && ignoreErrorCodes.Any();

            foreach (var componentResult in source)
            {
                if (componentResult.Result != null && componentResult.Result.Failed())
                {
                    if (ignoreErrors && ignoreErrorCodes.Contains(componentResult.Result._errorCode))
                    {
                        // Ignore the error code...
                        continue;
                    }

                    SmObjectOperationResult opResult;
                    if (!operationResults.TryGetValue(componentResult.Target.Id, out opResult))
                    {
                        LogUtility.WriteLog("Unable to find element : " + componentResult.Target.Id);
                    }

                    // TryGetValue leaves opResult null on a miss, so this check skips unmatched
                    // entries after they have been logged.
                    if(opResult != null)
                    {
                        opResult.Result._errorCode = -1;
                        if (opResult.Result.Failed())
                        {
                            opResult.Result._message += componentResult.Result._message;
                        }
                        else
                        {
                            opResult.Result._message = componentResult.Result._message;
                        }

                        result._message += String.Format("Resource ({0}) failed with error ({1}).{2}",
                                                                componentResult.Target.Id,
                                                                componentResult.Result._message,
                                                                Environment.NewLine);
                    }
                }
            }
            return result;
        }
    }
}
