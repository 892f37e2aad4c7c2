/*
 * Lets a user renumber the integer values of enumeration values as an arithmetic sequence, given a
 * starting value and a nonzero increment. The caller assigns AFObject an enumeration set, a single
 * enumeration value, or an array of values, and InitializeShowDialog then fills both number
 * controls from the first two existing values. On OK the handler picks a case: the whole set, the
 * chosen value and every value after it in its parent set, or the chosen values' indexes in the
 * parent set of the first one. The two partial cases are refused when the new sequence would reuse
 * a value that stays unchanged. Otherwise UpdateEnumerationValue first moves each changing value
 * to a free number and then writes the final sequence.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;

using OSIsoft.AF.UI;
using System.Resources;

namespace OSIsoft.AF.UI
{
    internal class RenumberEnumerationValuesDialog : AFFormBase
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Holds whatever the last AFObject assignment passed in, including objects of types the
        /// setter otherwise ignores.
        /// </summary>
        protected object mAFObject;
        protected AFEnumerationSet mAFEnumerationSet;
        protected AFEnumerationValue mAFEnumerationValue;
        private AFNumericUpDown numStartingValue;
        private AFNumericUpDown numIncrementBy;
        private System.Windows.Forms.CheckBox chkHexadecimal;
        /// <summary>
        /// Enumeration values taken from an array given to AFObject; the list is emptied on every
        /// AFObject assignment.
        /// </summary>
        protected ArrayList mEnumerationValues = new ArrayList();

        // CONSTRUCTORS

        public RenumberEnumerationValuesDialog()
        {
            InitializeComponent();

            // Both controls accept the full int range, so StartingValue and IncrementBy can
            // convert their decimals to int without leaving that range.
            numStartingValue.Minimum = int.MinValue;
            numStartingValue.Maximum = int.MaxValue;
            numStartingValue.ShowMaximumText = false;
            numStartingValue.ShowMinimumText = false;

            numIncrementBy.Minimum = int.MinValue;
            numIncrementBy.Maximum = int.MaxValue;
            numIncrementBy.ShowMaximumText = false;
            numIncrementBy.ShowMinimumText = false;
            // A zero increment would give every renumbered value the same number, so it is
            // rejected when the control validates.
            numIncrementBy.Validating += new System.ComponentModel.CancelEventHandler(this.numIncrementBy_Validating);

            SetDefaultRegistryKey();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            AdjustControlsForLocalization = true;
        }

        /// <summary>
        /// Overridden: To perform adjustments of controls according to current font
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();

            // The try block below sets Initializing for its own duration, so a nested call made
            // during the adjustment returns here and does nothing.
            if (Initializing)
                return;

            if (AutoLayoutChildren == false)
                return;

            // Any failure in the adjustment is ignored; finally still resumes layout and clears
            // Initializing.
            try
            {
                Initializing = true;
                this.SuspendLayout();

                // If the starting-value control is narrower than
                // DrawingHelper.MinimumControlWidth, the form's minimum width grows by the
                // shortfall and the minimum height is kept; with a minimum of 100 and a control
                // width of 80, the minimum width rises by 20.
                if (numStartingValue.Width < DrawingHelper.MinimumControlWidth)
                {
                    int widenBy = (DrawingHelper.MinimumControlWidth - numStartingValue.Width);
                    this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width + widenBy, this.MinimumSize.Height);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.ResumeLayout();
                Initializing = false;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            AdjustControlsForLocalization = true;
        }

        private void numIncrementBy_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // e.Cancel blocks the focus change that triggered validation and an error is shown.
            // The Cancel button has CausesValidation turned off, so it can still close the dialog
            // while the increment is zero.
            if (numIncrementBy.Value == decimal.Zero)
            {
                e.Cancel = true;

                DisplayErrorMessage(null, OSIsoft.AF.UI.Properties.Resources.ERR_IncrementCannotBeZero);
            }
        }

        public object AFObject
        {
            get
            {
                return mAFObject;
            }
            set
            {
                // Resets the set and the array list first, so a previous assignment leaves nothing
                // behind in those two; the single enumeration value is replaced only when the new
                // object is one.
                AFEnumerationSet = null;
                mEnumerationValues.Clear();
                // A set is tested before a single value or an array. Any other type is only stored
                // in mAFObject, with the set and the list left empty.
                if (value is AFEnumerationSet)
                {
                    AFEnumerationSet = value as AFEnumerationSet;
                    // IsSecurityReadOnly is taken from the set or the single value; an array
                    // assignment leaves it as it was.
                    if (value != null)
                        this.IsSecurityReadOnly = AFHelper.IsSecurityReadOnly(value);
                }
                else if (value is AFEnumerationValue)
                {
                    AFEnumerationValue = value as AFEnumerationValue;
                    if (value != null)
                        this.IsSecurityReadOnly = AFHelper.IsSecurityReadOnly(value);
                }
                else if (value is Array)
                {
                    Array objectArray = value as Array;
                    for (int i = 0; i < objectArray.Length; i++)
                    {
                        // Elements that are not AFEnumerationValue, nulls included, are skipped,
                        // so the list can be shorter than the array.
                        AFEnumerationValue enumValue = objectArray.GetValue(i) as AFEnumerationValue;
                        if (enumValue != null)
                            mEnumerationValues.Add(enumValue);
                    }
                }
                mAFObject = value;
            }
        }

        public AFEnumerationSet AFEnumerationSet
        {
            get
            {
                return mAFEnumerationSet;
            }
            set
            {
                mAFEnumerationSet = value;
            }
        }

        public AFEnumerationValue AFEnumerationValue
        {
            get
            {
                return mAFEnumerationValue;
            }
            set
            {
                mAFEnumerationValue = value;
            }
        }

        /// <summary>
        /// Fills the controls from the assigned object: the start is the first value and the
        /// increment is the difference between the first two. For a set holding 10 and 20, the
        /// start is 10 and the increment 10. With one value the increment stays 1, and with nothing
        /// to read the two stay at 0 and 1.
        /// </summary>
        protected override void InitializeShowDialog()
        {
            // Any exception while reading the values is swallowed, and controls not yet assigned
            // keep their current contents; the cursor is always reset in finally.
            try
            {
                this.Cursor = Cursors.WaitCursor;

                decimal startingValue = 0;
                decimal incrementBy = 1;

                if (AFEnumerationSet != null)
                {
                    if (AFEnumerationSet.Count > 0)
                    {
                        // Note: we could have used .MinimumValue but that function can fail if any value is null in the set. Using this method to minimize those chances:
                        startingValue = Convert.ToDecimal(AFEnumerationSet[0].Value);
                        if (AFEnumerationSet.Count > 1)
                        {
                            // Only the first two entries are read, so uneven spacing further on
                            // has no effect on the suggested increment.
                            incrementBy = Convert.ToDecimal(AFEnumerationSet[1].Value) - startingValue;
                        }
                    }
                }
                else if (AFEnumerationValue != null)
                {
                    // A single value supplies only the start; the increment stays 1.
                    startingValue = Convert.ToDecimal(AFEnumerationValue.Value);
                }
                else if (mEnumerationValues.Count > 0)
                {
                    AFEnumerationValue enumValue = mEnumerationValues[0] as AFEnumerationValue;
                    if (enumValue != null)
                    {
                        startingValue = Convert.ToDecimal(enumValue.Value);
                    }
                    // For an array, the first two entries of the list give the increment,
                    // following the same rule as for a set.
                    if (mEnumerationValues.Count > 1)
                    {
                        enumValue = mEnumerationValues[1] as AFEnumerationValue;
                        if (enumValue != null)
                        {
                            incrementBy = Convert.ToDecimal(enumValue.Value) - startingValue;
                        }
                    }
                }

                numStartingValue.Value = startingValue;
                numIncrementBy.Value = incrementBy;

                // Changing Checked raises chkHexadecimal_CheckedChanged, which switches both
                // number controls to the stored display mode.
                chkHexadecimal.Checked = AFHelper.ShowEnumermationValuesInHexadecimal;
            }
            catch (Exception)
            {
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Read from the control on each access, so it reflects edits made after the dialog opened.
        /// </summary>
        protected int StartingValue
        {
            get
            {
                return Convert.ToInt32(numStartingValue.Value);
            }
        }

        protected int IncrementBy
        {
            get
            {
                return Convert.ToInt32(numIncrementBy.Value);
            }
        }

        /// <summary>
        /// Returns currentValue, or else the first larger number not in usedValues, and records the
        /// returned number so later calls skip it. With usedValues {5, 6, 7}, a call with 5 returns
        /// 8, and a following call with 8 returns 9.
        /// </summary>
        protected int FindUnusedValue(int currentValue, ref HybridDictionary usedValues) //not using .net generic collection for .net 2.0 compat
        {
			if (!usedValues.Contains(currentValue))
			{
				usedValues[currentValue] = null;
            
				return currentValue;
			}

            currentValue++;

            do
            {
                if (!usedValues.Contains(currentValue))
                {
                    usedValues[currentValue] = null;
                    break;
                }

                currentValue++;
            } while (true);

            return currentValue;
        }

        /// <summary>
        /// Collects the numbers that parking must avoid: every existing value at the indexes
        /// [startingIndex, endingIndex), plus the target sequence StartingValue, StartingValue +
        /// IncrementBy and so on, with one term per non-null entry. maximumValue receives the
        /// largest existing value, or int.MinValue when the set is null or the range is empty. For
        /// values [5, 6, 7] with start 1 and increment 1, the result is {5, 6, 7, 1, 2, 3} and the
        /// maximum is 7.
        /// </summary>
        protected HybridDictionary GetUsedValues(AFEnumerationSet afEnumSet, int startingIndex, int endingIndex, out int maximumValue) //not using .net generic collection for .net 2.0 compat
        {
            maximumValue = int.MinValue;

            HybridDictionary usedValues = new HybridDictionary();

            if (afEnumSet == null)
            {
                return usedValues;
            }

            int intStartingValue = StartingValue;

            // Reversed bounds are swapped, then both are clamped into 0..Count, so out-of-range
            // input gives a shorter or empty loop rather than an index error.
            if (startingIndex > endingIndex)
            {
                int temp = startingIndex;
                startingIndex = endingIndex;
                endingIndex = temp;
            }
            startingIndex = Math.Min(startingIndex, afEnumSet.Count);
            endingIndex = Math.Min(endingIndex, afEnumSet.Count);
            startingIndex = Math.Max(startingIndex, 0);
            endingIndex = Math.Max(endingIndex, 0);

            for (int i = startingIndex; i < endingIndex; i++)
            {
                AFEnumerationValue enumValue = afEnumSet[i] as AFEnumerationValue;

                if (enumValue != null)
                {
                    maximumValue = Math.Max(maximumValue, enumValue.Value);
                    usedValues[enumValue.Value] = null;
                    // Adding each target number here keeps parked values off every number the
                    // final pass will assign.
                    usedValues[intStartingValue] = null;
                    intStartingValue += IncrementBy;
                }
            }
            return usedValues;
        }

        /// <summary>
        /// Covers the whole set. A null set gives an empty range, so the result is an empty
        /// dictionary with maximumValue at int.MinValue.
        /// </summary>
        protected HybridDictionary GetUsedValues(AFEnumerationSet afEnumSet, out int maximumValue) //not using .net generic collection for .net 2.0 compat
        {
            int endingIndex = 0;
            if (afEnumSet != null)
            {
                endingIndex = afEnumSet.Count;
            }

            return GetUsedValues(afEnumSet, 0, endingIndex, out maximumValue);
        }

        /// <summary>
        /// Reports whether the planned sequence, with one term per key of changingIndexes, would
        /// reuse a value held at an index outside changingIndexes. For values [0, 1, 2, 3],
        /// changing indexes {2, 3}, start 1 and increment 1, the unchanged values are {0, 1} and
        /// the first term 1 collides, so the result is true; start 2 gives 2 and 3, and the result
        /// is false.
        /// </summary>
        protected bool OverlapsNonChangingValue(AFEnumerationSet afEnumSet, HybridDictionary changingIndexes) //not using .net generic collection for .net 2.0 compat
        {
            if (afEnumSet == null)
            {
                return false;
            }

            bool overlaps = false;
            HybridDictionary unchangingValues = new HybridDictionary();
            for (int i = 0; i < afEnumSet.Count; i++)
            {
                // A null changingIndexes makes this loop treat every index as unchanged.
                if ((changingIndexes == null) || (!changingIndexes.Contains(i)))
                {
                    AFEnumerationValue enumValue = afEnumSet[i] as AFEnumerationValue;
                    if (enumValue != null)
                    {
                        unchangingValues[enumValue.Value] = null;
                    }
                }
            }

            int intStartingValue = this.StartingValue;
            // Only the number of changing indexes matters here, not which ones they are; the walk
            // stops at the first collision.
            for (int i = 0; i < changingIndexes.Count; i++)
            {

                if (unchangingValues.Contains(intStartingValue))
                {
                    overlaps = true;
                    break;
                }

                intStartingValue += IncrementBy;
            }

            return overlaps;
        }

        /// <summary>
        /// A null value yields null instead of an exception.
        /// </summary>
        protected AFEnumerationSet GetEnumerationSet(AFEnumerationValue afEnumValue)
        {
            if (afEnumValue == null)
            {
                return null;
            }

            return afEnumValue.EnumerationSet;
        }

        /// <summary>
        /// Adds the index of every listed value within the parent set of the first listed value.
        /// Values not found there (IndexOf below zero) are left out, and duplicate indexes collapse
        /// into one key. A null dictionary is replaced by a new one, which the ref parameter hands
        /// back.
        /// </summary>
        protected void AddChangingIndexes(ref HybridDictionary changingIndexes) //not using .net generic collection for .net 2.0 compat
        {
            if (changingIndexes == null)
            {
                changingIndexes = new HybridDictionary();
            }
            if ((mEnumerationValues != null) && (mEnumerationValues.Count > 0))
            {
                AFEnumerationSet parentSet = GetEnumerationSet(mEnumerationValues[0] as AFEnumerationValue);
                if (parentSet != null)
                {
                    for (int i = 0; i < mEnumerationValues.Count; i++)
                    {
                        int index = parentSet.IndexOf(mEnumerationValues[i] as AFEnumerationValue);

                        if (index >= 0)
                        {
                            changingIndexes[index] = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the consecutive indexes from startingIndex up to startingIndex + count - 1, after
        /// raising a negative start to 0. A start of 3 with count 2 adds 3 and 4. The count is
        /// added to the clamped start, so a start of -2 with count 2 adds 0 and 1.
        /// </summary>
        protected void AddChangingIndexes(ref HybridDictionary changingIndexes, int startingIndex, int count) //not using .net generic collection for .net 2.0 compat
        {
            if (changingIndexes == null)
            {
                changingIndexes = new HybridDictionary();
            }
            startingIndex = Math.Max(0, startingIndex);
            count += startingIndex;
            for (int i = startingIndex; i < count; i++)
            {
                changingIndexes[i] = null;
            }
        }

        /// <summary>
        /// Copies the set's non-null values into a list that the update methods index by position.
        /// </summary>
        protected AFNamedCollectionList<AFEnumerationValue> GetEnumValues(AFEnumerationSet afEnumSet)
        {
            AFNamedCollectionList<AFEnumerationValue> enumValues = new AFNamedCollectionList<AFEnumerationValue>();

            if (afEnumSet != null)
            {
                foreach (AFEnumerationValue afEnumValue in afEnumSet)
                {
                    if (afEnumValue != null)
                        enumValues.Add(afEnumValue);

                }
            }

            return enumValues;
        }

        /// <summary>
        /// Renumbers count entries starting at startingIndex, in two passes. The first pass moves
        /// each entry to a free number above the current maximum, so no entry still holds a number
        /// the second pass is about to hand out. The second pass writes StartingValue,
        /// StartingValue + IncrementBy, and so on. For values [5, 6, 7] renumbered from 1 by 1, the
        /// used numbers are {1, 2, 3, 5, 6, 7}, the entries are parked on 8, 9 and 10, and then
        /// they are set to 1, 2 and 3.
        /// </summary>
        protected void UpdateEnumerationValue(AFEnumerationSet afEnumSet, int startingIndex, int count)
        {
            if ((afEnumSet == null) || (afEnumSet.Count <= 0))
            {
                return;
            }

            // Get current values
            int maximumValue = int.MinValue;
            HybridDictionary usedValues = GetUsedValues(afEnumSet, out maximumValue);
            int intNewStartingValue = maximumValue;

            AFNamedCollectionList<AFEnumerationValue> enumValues = GetEnumValues(afEnumSet);
            // count becomes the exclusive end index. The loops do not clamp it, so the range has
            // to fit inside the set.
            count += startingIndex;

            // Set new unused values
            for (int i = startingIndex; i < count; i++)
            {
                AFEnumerationValue value = enumValues[i] as AFEnumerationValue;
                if (value != null)
                {
                    // Each call continues from the previous parked number, so the parked numbers
                    // strictly increase.
                    intNewStartingValue = FindUnusedValue(intNewStartingValue, ref usedValues);
                    value.Value = intNewStartingValue;
                }
            }

            // Set new values
            int intChangingStartingValue = StartingValue;
            int intChangingIncrementBy = IncrementBy;

            for (int i = startingIndex; i < count; i++)
            {
                AFEnumerationValue value = enumValues[i] as AFEnumerationValue;
                if (value != null)
                {
                    value.Value = intChangingStartingValue;
                    intChangingStartingValue += intChangingIncrementBy;
                }
            }
        }

        /// <summary>
        /// Runs the same two passes as the range overload, over the indexes held as keys of
        /// changingIndexes; sequence numbers are handed out in the order the dictionary enumerates
        /// those keys.
        /// </summary>
        protected void UpdateEnumerationValue(AFEnumerationSet afEnumSet, HybridDictionary changingIndexes) //not using .net generic collection for .net 2.0 compat
        {
            if ((afEnumSet == null) || (afEnumSet.Count <= 0))
            {
                return;
            }

            // Get current values
            int maximumValue = int.MinValue;
            HybridDictionary usedValues = GetUsedValues(afEnumSet, out maximumValue);
            int intNewStartingValue = maximumValue;

            AFNamedCollectionList<AFEnumerationValue> enumValues = GetEnumValues(afEnumSet);
            // The keys are copied into a list once, so both passes visit the indexes in the same
            // order.
            ArrayList originalIndexes = new ArrayList(changingIndexes.Keys);

            // Set new unused values
            for (int i = 0; i < originalIndexes.Count; i++)
            {
                int index = (int)originalIndexes[i];
                AFEnumerationValue value = enumValues[index] as AFEnumerationValue;
                if (value != null)
                {
                    intNewStartingValue = FindUnusedValue(intNewStartingValue, ref usedValues);
                    value.Value = intNewStartingValue;
                }
            }

            // Set new values
            int intChangingStartingValue = StartingValue;
            int intChangingIncrementBy = IncrementBy;

            for (int i = 0; i < originalIndexes.Count; i++)
            {
                int index = (int)originalIndexes[i];
                AFEnumerationValue value = enumValues[index] as AFEnumerationValue;
                if (value != null)
                {
                    value.Value = intChangingStartingValue;
                    intChangingStartingValue += intChangingIncrementBy;
                }
            }
        }

        /// <summary>
        /// Keeps both number controls in the same display base.
        /// </summary>
        private void chkHexadecimal_CheckedChanged(object sender, System.EventArgs e)
        {
            numStartingValue.Hexadecimal = chkHexadecimal.Checked;
            numIncrementBy.Hexadecimal = chkHexadecimal.Checked;
        }

        /// <summary>
        /// Applies the renumbering for the kind of object that was assigned, then closes with OK.
        /// An overlap with unchanged values shows an error and returns without setting
        /// DialogResult, so the dialog stays open for new input. An exception is reported and
        /// DialogResult None also keeps the dialog open; values already written stay as they are.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                int intStartingValue = this.StartingValue;

                if (AFEnumerationSet != null)
                {
                    // A whole set needs no overlap check, since every value in it is renumbered.
                    UpdateEnumerationValue(AFEnumerationSet, 0, AFEnumerationSet.Count);
                }
                else if (AFEnumerationValue != null)
                {
                    AFEnumerationSet enumSet = AFEnumerationValue.EnumerationSet;
                    if (enumSet != null)
                    {
                        // The chosen value and every value after it change. For a set of 5 with
                        // the value at index 2, count is 3 and indexes 2, 3 and 4 are renumbered.
                        int index = enumSet.IndexOf(AFEnumerationValue);
                        int count = enumSet.Count - index;

                        HybridDictionary changingIndexes = new HybridDictionary();
                        AddChangingIndexes(ref changingIndexes, index, count);

                        if (OverlapsNonChangingValue(enumSet, changingIndexes))
                        {
                            DisplayErrorMessage(null, OSIsoft.AF.UI.Properties.Resources.ERR_OverlappingEnumerationValues);
                            return;
                        }
                        else
                        {
                            UpdateEnumerationValue(enumSet, index, count);
                        }
                    }
                    else
                    {
                        // Without a parent set there is nothing to collide with, so the value
                        // simply takes the starting value.
                        AFEnumerationValue.Value = intStartingValue;
                    }
                }
                else if (mEnumerationValues.Count > 0)
                {
                    // The parent set comes from the first listed value only. Listed values that
                    // belong to another set are not found by IndexOf in AddChangingIndexes, so
                    // they stay unchanged.
                    AFEnumerationSet enumSet = GetEnumerationSet(mEnumerationValues[0] as AFEnumerationValue);
                    if (enumSet != null)
                    {
                        HybridDictionary changingIndexes = new HybridDictionary();
                        AddChangingIndexes(ref changingIndexes);

                        if (OverlapsNonChangingValue(enumSet, changingIndexes))
                        {
                            DisplayErrorMessage(null, OSIsoft.AF.UI.Properties.Resources.ERR_OverlappingEnumerationValues);
                            return;
                        }
                        else
                        {
                            UpdateEnumerationValue(enumSet, changingIndexes);
                        }
                    }
                }
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, null, null, ex);
                DialogResult = System.Windows.Forms.DialogResult.None;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Opens this dialog's help topic only when the base handler has not handled the request,
        /// then marks the request handled.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            if (hevent.Handled)
            {
                return;
            }

            AFHelp.ShowHelpTopic("AF.chm", "GUID-9E781E42-0116-4FD7-84BA-BB54DD5CA04D.html");
            hevent.Handled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenumberEnumerationValuesDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.numStartingValue = new AFNumericUpDown();
            this.numIncrementBy = new AFNumericUpDown();
            this.chkHexadecimal = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numStartingValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numIncrementBy)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // numStartingValue
            // 
            resources.ApplyResources(this.numStartingValue, "numStartingValue");
            this.numStartingValue.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.numStartingValue.Name = "numStartingValue";
            this.numStartingValue.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // numIncrementBy
            // 
            resources.ApplyResources(this.numIncrementBy, "numIncrementBy");
            this.numIncrementBy.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.numIncrementBy.Name = "numIncrementBy";
            this.numIncrementBy.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // chkHexadecimal
            // 
            resources.ApplyResources(this.chkHexadecimal, "chkHexadecimal");
            this.chkHexadecimal.Name = "chkHexadecimal";
            this.chkHexadecimal.UseVisualStyleBackColor = true;
            this.chkHexadecimal.CheckedChanged += new System.EventHandler(this.chkHexadecimal_CheckedChanged);
            // 
            // RenumberEnumerationValuesDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.chkHexadecimal);
            this.Controls.Add(this.numIncrementBy);
            this.Controls.Add(this.numStartingValue);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RenumberEnumerationValuesDialog";
            ((System.ComponentModel.ISupportInitialize)(this.numStartingValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numIncrementBy)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
