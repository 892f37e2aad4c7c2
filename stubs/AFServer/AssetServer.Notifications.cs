// Stand-in for the asset server: contacts (read only) and notification contact templates (of the system) and notifications (of a
// database) as stored objects, and models, which it keeps and hands out as the elements they are (the stand-in sends
// no notification: it keeps them, lists them and finds them by name).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using OSIsoft.AF.Service;

namespace AFServerStandIn
{
    internal sealed partial class AssetServer
    {
        #region Contacts

        /// <summary>A contact of the system by id or name (none for a user with no contact: null, as a server answers).</summary>
        public dcContact GetContact(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName)
        {
            return GetOne<dcContact>(out err, dcTopObjects.Contact, objectID, checkOut, machineName);
        }

        public dcContact[] GetContacts(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName)
        {
            return GetMany<dcContact>(out err, dcTopObjects.Contact, objectIDs, checkOut, machineName);
        }

        public int[] ApplyChangesContact(out dcServerError err, int clientVersion, dcContact[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.Contact, changed, deleted, machineName, false);
        }

        public int[] CheckInContact(out dcServerError err, int clientVersion, dcContact[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.Contact, changed, deleted, machineName, true);
        }

        /// <summary>The system's contacts whose name (or description) is like the query; no directory here.</summary>
        public dcContact[] FindContacts2(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, bool includeActiveDirectory)
        {
            return Run(out err, false, (data, reply) => data.Objects
                .Where(o => o.Kind == dcTopObjects.Contact && Visible(o, null) != null && Matches(Visible(o, null), queryString, fields))
                .Select(o => Present<dcContact>(o, Visible(o, null), null))
                .OrderBy(c => NameOf(c), StringComparer.OrdinalIgnoreCase).ToArray());
        }

        #endregion

        #region Notification contact templates

        public dcNotificationContactTemplate GetNotificationContactTemplate(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName)
        {
            return GetOne<dcNotificationContactTemplate>(out err, dcTopObjects.NotificationContactTemplate, objectID, checkOut, machineName);
        }

        public dcNotificationContactTemplate[] GetNotificationContactTemplates(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName)
        {
            return GetMany<dcNotificationContactTemplate>(out err, dcTopObjects.NotificationContactTemplate, objectIDs, checkOut, machineName);
        }

        public dcNotificationContactTemplateHeader[] GetNotificationContactTemplateHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs)
        {
            return GetHeaders<dcNotificationContactTemplateHeader>(out err, dcTopObjects.NotificationContactTemplate, objectIDs, null);
        }

        public int[] ApplyChangesNotificationContactTemplate(out dcServerError err, int clientVersion, dcNotificationContactTemplate[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.NotificationContactTemplate, changed, deleted, machineName, false);
        }

        public int[] CheckInNotificationContactTemplate(out dcServerError err, int clientVersion, dcNotificationContactTemplate[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.NotificationContactTemplate, changed, deleted, machineName, true);
        }

        public dcNotificationContactTemplateHeader[] GetNotificationContactTemplateList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query)
        {
            return ListOf<dcNotificationContactTemplateHeader>(out bFullUpdate, out returnTime, out err, dcTopObjects.NotificationContactTemplate, null, query);
        }

        public dcNotificationContactTemplateHeader[] FindNotificationContactTemplates(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query)
        {
            return FindOf<dcNotificationContactTemplateHeader>(out err, dcTopObjects.NotificationContactTemplate, null, query, t => Matches(t, queryString, fields));
        }

        #endregion

        #region Notifications

        public dcNotification GetNotification(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName)
        {
            return GetOne<dcNotification>(out err, dcTopObjects.Notification, objectID, checkOut, machineName);
        }

        public dcNotification[] GetNotifications(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName)
        {
            return GetMany<dcNotification>(out err, dcTopObjects.Notification, objectIDs, checkOut, machineName);
        }

        public dcNotificationHeader[] GetNotificationHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs)
        {
            return GetHeaders<dcNotificationHeader>(out err, dcTopObjects.Notification, objectIDs, null);
        }

        public int[] ApplyChangesNotification(out dcServerError err, int clientVersion, dcNotification[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.Notification, changed, deleted, machineName, false);
        }

        public int[] CheckInNotification(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcNotification[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            bCheckedInUOMDatabase = false;
            return Save(out err, dcTopObjects.Notification, changed, deleted, machineName, true);
        }

        public dcNotificationHeader[] GetNotificationList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query)
        {
            return ListOf<dcNotificationHeader>(out bFullUpdate, out returnTime, out err, dcTopObjects.Notification, parent, query, UnderTarget(parent));
        }

        public dcNotificationHeader[] FindNotifications(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query)
        {
            return FindOf<dcNotificationHeader>(out err, dcTopObjects.Notification, rootObject, query, n => Matches(n, queryString, fields));
        }

        public dcNotificationHeader[] FindNotificationsByElement(out dcServerError err, int clientVersion, dcObjectIdentity targetElement, dcQueryOptions query)
        {
            return FindOf<dcNotificationHeader>(out err, dcTopObjects.Notification, targetElement, query, UnderTarget(targetElement));
        }

        #endregion

        #region Models

        public dcModel GetModel(out dcObjectIdentity[] checkedOutObjects, out dcServerError err, int clientVersion, dcObjectIdentity objectID, DateTime queryDate, bool checkOut, string machineName)
        {
            checkedOutObjects = new dcObjectIdentity[0];
            // queryDate is never read, so the stored element is returned as it is now. In AF, an
            // element can have versions by effective date, and a query date chooses among them.
            return ToModel(GetOne<dcElement>(out err, dcTopObjects.Element, objectID, checkOut, machineName));
        }

        public dcModel[] GetModels(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, string machineName)
        {
            return GetModels2(out err, clientVersion, objectIDs, queryDate, false, machineName);
        }

        public dcModel[] GetModels2(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, bool checkOut, string machineName)
        {
            return (GetMany<dcElement>(out err, dcTopObjects.Element, objectIDs, checkOut, machineName) ?? new dcElement[0]).Select(ToModel).ToArray();
        }

        public int[] ApplyChangesModel(out dcServerError err, int clientVersion, dcModel[] changed, dcObjectIdentity[] deleteModels, string machineName)
        {
            return Save(out err, dcTopObjects.Element, (changed ?? new dcModel[0]).Select(Copy<dcModel, dcElement>).ToArray(), deleteModels, machineName, false, CheckElement);
        }

        public int[] CheckInModel(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcModel[] changed, dcObjectIdentity[] deleteModels, string machineName)
        {
            bCheckedInUOMDatabase = false;
            return Save(out err, dcTopObjects.Element, (changed ?? new dcModel[0]).Select(Copy<dcModel, dcElement>).ToArray(), deleteModels, machineName, true, CheckElement);
        }

        /// <summary>A model is an element with its parts: the same members, carried in a dcModel.</summary>
        private static dcModel ToModel(dcElement element)
        {
            return Copy<dcElement, dcModel>(element);
        }

        /// <summary>The data members of one contract copied into another that has members of the same names.</summary>
        private static TTo Copy<TFrom, TTo>(TFrom from) where TFrom : class where TTo : class, new()
        {
            if (from == null)
                return null;
            var to = new TTo();
            const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (PropertyInfo p in typeof(TTo).GetProperties(members).Where(m => m.IsDefined(typeof(DataMemberAttribute), false)))
            {
                PropertyInfo source = typeof(TFrom).GetProperty(p.Name, members);
                if (p.CanWrite && source != null && source.CanRead && p.PropertyType.IsAssignableFrom(source.PropertyType))
                    p.SetValue(to, source.GetValue(from, null), null);
            }
            return to;
        }

        #endregion
    }
}
