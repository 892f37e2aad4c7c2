using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using OSIsoft.AF;


namespace OSIsoft.AF.UI
{
    /// <summary>
    /// This class is responsible for laying out the labels and controls in a layout labels container. 
    /// The layout labels container need not place nice. However, this class does allow for more freedom 
    /// when it comes to an overlapping of the controls.
    /// 
    /// The user of this class is responsible for adding the labels and/or enumerating the layout label controls within the container for proper layout.
    /// 
    /// </summary>
    internal class LayoutLabels
    {
        /// <summary>
        /// OnPriorToRelayOutLabelsAndControls handles the raising of the PriorToRelayOutLabelsAndControls event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnPriorToRelayOutLabelsAndControls(System.EventArgs e)
        {
            if (PriorToRelayOutLabelsAndControls != null)
            {
                PriorToRelayOutLabelsAndControls.Invoke(this, e);
            }
        }

        #region Raise event - AdjustTheControlsForLocalizationComplete
        /// <summary>
        /// AdjustTheControlsForLocalizationCompleteHandler is a delegate event that 
        /// gets called whenever a AdjustTheControlsForLocalizationComplete occurs.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event args</param>
        public delegate void AdjustTheControlsForLocalizationCompleteHandler(object sender, EventArgs e);
        /// <summary>
        /// Event Handler called at the end of the RelayOutLabelsAndControls.
        /// </summary>
        [Description("Event Handler called at the end of the RelayOutLabelsAndControls.")]
        [System.ComponentModel.Category("AF")]
        public event AdjustTheControlsForLocalizationCompleteHandler AdjustTheControlsForLocalizationComplete;
        /// <summary>
        /// OnAdjustTheControlsForLocalizationComplete handles the raising of the AdjustTheControlsForLocalizationComplete event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAdjustTheControlsForLocalizationComplete(EventArgs e)
        {
            if (AdjustTheControlsForLocalizationComplete != null)
            {
                AdjustTheControlsForLocalizationComplete.Invoke(this, e);
            }
        }
        #endregion Raise event - AdjustTheControlsForLocalizationComplete

        #region Raise event - PriorToRelayOutLabelsAndControls
        /// <summary>
        /// PriorToRelayOutLabelsAndControlsHandler is a delegate event that 
        /// gets called whenever a PriorToRelayOutLabelsAndControls occurs.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event args</param>
        public delegate void PriorToRelayOutLabelsAndControlsHandler(object sender, EventArgs e);
        /// <summary>
        /// Event Handler called at the onset of the RelayOutLabelsAndControls.
        /// </summary>
        [Description("Event Handler called at the onset of the RelayOutLabelsAndControls.")]
        [System.ComponentModel.Category("AF")]
        public event PriorToRelayOutLabelsAndControlsHandler PriorToRelayOutLabelsAndControls;
        #endregion Raise event - PriorToRelayOutLabelsAndControls


        #region ConstDefinitions
        private const Int32 kDefaultLabelControlSpacing = 4;
        #endregion ConstDefinitions

        #region Member variables
        /// <summary>
        /// Passed as the spacing to DrawingHelper.LayoutControlsAndLabelsVertically. The setter
        /// accepts any value without a range check.
        /// </summary>
        private Int32 mLabelControlSpacing = kDefaultLabelControlSpacing;

        /// <summary>
        /// Created on first use; null means nothing is excluded. Duplicates are kept, and
        /// ClearLayoutAdjustmentControls leaves this list as it is.
        /// </summary>
        protected List<Control> mExcludedFromLayoutAdjustment;

        /// <summary>
        /// mLabels and mLabelControls are parallel: entry i of one pairs with entry i of the other.
        /// They are rebuilt for each column during relayout.
        /// </summary>
        protected List<Control> mLabels;

        protected List<Control> mLabelControls;

        /// <summary>
        /// Each inner list holds labels whose horizontal extents overlap, so they line up as one
        /// column.
        /// </summary>
        protected List<List<Control>> mLabelColumns;

        /// <summary>
        /// Collections already walked by BuildUpLayoutAdjustmentControls.
        /// </summary>
        private HashSet<Control.ControlCollection> mControlCollections;

        private Control mParent;
        #endregion Member variables

        #region Member methods
        /// <summary>
        /// Control property that sets or returns the LabelControlSpacing.
        /// </summary>
        public Int32 LabelControlSpacing
        {
            get { return mLabelControlSpacing; }
            set { mLabelControlSpacing = value; }
        }
        /// <summary>
        /// This method is used to indicate to a label control that it is not to be grouped at adjusted at all
        /// as part of the relay out operation.
        /// </summary>
        /// <param name="control">
        /// The control to be excluded from automatically group, align and adjust for localization.
        /// </param>
        public void AddExcludedFromLayoutAdjustmentControl(Control control)
        {
            // Null is ignored.
            if (control == null)
            {
                return;
            }
            if (mExcludedFromLayoutAdjustment == null)
            {
                mExcludedFromLayoutAdjustment = new List<Control>();
            }
            mExcludedFromLayoutAdjustment.Add(control);
        }//end  of method AddExcludedFromLayoutAdjustmentControl
        /// <summary>
        /// This method adds the input label and control pair to the internal label control list.
        /// </summary>
        /// <param name="label">
        /// Label to be added to the labels list.
        /// </param>
        /// <param name="control">
        /// Control associate with the label.
        /// </param>
        protected void AddLabelControlPair(Control label, Control control)
        {
            //we only allow labels here
            if (!(label is Label) || control == null)
            {
                return;
            }
            if (mLabels == null)
            {
                mLabels = new List<Control>();
            }
            if (mLabelControls == null)
            {
                mLabelControls = new List<Control>();
            }
            // Both lists grow together, keeping their counts equal. RelayOutLabelsAndControls
            // relies on this before laying out.
            mLabels.Add(label);
            mLabelControls.Add(control);
        }//end of method AddLabelControlPair
        /// <summary>
        /// This method clears the controls to be automatically group adjusted for localization.
        /// </summary>
        public void ClearLayoutAdjustmentControls()
        {
            // Excluded controls and visited collections are left in place. A later build over the
            // same collection therefore adds nothing until ClearControlCollections is called.
            mLabelColumns = null;
            mLabels = null;
            mLabelControls = null;
        }//end of method ClearLayoutAdjustmentControls
        /// <summary>
        /// Determines if the input label overlaps the controls in the input column
        /// </summary>
        /// <param name="label">
        /// The Label to be tested for overlapping.
        /// </param>
        /// <param name="column">
        /// The column to be tested for overlapping.
        /// </param>
        /// <returns>
        /// True if overlapping, otherwise false.
        /// </returns>
        private static Boolean OverlapsColumn(Label label, List<Control> column)
        {
            if ((label == null) || (column == null) || (column.Count <= 0))
            {
                return false;
            }
            // A label already in the column does not count as overlapping it, so it is never added
            // a second time.
            if (column.Contains(label))
            {
                return false;
            }
            
            foreach (Control control in column)
            {
                // Overlap with a single member is enough. The column is not treated as one
                // combined extent.
                if (ControlSorter.OverlapAlongHorizontal(control, label))
                {
                    return true;
                }
            }
            return false;
        }//end of method OverlapsColumn
        /// <summary>
        /// Adds a new set controls column to the input list column of controls and starts it with the input label.
        /// </summary>
        /// <param name="label">
        /// The label to start the new column with.
        /// </param>
        /// <param name="columns">
        /// The list of existing columns.
        /// </param>
        /// <returns>
        /// The input column we created with the input label as it's start.
        /// </returns>
        private static List<Control> AddNewLabelColumn(Label label, ref List<List<Control>> columns)
        {
            if (label == null)
            {
                return null;
            }
            // The list is created here and written back through ref. That is how a null
            // mLabelColumns gets filled in by the callers.
            if (columns == null)
            {
                columns = new List<List<Control>>();
            }
            List<Control> labelColumn = new List<Control>();
            labelColumn.Add(label);
            columns.Add(labelColumn);
            return labelColumn;
        }//end of method AddNewLabelColumn
        /// <summary>
        /// This method adds the input label to the label column and initializes that column.
        /// </summary>
        /// <param name="label">
        /// The label to be added.
        /// </param>
        /// <returns>
        /// The column created and initialized with the input label.
        /// </returns>
        public List<Control> AddNewLabelColumn(Label label)
        {
            if (label == null)
            {
                return null;
            }
            // The field is passed by ref so a newly created column list is stored in
            // mLabelColumns.
            return AddNewLabelColumn(label, ref mLabelColumns);
        }//end of method AddNewLabelColumn
        /// <summary>
        /// This method removes the input column from the internal list of label result columns.
        /// </summary>
        /// <param name="column">
        /// The column to be removed.
        /// </param>
        private void RemoveColumn(List<Control> column)
        {
            if (mLabelColumns == null || mLabelColumns.Count <= 0)
            {
                return;
            }
            if (mLabelColumns.Contains(column))
            {
                mLabelColumns.Remove(column);
            }
        }//end of method RemoveColumn
        /// <summary>
        /// This method determines the index in the control list of the control that overlaps
        /// in the vertical direction with the input control.
        /// </summary>
        /// <param name="control">
        /// The control to be tested against for overlap in the vertical.
        /// </param>
        /// <param name="controls">
        /// the control list wherein to search for the control with the overlap.
        /// </param>
        /// <returns>
        /// The index to the control that overlaps otherwise -1 for none.
        /// </returns>
        private static Int32 OverlappingIndex(Control control, List<Control> controls)
        {
            // Null entries are skipped, and the first overlapping entry is returned even when
            // later ones also overlap.
            Int32 index = -1;
            if ((control == null) || (controls == null) || (controls.Count <= 0))
            {
                return index; //none to tested against
            }
            for (Int32 i = 0; i < controls.Count; i++)
            {
                Control c = controls[i];
                if (c == null)
                {
                    continue;
                }
                if (ControlSorter.OverlapAlongVertical(c, control))
                {
                    return i;
                }
            }
            return index;
        }//end of method OverlappingIndex
        /// <summary>
        /// This method adds the input label to the label column(s). If the label does not overlap a column in the column list
        /// then a new column is created with the input label as it's initial occupant.
        /// </summary>
        /// <param name="label">
        /// The label to add to a column.
        /// </param>
        /// <param name="columns">
        /// The list of columns in which to attempt to add the control or create a new column if warranted.
        /// </param>
        private void AddLabelToLabelColumn(Label label, ref List<List<Control>> columns)
        {
            if (label == null)
            {
                return;
            }
            // With no column list yet, the label starts the first column.
            if (columns == null)
            {
                AddNewLabelColumn(label, ref columns);
                return;
            }
            // The first column the label overlaps wins, even when it overlaps several. Example:
            // column A spans x 10–60 and column B spans x 50–100. A label at x 55–70 goes to A.
            foreach(List<Control> column in columns)
            {
                if (OverlapsColumn(label, column))
                {
                    column.Add(label);
                    return;
                }
            }
            //if we get here the label does not overlap with any existing columns so we need to start a new one.
            AddNewLabelColumn(label, ref columns);
        }//end of method AddLabelToLabelColumn
        /// <summary>
        /// This method adds the input label to the label column(s). If the label does not overlap a column in the column list
        /// then a new column is created with the input label as it's initial occupant.
        /// </summary>
        /// <param name="label">
        /// The label to add to a column.
        /// </param>
        public void AddLabelToLabelColumn(Label label)
        {
            if (label == null)
            {
                return;
            }
            AddLabelToLabelColumn(label, ref mLabelColumns);
        }//end of method AddLabelToLabelColumn
        /// <summary>
        /// This method is used to debug the contents of a control list and the basic layout characteristics thereof.
        /// </summary>
        /// <param name="list">
        /// The control list to be examined.
        /// </param>
        /// <param name="sortFirst">
        /// Determines whether to sort the list (by overlap) prior to examing same.
        /// </param>
        private static void DisplayControlList(List<Control> list, Boolean sortFirst, string type)
        {
            if ((list == null) || (list.Count <= 0))
            {
                return;
            }
            if (sortFirst)
            {
                list.Sort(new ControlSorter(true));
            }
            if (String.IsNullOrEmpty(type))
            {
                type = "List"; //default
            }
            foreach (Control control in list)
            {
                String name = control.Text;
                if (String.IsNullOrEmpty(name))
                {
                    name = control.Name;
                }
            }
        }//end of method DisplayControlList
        /// <summary>
        /// This method clears the control collections of the control collection set.
        /// </summary>
        protected void ClearControlCollections()
        {
            // With the set dropped, a later build walks the same collections again.
            mControlCollections = null;
        }//end of method ClearControlCollections
        /// <summary>
        /// This method takes the input control collection and the input column list reference and builds 
        /// the labels column(s) from the labels within the control collection, adding the controls associated
        /// with the labels to the labels and controls lists. It recursively does this for each type of control that
        /// it is applicable to it, Group, Panel, possibly tabs, etc.
        /// </summary>
        /// <param name="controls">
        /// The controls collection from which to add the labels and associated controls
        /// </param>
        /// <param name="columns">
        /// The list of columns wherein to create the label and controls pairs.
        /// </param>
        private void BuildUpLayoutAdjustmentControls(Control.ControlCollection controls, ref List<List<Control>> columns)
        {
            if ((controls == null) || (controls.Count <= 0))
            {
                return;
            }
            if (mControlCollections == null)
            {
                mControlCollections = new HashSet<Control.ControlCollection>();
            }
            // The collection is recorded before its children are walked, so it is visited at most
            // once while the set lives. The set is kept across calls; only ClearControlCollections
            // empties it.
            if (mControlCollections.Contains(controls))
            {
                return;
            }
            mControlCollections.Add(controls);

            List<List<Control>> nestedColumns = null;
            foreach (Control control in controls)
            {
                // An excluded container is skipped together with everything inside it.
                if ((mExcludedFromLayoutAdjustment != null) && mExcludedFromLayoutAdjustment.Contains(control))
                {
                    continue;
                }
                Control.ControlCollection nextLevel = null;
                //WARNING: this has to be done in the proper order due to inheritance and ownership in the AF.UI.  
                Label label = control as Label;
                // LinkLabel derives from Label, so it has to be excluded by name or it would be
                // grouped as a plain label.
                if ((label != null) && !(label is LinkLabel))
                {
                    AddLabelToLabelColumn(label, ref columns);
                }
                else if (control is GroupBox)
                {
                    nextLevel = control.Controls;
                }
                else if (control is SplitContainer)
                {
                    nextLevel = control.Controls;
                }
                else if (control is Panel)
                {
                    nextLevel = control.Controls;
                }
                else if (control is TabControl)
                {
                    nextLevel = control.Controls;
                }
                else if (control is TabPage)
                {
                    nextLevel = control.Controls;
                }
                if (nextLevel != null)
                {
                    // Each nested container starts its own column list, so labels inside a
                    // GroupBox or Panel never share a column with labels of the outer level. Those
                    // columns join this level's list once its labels are placed, so at the top
                    // level they reach mLabelColumns only after every outer label.
                    List<List<Control>> levelAboveColumns = null;
                    BuildUpLayoutAdjustmentControls(nextLevel, ref levelAboveColumns);
                    if ((levelAboveColumns != null) && (levelAboveColumns.Count > 0))
                    {
                        if (nestedColumns == null)
                        {
                            nestedColumns = new List<List<Control>>();
                        }
                        nestedColumns.AddRange(levelAboveColumns);
                    }
                }
            }//end of going thru each control within the control collection
            if (nestedColumns != null)
            {
                if (columns == null)
                {
                    columns = new List<List<Control>>();
                }
                columns.AddRange(nestedColumns);
            }
        }//end of method BuildUpLayoutAdjustmentControls
        /// <summary>
        /// This method takes the input control collection and builds the labels and controls pair lists internal to the class.
        /// </summary>
        /// <param name="controls">
        /// The controls collection from which to add the labels and associated controls
        /// </param>
        public void BuildUpLayoutAdjustmentControls(Control.ControlCollection controls)
        {
            if ((controls == null) || (controls.Count <= 0))
            {
                return;
            }
            // RelayOutLabelsAndControls uses this owner to find each label's partner in tab order.
            Parent = controls.Owner;
            BuildUpLayoutAdjustmentControls(controls, ref mLabelColumns);
        }//end of method BuildUpLayoutAdjustmentControls
        /// <summary>
        /// Property determines if there are any label columns. If not then there is no need to 
        /// call RelayOutLabelsAndControls.
        /// </summary>
        public Boolean ValidLabelsAndControls
        {
            get
            {
                // True as soon as one column exists, even if none of its labels ends up paired.
                return ((mLabelColumns != null) && (mLabelColumns.Count > 0));
            }
        }//end of property ValidLabelsAndControls
        /// <summary>
        /// This method determines if the input label is in one of the label columns specified in the input list.
        /// </summary>
        /// <param name="label">
        /// The label to be tested for being within the input list.
        /// </param>
        /// <param name="columns">
        /// The column list.
        /// </param>
        /// <returns>
        /// True if included otherwise false.
        /// </returns>
        private static Boolean LabelColumnsContainLabel(Control label, List<List<Control>> columns)
        {
            if ((label == null) || (columns == null) || (columns.Count <= 0))
            {
                return false;
            }
            foreach (List<Control> c in columns)
            {
                if (c.Contains(label))
                {
                    return true;
                }
            }
            return false;
        }//end of method LabelColumnsContainLabel
        /// <summary>
        /// This method determines if the input label is in one of the internal label columns.
        /// </summary>
        /// <param name="label">
        /// The label to be tested for being within the input list.
        /// </param>
        /// <returns>
        /// True if included otherwise false.
        /// </returns>
        public Boolean LabelColumnsContainLabel(Control label)
        {
            return LabelColumnsContainLabel(label, mLabelColumns);
        }//end of method LabelColumnsContainLabel
        /// <summary>
        /// This method is responsible for laying out the labels and controls linearly (along the vertical axis).
        /// It does so by finding controls that are adjacent (via overlap in the X or horizontal direction)
        /// and placing them into lists of labels and controls on a one-by-one basis so as to place them 
        /// adjacent to one another in a linear fashion with the spacing (padding) amount desired.
        /// 
        /// To utilize this method make sure to call AddLabelToLabelColumn method
        /// using the control collection of the container. Or if using LayoutLabels within a container
        /// simply call the container's SetLayoutAdjustmentType method. The container's SetLayoutAdjustmentType
        /// method will automatically call the AddLabelToLabelColumn method for you.
        /// </summary>
        public void RelayOutLabelsAndControls()
        {
            // With no build yet there is no Parent, and neither event is raised.
            if (Parent == null)
            {
                return; //nothing to do
            }
            //Notify any that would like to do something before the actual relay out takes place.
            OnPriorToRelayOutLabelsAndControls(EventArgs.Empty);
            //only when there are valid label(s) and a control list
            //should we attempt to locate corresponding label and control pairs.
            if (ValidLabelsAndControls)
            {
                foreach (List<Control> labelColumn in mLabelColumns)
                {
                    //nullify the existing label control 
                    //lists wherein to layout the controls
                    mLabels = null;
                    mLabelControls = null;
                    foreach (Control label in labelColumn)
                    {  //getting the next control that may not necessarily be a layout label 
                        //i.e. may not be the thing the layout labels won't be the
                        //next control in the control collection that we happen to be processing.
                        Control controlNext = Parent.GetNextControl(label, true);
                        if ((controlNext != null) &&
                            ControlSorter.OverlapAlongVertical(label, controlNext))
                        {
                            // Every column entry is a Label here, so none is dropped by
                            // AddLabelControlPair's type check.
                            AddLabelControlPair(label, controlNext);
                        }
                    }//end of going thru each label in the current column
                    // A column in which no label found a partner is skipped.
                    if ((mLabels != null) && (mLabelControls != null) &&
                        (mLabels.Count > 0) && (mLabels.Count == mLabelControls.Count))
                    {
                        DrawingHelper.LayoutControlsAndLabelsVertically(mLabels, mLabelControls, LabelControlSpacing, false);
                    }
                }//end of going thru each column
            }
            // Raised whenever Parent is set, even if no column was laid out.
            OnAdjustTheControlsForLocalizationComplete(EventArgs.Empty);
        } //end of method RelayOutLabelsAndControls
        /// <summary>
        /// Parent is the control container wherein the controls reside for which the
        /// layout adjustment is made.
        /// </summary>
        protected Control Parent
        {
            get
            {
                return mParent;
            }
            set
            {
                mParent = value;
            }
        }//end of property Parent
        /// <summary>
        /// This method calls the layout routines to adjust side by side labels and controls.
        /// </summary>
        /// <param name="controls">
        /// The controls to be evaluated and moved per the settings of language.
        /// </param>
        public virtual void AdjustTheControlsForLocalization(Control.ControlCollection controls)
        {
            if ((controls == null) || (controls.Count <= 0))
            {
                return;
            }
            // A repeat call over the same collection walks nothing new, because it is already in
            // mControlCollections. It only re-lays the columns built before.
            Parent = controls.Owner;
            BuildUpLayoutAdjustmentControls(controls);
            RelayOutLabelsAndControls();
        }//end of method AdjustTheControlsForLocalization
        #endregion Member methods
    } //end of class LayoutLabels
} //end of namespace OSIsoft.AF.UI
