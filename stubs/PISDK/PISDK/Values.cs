// Stand-in for the COM client library (PISDK): the value objects callers create and get back
// (PIValue, PIValues, PointList, DigitalState) and the annotations of a value (PIAnnotations).
namespace PISDK
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Xml.Linq;
    using PISDKCommon;

    [ClassInterface(ClassInterfaceType.None)]
    public class PIValueClass : PIValue
    {
        public object Value { get; set; }

        public PITimeServer.PITime TimeStamp { get; set; }

        public NamedValues ValueAttributes { get; set; }

        public bool IsGood()
        {
            return Value != null;
        }

        public PIValue Clone()
        {
            return new PIValueClass { Value = Value, TimeStamp = TimeStamp == null ? null : Times.Time(TimeStamp.UTCSeconds), ValueAttributes = ValueAttributes };
        }

        internal double Seconds
        {
            get { return TimeStamp.UTCSeconds; }
        }
    }

    /// <summary>A list of values, ordered as added, numbered from 1.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class PIValuesClass : PIValues, IPIValues2
    {
        private readonly List<PIValue> _values;

        public PIValuesClass()
        {
            _values = new List<PIValue>();
            Direction = DirectionConstants.dForward;
        }

        internal PIValuesClass(IEnumerable<PIValueClass> values)
        {
            _values = values.Cast<PIValue>().ToList();
        }

        public int Count
        {
            get { return _values.Count; }
        }

        public PIValue this[int Index]
        {
            get
            {
                if (Index < 1 || Index > _values.Count)
                    throw Archive.NotFound("Value " + Index);
                return _values[Index - 1];
            }
        }

        public DirectionConstants Direction { get; set; }

        public bool ReadOnly { get; set; }

        public IEnumerator GetEnumerator()
        {
            return _values.GetEnumerator();
        }

        public PIValue Add(object TimeStamp, object Value, NamedValues nvAttrs)
        {
            CheckWritable();
            PIValue value = new PIValueClass { TimeStamp = Times.Time(Times.Seconds(TimeStamp)), Value = Value, ValueAttributes = nvAttrs };
            _values.Add(value);
            return value;
        }

        public PIValue Copy(PIValue pvSource, bool bReplaceDuplicates)
        {
            CheckWritable();
            if (bReplaceDuplicates)
                _values.RemoveAll(v => v.TimeStamp.UTCSeconds == pvSource.TimeStamp.UTCSeconds);
            PIValue copy = pvSource.Clone();
            _values.Add(copy);
            return copy;
        }

        public void Merge(PIValues pvsSource, bool ReplaceDuplicates = true)
        {
            foreach (PIValue value in pvsSource)
                Copy(value, ReplaceDuplicates);
        }

        public int Find(object OnOrAfter)
        {
            double seconds = Times.Seconds(OnOrAfter);
            return _values.FindIndex(v => v.TimeStamp.UTCSeconds >= seconds) + 1;
        }

        public void Insert(PIValue newValue)
        {
            CheckWritable();
            _values.Add(newValue);
        }

        public void Load(int Count, ref Array Values, ref Array Times, ref Array nvAttribs)
        {
            for (int i = 0; i < Count; i++)
                Add(Times.GetValue(Times.GetLowerBound(0) + i), Values.GetValue(Values.GetLowerBound(0) + i),
                    nvAttribs == null ? null : (NamedValues)nvAttribs.GetValue(nvAttribs.GetLowerBound(0) + i));
        }

        public object get_RecordSet(PIAsynchStatus asynchStatus = null)
        {
            throw new NotSupportedException("The PISDK stand-in gives no record sets");
        }

        /// <summary>
        /// Filtering, like the summaries below, throws NotSupportedException in this stub, unlike
        /// the library, which computes the result from the values in the list.
        /// </summary>
        public PIValues ApplyFilter(ConditionalConstants condition, object Value, SampleTypeConstants SampleType, FilteredViewConstants FilterFlag,
            DuplicateConstants Duplicates = DuplicateConstants.dcDupsOK, PIAsynchStatus asynchStatus = null)
        {
            throw new NotSupportedException("The PISDK stand-in does not filter values");
        }

        public int CountInCondition(object Value, ConditionalConstants ccCond, PIAsynchStatus asynchStatus)
        {
            throw new NotSupportedException("The PISDK stand-in does not filter values");
        }

        public PIValue Summary(object StartTime, object EndTime, ArchiveSummaryTypeConstants SummaryType,
            CalculationBasisConstants CalcType = CalculationBasisConstants.cbTimeWeighted, PIAsynchStatus asynchStatus = null)
        {
            throw new NotSupportedException("The PISDK stand-in does not summarize values");
        }

        public double TimeInCondition(ConditionalConstants condition, object Value, SampleTypeConstants SampleType, PIAsynchStatus asynchStatus)
        {
            throw new NotSupportedException("The PISDK stand-in does not filter values");
        }

        /// <summary>The values, their times (UTC seconds) and their flags (1 annotated, 2 questionable, 4 substituted), from index 0.</summary>
        public void GetValueArrays(out Array Values, out Array Times, out Array Flags)
        {
            Values = _values.Select(v => v.Value).ToArray();
            Times = _values.Select(v => v.TimeStamp.UTCSeconds).ToArray();
            Flags = _values.Select(v => (Attribute(v, "Annotations") != null ? 1 : 0) | (IsSet(v, "Questionable") ? 2 : 0) | (IsSet(v, "Substituted") ? 4 : 0)).ToArray();
        }

        /// <summary>The annotations of value <paramref name="key"/> (from 1), kept in its value attribute "Annotations".</summary>
        public object GetItemAnnotation(int key)
        {
            return Attribute(this[key], "Annotations");
        }

        public NamedValues Summaries(object StartTime, object EndTime, object SummaryDuration, ArchiveSummariesTypeConstants SummaryType,
            CalculationBasisConstants CalcType = CalculationBasisConstants.cbTimeWeighted, PIAsynchStatus asynchStatus = null)
        {
            throw new NotSupportedException("The PISDK stand-in does not summarize values");
        }

        private static object Attribute(PIValue value, string name)
        {
            if (value.ValueAttributes == null)
                return null;
            foreach (NamedValue attribute in value.ValueAttributes)
            {
                if (attribute.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    return attribute.Value;
            }
            return null;
        }

        private static bool IsSet(PIValue value, string name)
        {
            object flag = Attribute(value, name);
            return flag != null && Convert.ToBoolean(flag, CultureInfo.InvariantCulture);
        }

        private void CheckWritable()
        {
            if (ReadOnly)
                throw Archive.Invalid("The values are read-only");
        }
    }

    /// <summary>A list of points, found on a server by a name mask ("*" and "?").</summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class PointListClass : PointList
    {
        private readonly List<PIPoint> _points = new List<PIPoint>();

        public int Count
        {
            get { return _points.Count; }
        }

        public PIPoint this[object Index]
        {
            get
            {
                string name = Index as string;
                PIPoint point = name != null
                    ? _points.FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    : _points.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
                if (point == null)
                    throw Archive.NotFound("Point " + Index + " in the list");
                return point;
            }
        }

        public void Add(PIPoint PointToAdd)
        {
            _points.Add(PointToAdd);
        }

        /// <summary>The points of this list's server whose names match a clause "tag = 'mask'".</summary>
        public PointList GetPoints(string WhereClause)
        {
            if (_points.Count == 0)
                throw Archive.Invalid("GetPoints needs a point of the server in the list");
            // Only a single clause "tag = 'mask'" is understood, unlike the library, whose where
            // clauses also match other point attributes and join conditions with AND and OR.
            string[] parts = WhereClause.Split(new[] { '=' }, 2);
            if (parts.Length != 2 || !parts[0].Trim().Equals("tag", StringComparison.OrdinalIgnoreCase))
                throw Archive.Invalid("The PISDK stand-in finds points by \"tag = 'mask'\" only: " + WhereClause);
            string mask = "^" + System.Text.RegularExpressions.Regex.Escape(parts[1].Trim().Trim('\'', '"')).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            PointListClass found = new PointListClass();
            foreach (PIPoint point in _points[0].Server.PIPoints)
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(point.Name, mask, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                    found.Add(point);
            }
            return found;
        }

        public void Merge(PointList ListToMerge)
        {
            foreach (PIPoint point in ListToMerge)
            {
                if (!_points.Any(p => p.Name.Equals(point.Name, StringComparison.OrdinalIgnoreCase) && p.Server.Name == point.Server.Name))
                    _points.Add(point);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _points.GetEnumerator();
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class DigitalStateItem : DigitalState
    {
        internal DigitalStateItem(string name, int code)
        {
            Name = name;
            Code = code;
        }

        public string Name { get; private set; }

        public int Code { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>The annotations of a value, numbered from 1; persisted as an XML text.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class PIAnnotationsClass : PIAnnotations, IPIPersist
    {
        private readonly List<PIAnnotation> _items = new List<PIAnnotation>();

        public int Count
        {
            get { return _items.Count; }
        }

        public PIAnnotation this[int Index]
        {
            get { return _items[Index - 1]; }
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        public PIAnnotation Add(string Name, string Description, object Value, bool IsFile = false, string Filename = "")
        {
            PIAnnotationItem item = new PIAnnotationItem { Name = Name, Description = Description, Value = Value, IsFile = IsFile };
            if (IsFile && !string.IsNullOrEmpty(Filename))
                item.Import(Filename);
            _items.Add(item);
            return item;
        }

        public void Remove(object IndexOrAnnotation)
        {
            PIAnnotation item = IndexOrAnnotation as PIAnnotation;
            if (item == null)
                item = this[Convert.ToInt32(IndexOrAnnotation)];
            if (!_items.Remove(item))
                throw Archive.NotFound("The annotation");
        }

        public string Persist()
        {
            return "PISDK:Annotations:" + new XElement("annotations", _items.Select(a => new XElement("annotation",
                new XAttribute("name", a.Name ?? ""), new XAttribute("description", a.Description ?? ""), new XAttribute("file", a.IsFile),
                new XAttribute("creator", a.Creator), new XAttribute("created", a.CreationDate.UTCSeconds.ToString("R", CultureInfo.InvariantCulture)),
                new XAttribute("value", Archive.WriteValue(a.Value is byte[] ? Convert.ToBase64String((byte[])a.Value) : a.Value))))).ToString(SaveOptions.DisableFormatting);
        }

        internal static PIAnnotationsClass FromPersisted(string text)
        {
            PIAnnotationsClass annotations = new PIAnnotationsClass();
            foreach (XElement a in XElement.Parse(text).Elements("annotation"))
            {
                object value = Archive.ReadValue((string)a.Attribute("value"));
                bool isFile = (bool)a.Attribute("file");
                annotations._items.Add(new PIAnnotationItem(Times.Time((double)a.Attribute("created")), (string)a.Attribute("creator"))
                {
                    Name = (string)a.Attribute("name"),
                    Description = (string)a.Attribute("description"),
                    IsFile = isFile,
                    Value = isFile && value is string ? Convert.FromBase64String((string)value) : value,
                });
            }
            return annotations;
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class PIAnnotationItem : PIAnnotation
    {
        private object _value;

        internal PIAnnotationItem()
            : this(Times.Time(Times.Now), Environment.UserName)
        {
        }

        internal PIAnnotationItem(PITimeServer.PITime created, string creator)
        {
            CreationDate = ModifyDate = created;
            Creator = Modifier = creator;
        }

        public string Name { get; set; }

        public string Description { get; set; }

        public object Value
        {
            get { return _value; }
            set
            {
                _value = value;
                ModifyDate = Times.Time(Times.Now);
                Modifier = Environment.UserName;
            }
        }

        public bool IsFile { get; internal set; }

        public string Creator { get; private set; }

        public PITimeServer.PITime CreationDate { get; private set; }

        public string Modifier { get; private set; }

        public PITimeServer.PITime ModifyDate { get; private set; }

        public void Export(string FilePath)
        {
            if (!IsFile)
                throw Archive.Invalid("The annotation " + Name + " holds no file");
            System.IO.File.WriteAllBytes(FilePath, (byte[])Value);
        }

        public void Import(string FilePath)
        {
            Value = System.IO.File.ReadAllBytes(FilePath);
            IsFile = true;
            if (string.IsNullOrEmpty(Name))
                Name = System.IO.Path.GetFileName(FilePath);
        }
    }
}
