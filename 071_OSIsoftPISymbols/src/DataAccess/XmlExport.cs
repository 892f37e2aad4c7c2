using System;
using System.Globalization;
using System.Xml;

namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// Writes exported data as rows and cells of a spreadsheet (XML Spreadsheet: a Row element
    /// holds Cell elements, each with one Data element whose ss:Type is String, Number or
    /// DateTime). Callers write the Row elements around WriteCell calls themselves, or use the
    /// one-row helpers.
    /// </summary>
    public static class XmlExport
    {
        /// <summary>The spreadsheet namespace of the ss:Type attribute.</summary>
        public const string SpreadsheetNamespace = "urn:schemas-microsoft-com:office:spreadsheet";

        /// <summary>A cell for a value: numbers as Number, anything else as String.</summary>
        public static void WriteCell(XmlWriter writer, object value)
        {
            if (value is int || value is long || value is short || value is double || value is float || value is decimal)
            {
                WriteCellValue(writer, "Number", Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else
            {
                WriteCellValue(writer, "String", value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>A cell whose data has the given type (String, Number or DateTime) and text.</summary>
        public static void WriteCellValue(XmlWriter writer, string type, string value)
        {
            if (writer == null)
            {
                return;
            }

            writer.WriteStartElement("Cell");
            writer.WriteStartElement("Data");
            writer.WriteAttributeString("ss", "Type", SpreadsheetNamespace, type);
            writer.WriteString(value ?? string.Empty);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>A DateTime cell from a time already written as text (yyyy-MM-ddTHH:mm:ss...).</summary>
        public static void WriteCellDateTime(XmlWriter writer, string time)
        {
            WriteCellValue(writer, "DateTime", time);
        }

        /// <summary>A row of one String cell.</summary>
        public static void WriteRow(XmlWriter writer, string text)
        {
            if (writer == null)
            {
                return;
            }

            writer.WriteStartElement("Row");
            WriteCellValue(writer, "String", text);
            writer.WriteEndElement();
        }

        /// <summary>
        /// A row with the start and end of a range as two DateTime cells; with asUtc the times are
        /// written as UTC (marked Z), otherwise as they are.
        /// </summary>
        public static void WriteRangeAsRow(XmlWriter writer, DateTime start, DateTime end, bool asUtc)
        {
            if (writer == null)
            {
                return;
            }

            writer.WriteStartElement("Row");
            WriteCellDateTime(writer, FormatTime(start, asUtc));
            WriteCellDateTime(writer, FormatTime(end, asUtc));
            writer.WriteEndElement();
        }

        private static string FormatTime(DateTime time, bool asUtc)
        {
            if (asUtc)
            {
                time = DateTime.SpecifyKind(time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : time, DateTimeKind.Utc);
            }

            return time.ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FFFFFFFK", CultureInfo.InvariantCulture);
        }
    }
}
