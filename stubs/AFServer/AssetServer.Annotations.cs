// Stand-in for the asset server: annotations. They are kept on their object (an element, event frame...) in
// the store, saved and deleted at once (no check-out), and stamped with the user and time of the save.
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Service;

namespace AFServerStandIn
{
    internal sealed partial class AssetServer
    {
        /// <summary>The annotations of the objects, in the order of the objects.</summary>
        public dcAnnotation[] GetAnnotations(out dcServerError err, int clientVersion, dcObjectIdentity[] ownerIDs)
        {
            return Run(out err, false, (data, reply) => (ownerIDs ?? new dcObjectIdentity[0])
                .Select(i => Find(data, i, null))
                .Where(o => Visible(o, null) != null && o.Annotations != null)
                .SelectMany(o => o.Annotations)
                .ToArray());
        }

        /// <summary>Adds the new annotations to their objects and replaces the changed ones; gives the time of the save.</summary>
        public DateTime SaveAnnotations(out dcServerError err, int clientVersion, dcAnnotation[] annotations)
        {
            return Run(out err, true, (data, reply) =>
            {
                DateTime now = reply.ModifyDate;
                foreach (dcAnnotation annotation in annotations ?? new dcAnnotation[0])
                {
                    StoredObject o = Owner(data, annotation);
                    o.Annotations = o.Annotations ?? new List<dcAnnotation>();
                    dcAnnotation old = o.Annotations.FirstOrDefault(a => a.ID == annotation.ID);
                    annotation.Creator = old?.Creator ?? (string.IsNullOrEmpty(annotation.Creator) ? UserName : annotation.Creator);
                    annotation.CreationDate = old?.CreationDate ?? (annotation.CreationDate == DateTime.MinValue ? now : annotation.CreationDate);
                    annotation.Modifier = UserName;
                    annotation.ModifyDate = now;
                    if (old != null)
                        o.Annotations[o.Annotations.IndexOf(old)] = annotation;
                    else
                        o.Annotations.Add(annotation);
                }
                return now;
            });
        }

        /// <summary>Deletes the annotations; gives the objects that have none left.</summary>
        public Guid[] DeleteAnnotations(out dcServerError err, int clientVersion, dcAnnotation[] annotations)
        {
            return Run(out err, true, (data, reply) =>
            {
                var owners = new List<StoredObject>();
                foreach (dcAnnotation annotation in annotations ?? new dcAnnotation[0])
                {
                    StoredObject o = Owner(data, annotation);
                    o.Annotations?.RemoveAll(a => a.ID == annotation.ID);
                    if (!owners.Contains(o))
                        owners.Add(o);
                }
                return owners.Where(o => o.Annotations == null || o.Annotations.Count == 0).Select(o => o.ID).ToArray();
            });
        }

        private static StoredObject Owner(StoreData data, dcAnnotation annotation)
        {
            dcObjectIdentity owner = annotation.OwnerIdentity;
            StoredObject o = Find(data, owner, null);
            if (Visible(o, null) == null)
                throw Fail(dcErrorNumber.ObjectDoesNotExistOnCheckOut, (dcTopObjects)(owner?.Type ?? 0), owner?.ID ?? Guid.Empty, owner?.Name);
            return o;
        }
    }
}
