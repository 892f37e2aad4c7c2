using System;
using System.Collections.Generic;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Service;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// The cache of the objects of one kind, as <see cref="AFObjectManager"/> reaches it without
    /// knowing the type.
    /// </summary>
    internal interface IAFObjectManager
    {
        AFObjectManager Manager { get; }
        PISystem PISystem { get; }

        void UpdateId(Guid oldId, Guid newId);
        AFObject FindAFObject(Guid id, Guid versionID);
        AFObject FindAFObject(AFObject contextObject, Guid id);
        AFObject FindAFObject(AFTime queryDate, Guid id);

        /// <summary>
        /// Adds every cached object with the ID, of all query dates, to the list.
        /// </summary>
        bool FindObjects(List<AFObject> list, Guid id);

        AFObject FindCheckedOutAFObject(Guid id, Guid versionID);
        void RemoveAFObject(AFObject item);
        void RemoveAFObject(AFObject item, AFTime startTime, AFTime endTime, bool raiseVersionChangeEvent = false);
        void UpdateCheckOutInfo(AFObject item);
        void AddRefreshObjectItem(List<AFObjectManager.AFRefreshObjectItem> refreshList, dcObjectChange dcItem);
        void ClearSecurity(AFDatabase database = null, AFSecurityItem securityItem = AFSecurityItem.Default, bool clearDependentObjects = true);
        void Clear();
        void CleanUp(bool removeDeleted, bool removeDatabaseObjects, AFDatabase database);
        void DumpAllTables(AFETWTraceBuffer buffer, bool checkTable);
    }
}
