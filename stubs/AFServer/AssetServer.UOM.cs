// Stand-in for the asset server: the units-of-measure database the server supplies to every client. A new
// store starts with four classes: length (canonical meter; foot, kilometer), temperature (canonical kelvin;
// degree Celsius, degree Fahrenheit), and the units the demos name: volume (canonical cubic meter; US gallon) and
// temperature difference (canonical delta kelvin; delta °F). The UOM database is one checked-out object like the others.
using System;
using System.Linq;
using OSIsoft.AF.Service;

namespace AFServerStandIn
{
    internal sealed partial class AssetServer
    {
        private static void SeedUOMDatabase(StoreData data, DateTime now)
        {
            Guid db = dcServerCommon.UOMDabaseID;
            Guid length = dcServerCommon.Long2Guid(db, 1), meter = dcServerCommon.Long2Guid(db, 2);
            Guid temperature = dcServerCommon.Long2Guid(db, 3), kelvin = dcServerCommon.Long2Guid(db, 4);
            Guid volume = dcServerCommon.Long2Guid(db, 9), cubicMeter = dcServerCommon.Long2Guid(db, 10);
            Guid difference = dcServerCommon.Long2Guid(db, 11), deltaKelvin = dcServerCommon.Long2Guid(db, 12);
            var uomDatabase = new dcUOMDatabase
            {
                Header = new dcUOMDatabaseHeader { ID = db, SecurityDescriptorID = AdministratorsSDID },
                UOMClasses = new[]
                {
                    new dcUOMClass { ID = length, Name = "Length", Description = "Distance", CanonicalUOMID = meter },
                    new dcUOMClass { ID = temperature, Name = "Temperature", Description = "Thermodynamic temperature", CanonicalUOMID = kelvin },
                    new dcUOMClass { ID = volume, Name = "Volume", Description = "Volume", CanonicalUOMID = cubicMeter },
                    new dcUOMClass { ID = difference, Name = "Temperature Difference", Description = "Difference of two temperatures", CanonicalUOMID = deltaKelvin },
                },
                UOMs = new[]
                {
                    Unit(meter, length, "meter", "m", Guid.Empty, 1, 0),
                    Unit(dcServerCommon.Long2Guid(db, 5), length, "foot", "ft", meter, 0.3048, 0),
                    Unit(dcServerCommon.Long2Guid(db, 6), length, "kilometer", "km", meter, 1000, 0),
                    Unit(kelvin, temperature, "kelvin", "K", Guid.Empty, 1, 0),
                    Unit(dcServerCommon.Long2Guid(db, 7), temperature, "degree Celsius", "degC", kelvin, 1, 273.15),
                    Unit(dcServerCommon.Long2Guid(db, 8), temperature, "degree Fahrenheit", "degF", kelvin, 5.0 / 9.0, 273.15 - 32 * 5.0 / 9.0),
                    Unit(cubicMeter, volume, "cubic meter", "m3", Guid.Empty, 1, 0),
                    Unit(dcServerCommon.Long2Guid(db, 13), volume, "US gallon", "US gal", cubicMeter, 0.003785411784, 0),
                    Unit(deltaKelvin, difference, "delta kelvin", "delta K", Guid.Empty, 1, 0),
                    Unit(dcServerCommon.Long2Guid(db, 14), difference, "delta degree Fahrenheit", "delta °F", deltaKelvin, 5.0 / 9.0, 0),
                },
                UOMbaseClasses = new dcUOMBaseClass[0],
                UOMGroups = new dcUOMGroup[0],
            };
            data.Add(new StoredObject
            {
                Kind = dcTopObjects.UOMDatabase,
                ID = db,
                Committed = uomDatabase,
                Revision = 1,
                CreationDate = now,
                ModifyDate = now,
            });
        }

        /// <summary>A unit that converts to its reference unit as value * factor + offset (to the canonical unit of
        /// its class the same way, since every seeded reference unit is canonical).</summary>
        private static dcUOM Unit(Guid id, Guid uomClass, string name, string abbreviation, Guid reference, double factor, double offset)
        {
            return new dcUOM
            {
                ID = id,
                UOMClassID = uomClass,
                Name = name,
                Abbreviation = abbreviation,
                RefUOMID = reference,
                RefFactor = factor,
                RefOffset = offset,
                CanonicalFactor = factor,
                CanonicalOffset = offset,
            };
        }

        private static StoredObject UOMDatabaseOf(StoreData data)
        {
            return data.Objects.First(o => o.Kind == dcTopObjects.UOMDatabase);
        }

        public dcUOMDatabase GetUOMDatabase(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName)
        {
            return Run(out err, checkOut, (data, reply) =>
            {
                StoredObject o = UOMDatabaseOf(data);
                if (checkOut)
                {
                    if (OwnedBy(o, machineName))
                        reply.ErrorNumber = (int)dcErrorNumber.ObjectCheckedOutToMe;
                    else
                        CheckOut(o, machineName);
                }
                return Present<dcUOMDatabase>(o, Visible(o, machineName), machineName);
            });
        }

        public int ApplyChangesUOMDatabase(out dcServerError err, int clientVersion, dcUOMDatabase changed, string machineName)
        {
            return SaveUOMDatabase(out err, changed, machineName, false);
        }

        public int CheckInUOMDatabase(out dcServerError err, int clientVersion, dcUOMDatabase changed, string machineName)
        {
            return SaveUOMDatabase(out err, changed, machineName, true);
        }

        /// <summary>The client's UOM database (its full lists of classes, units and groups) into the caller's
        /// check-out or checked in; a unit cannot refer to itself through its reference units.</summary>
        private int SaveUOMDatabase(out dcServerError err, dcUOMDatabase changed, string machineName, bool checkIn)
        {
            return Run(out err, true, (data, reply) =>
            {
                StoredObject o = UOMDatabaseOf(data);
                if (changed != null)
                {
                    CheckUOMReferences(changed);
                    CheckOut(o, machineName);
                    changed.Header = changed.Header ?? new dcUOMDatabaseHeader();
                    changed.Header.ID = o.ID;
                    o.Pending = Merge(o.Pending, changed);
                }
                if (checkIn && OwnedBy(o, machineName))
                    Commit(data, o);
                return AllRights;
            });
        }

        private static void CheckUOMReferences(dcUOMDatabase changed)
        {
            var byID = (changed.UOMs ?? new dcUOM[0]).Where(u => u != null).GroupBy(u => u.ID).ToDictionary(g => g.Key, g => g.First());
            foreach (dcUOM uom in byID.Values)
            {
                var seen = new System.Collections.Generic.HashSet<Guid> { uom.ID };
                dcUOM current = uom;
                while (current.RefUOMID != Guid.Empty && byID.TryGetValue(current.RefUOMID, out current))
                {
                    if (!seen.Add(current.ID))
                    {
                        var e = (ServerErrorException)Fail(dcErrorNumber.VerifyUOMCircularReferenceUOM, dcTopObjects.UOM, uom.ID, uom.Name);
                        e.Error.OtherObjectName = current.Name;
                        throw e;
                    }
                }
            }
        }

        public dcUOM[] FindUOMs(out dcServerError err, int clientVersion, string queryString, int fields, dcQueryOptions query)
        {
            return Run(out err, false, (data, reply) =>
            {
                var uoms = ((dcUOMDatabase)UOMDatabaseOf(data).Committed).UOMs ?? new dcUOM[0];
                // The fields argument is ignored: the pattern (* when null) is matched against
                // both the name and the abbreviation of committed units only. The server limits
                // the match to the fields asked for.
                dcUOM[] found = uoms.Where(u => Like(u.Name, queryString ?? "*") || Like(u.Abbreviation, queryString ?? "*"))
                    .OrderBy(u => u.Name, StringComparer.OrdinalIgnoreCase).ToArray();
                reply.TotalCount = found.Length;
                return found.Skip(query?.StartIndex ?? 0).Take(query != null && query.NumRequested > 0 ? query.NumRequested : int.MaxValue)
                    .Select(DataCopy.Clone).ToArray();
            });
        }

        public dcServerError SetDisplayUOMGroup(int clientVersion, Guid displayUOMGroupID)
        {
            return Run(true, (data, reply) =>
            {
                StoredObject o = UOMDatabaseOf(data);
                ((dcUOMDatabase)o.Committed).Header.DisplayUOMGroupID = displayUOMGroupID;
            });
        }
    }
}
