/*
 * Plots the good numeric values of an AFValues collection as one line over a date-time axis,
 * optionally bounded by start and end time texts. The constructor builds one chart area and one
 * line series, both named "values", and keeps them for the page's life. Each setter for the
 * values, the start or the end stores its field and calls Plot, which rebuilds the series and the
 * axis limits from scratch. The three properties may therefore be set in any order, and each set
 * redraws once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// Page that draws values over time as a line: the good numeric values of <see cref="AFValues"/>
    /// between <see cref="StartTime"/> and <see cref="EndTime"/> (time texts such as "*-8h").
    /// </summary>
    public class AFChart : AFPropertyPage
    {
        private readonly Chart chart;
        private readonly Series series;
        private AFValues mValues;
        private string mStartTime;
        private string mEndTime;

        public AFChart()
        {
            // The area and series are created once here; Plot only clears and refills them, so the
            // names "values" must stay in step between area and series.
            chart = new Chart { Name = "chart", Dock = DockStyle.Fill };
            ChartArea area = new ChartArea("values");
            area.AxisX.LabelStyle.Format = "g";
            // The "g" format gives general date labels with a short time; VariableCount lets the
            // chart pick how many intervals fit the axis.
            area.AxisX.IntervalAutoMode = IntervalAutoMode.VariableCount;
            chart.ChartAreas.Add(area);
            series = new Series("values") { ChartType = SeriesChartType.Line, XValueType = ChartValueType.DateTime, ChartArea = "values" };
            chart.Series.Add(series);
            Controls.Add(chart);
            Name = "AFChart";
        }

        /// <summary>The values drawn.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFValues AFValues
        {
            get { return mValues; }
            set
            {
                mValues = value;
                Plot();
            }
        }

        /// <summary>The start of the time axis (a time text).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string StartTime
        {
            get { return mStartTime; }
            set
            {
                mStartTime = value;
                Plot();
            }
        }

        /// <summary>The end of the time axis (a time text).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string EndTime
        {
            get { return mEndTime; }
            set
            {
                mEndTime = value;
                Plot();
            }
        }

        private void Plot()
        {
            series.Points.Clear();
            ChartArea area = chart.ChartAreas[0];
            // NaN returns the axis to automatic scaling, so a bound that was set earlier and is
            // now empty or unparseable no longer pins the axis.
            area.AxisX.Minimum = double.NaN;
            area.AxisX.Maximum = double.NaN;
            AFTime start, end;
            if (TryParse(mStartTime, out start))
                area.AxisX.Minimum = start.LocalTime.ToOADate();
            if (TryParse(mEndTime, out end))
                area.AxisX.Maximum = end.LocalTime.ToOADate();
            if (mValues == null)
                return;
            foreach (AFValue value in mValues)
            {
                // Null, bad-quality and empty values are skipped, so a collection with no usable
                // value gives an empty line rather than an error.
                if (value == null || !value.IsGood || value.Value == null)
                    continue;
                double number;
                try
                {
                    // Invariant culture makes the string "1.5" convert to 1.5 in any locale; a
                    // value that cannot convert throws and is skipped.
                    number = Convert.ToDouble(value.Value, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    continue;
                }
                series.Points.AddXY(value.Timestamp.LocalTime, number);
            }
        }

        private static bool TryParse(string text, out AFTime time)
        {
            // time must be set on every path; callers use it only when true is returned, and null
            // or empty text leaves that axis end automatic.
            time = AFTime.MinValue;
            if (string.IsNullOrEmpty(text))
                return false;
            try
            {
                time = AFTime.Parse(text);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
