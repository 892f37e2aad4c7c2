// Stand-in for the COM client library (PISDK): the points of a server in the stand-in's archive,
// their attributes and their recorded values (Archive.cs), and the data calls on them.
namespace PISDK
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Xml.Linq;
    using PISDKCommon;

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class PointsObject : PIPoints
    {
        /// <summary>The attributes every point keeps.</summary>
        internal static readonly string[] AttributeNames = { "tag", "pointtype", "pointsource", "descriptor", "engunits", "zero", "span", "creationdate", "displaydigits", "dataaccess" };

        private readonly ServerObject _server;

        internal PointsObject(ServerObject server)
        {
            _server = server;
        }

        public PIPoint this[string Index]
        {
            get
            {
                _server.CheckConnected();
                XElement point = Find(_server.Read(), Index);
                if (point == null)
                    throw Archive.NotFound("Point " + Index + " on " + _server.Name);
                return new PointObject(_server, (string)point.Attribute("name"));
            }
        }

        public int Count
        {
            get { return _server.Read().Element("points").Elements("point").Count(); }
        }

        public IEnumerator GetEnumerator()
        {
            return _server.Read().Element("points").Elements("point").Select(p => (PIPoint)new PointObject(_server, (string)p.Attribute("name"))).ToList().GetEnumerator();
        }

        public PIPoint Add(string Name, string PointClass, PointTypeConstants PointType, NamedValues Attributes = null)
        {
            _server.CheckConnected();
            if (string.IsNullOrWhiteSpace(Name))
                throw Archive.Invalid("A point needs a name");
            // Only the class "classic" is accepted, and any other point class throws NotFound
            // here, unlike the library, which creates points of every point class the server
            // defines.
            if (!"classic".Equals(PointClass, StringComparison.OrdinalIgnoreCase))
                throw Archive.NotFound("Point class " + PointClass);
            if (!Enum.IsDefined(typeof(PointTypeConstants), PointType))
                throw Archive.Invalid("Not a point type: " + PointType);
            return _server.Update(archive =>
            {
                if (Find(archive, Name) != null)
                    throw Archive.Invalid("Point " + Name + " already exists on " + _server.Name);
                XElement point = new XElement("point", new XAttribute("name", Name), new XAttribute("type", PointType.ToString()));
                foreach (string attribute in AttributeNames)
                    point.Add(new XElement("attr", new XAttribute("name", attribute), new XAttribute("value", "n:")));
                PointAttributesObject.Set(point, "tag", Name);
                PointAttributesObject.Set(point, "pointtype", (short)PointType);
                PointAttributesObject.Set(point, "pointsource", "L");
                PointAttributesObject.Set(point, "descriptor", "");
                PointAttributesObject.Set(point, "engunits", "");
                PointAttributesObject.Set(point, "zero", 0.0);
                PointAttributesObject.Set(point, "span", 100.0);
                PointAttributesObject.Set(point, "creationdate", Times.Now);
                PointAttributesObject.Set(point, "displaydigits", -5);
                PointAttributesObject.Set(point, "dataaccess", "piadmins: A(r,w) | PIWorld: A(r)");
                if (Attributes != null)
                {
                    foreach (NamedValue attribute in Attributes)
                    {
                        if (!AttributeNames.Contains(attribute.Name.ToLowerInvariant()) || attribute.Name.Equals("tag", StringComparison.OrdinalIgnoreCase))
                            throw Archive.Invalid("Not an attribute a point can be given: " + attribute.Name);
                        PointAttributesObject.Set(point, attribute.Name.ToLowerInvariant(), attribute.Value);
                    }
                }
                archive.Element("points").Add(point);
                return (PIPoint)new PointObject(_server, Name);
            });
        }

        internal static XElement Find(XElement archive, string name)
        {
            return archive.Element("points").Elements("point").FirstOrDefault(p => string.Equals((string)p.Attribute("name"), name, StringComparison.OrdinalIgnoreCase));
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class PointObject : PIPoint, IPIPersist
    {
        private readonly ServerObject _server;

        internal PointObject(ServerObject server, string name)
        {
            _server = server;
            Name = name;
        }

        public string Name { get; private set; }

        public PIData Data
        {
            get { return new DataObject(this); }
        }

        public PointAttributes PointAttributes
        {
            get { return new PointAttributesObject(Element(_server.Read())); }
        }

        public PointTypeConstants PointType
        {
            get { return (PointTypeConstants)Enum.Parse(typeof(PointTypeConstants), (string)Element(_server.Read()).Attribute("type")); }
        }

        public Server Server
        {
            get { return _server; }
        }

        public string Persist()
        {
            return "PISDK:Point:\\\\" + _server.Name + "\\" + Name;
        }

        internal ServerObject ServerObject
        {
            get { return _server; }
        }

        internal XElement Element(XElement archive)
        {
            XElement point = PointsObject.Find(archive, Name);
            if (point == null)
                throw Archive.NotFound("Point " + Name + " on " + _server.Name);
            return point;
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class PointAttributesObject : PointAttributes
    {
        private readonly List<PointAttribute> _attributes;

        internal PointAttributesObject(XElement point)
        {
            _attributes = point.Elements("attr").Select(a => (PointAttribute)new PointAttributeItem((string)a.Attribute("name"), Archive.ReadValue((string)a.Attribute("value")))).ToList();
        }

        public PointAttribute this[object Index]
        {
            get
            {
                string name = Index as string;
                PointAttribute attribute = name != null
                    ? _attributes.FirstOrDefault(a => a.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    : _attributes.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
                if (attribute == null)
                    throw Archive.NotFound("Point attribute " + Index);
                return attribute;
            }
        }

        public int Count
        {
            get { return _attributes.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return _attributes.GetEnumerator();
        }

        internal static void Set(XElement point, string name, object value)
        {
            point.Elements("attr").First(a => (string)a.Attribute("name") == name).SetAttributeValue("value", Archive.WriteValue(value));
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class PointAttributeItem : PointAttribute
    {
        internal PointAttributeItem(string name, object value)
        {
            Name = name;
            // The number of digits shown and the point type are 16-bit integers, zero and span 32-bit
            // floating-point numbers, as the library gives them.
            Value = value == null ? null
                : name == "displaydigits" || name == "pointtype" ? Convert.ToInt16(value)
                : name == "zero" || name == "span" ? (object)Convert.ToSingle(value) : value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }

    /// <summary>The data calls on a point: its snapshot, its recorded values, and writing them.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class DataObject : IPIData2
    {
        private readonly PointObject _point;

        internal DataObject(PointObject point)
        {
            _point = point;
        }

        public NamedValues RetrievalAttributes { get; set; }

        public PIValue Snapshot
        {
            get
            {
                List<PIValueClass> values = Events(_point.ServerObject.Read());
                return values.Count > 0 ? values[values.Count - 1] : new PIValueClass { TimeStamp = Times.Time(Times.Now) };
            }
        }

        public PIValues RecordedValues(object StartTime, object EndTime, BoundaryTypeConstants BoundaryType = BoundaryTypeConstants.btInside, string FilterExp = "",
            FilteredViewConstants ShowFiltered = FilteredViewConstants.fvRemoveFiltered, PIAsynchStatus asynchStatus = null)
        {
            // A non-empty filter expression throws NotSupportedException in this stub, unlike the
            // library, which evaluates it against each value; ShowFiltered is ignored.
            NoFilter(FilterExp);
            double start = Times.Seconds(StartTime), end = Times.Seconds(EndTime);
            bool backward = end < start;
            double from = Math.Min(start, end), to = Math.Max(start, end);
            List<PIValueClass> events = Events(_point.ServerObject.Read());
            List<PIValueClass> found = events.Where(v => v.Seconds >= from && v.Seconds <= to).ToList();
            if (BoundaryType == BoundaryTypeConstants.btOutside)
            {
                PIValueClass before = events.LastOrDefault(v => v.Seconds < from), after = events.FirstOrDefault(v => v.Seconds > to);
                if (before != null)
                    found.Insert(0, before);
                if (after != null)
                    found.Add(after);
            }
            else if (BoundaryType == BoundaryTypeConstants.btInterpolated)
            {
                found.RemoveAll(v => v.Seconds == from || v.Seconds == to);
                found.Insert(0, Interpolated(events, from));
                found.Add(Interpolated(events, to));
            }
            if (backward)
                found.Reverse();
            return Complete(new PIValuesClass(found) { Direction = backward ? DirectionConstants.dBackward : DirectionConstants.dForward, ReadOnly = true }, asynchStatus);
        }

        public PIValues RecordedValuesByCount(object StartTime, int Count, DirectionConstants Direction, BoundaryTypeConstants BoundaryType = BoundaryTypeConstants.btInside,
            string FilterExp = "", FilteredViewConstants ShowFiltered = FilteredViewConstants.fvRemoveFiltered, PIAsynchStatus asynchStatus = null)
        {
            // As in RecordedValues, filters are refused and ShowFiltered is ignored; BoundaryType
            // is ignored as well, so only the recorded events at or beyond StartTime are returned,
            // whatever boundary is asked for.
            NoFilter(FilterExp);
            double start = Times.Seconds(StartTime);
            List<PIValueClass> events = Events(_point.ServerObject.Read());
            List<PIValueClass> found = Direction == DirectionConstants.dBackward
                ? events.Where(v => v.Seconds <= start).Reverse().Take(Count).ToList()
                : events.Where(v => v.Seconds >= start).Take(Count).ToList();
            return Complete(new PIValuesClass(found) { Direction = Direction, ReadOnly = true }, asynchStatus);
        }

        public PIErrors UpdateValues(PIValues Values, DataMergeConstants MergeType = DataMergeConstants.dmNone, PIAsynchStatus asynchStatus = null)
        {
            PIErrorsClass errors = new PIErrorsClass();
            _point.ServerObject.CheckConnected();
            _point.ServerObject.Update(archive =>
            {
                XElement point = _point.Element(archive);
                PointTypeConstants type = (PointTypeConstants)Enum.Parse(typeof(PointTypeConstants), (string)point.Attribute("type"));
                int index = 0;
                foreach (PIValue value in Values)
                {
                    index++;
                    object stored;
                    string problem = Stored(type, value.Value, out stored);
                    if (problem != null)
                    {
                        errors.Add(ComErrors.E_INVALIDARG, "Value " + index + ": " + problem, "PISDK", "", 0, index);
                        continue;
                    }
                    // A value takes the place of the event at its time, whatever the merge type: the
                    // archive editor saves an edited event so (with dmInsertNoReplace), and changes
                    // one of several events at one time with ReplaceValue instead.
                    double seconds = value.TimeStamp.UTCSeconds;
                    point.Elements("v").Where(v => (double)v.Attribute("t") == seconds).Remove();
                    Insert(point, seconds, stored);
                }
                return 0;
            });
            if (asynchStatus != null)
            {
                if (errors.Count > 0)
                    asynchStatus.SetErrors();
                ((IPIAsynchStatusInt)asynchStatus).AttachInternalResult(errors);
                asynchStatus.SetComplete();
            }
            return errors;
        }

        public void ReplaceValue(PIValue NewValue, PIValue OldValue, PIAsynchStatus asynchStatus = null)
        {
            _point.ServerObject.CheckConnected();
            _point.ServerObject.Update(archive =>
            {
                XElement point = _point.Element(archive);
                XElement old = point.Elements("v").FirstOrDefault(v => (double)v.Attribute("t") == OldValue.TimeStamp.UTCSeconds);
                if (old == null)
                    throw Archive.NotFound("An event at " + OldValue.TimeStamp.UTCSeconds.ToString(CultureInfo.InvariantCulture) + " of " + _point.Name);
                object stored;
                string problem = Stored((PointTypeConstants)Enum.Parse(typeof(PointTypeConstants), (string)point.Attribute("type")), NewValue.Value, out stored);
                if (problem != null)
                    throw Archive.Invalid(problem);
                old.Remove();
                Insert(point, NewValue.TimeStamp.UTCSeconds, stored);
                return 0;
            });
            if (asynchStatus != null)
                asynchStatus.SetComplete();
        }

        public PIErrors RemoveSpecifiedValues(PIValues Values, PIAsynchStatus asynchStatus = null)
        {
            PIErrorsClass errors = new PIErrorsClass();
            _point.ServerObject.CheckConnected();
            _point.ServerObject.Update(archive =>
            {
                XElement point = _point.Element(archive);
                int index = 0;
                foreach (PIValue value in Values)
                {
                    index++;
                    XElement found = point.Elements("v").FirstOrDefault(v => (double)v.Attribute("t") == value.TimeStamp.UTCSeconds);
                    if (found == null)
                        errors.Add(ComErrors.E_INVALIDARG, "Value " + index + ": no event at that time", "PISDK", "", 0, index);
                    else
                        found.Remove();
                }
                return 0;
            });
            if (asynchStatus != null)
                asynchStatus.SetComplete();
            return errors;
        }

        private List<PIValueClass> Events(XElement archive)
        {
            return _point.Element(archive).Elements("v")
                .Select(v => new PIValueClass { Value = Archive.ReadValue((string)v.Attribute("v")), TimeStamp = Times.Time((double)v.Attribute("t")) })
                .ToList();
        }

        /// <summary>The value a point of <paramref name="type"/> keeps for <paramref name="value"/>, or why it keeps none.</summary>
        private static string Stored(PointTypeConstants type, object value, out object stored)
        {
            stored = value;
            if (value is DigitalState)
                return null;
            switch (type)
            {
                case PointTypeConstants.pttypString:
                case PointTypeConstants.pttypBlob:
                    stored = Convert.ToString(value, CultureInfo.InvariantCulture);
                    return null;
                case PointTypeConstants.pttypDigital:
                    return value is int || value is short ? null : "a digital point takes a digital state or its code";
                default:
                    double number;
                    if (value is string ? !double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                        : !(value is IConvertible) || value is bool || value is DateTime)
                        return "a " + type + " point takes a number, not " + (value ?? "nothing");
                    stored = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    return null;
            }
        }

        private static void Insert(XElement point, double seconds, object value)
        {
            XElement entry = new XElement("v", new XAttribute("t", seconds.ToString("R", CultureInfo.InvariantCulture)), new XAttribute("v", Archive.WriteValue(value)));
            XElement after = point.Elements("v").FirstOrDefault(v => (double)v.Attribute("t") > seconds);
            if (after != null)
                after.AddBeforeSelf(entry);
            else
                point.Add(entry);
        }

        private static PIValueClass Interpolated(List<PIValueClass> events, double seconds)
        {
            PIValueClass before = events.LastOrDefault(v => v.Seconds <= seconds), after = events.FirstOrDefault(v => v.Seconds >= seconds);
            object value = null;
            if (before != null && after != null && before.Seconds != after.Seconds && before.Value is double && after.Value is double)
                value = (double)before.Value + ((double)after.Value - (double)before.Value) * (seconds - before.Seconds) / (after.Seconds - before.Seconds);
            else if (before != null)
                value = before.Value;
            return new PIValueClass { Value = value, TimeStamp = Times.Time(seconds) };
        }

        private static void NoFilter(string filter)
        {
            if (!string.IsNullOrEmpty(filter))
                throw new NotSupportedException("The PISDK stand-in does not evaluate filter expressions");
        }

        /// <summary>
        /// The call has already run to its end when asynchStatus is given, so it is marked complete
        /// before returning, unlike the library, which returns at once and completes the status
        /// later.
        /// </summary>
        private static PIValues Complete(PIValues values, PIAsynchStatus asynchStatus)
        {
            if (asynchStatus != null)
            {
                ((IPIAsynchStatusInt)asynchStatus).AttachInternalResult(values);
                asynchStatus.SetComplete();
            }
            return values;
        }
    }
}
