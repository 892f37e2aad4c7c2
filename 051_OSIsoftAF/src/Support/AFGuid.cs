using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Service;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Provides all GUID related helper functions, e.g. generating, testing.
    /// </summary>
    internal class AFGuid
    {
        private PISystem _system;
        private Dictionary<AFIdentity, NextIDItem> _nextIDDict = new Dictionary<AFIdentity, NextIDItem>();

        /// <summary>
        ///	Creates a new instance.
        /// </summary>
        /// <param name="system">System to which the AFGuid class instance belongs</param>
        public AFGuid(PISystem system)
        {
            _system = system;
        }

        /// <summary>
        /// Generates an analysis rule ID from the analysis ID and analysis rule ID.
        /// </summary>
        /// <param name="analysisID">The analysis ID.</param>
        /// <param name="analysisRuleID">The analysis rule ID.</param>
        public static Guid GenerateAnalysisRuleID(Guid analysisID, Guid analysisRuleID)
        {
            // Combining two IDs gives the same result every time for the same pair, so a child ID
            // can be recomputed from its parent and template.
            return dcServerCommon.GenerateID(analysisID, analysisRuleID, true);
        }

        public static Guid GenerateAttributeID(Guid elementID, Guid attrTemplateID)
        {
            return dcServerCommon.GenerateID(elementID, attrTemplateID, true);
        }

        public static Guid GenerateConnectionID(Guid sourceID, Guid destID)
        {
            return dcServerCommon.GenerateID(sourceID, destID);
        }

        public static Guid GenerateNotificationContactID(Guid notificationID, Guid contactDefinitionID)
        {
            return dcServerCommon.GenerateID(notificationID, contactDefinitionID, true);
        }

        /// <summary>
        /// Generates a notification contact ID from the contacts object.
        /// </summary>
        public static Guid GenerateNotificationContactID(AFNotificationContacts contacts, AFNotificationContactTemplate template)
        {
            Guid objectId;

            // The ID source is picked by priority: parent, then notification, then notification
            // template, and only as a last resort the template itself.
            if (contacts.Parent != null)
            {
                objectId = contacts.Parent.ID;
            }
            else if (contacts.Notification != null)
            {
                objectId = contacts.Notification.ID;
            }
            else if (contacts.NotificationTemplate != null)
            {
                objectId = contacts.NotificationTemplate.ID;
            }
            else
            {
                objectId = template.ID;
            }

            return dcServerCommon.GenerateID(objectId, template.ID, true);
        }

        public static Guid GenerateNotificationContentID(Guid notificationID, Guid templateContentID)
        {
            return dcServerCommon.GenerateID(notificationID, templateContentID, true);
        }

        /// <summary>
        /// Generates a notification rule subscriber ID from the subscribers object.
        /// </summary>
        public static Guid GenerateNotificationRuleSubscriberID(AFNotificationRuleSubscribers subscribers, AFNotificationContactTemplate template)
        {
            Guid objectID;

            if (subscribers.Parent != null)
            {
                objectID = subscribers.Parent.ID;
            }
            else if (subscribers.NotificationRule != null)
            {
                objectID = subscribers.NotificationRule.ID;
            }
            else if (subscribers.NotificationRuleTemplate != null)
            {
                objectID = subscribers.NotificationRuleTemplate.ID;
            }
            else
            {
                objectID = template.ID;
            }

            return dcServerCommon.GenerateID(objectID, template.ID, true);
        }

        /// <summary>
        ///     Determines whether the specified ID is a system reference type ID.
        /// </summary>
        /// <param name="databaseID">The database ID.</param>
        /// <param name="id">The reference type ID to test.</param>
        /// <returns>
        ///     Returns <c>true</c> if the ID is a system reference type ID;
        ///     otherwise, <c>false</c>.
        /// </returns>
        public static bool IsSystemReferenceTypeID(Guid databaseID, Guid id)
        {
            // Only the first half of the bytes (0 to 7) is compared, so any ID that shares that
            // half with the database ID counts.
            return TestParentID(databaseID, id);
        }

        /// <summary>
        ///     Returns the specified ID if it's not a system reference type ID.  Otherwise,
        ///     a global ID is returned.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <param name="id">The ID to test.</param>
        /// <returns>Either the specified ID or a global ID representing the system reference type ID.</returns>
        public static Guid SystemReferenceTypeIDToID(AFDatabase database, Guid id)
        {
            if (AFReferenceType.IsSystemID(id))
            {
                // convert this guid to something that we can use
                return dcServerCommon.GenerateID(database.ID, id);
            }

            return id;
        }

        /// <summary>
        ///     Gets the local system reference type ID for the specified ID.
        /// </summary>
        /// <remarks>
        ///     If the ID was generated on the full AF server, then
        ///     it may not match the local ID used by this machine.  Check the database
        ///     ID to determine if the reference type is a system ID or not.  If it is,
        ///     call this method to covert the ID to the local system ID.
        /// </remarks>
        /// <param name="id">The system reference type ID value.</param>
        /// <returns>
        ///     Either the specified <paramref name="id" /> or the appropriate local system
        ///     ID for the type.
        /// </returns>
        public static Guid IDToSystemReferenceTypeID(Guid id)
        {
            // Only the last eight bytes are compared, so an ID from a server whose first half
            // differs still maps to the local system ID.
            if (TestChildID(dcServerCommon.ReferenceTypeParentChildID, id))
            {
                return dcServerCommon.ReferenceTypeParentChildID;
            }

            if (TestChildID(dcServerCommon.ReferenceTypeCompositionID, id))
            {
                return dcServerCommon.ReferenceTypeCompositionID;
            }

            if (TestChildID(dcServerCommon.ReferenceTypeWeakID, id))
            {
                return dcServerCommon.ReferenceTypeWeakID;
            }

            return id;
        }

        /// <summary>
        ///     Generates a new unique (sequential) GUID for the given identity.
        /// </summary>
        /// <param name="identity">Identity type for which the GUID is to be generated.</param>
        /// <param name="system">Current PI system we are connected to.</param>
        /// <returns>New GUID</returns>
        public static Guid NewGuid(AFIdentity identity, PISystem system = null)
        {
            switch (identity)
            {
                case AFIdentity.Analysis:
                case AFIdentity.Case:
                case AFIdentity.Element:
                case AFIdentity.Model:
                case AFIdentity.Notification:
                case AFIdentity.NotificationRule:
                case AFIdentity.NotificationRuleTemplate:
                    return NativeMethods.NewSequentialGuid();

                case AFIdentity.EventFrame:
                    // Event frames on servers below compatibility 2900050 take IDs from a block
                    // the server has reserved; newer servers, or a null system, get a sequential
                    // GUID made locally.
                    if (system != null && system.ServerCompatibilityNumber < 2900050)
                    {
                        return system.AFGuid.GetNextID(identity);
                    }
                    return NativeMethods.NewSequentialGuid();

                default:
                    return Guid.NewGuid();
            }
        }

        public static bool UpdateGuid(PISystem system, AFIdentity identity, out Guid newGuid)
        {
            if (identity == AFIdentity.EventFrame &&
                system != null &&
                system.ServerCompatibilityNumber < 2900050)
            {
                newGuid = system.AFGuid.GetNextID(identity);
                return true;
            }

            // False means no server-reserved ID applies, and newGuid is Guid.Empty.
            newGuid = Guid.Empty;

            return false;
        }

        public static Guid NewVersionGuid(PISystem system, AFIdentity identity)
        {
            switch (identity)
            {
                case AFIdentity.Element:
                case AFIdentity.Table:
                    return NativeMethods.NewSequentialGuid();

                default:
                    return Guid.NewGuid();
            }
        }

        public static Guid NewReferenceGuid(AFObject item)
        {
            AFIdentity identity = (item == null) ? AFIdentity.Unknown : item.Identity;

            if (identity == AFIdentity.Element)
            {
                return NativeMethods.NewSequentialGuid();
            }
            else
            {
                return Guid.NewGuid();
            }
        }

        private static bool TestChildID(Guid childID, Guid id)
        {
            // check if its in the child id's range
            byte[] childIDBytes = childID.ToByteArray();
            byte[] idBytes = id.ToByteArray();

            // Starts at the midpoint of the 16 bytes, so only bytes 8 to 15 take part.
            for (int iByte = (childIDBytes.Length / 2); iByte < childIDBytes.Length; iByte++)
            {
                if (idBytes[iByte] != childIDBytes[iByte])
                {
                    return false; // no match
                }
            }

            return true;
        }

        private static bool TestParentID(Guid parentID, Guid id)
        {
            // check if its in the parent id's range
            byte[] parentIDBytes = parentID.ToByteArray();
            byte[] idBytes = id.ToByteArray();

            for (int iByte = 0; iByte < (parentIDBytes.Length / 2); iByte++)
            {
                if (idBytes[iByte] != parentIDBytes[iByte])
                {
                    return false; // no match
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the next item id to be assigned from current block
        /// </summary>
        private Guid GetNextID(AFIdentity identity)
        {
            // One lock covers both the cache lookup and the server reservation, so two threads
            // never get the same key.
            lock (_nextIDDict)
            {
                NextIDItem nextid;

                if (_nextIDDict.TryGetValue(identity, out nextid))
                {
                    // access from cache, no network
                    if (nextid.BlockSize-- > 0)
                    {
                        Guid id = _system.ID;
                        long key = nextid.NextID++;
                        return dcServerCommon.Long2Guid(id, key);
                    }
                }

                // all requested ids have been allocated
                _system.SwitchToPrimary();

                long nextKey;
                using (AFSerialProxy p = _system.GetProxy(false))
                {
                    // The server reserves NextIDBlockSize keys starting at nextKey; this call
                    // hands out nextKey and caches the rest. For example, with a block of 100
                    // starting at 500, this returns 500, then keys 501 through 599 come from the
                    // cache.
                    nextKey = p.GetReservedKeys(identity, AFGlobalSettings.NextIDBlockSize);
                }

                nextid = new NextIDItem()
                {
                    BlockSize = AFGlobalSettings.NextIDBlockSize - 1,
                    NextID = nextKey + 1,
                };

                _nextIDDict[identity] = nextid;
                return dcServerCommon.Long2Guid(_system.ID, nextKey);
            }
        }

        /// <summary>
        /// Instance of this class holds next ID for an entity
        /// </summary>
        private class NextIDItem
        {
            /// <summary>
            /// Gets or sets the block size
            /// </summary>
            public int BlockSize { get; set; }

            /// <summary>
            /// Gets or sets the next id
            /// </summary>
            public long NextID { get; set; }
        }

        private static class NativeMethods
        {
            /// <summary>
            /// SEQUENTIAL GUID INTEROP
            /// </summary>
            [DllImport("rpcrt4.dll", SetLastError = true)]
            private static extern int UuidCreateSequential(out Guid guid);

            /// <summary>
            /// SEQUENTIAL GUID INTEROP
            /// </summary>
            internal static Guid NewSequentialGuid()
            {
                Guid guid;
                int hr;
                try
                {
                    hr = UuidCreateSequential(out guid);
                }
                catch (DllNotFoundException)
                {
                    // rpcrt4 is a Windows DLL (absent under Mono): a random GUID, as for a failed call.
                    return Guid.NewGuid();
                }
                // If UuidCreateSequential returns nonzero, it falls back to a random GUID, so
                // callers always get an ID but it may not be sequential.
                return (hr == 0) ? guid : Guid.NewGuid();
            }
        }
    }
}
