// Stand-in for the asset server: the log of checked-in changes that clients read to refresh their caches
// (FindChanges*): every check-in, deletion and database change gets the next change number.
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Service;

namespace AFServerStandIn
{
    internal sealed partial class AssetServer
    {
        /// <summary>How many changes the log keeps; a client asking from before them refreshes fully.</summary>
        private const int KeptChanges = 20000;

        /// <summary>
        /// The changes under the parent (the system: all; a database: its objects) of a kind (255 all) since a
        /// change number (or, without one, since a time), at most numRequested; the number and time to ask from
        /// next time come back. Only checked-in changes are logged: a sandbox adds none.
        /// </summary>
        private dcObjectChange[] Changes(StoreData data, dcObjectIdentity parent, int numRequested, byte type, long sinceID, DateTime sinceTime, bool cookieOnly,
            out long returnID, out DateTime returnTime)
        {
            returnTime = DateTime.UtcNow;
            returnID = data.LastChangeID;
            if (cookieOnly)
                return new dcObjectChange[0];
            Guid databaseID = parent != null && (dcTopObjects)parent.Type == dcTopObjects.Database ? parent.ID : Guid.Empty;
            var found = data.Changes.Where(c =>
                    (sinceID > 0 ? c.ID > sinceID : c.Time > sinceTime)
                    && (databaseID == Guid.Empty || c.DatabaseID == databaseID)
                    && (type == (byte)dcTopObjects.All || (byte)c.Kind == type || (byte)StoreKind((dcTopObjects)type) == (byte)c.Kind))
                .ToList();
            if (numRequested > 0 && found.Count > numRequested)
            {
                found = found.Take(numRequested).ToList();
                returnID = found[found.Count - 1].ID;
                returnTime = found[found.Count - 1].Time;
            }
            return found.Select(c => new dcObjectChange
            {
                ID = c.ObjectID,
                Type = (byte)c.Kind,
                Change = (byte)c.Action,
                ChangeDate = c.Time,
                DatabaseID = c.DatabaseID,
                ParentID = c.ParentID,
            }).ToArray();
        }

        public dcObjectChange[] FindChanges(out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, DateTime sinceTime, bool searchSandBox)
        {
            long id;
            DateTime time = DateTime.MinValue;
            dcObjectChange[] result = Run(out err, false, (data, reply) => Changes(data, parentID, numRequested, type, 0, sinceTime, false, out id, out time));
            returnTime = time;
            return result;
        }

        public dcObjectChange[] FindChangesRID(out long returnID, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, DateTime sinceTime, bool searchSandBox)
        {
            long id = 0;
            DateTime time = DateTime.MinValue;
            dcObjectChange[] result = Run(out err, false, (data, reply) => Changes(data, parentID, numRequested, type, sinceID, sinceTime, false, out id, out time));
            returnID = id;
            returnTime = time;
            return result;
        }

        public dcObjectChange[] FindChangesRID2(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, bool searchSandBox)
        {
            // sinceSandboxID comes straight back as the next sandbox cookie and searchSandBox is
            // ignored, so the caller's own checked-out changes are never listed here; in the AF
            // SDK, FindChangedItems with searchSandbox set also reports the caller's checked-out
            // changes.
            returnSandboxID = sinceSandboxID;
            return FindChangesRID(out returnID, out returnTime, out err, clientVersion, parentID, numRequested, type, sinceID, sinceTime, searchSandBox);
        }

        public dcObjectChange[] FindChangesRID3(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, bool searchSandBox, bool fullSearch, bool cookieOnly)
        {
            long id = 0;
            DateTime time = DateTime.MinValue;
            dcObjectChange[] result = Run(out err, false, (data, reply) => Changes(data, parentID, numRequested, type, sinceID, sinceTime, cookieOnly, out id, out time));
            returnID = id;
            returnSandboxID = sinceSandboxID;
            returnTime = time;
            return result;
        }

        public dcObjectChange[] FindChangesRID4(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, out long[] uncommittedChanges, int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, bool searchSandBox, bool fullSearch, bool cookieOnly)
        {
            uncommittedChanges = null;
            return FindChangesRID3(out returnID, out returnSandboxID, out returnTime, out err, clientVersion, parentID, numRequested, type, sinceID, sinceSandboxID, sinceTime, searchSandBox, fullSearch, cookieOnly);
        }

        public dcObjectChange[] FindChangesRID5(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, out long[] returnUncommittedChanges, int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, long[] uncommittedChanges, bool searchSandBox, bool fullSearch, bool cookieOnly)
        {
            returnUncommittedChanges = null;
            return FindChangesRID3(out returnID, out returnSandboxID, out returnTime, out err, clientVersion, parentID, numRequested, type, sinceID, sinceSandboxID, sinceTime, searchSandBox, fullSearch, cookieOnly);
        }
    }
}
