using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using OSIsoft.AF;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Specifies fundamental PIPoint attributes that are common to any point on a PI Server.   
    /// </summary>
    /// <example>
    /// All properties of this class are of type string for ease of referring to the PI point attribute by name.  
    /// The actual argument value passed in code should be of the right value type as enumerated below.
    /// <list>    
    /// <item> 
    /// <term><see cref="FilterValues">FilterValues</see>, 
    /// <see cref="Scan">Scan</see>, 
    /// <see cref="ExceptionDeviation">ExceptionDeviation</see>,
    /// <see cref="ExceptionMaximum">ExceptionMaximum</see>,
    /// <see cref="ExceptionMinimum">ExceptionMinimum</see>,
    /// <see cref="ExceptionPercentage">ExceptionPercentage</see>,
    /// <see cref="Shutdown">Shutdown</see>,
    /// <see cref="CompressionDeviation">CompressionDeviation</see>,
    /// <see cref="CompressionMaximum">CompressionMaximum</see>,
    /// <see cref="CompressionMinimum">CompressionMinimum</see>,
    /// <see cref="CompressionPercentage">CompressionPercentage</see>,
    /// <see cref="Span">Span</see>,
    /// <see cref="Zero">Zero</see>,
    /// <see cref="Period">Period</see>,
    /// <see cref="Step">Step</see>,
    /// <see cref="TypicalValue">TypicalValue</see>,
    /// <see cref="Future">Future</see> 
    /// </term> 
    /// <description>double</description> 
    /// </item> 
    /// <item> 
    /// <term><see cref="Archiving">Archiving</see>,
    /// <see cref="Compressing">Compressing</see>,
    /// <see cref="Scan">Scan</see>,
    /// <see cref="FilterCode">FilterCode</see>,
    /// <see cref="Clamp">Clamp</see>,
    /// <see cref="Future">Future</see></term> 
    /// <description>Boolean</description> 
    /// </item> 
    /// <item> 
    /// <term><see cref="Location1">Location1</see>,
    /// <see cref="Location2">Location2</see>,
    /// <see cref="Location3">Location3</see>,
    /// <see cref="Location4">Location4</see>,
    /// <see cref="Location5">Location5</see>,
    /// <see cref="UserInt1">UserInt1</see>,
    /// <see cref="UserInt2">UserInt2</see>,
    /// <see cref="DisplayDigits">DisplayDigits</see>,
    /// <see cref="SquareRoot">SquareRoot</see></term> 
    /// <description>32-bit integer</description> 
    /// </item> 
    /// <item> 
    /// <term><see cref="DataSecurity">DataSecurity</see>,
    /// <see cref="FilterNumber">FilterNumber</see>,
    /// <see cref="CounterLMap">CounterLMap</see></term> 
    /// <description>16-bit integer</description> 
    /// </item> 
    /// <item> 
    /// <term><see cref="Archiving">Archiving</see>,
    /// <see cref="Compressing">Compressing</see></term> 
    /// <description>8-bit integer</description> 
    /// </item> 
    /// <item> 
    /// <term><see cref="Changer">Changer</see>,
    /// <see cref="CounterStringMap">CounterStringMap</see>,
    /// <see cref="CounterProgramID">CounterProgramID</see>,
    /// <see cref="DataAccess">DataAccess</see>,
    /// <see cref="DataGroup">DataGroup</see>,
    /// <see cref="DataOwner">DataOwner</see>,
    /// <see cref="DigitalSetName">DigitalSetName</see>,
    /// <see cref="DisplayGroup">DisplayGroup</see>,
    /// <see cref="FilterString">FilterString</see>,
    /// <see cref="InstrumentTag">InstrumentTag</see>,
    /// <see cref="Location1">Location1</see>,
    /// <see cref="Location2">Location2</see>,
    /// <see cref="Location3">Location3</see>,
    /// <see cref="Location4">Location4</see>,
    /// <see cref="Location5">Location5</see>,
    /// <see cref="Creator">Creator</see>,
    /// <see cref="EngineeringUnits">EngineeringUnits</see>,
    /// <see cref="EventString">EventString</see>,
    /// <see cref="ExtendedDescriptor">ExtendedDescriptor</see>,
    /// <see cref="PointClassName">PointClassName</see>,
    /// <see cref="PointGroup">PointGroup</see>,
    /// <see cref="PointOwner">PointOwner</see>,
    /// <see cref="PointSecurity">PointSecurity</see>,
    /// <see cref="PointSource">PointSource,</see>
    /// <see cref="ScheduleType">ScheduleType,</see>
    /// <see cref="SourcePointID">SourcePointID,</see>
    /// <see cref="Tag">Tag</see></term> 
    /// <description>string</description> 
    /// </item> 
    /// </list>
    /// </example>
    public static class PICommonPointAttributes
    {
        #region Field

        /// <summary>
        /// This field is the lazily built cache of attribute names. It is filled by
        /// GetPICommonPointAttributeList and is never reset.
        /// </summary>
        private static IList<string> _commonPointAttributeList;

        #endregion


        #region Common Setting Attributes

        /// <summary>
        /// When active, PI archives new data written to the PI point.
        /// </summary>
        public const string Archiving = "archiving";

        /// <summary>
        /// The last date and time a field was changed on the Tag record.
        /// </summary>
        public const string ChangeDate = "changedate";

        /// <summary>
        /// The user that last made changes to any field in this PI point record.
        /// </summary>
        public const string Changer = "changer";

        /// <summary>
        /// For digital points, when false, this point only receives values between zero and one. 
        /// For all other types of points, has no effect.
        /// </summary>
        public const string Clamp = "clamp";

        /// <summary>
        /// If true, PI compresses the data that it archives for the point.
        /// </summary>
        public const string Compressing = "compressing";

        /// <summary>
        /// The compression deviation for the PI point.
        /// </summary>
        public const string CompressionDeviation = "compdev";

        /// <summary>
        /// The maximum amount of time between two archived events for the PI point.
        /// </summary>
        public const string CompressionMaximum = "compmax";

        /// <summary>
        /// The minimum amount of time between two archived events for the PI point.
        /// </summary>
        public const string CompressionMinimum = "compmin";

        /// <summary>
        /// The compression deviation percentage for the PI point.
        /// </summary>
        public const string CompressionPercentage = "compdevpercent";

        /// <summary>
        /// The slope for ACCUMULATOR points that indicates how much the raw value must change from 
        /// one scan to the next to effect a change in the totaled result.
        /// </summary>
        public const string ConversionFactor = "convers";

        /// <summary>
        /// A 16-bit binary bitmask used to identify which bit state of a dependent point causes 
        /// the server to increment the totalized calculation.
        /// </summary>
        public const string CounterLMap = "ctr_lmap";

        /// <summary>
        /// The ProgID of a classic PI interface that generates this point. 
        /// You can use this ProgID to convert classic PI interfaces to APIS.
        /// </summary>
        public const string CounterProgramID = "ctr_progid";

        /// <summary>
        /// The string that is sent to the dependent PI point when the value of the totalized PI point is reset.
        /// </summary>
        public const string CounterStringMap = "ctr_strmap";

        /// <summary>
        /// The date and time when the PI point is created.
        /// </summary>
        public const string CreationDate = "creationdate";

        /// <summary>
        /// The user that initially creates this PI point record.
        /// </summary>  
        public const string Creator = "creator";

        /// <summary>
        /// Text used by a PI module or interface to decide how to write to PI Data Archive.
        /// </summary>
        public const string DataAccess = "dataaccess";

        /// <summary>
        /// The name of the location at which the data is received on the PI Data Archive.
        /// </summary>
        public const string DataGroup = "datagroup";

        /// <summary>
        /// The name of the computer or cluster that is sending data to the PI Data Archive.
        /// </summary>
        public const string DataOwner = "dataowner";

        /// <summary>
        /// The access to the PI point data by user or group name.
        /// </summary>
        public const string DataSecurity = "datasecurity";

        /// <summary>
        /// A description of the PI point.
        /// </summary>
        public const string Descriptor = "descriptor";

        /// <summary>
        /// Caches the file path and name of the digital state set that this point uses in 
        /// the PI ICU or Windows Event Viewer to log messages.
        /// </summary>
        public const string DigitalSetName = "digitalset";

        /// <summary>
        /// The number of digits that applications show after the decimal for floating point data.
        /// </summary>
        public const string DisplayDigits = "displaydigits";

        /// <summary>
        /// The point display group.
        /// </summary>
        public const string DisplayGroup = "displaygroup";

        /// <summary>
        /// The engineering units that are used with the value of the PI point.
        /// </summary>
        public const string EngineeringUnits = "engunits";

        /// <summary>
        /// An event signal number that is passed from downstream component when 
        /// the PI point is a dependent PI point.
        /// </summary>
        public const string EventNumber = "eventnumb";

        /// <summary>
        /// An event message that is passed from downstream component when 
        /// the PI point is a dependent PI point.
        /// </summary>
        public const string EventString = "eventstr";

        /// <summary>
        /// The exception deviation for the PI point.
        /// </summary>
        public const string ExceptionDeviation = "excdev";

        /// <summary>
        /// The maximum amount of time between two checks for an exception.
        /// </summary>
        public const string ExceptionMaximum = "excmax";

        /// <summary>
        /// The minimum amount of time between checks for an exception.
        /// </summary>
        public const string ExceptionMinimum = "excmin";

        /// <summary>
        /// The exception deviation percentage for the PI point.
        /// </summary>
        public const string ExceptionPercentage = "excdevpercent";

        /// <summary>
        /// A longer description of the PI point.
        /// </summary>
        public const string ExtendedDescriptor = "exdesc";

        /// <summary>
        /// An enumeration used to classify the events that trigger filtering.
        /// </summary>
        public const string FilterCode = "filtercode";

        /// <summary>
        /// A 16-bit binary bitmask that specifies the event signals that the PI point monitors.
        /// </summary>
        public const string FilterNumber = "filternumb";

        /// <summary>
        /// A string pattern that the PI point checks to determine if it should archive an event received from an interface.
        /// </summary>
        public const string FilterString = "filterstr";

        /// <summary>
        /// If true, PI archives events that arrive from an interface if they have timestamps in the future.
        /// </summary>
        public const string Future = "future";

        /// <summary>
        /// The name of the instrument that is tagged with this unique name. 
        /// Use it to relate instruments and their measurement locations to any PI points that measure their data.
        /// </summary>
        public const string InstrumentTag = "instrumenttag";

        /// <summary>
        /// The measurement location or other information about the PI point, depending on your organization's naming policies.
        /// </summary>
        public const string Location1 = "location1";

        /// <summary>
        /// The measurement location or other information about the PI point, depending on your organization's naming policies.
        /// </summary>
        public const string Location2 = "location2";

        /// <summary>
        /// The measurement location or other information about the PI point, depending on your organization's naming policies.
        /// </summary>
        public const string Location3 = "location3";

        /// <summary>
        /// The measurement location or other information about the PI point, depending on your organization's naming policies.
        /// </summary>
        public const string Location4 = "location4";

        /// <summary>
        /// The measurement location or other information about the PI point, depending on your organization's naming policies.
        /// </summary>
        public const string Location5 = "location5";


        #endregion


        #region Point Configuration

        /// <summary>
        /// Needed to rename the PI point on rare occasions. 
        /// Required when used with the pipoint_changetag() function to rename a PI point.
        /// </summary>
        public const string NewTag = "newtag";

        /// <summary>
        /// The number of the node that collects data for this PI point.
        /// </summary>
        public const string NodeNumber = "nodenumb";

        /// <summary>
        /// For APIS (ACCUMULATOR POINTS), the offset for ACCUMULATOR points that indicates the amount that the accumulated PI point 
        /// resets or restarts from when its "AllowAccumResets" propertyis set to zero after a reboot.
        /// </summary>
        public const string Offset = "offset";

        /// <summary>
        /// The default data acquisition period in PI snapshots for old-style APIS (ACCUMULATORS).
        /// For new point ids to acquire data on a periodic basis at a user-defined duration, a construct on the end-node is recommended.
        /// </summary>
        public const string Period = "period";

        /// <summary>
        /// The ID number of the record that corresponds to the PI point.
        /// </summary>
        public const string PointID = "pointid";

        /// <summary>
        /// For DELTA and APIS (ACCUMULATOR POINTS), the 3-character code that represents the source of the PI point. The code is intended for user searching.
        /// </summary>
        public const string PointSource = "pointsource";

        /// <summary>
        /// The PI point data type.
        /// </summary>
        public const string PointType = "pointtype";

        /// <summary>
        /// A 3-character code that shows the point type that you enter in PointType parameter.
        /// </summary>
        public const string PointAccess = "ptaccess";

        /// <summary>
        /// The PI point classid number.
        /// </summary>
        public const string PointClassID = "ptclassid";

        /// <summary>
        /// The name of the point class that the PI point uses.
        /// </summary>
        public const string PointClassName = "ptclassname";

        /// <summary>
        /// The PI point class revision.
        /// </summary>
        public const string PointClassRevision = "ptclassrev";

        /// <summary>
        /// The name of the PI point group.
        /// </summary>
        public const string PointGroup = "ptgroup";

        /// <summary>
        /// Reserved for future use. Always 1.
        /// </summary>
        public const string PointGroupSize = "groupsize";

        /// <summary>
        /// The name of the PI user who owns this PI point.
        /// </summary>
        public const string PointOwner = "ptowner";

        /// <summary>
        /// The list of the users and user groups that have permission to work with the data on the PI points.
        /// </summary>
        public const string PointSecurity = "ptsecurity";

        /// <summary>
        /// For internal sequencing of the PI points.
        /// </summary>
        public const string RecordNumber = "recno";

        /// <summary>
        /// Enables or disables scanning for the PI point.
        /// </summary>
        public const string Scan = "scan";

        /// <summary>
        /// The place from which the PI point gets its timestamps. If the value is An, it gets its timestamps from the sending program; 
        /// if Cn, it gets its timestamps from the PI computer where the point resides.
        /// </summary>
        public const string ScheduleType = "schedtype";

        /// <summary>
        /// Text value that is entered by the user used to classify data when the "ArchiveShutdownmathod" value (PI API parameter Archive_ShutdownEvents) of the PI Data Archive server is set to -7.
        /// </summary>
        public const string Shutdown = "shutdown";

        /// <summary>
        /// For DELTA and APIS (ACCUMULATOR POINTS), the source point ID (appears as a device tag on system requests).
        /// </summary>
        public const string SourcePointID = "srcptid";

        /// <summary>
        /// For DELTA and APIS (ACCUMULATOR POINTS), the name of the PI point (ASCII) from which the alternating current (AC) algorithm estimates the frequency.
        /// </summary>
        public const string SourceTag = "sourcetag";

        /// <summary>
        /// The scan period, used by some application tools to determine changing values of a point.
        /// </summary>
        public const string Span = "span";

        /// <summary>
        /// Value set to 1 instructs the PI server to convert the value on the PI point into an equivalent integer.
        /// </summary>
        public const string SquareRoot = "squareroot";

        /// <summary>
        /// The 16-bit integer identifier that indicates that the PI point is a snapshot-based point.
        /// </summary>
        public const string Step = "step";

        /// <summary>
        /// The primary PI point name.
        /// </summary>
        public const string Tag = "tag";

        /// <summary>
        /// The binary value of a 16-bit bitmask that determines how a snapshot value is calculated if there are missing values.
        /// Applies if "Future Data Option" is enabled and if the Future parameter set to TRUE on a Delta point.
        /// </summary>
        public const string TotalCode = "totalcode";

        /// <summary>
        /// The typical value of the PI point.
        /// </summary>
        public const string TypicalValue = "typicalvalue";

        /// <summary>
        /// 32-bit integer that can contain anything.
        /// High order flag bits are defined.
        /// </summary>
        public const string UserInt1 = "userint1";

        /// <summary>
        /// A second 32-bit integer.
        /// High order flag bits are defined.
        /// </summary>
        public const string UserInt2 = "userint2";

        /// <summary>
        /// A single-precision real number.
        /// </summary>
        public const string UserReal1 = "userreal1";

        /// <summary>
        /// A single-precision real number.
        /// </summary>
        public const string UserReal2 = "userreal2";

        /// <summary>
        /// The value zero on the PI point.
        /// </summary>
        public const string Zero = "zero";
        #endregion


        #region Methods

        /// <summary>
        /// The static constructor is empty. The attribute list is filled lazily rather than here.
        /// </summary>
        static PICommonPointAttributes()
        {
        }

        /// <summary>
        /// Builds, on first call, the list of every non-empty public static string field of this
        /// class, which means every attribute-name constant. Later calls return the same list
        /// instance.
        /// </summary>
        private static IList<string> GetPICommonPointAttributeList()
        {
            // The lazy check is not synchronised, so two threads calling this at the same time
            // could each build and assign a list. Both lists would hold the same names.
            if (_commonPointAttributeList == null)
            {
                _commonPointAttributeList = new List<string>();
                Type curType = typeof(PICommonPointAttributes);
                // GetFields also returns const fields, because constants are exposed as static
                // literal fields. That is how the attribute-name constants are picked up, and the
                // list field is excluded below by its type.
                FieldInfo[] fields = curType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
                if ((fields != null) && (fields.Length > 0))
                {
                    foreach (FieldInfo fi in fields)
                    {
                        try
                        {
                            if (fi == null) continue;
                            // Fields not of type string, such as the cached list itself, are
                            // skipped, so only attribute names are collected.
                            if (fi.FieldType != typeof(string)) continue;
                            // For a static or const field the argument to GetValue is ignored, so
                            // passing the Type object here has no effect on the value read.
                            string val = fi.GetValue(curType) as string;
                            // Null or empty constants are skipped so that the list never holds a
                            // blank attribute name.
                            if (string.IsNullOrEmpty(val)) continue;
                            _commonPointAttributeList.Add(val);
                        }
                        catch (Exception ex)
                        {
                            // Failing to read one field is only traced, and that name is left out.
                            // The remaining fields are still collected, so the list may be partial
                            // but is never null.
                            Trace.WriteLine(ex.ToString());
                        }
                    }
                }
            }

            // The same mutable list instance is returned on every call, so a caller that changes
            // it changes it for all later callers.
            return _commonPointAttributeList;
        }


        #endregion


        #region Any OperationLevel

        /// <summary>
        /// Maps attribute names to server stream identifiers and converts each value to its stream
        /// form, returning only the entries the server recognised. An empty newValues gives an
        /// empty dictionary and null errors.
        /// </summary>
        internal static IDictionary<StreamAttributeIdentifier, object> ConvertToStreamAttributes(PIServer piServer, IDictionary<string, object> newValues, out AFErrors<string> errors)
        {
            // errors stays null unless at least one name fails to resolve. Callers must therefore
            // check for null rather than for an empty collection.
            errors = null;
            IDictionary<StreamAttributeIdentifier, object> streamAttributes = new Dictionary<StreamAttributeIdentifier, object>();
            foreach (KeyValuePair<string, object> pt in newValues)
            {
                // Each attribute name is resolved through the server. A null identifier means the
                // server does not know the name, and that entry is left out of the result rather
                // than ending the whole call.
                StreamAttributeIdentifier id = piServer.GetStreamAttributeIdentifier(pt.Key);
                if (id == null)
                {
                    // The error collection is created lazily on the first bad name, so a fully
                    // valid input never allocates one.
                    if (errors == null)
                        errors = new AFErrors<string>();
                    errors.AddError(pt.Key, new KeyNotFoundException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PIPOINT_ATTRNAME, pt.Key)));
                    continue;
                }
                else
                {
                    object newVal = pt.Value;
                    ConvertToStreamAttributeValue(ref newVal);
                    // Dictionary.Add throws if two names resolve to the same identifier, for
                    // example the same name given in different casing to a case-insensitive source
                    // dictionary.
                    streamAttributes.Add(id, newVal);
                }
            }
            // The result may be empty when every name was invalid. In that case the errors list
            // holds one entry per rejected name.
            return streamAttributes;
        }

        private static void ConvertToStreamAttributeValue(ref object value)
        {
            // Only PIPointType values are changed, by casting to the server's PointType
            // enumeration, so the two enumerations must keep matching underlying numbers. Every
            // other value, including null, passes through unchanged.
            if (value is PIPointType)
                value = (OSIsoft.PI.Net.PointType)(PIPointType)value;
        }

        internal static void ConvertToStreamAttributeValues(PIServer piServer, IDictionary<string, object> attributeValues)
        {
            // The loop walks a case-insensitive copy rather than the caller's dictionary, because
            // assigning attributeValues[e.Key] while enumerating that same dictionary would throw.
            // Writing back through the original key keeps the caller's own key casing.
            IDictionary<string, object> vals = new Dictionary<string, object>(attributeValues, StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, object> e in vals)
            {
                object val = e.Value;
                // Names the server does not recognise are left exactly as given, with no error
                // reported. This differs from ConvertToStreamAttributes, which collects such names
                // as errors.
                StreamAttributeIdentifier id = piServer.GetStreamAttributeIdentifier(e.Key);
                // skip invalid PIPoint attribute  
                if (id == null) continue;
                ConvertToStreamAttributeValue(ref val);
                // The caller's dictionary is updated in place. Keys are neither added nor removed,
                // so only values already known to the server change type.
                attributeValues[e.Key] = val;
            }
        }

        /// <summary>
        /// Test the given attribute name against common read-only PIPoints attribute names.
        /// </summary>
        /// <param name="attributeName"></param>
        /// <returns>True if the attribute is Read-Only, false otherwise.</returns>
        internal static bool AttributeIsReadOnly(string attributeName)
        {
            // A null or empty name is reported as not read-only rather than raising an error.
            bool result = false;
            if (!string.IsNullOrEmpty(attributeName))
            {
                // The comparison ignores case, so "Creator" and "CREATOR" both match. The
                // read-only set here is changer, changedate, creator, creationdate, pointid and
                // recno.
                if (string.Equals(attributeName, Changer, StringComparison.OrdinalIgnoreCase) ||
                     string.Equals(attributeName, ChangeDate, StringComparison.OrdinalIgnoreCase) ||
                      string.Equals(attributeName, Creator, StringComparison.OrdinalIgnoreCase) ||
                       string.Equals(attributeName, CreationDate, StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(attributeName, PointID, StringComparison.OrdinalIgnoreCase) ||
                         string.Equals(attributeName, RecordNumber, StringComparison.OrdinalIgnoreCase))
                    result = true;
            }

            // Any name outside that set returns false, including names the server does not know.
            // This method does no validation against the server.
            return result;
        }

        internal static object ConvertFromStreamAttributeValue(StreamAttributeIdentifier identifier, object value)
        {
            // Point-type values are checked before the null test so that a server-side point type
            // always comes back as the AF PIPointType enumeration. Any other value goes on to the
            // null and string rules below.
            bool isPointType = (value is OSIsoft.PI.Net.PointType);
            if (isPointType)
                return (PIPointType)value;

            //null values for string should be empty string for PIPoint string attributes
            if (value == null)
            {
                //assuming that value is null and identifier.AttributeType is a string, we need to return an empty string
                if (identifier.AttributeType == typeof(string))
                    return string.Empty;

                //PI 380150 - AF client crashed when trying to pull value
                return 0;
            }

            //PI 351372  - sometimes we may get new line character for subsystem, so whitespace-only string values are treated as empty
            if (identifier.AttributeType == typeof(string) && string.IsNullOrWhiteSpace(value.ToString()))
                return string.Empty;

            // Non-null values other than point types and blank strings are returned as the server
            // supplied them, with no type conversion.
            return value;
        }
        #endregion
    }
}
