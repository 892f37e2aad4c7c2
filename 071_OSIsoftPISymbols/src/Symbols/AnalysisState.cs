using System;
using System.Collections.ObjectModel;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Holds one value per scale, in the order the scales were enumerated when the state was
    /// captured.
    /// </summary>
    public class DoublesCollection : Collection<double>
    {

    }

    /// <summary>
    /// This types represents a snapshot of the visual state of analysis mode.The AnalysisState File is made up of the following scales: 
    /// "IndependentScaleMin", "IndependentScaleMax", "DependentScaleMin" and "DependentScaleMax". To get the state of the analysis when 
    /// captured with the TrendCursor.GetAnalysisState, you can query these scales to get the displayed values at the time the 
    /// TrendCursor.GetAnalysisState call was made.
    /// </summary>
    public class AnalysisState
    {
        /// <summary>
        /// Constructor that sets the the AnalysisState properties by instantiating new DoublesCollection objects
        /// </summary>
        public AnalysisState()
        {
            // All four collections start empty rather than null, so the operators and
            // IsNullOrEmpty can read Count on a new instance.
            DependentScaleMin = new DoublesCollection();
            DependentScaleMax = new DoublesCollection();
            IndependentScaleMax = new DoublesCollection();
            IndependentScaleMin = new DoublesCollection();
        }


        #region Public Properties
        /// <summary>
        /// Minimum of Independent Scale
        /// </summary>
        public DoublesCollection IndependentScaleMin { get; set; }

        /// <summary>
        /// Maximum of Independent Scale
        /// </summary>
        public DoublesCollection IndependentScaleMax { get; set; }

        /// <summary>
        /// Minimum of Dependent Scale
        /// </summary>
        public DoublesCollection DependentScaleMin { get; set; }

        /// <summary>
        /// Maximum of Dependent Scale
        /// </summary>
        public DoublesCollection DependentScaleMax { get; set; }

        #endregion

        #region == operator

        /// <summary>
        /// Checks if 2 AnalysisState objects are equal or not
        /// </summary>
        /// <param name="asAnalysisState1">First AnalysisState object</param>
        /// <param name="asAnalysisState2">Second AnalysisState object</param>
        /// <returns>Returns true if all four properties of both objects match, else returns false</returns>
        public static bool operator ==(AnalysisState asAnalysisState1, AnalysisState asAnalysisState2)
        {
            if (asAnalysisState1 is null)
                return asAnalysisState2 is null ? true : false;
            if (asAnalysisState2 is null)
                return false;
            // Counts are compared first so that the index loops below stay within the second
            // state's collections. Two newly constructed states compare equal.
            if (asAnalysisState1.IndependentScaleMax.Count != asAnalysisState2.IndependentScaleMax.Count ||
                asAnalysisState1.IndependentScaleMin.Count != asAnalysisState2.IndependentScaleMin.Count ||
                asAnalysisState1.DependentScaleMin.Count != asAnalysisState2.DependentScaleMin.Count ||
                asAnalysisState1.DependentScaleMax.Count != asAnalysisState2.DependentScaleMax.Count)
                return false;
            for (int i = 0; i < asAnalysisState1.IndependentScaleMin.Count; i++)
            {
                // Values are compared exactly with !=, so a NaN in a slot makes the two states
                // unequal even when both hold NaN there.
                if (asAnalysisState1.IndependentScaleMin[i] != asAnalysisState2.IndependentScaleMin[i])
                    return false;
            }
            for (int i = 0; i < asAnalysisState1.IndependentScaleMax.Count; i++)
            {
                if (asAnalysisState1.IndependentScaleMax[i] != asAnalysisState2.IndependentScaleMax[i])
                    return false;
            }
            for (int i = 0; i < asAnalysisState1.DependentScaleMin.Count; i++)
            {
                if (asAnalysisState1.DependentScaleMin[i] != asAnalysisState2.DependentScaleMin[i])
                    return false;
            }
            for (int i = 0; i < asAnalysisState1.DependentScaleMax.Count; i++)
            {
                if (asAnalysisState1.DependentScaleMax[i] != asAnalysisState2.DependentScaleMax[i])
                    return false;
            }
            return true;
        }
        #endregion

        #region != operator

        /// <summary>
        /// Checks if 2 AnalysisState objects are not equal
        /// </summary>
        /// <param name="asAnalysisState1">First AnalysisState object</param>
        /// <param name="asAnalysisState2">Second AnalysisState object</param>
        /// <returns>Returns true if even one of the four properties of both objects is different, else returns false</returns>
        public static bool operator !=(AnalysisState asAnalysisState1, AnalysisState asAnalysisState2)
        {
            return !(asAnalysisState1 == asAnalysisState2);
        }

        #endregion

        #region Equals Method ( overridden )

        /// <summary>
        /// Checks if this AnalysisState object equals an object
        /// </summary>
        /// <param name="obj">Object that needs to be checked for value equality</param>
        /// <returns>Returns false if the object is null or not of "AnalysisState" type, else calls the == operator on this object and the passed object</returns>
        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;
            AnalysisState objAnalysisState = obj as AnalysisState;
            // The cast makes this use the overloaded operator rather than a reference test. It is
            // true when obj is not an AnalysisState.
            if (objAnalysisState == (AnalysisState)null)
                return false;
            return (this == objAnalysisState);
        }
        #endregion
        #region GetHashCode Method (overridden)
        /// <summary>
        /// Gets the hash code for the object
        /// </summary>
        /// <returns>Returns the hash code of the object</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion
        #region Populate AnalysisState method
        /// <summary>
        /// Method to set the AnalysisState values
        /// </summary>
        /// <param name="IndScales">Indipendent Scales</param>
        /// <param name="DepScales">Dependent Scales</param>
        internal void PopulateAnalysisState(Scales IndScales, Scales DepScales)
        {
            // The collections are cleared before the scales are checked for null. A null Scales
            // therefore leaves all four collections empty, and IsNullOrEmpty then returns true.
            if (IndependentScaleMax != null)
                IndependentScaleMax.Clear();
            if (IndependentScaleMin != null)
                IndependentScaleMin.Clear();
            if (DependentScaleMax != null)
                DependentScaleMax.Clear();
            if (DependentScaleMin != null)
                DependentScaleMin.Clear();
            if (IndScales != null && DepScales != null)
            {
                // Min and Max are added in pairs, so both collections for an axis keep equal
                // counts and index i of each refers to the same scale.
                foreach (Scale scl in IndScales)
                {
                    IndependentScaleMin.Add(scl.Calculations.DesiredDataMinimum);
                    IndependentScaleMax.Add(scl.Calculations.DesiredDataMaximum);
                }
                foreach (Scale scl in DepScales)
                {
                    DependentScaleMin.Add(scl.Calculations.DesiredDataMinimum);
                    DependentScaleMax.Add(scl.Calculations.DesiredDataMaximum);
                }
            }
        }
        #endregion
        #region ToString
        /// <summary>
        /// Overriden function to display the AnalysisState values
        /// </summary>
        /// <returns>String representing the state but with culture specific formatting for numeric values.</returns>
        public override String ToString()
        {
            String strOut = "";
            if (DependentScaleMax == null || DependentScaleMax == null && IndependentScaleMax == null && IndependentScaleMin == null)
                return "null";
            if (DependentScaleMin == null || DependentScaleMax == null || IndependentScaleMax == null || IndependentScaleMin == null)
            {
                strOut = Properties.Resources.AS_NULLSCALES;
                return strOut;
            }
            // Counts can only differ if the collections were changed outside
            // PopulateAnalysisState. The text then reports that, rather than pairing values that
            // may not belong together.
            if ((DependentScaleMin.Count != DependentScaleMax.Count) || (IndependentScaleMin.Count != IndependentScaleMax.Count))
            {
                strOut = Properties.Resources.AS_UNEQUALSCALES;
            }
            else
            {
                // Independent values use the culture's default number format. Each entry ends in
                // ", " so the dependent entries can follow it.
                for (int i = 0; i < IndependentScaleMin.Count; i++)
                {
                    strOut = strOut + "IndependentScale[" + i.ToString() + "]: "
                        + IndependentScaleMin[i].ToString(System.Globalization.CultureInfo.CurrentCulture) + "," + IndependentScaleMax[i].ToString(System.Globalization.CultureInfo.CurrentCulture) + ", ";
                }
                for (int i = 0; i < DependentScaleMin.Count; i++)
                {
                    // Dependent values are grouped and rounded to at most two decimals in the
                    // current culture, e.g. 1234.567 prints as 1,234.57 under en-US.
                    strOut = strOut + "DependentScale[" + i.ToString() + "]: "
                        + DependentScaleMin[i].ToString("#,##0.##", System.Globalization.CultureInfo.CurrentCulture) + "," + DependentScaleMax[i].ToString("#,##0.##", System.Globalization.CultureInfo.CurrentCulture);
                    if (i + 1 < DependentScaleMin.Count)
                        strOut += ", ";
                }
                // If both axes are empty the string stays empty and is reported as "null", which
                // matches IsNullOrEmpty.
                if (String.IsNullOrEmpty(strOut))
                return "null";
            }
            return strOut;
        }
        #endregion
        #region IsNullOrEmpty

        /// <summary>
        /// Returns whether or not the AnalysisState object is null or empty. This is used to determine if analysis mode was activated. 
        /// If this returns false, analysis mode was successfully activated at some point and the analysis state should be not be null. 
        /// </summary>
        /// <param name="asAnalysisState">The AnalysisState object which needs to be checked for null or empty</param>
        public static bool IsNullOrEmpty(AnalysisState asAnalysisState)
        {
            // Only the Min collections are checked. The cast routes the null test through the
            // overloaded operator.
            return asAnalysisState == (AnalysisState)null ||
                (asAnalysisState.DependentScaleMin.Count == 0 && asAnalysisState.IndependentScaleMin.Count == 0);
        }

        #endregion
    }
}
