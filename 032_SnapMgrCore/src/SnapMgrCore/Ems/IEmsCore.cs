/*
 * Declares the EMS contract: sending an EMS autosupport message, turning SVM names into UUIDs, and
 * requesting data collection.
 */
using System.Collections.Generic;
using SMCoreContracts;
using SMCoreContracts.Ems;

namespace SnapMgrCore.Ems
{
    public interface IEmsCore
    {
        SendEmsAutoSupportResponse SendEmsMessage(SendEmsAutoSupportRequest request);

        IEnumerable<string> GetSvmUuids(IEnumerable<string> svmNames);

        SmGetDataCollectionResponse GetDataCollection(SmGetDataCollectionRequest request);
    }
}
