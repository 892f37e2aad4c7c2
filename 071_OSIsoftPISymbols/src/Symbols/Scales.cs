/*
 * Groups the Scale objects of a trend and fans operations out to each scale's Calculations, such
 * as zoom, data range and position-based range setting. The static AddToScaleArea swaps one scale
 * set for another inside the trend's template panels, wiring placement-change events and
 * automation ids along the way. AddScaleOrGroupScaleCalc builds multi-scale groups in which the
 * first scale's Calculations control the positions of those added after it and new calcs for an
 * existing scale become secondary calcs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;
using OSIsoft.Context.Cog;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Scales class containing a collection of Scale objects
    /// </summary>
    class Scales : List<Scale>
    {
        static bool _inAddToScaleArea;

        /// <summary>
        /// Convenience function for iterating through Scale objects
        /// </summary>
        public void SetSingleScaleActualDataRange()
        {
            // Each scale uses its own MasterDatasource.
            foreach(var scale in this)
            {
                scale.Calculations.SetSingleScaleActualDataRange(scale.MasterDatasource);
            }
        }

        /// <summary>
        /// Convenience function for iterating through Scale objects
        /// </summary>
        public void ClearZoom()
        {
            foreach (var scale in this)
            {
                scale.Calculations.ClearZoomForPrimaryAndSecondary();
            }
        }

        /// <summary>
        /// Checks if any scale is in zoom
        /// </summary>
        public bool InZoom
        {
            get
            {
                // Returns false as soon as both counts are nonzero. Example: with two scales
                // zoomed and one not, the result is false. An empty list also gives false.
                int inZoomCount = 0;
                int notInZoomCount = 0;
                foreach(var scale in this)
                {
                    if (scale.Calculations.CalcInZoom)
                    {
                        inZoomCount++;
                    }
                    else
                    {
                        notInZoomCount++;
                    }
                    // if InZoom differ on scales return false
                    if (inZoomCount > 0 && notInZoomCount > 0)
                    {
                        return false;
                    }
                }
                if (inZoomCount > 0)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Convenience function for iterating through Scale objects
        /// </summary>
        public void SetDesiredDataRangeAllCalcs(DoublesCollection min, DoublesCollection max)
        {
            // Does nothing unless both collections have exactly one entry per scale. The entry at
            // index i goes to the scale at index i.
            if ((min.Count == max.Count) && (min.Count == this.Count))
            {
                int index = 0;
                foreach (var scale in this)
                {
                    scale.Calculations.SetDesiredDataRangeAllCalcs(min[index], max[index]);
                    ++index;
                }
            }
        }

        /// <summary>
        /// Convenience function for iterating through Scale objects
        /// </summary>
        public void SetZoomTimeRange(double zoomStartTime, double zoomEndTime)
        {
            foreach (var scale in this)
            {
                scale.SetZoomTimeRangeAllCalcs(zoomStartTime, zoomEndTime);
            }
        }

        /// <summary>
        /// Convenience function for iterating through Scale objects
        /// </summary>
        public void SetZoomTimeRange()
        {
            foreach (var scale in this)
            {
                scale.SetZoomTimeRangeAllCalcs();
            }
        }

        /// <summary>
        /// Passes the rect's (Left, Top) as the min point and (Right, Bottom) as the max point.
        /// Example: Rect(10, 20, 30, 40) gives min (10, 20) and max (40, 60).
        /// </summary>
        public List<Range> SetScalesFromRect(Rect newScales)
        {
            Point bottomLeft = new Point(newScales.Left, newScales.Top);
            Point topRight = new Point(newScales.Right, newScales.Bottom);
            return SetScalesFromPosition(bottomLeft, topRight);
        }

        public List<Range> SetScalesFromPosition(Point min, Point max)
        {
            // result is a list of ranges for each scale in the Scales Element.
            var result = new List<Range>();
            // Scales that return null are dropped, so the list can be shorter than the scale list
            // and then no longer lines up with it by index.
            foreach (var scale in this)
            {
                Range range = scale.SetScaleRangeFromPositions(min, max);
                if (range != null)
                {
                    result.Add(range);
                }
            }
            return result;
        }

        /// <summary>
        /// Same shape as ScalePosition.ListsEqual: null and null, or the same instance, are equal.
        /// Otherwise the counts must match and the entries are compared with != in order.
        /// </summary>
        public static bool ListsReferencesEqual(List<Scale> thisList, List<Scale> thatList)
        {
            if (thisList == null && thatList != null)
            {
                return false;
            }

            if (thisList != null && thatList == null)
            {
                return false;
            }

            if (thisList == thatList)
            {
                return true;
            }

            if (thisList.Count != thatList.Count)
            {
                return false;
            }

            for (int i = 0; i < thisList.Count; ++i)
            {
                if (thisList[i] != thatList[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Set to true when a scale set is placed and reset to false if any scale fails to find its
        /// panel. A later call with this list as oldScales then retries the placement.
        /// </summary>
        public bool AddedToScaleArea { get; set; }

        public static bool AddToScaleArea(Trend trend, Scales oldScales, Scales newScales, string name)
        {
            _inAddToScaleArea = true;
            // Placement runs when the old set was never fully placed or when the two lists differ,
            // which also covers a null on either side. The result tells the caller whether
            // placement ran.
            bool scalesSet = false;
            // if scales changed or the ScaleArea hasn't been added to yet
            if ((oldScales != null && !oldScales.AddedToScaleArea) || !ListsReferencesEqual(newScales, oldScales))
            {
                scalesSet = true;
                // Removing the old scales first means that, when old and new are the same list, no
                // scale is added to a panel while it still sits in one.
                ClearAllScales(trend, oldScales);
                // set up new scales

                if (newScales != null)
                {
                    newScales.AddedToScaleArea = true;
                    int scaleNumber = 0;
                    foreach (var scale in newScales)
                    {
                        // Calculations are refreshed and DataContext is set before the scale
                        // enters a panel.
                        scale.UpdateCalculationsForMasterDatasource();
                        scale.DataContext = trend;
                        // set AutomationId
                        if (!String.IsNullOrEmpty(name))
                        {
                            // The counter advances only when a name is given. Example: with the
                            // name "Scale", the ids become "Scale0", "Scale1" and so on.
                            string AutomationId = string.Format(CultureInfo.InvariantCulture, "{0}{1}",
                                name, scaleNumber++);
                            AutomationProperties.SetAutomationId(scale, AutomationId);
                        }

                        // Each scale goes to the template part named by its PlacementPanelName.
                        // The placement-change handler is attached only when that part exists and
                        // is a Panel.
                        var scaleArea = trend.GetTemplateChildAccessor(scale.PlacementPanelName) as Panel;
                        if (scaleArea != null)
                        {
                            scale.OnPlacementPanelNameChanged += trend.OnScalePlacementPanelNameChanged;
                            AddToScaleArea(scaleArea, scale);
                        }
                        else
                        {
                            // Marking the set as not added lets a later call retry once the
                            // template part exists.
                            newScales.AddedToScaleArea = false;
                        }
                    }
                }
                // Runs whenever placement ran, including when newScales is null, which the helper
                // ignores.
                SetEndTimeAxisGrid(trend, newScales);
            }

            _inAddToScaleArea = false;
            return scalesSet;
        }

        /// <summary>
        /// Only scales whose Parent is a Panel are detached. Their GridLinesArea and TickMarksArea
        /// are cleared along with removing them from the panel.
        /// </summary>
        private static void ClearAllScales(Trend trend, Scales scales)
        {
            if (scales != null)
            {
                foreach (var scale in scales)
                {
                    var parent = scale.Parent as Panel;
                    if (parent != null)
                    {
                        // We are performing an explicit remove we no longer need to listen for placement name changes.
                        scale.OnPlacementPanelNameChanged -= trend.OnScalePlacementPanelNameChanged;
                        parent.Children.Remove(scale);
                        scale.GridLinesArea = null;
                        scale.TickMarksArea = null;
                    }
                }
            }
        }

        /// <summary>
        /// Null panel or scale makes both helpers do nothing.
        /// </summary>
        public static void AddToScaleArea(Panel scaleArea, Scale element)
        {
            if ((scaleArea != null) && (element != null))
            {
                scaleArea.Children.Add(element);
            }
        }

        public static void RemoveFromScaleArea(Panel scaleArea, Scale element)
        {
            if ((scaleArea != null) && (element != null))
            {
                scaleArea.Children.Remove(element);
            }
        }

        /// <summary>
        /// AddScaleOrGroupScale if multi scale is true in trend dataset
        /// </summary>
        /// <param name="scale">the scale we are adding</param>
        public ScaleCalc AddScaleOrGroupScaleCalc(Scale scale, Brush multiScaleBrush)
        {
            // Returns null for a null scale. Otherwise it returns the ScaleCalc that now
            // represents this scale in the group.
            ScaleCalc scaleCalc = null;
            if (scale != null)
            {
                //If we already have the scale add a scale calc instead
                if (Contains(scale))
                {
                    // A scale already in the list gets an extra calc, registered as a secondary
                    // calc of its existing Calculations. The list itself is unchanged.
                    scaleCalc = scale.CreateScaleCalc();
                    scale.Calculations.SecondaryCalcsAdd(scaleCalc);
                }
                else
                {
                    // A new scale contributes its own Calculations, which are marked non-primary
                    // and cleared of secondary calcs before the scale is appended.
                    scaleCalc = scale.Calculations;
                    //Use the first ScaleCalc as the ScalePositionController for all
                    //Other ScaleCalc added to this Scale will be Secondary and child of this scale.Calculations.ScalePositionController
                    if (Count > 0)
                    {
                        // Later scales take their positions from the first scale's Calculations
                        // and use the brush passed in with them.
                        scaleCalc.ScalePositionsController = this[0].Calculations;

                        //Need to change scale colors too, use first ScaleCalc brush
                        scale.Foreground = multiScaleBrush;
                        // The first scale is recolored only once, when a second scale joins.
                        // Example: add A with red, then B with blue: B turns blue and A turns red.
                        if (!FirstScaleColorSet)
                        {
                            this[0].Foreground = FirstMultiScaleBrush;
                            FirstScaleColorSet = true;
                        }
                    }
                    else
                    {
                        // The first scale has no controller, and its brush is only remembered here
                        // for later use.
                        FirstMultiScaleBrush = multiScaleBrush;
                        scaleCalc.ScalePositionsController = null;
                    }
                    scale.Calculations.IsPrimaryCalc = false;
                    scale.Calculations.SecondaryCalcsClear();
                    this.Add(scale);
                }
            }
            return scaleCalc;
        }

        /// <summary>
        /// Both are per-instance state used only by AddScaleOrGroupScaleCalc.
        /// </summary>
        Brush FirstMultiScaleBrush { get; set; }
        bool FirstScaleColorSet { get; set; }
        /// <summary>
        /// Accepts a null collection and does nothing in that case.
        /// </summary>
        static void SetEndTimeAxisGrid(Trend trend, Scales ScalesCollection)
        {
            if (ScalesCollection != null)
            {
                foreach (var scale in ScalesCollection)
                {
                    scale.SetEndTimeAxisGrid(trend);
                }
            }
        }
    }
}
