using System.Globalization;
using System.Xml;

namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// The least-squares line through a set of points (y = Slope * x + Intercept) and how well it
    /// fits (CorrelationCoefficient, from -1 to 1; NaN when it cannot be computed, such as for
    /// fewer than two points or all x equal).
    /// </summary>
    public class PairCalculationResults
    {
        public int Count { get; internal set; }

        public double Slope { get; internal set; }

        public double Intercept { get; internal set; }

        public double CorrelationCoefficient { get; internal set; }

        /// <summary>The line's value at x.</summary>
        public double ValueAt(double x)
        {
            return Slope * x + Intercept;
        }

        /// <summary>Writes the results as rows of a name and a number.</summary>
        public void ExportData(XmlWriter writer)
        {
            if (writer == null)
            {
                return;
            }

            WriteRow(writer, "Count", Count);
            WriteRow(writer, "Slope", Slope);
            WriteRow(writer, "Intercept", Intercept);
            WriteRow(writer, "CorrelationCoefficient", CorrelationCoefficient);
        }

        private static void WriteRow(XmlWriter writer, string name, double value)
        {
            writer.WriteStartElement("Row");
            XmlExport.WriteCell(writer, name);
            XmlExport.WriteCellValue(writer, "Number", value.ToString("R", CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }
    }
}
