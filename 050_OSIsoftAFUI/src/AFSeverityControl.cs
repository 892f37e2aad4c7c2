using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF.Search;
using OSIsoft.AF.EventFrame;
using System.Resources;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Provides an evented Event Frame severity ("Severity"), and a "Severity Search Operator" ("AFSearchOperator").
	/// The control is meant to be used in Event Frame Search queries.  The control is databindable and will work
	/// with grid controls.
	/// Note: the operator that is not shown is the AFSearchOperator.Default, as that is not a valid search operator to be used.
	/// </summary>

	public partial class AFSeverityControl : AFBaseEditControl
	{

		#region Construction

		/// <summary>
		/// Constructor
		/// </summary>
		public AFSeverityControl()
		{
			InitializeComponent();

			this.BuildContextMenu();
			this.BuildComboBoxChoices();

			this.btnComparer.Click += new EventHandler(this.btnComparer_Click);
			this.btnComparer.Commit += new CommitEventHandler(this.BtnComparer_Commit);

			this.cmbSeverity.Validating += new CancelEventHandler(this.cmbSeverity_Validating);
			this.cmbSeverity.Commit += new CommitEventHandler(cmbSeverity_Commit);
			this.cmbSeverity.SelectedValueChanged += new EventHandler(this.CmbSeverity_SelectedValueChanged);
		}
		#endregion
		#region CommandLoadFromEvent
		/// <summary>
		/// While set, changing the severity selection does not raise UpdatedQuery; operator picks
		/// from the menu still raise it.
		/// </summary>
		internal bool mDontUpdate = false;
		/// <summary>
		/// <para><style>The DontUpdate flag will stop the Update event from firing when the interal value is changed.</style></para>
		/// </summary>
		public bool DontUpdate
		{
			get
			{
				return this.mDontUpdate;
			}
			set
			{
				this.mDontUpdate = value;
			}

		}
		private void CmbSeverity_SelectedValueChanged(object sender, EventArgs e)
		{
			if (!this.DontUpdate)
				QueryUpdated();
		}

		#endregion
		#region Form Event Handlers

		private void BuildComboBoxChoices()
		{
			cmbSeverity.ClearList();
			// Sorting would break the index-to-AFSeverity mapping that GetSeverity relies on.
			cmbSeverity.Sorted = false;
			cmbSeverity.Items.AddRange(AFOperations.GetSeverityOptionsString().ToArray());
		}

		private void btnComparer_Click(object sender, EventArgs e)
		{
			Point point = this.PointToScreen(new Point(this.btnComparer.Left, this.btnComparer.Bottom));
			this.contextMenuOperators.Show(point);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Gets the Search Operator from the control.
		/// </summary>
		/// <returns>Returns the AFSearchOperator.</returns>
		public OSIsoft.AF.Search.AFSearchOperator GetSearchOperator()
		{
			// The operator is read back from the button text, not from its Tag; empty text gives
			// Equal, and text that matches no operator is resolved by the operator map collection.
			return GetTheSearchOperator(this.btnComparer.Text);
		}

		/// <summary>
		/// Gets the AFSeverity from the control.
		/// </summary>
		/// <returns>Returns the AFSeverity from the control.</returns>
		public OSIsoft.AF.EventFrame.AFSeverity GetSeverity()
		{
			
			// The severity is the combo box's selected index cast to AFSeverity, so the list order
			// built in BuildComboBoxChoices must match the enum's numeric order, and Sorted is
			// kept false for that reason. With nothing selected the index is -1, which is cast as
			// it stands.
			return (OSIsoft.AF.EventFrame.AFSeverity)cmbSeverity.SelectedIndex;
		}

		private void cmbSeverity_Commit(object sender, CommitEventArgs e)
		{
			this.OnCommit(e);
		}

		private void BtnComparer_Commit(object sender, CommitEventArgs e)
		{
			this.OnCommit(e);
		}
		private void cmbSeverity_Validating(object sender, CancelEventArgs e)
		{
			this.OnValidating(e);
		}

		/// <summary>
		/// Raises the TextChanged event.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
		}
		#endregion
		#region layout code

		private bool mRelayOutTheControls = false;

		/// <summary>
		/// Flag to signal that relaying out of the controls is required.
		/// </summary>
		protected bool RelayOutTheControls
		{
			get
			{
				return this.mRelayOutTheControls;
			}
			set
			{
				this.mRelayOutTheControls = value;
				if (value)
					this.SetPostProcessEvent();
			}
		}
		/// <summary>
		/// Severity label flag, when visible set false this is ignored.
		/// </summary>
		protected bool mHideSeverityLabel = false;

		/// <summary>
		/// Gets or set the flag to hide the severity label in the control.
		/// </summary>
		[Description("Gets or set the flag to hide the duration label in the control.")]
		[Category("AF")]
		[DefaultValue(false)]
		[Bindable(true), Browsable(true)]
		public bool HideSeverityLabel
		{
			get
			{
				return this.mHideSeverityLabel;
			}
			set
			{
				this.mHideSeverityLabel = value;
				if (value)
					labelSeverity.Visible = false;
				else
					labelSeverity.Visible = true;
			}
		}

		/// <summary>
		/// Sets the bounds of the control, keeping the height of the child controls.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// The requested height is always replaced, so the control's height follows its tallest
			// child plus two pixels and cannot be resized vertically.
			height = GetControlHeight();
			base.SetBoundsCore(x, y, width, height, specified);
			
		}

		/// <summary>
		/// Performs the layout of the controls.
		/// </summary>
		protected void RelayoutControls()
		{

			// Layout is deferred while hidden; setting the flag queues a post-process pass that
			// runs RelayoutControls later.
			if (this.Visible == false)
			{
				this.RelayOutTheControls = true;
				return;
			}

			try
			{
				Control[] cCtrls = null;
				if (!HideSeverityLabel)
				{
					// Only the controls actually shown are centred vertically, so a hidden label
					// does not take part.
					cCtrls = new Control[] { this.labelSeverity, this.btnComparer, this.cmbSeverity };
				}
				else
				{
					cCtrls = new Control[] { this.btnComparer, this.cmbSeverity };
				}
				int left = 0;
				//
				// do the label first
				//

				this.labelSeverity.Left = left;
				int compareLeft = (!HideSeverityLabel) ? this.labelSeverity.Right + 1 : 0;

				this.btnComparer.Left = compareLeft;

				// The combo box fills the rest of the client width after the button and a
				// one-pixel gap; the width can go negative when the control is narrower than the
				// label and button together.
				int cmbWidth = this.ClientSize.Width - this.btnComparer.Right - 1;
				this.cmbSeverity.Left = this.btnComparer.Right + 1;
				this.cmbSeverity.Width = cmbWidth;

				DrawingHelper.CenterInVertical(cCtrls, this.ClientRectangle);

			}
			catch (Exception)
			{


			}

		}


		#region Handle Own Sizing
		private int GetControlHeight()
		{
			int returnHeight = this.cmbSeverity.Height;
			try
			{
				Control[] cCtrls = { this.labelSeverity, this.cmbSeverity, this.btnComparer};
				foreach (var item in cCtrls)
				{
					if (item != null)
					{
						if (item.Height > returnHeight)
							returnHeight = item.Height;
					}
				}
			}
			catch (Exception)
			{

			}

			// Two pixels of padding above the tallest child; with a 21-pixel combo box and shorter
			// siblings the result is 23.
			return returnHeight + 2;
		}



		#endregion
		/// <summary>
		/// Flags the controls for relayout when the size changes.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			this.RelayOutTheControls = true;
		}

		#endregion
		#region Search Operators Functions

		#region ContextMenu Code
		/// <summary>
		/// Adds a menu item to the user drop down.
		/// </summary>
		/// <param name="contextMenu">The context menu the item is added to.</param>
		/// <param name="name">Name of the item being added.</param>

		protected void AddMenuItem(ContextMenuStrip contextMenu, string name)
		{
			if (string.IsNullOrEmpty(name) == false)
			{
				AddMenuItem(contextMenu, name, name, name, name);
			}

		}

		/// <summary>
		/// Adds a menu item to the user drop down.
		/// </summary>
		/// <param name="contextMenu">The context menu the item is added to.</param>
		/// <param name="name">Name of the item being added.</param>
		/// <param name="text">Text that will be displayed to the user</param>
		/// <param name="toolTipText">tool tip that is displayed.</param>
		/// <param name="tag">Object that is contained in the item.</param>
		protected void AddMenuItem(ContextMenuStrip contextMenu, string name, string text, string toolTipText, object tag)
		{
			if (string.IsNullOrEmpty(name))
			{
				return;
			}
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			if(string.IsNullOrEmpty(toolTipText))
			{
				// The text is replaced only when the tool tip text is null or empty, so the item
				// is then shown with that empty value.
				text = toolTipText;
			}

			// The name was checked above, so this call does not return null here.
			ToolStripMenuItem mi = GetToolStripMenuItem(name, text);
			mi.ToolTipText = toolTipText;
			mi.Tag = tag;

			contextMenu.Items.Add(mi);
			mi.Click += new EventHandler(menuItemOperators_Click);
		}


		/// <summary>
		/// Shared by every instance and built on first use; there is no locking, so first use from
		/// two threads can build it twice.
		/// </summary>
		private static SearchOperatorMapCollection mOperatorsResourceCollection = null;
		private static ComboResourceCollection mSearchOperatorsResourcesCollection = null;

		private static SearchOperatorMapCollection GetOperators()
		{
			if (mOperatorsResourceCollection != null)
				return mOperatorsResourceCollection;

			// We didn't already have a mapcollection, let's make a new one!
			if (mOperatorsResourceCollection == null)		// just double-checking that we hadn't already created one
			{
				mOperatorsResourceCollection = SearchOperatorMapCollection.GetPopulatedMapCollection(true);
			}

			return mOperatorsResourceCollection;
		}

		/// <summary>
		/// This property will always return a valid operator.
		/// <para><style>The control's internal call is to DefaultSearchOperator, and not the public AFSearchOperator.Default.</style></para>
		/// </summary>
		internal static OSIsoft.AF.Search.AFSearchOperator DefaultSearchOperator
		{
			get
			{
				return OSIsoft.AF.Search.AFSearchOperator.Equal;
			}
		}
		/// <summary>
		/// Finds the Operator that is used based on the string.
		/// </summary>
		/// <returns>Will return default operators if the search operator could not be found or text is null or empty.</returns>
		internal static AFSearchOperator FindOperator(string text)
		{
			if (string.IsNullOrEmpty(text))
				return DefaultSearchOperator;
			return GetOperators().FindSearchOperator(text);
		}
		/// <summary>
		/// Finds the Operator that is used based on the internal default.
		/// </summary>
		/// <param name="text">The operator text.</param>
		/// <returns>Will return default operators if the search operator could not be found or text is null or empty.</returns>
		internal static AFSearchOperator GetTheSearchOperator(string text)
		{
			if (string.IsNullOrEmpty(text))
				return DefaultSearchOperator;
			return AFSeverityControl.FindOperator(text);
		}
		/// <summary>
		/// Returns the operator symbol text for use in the SearchString.
		/// </summary>
		/// <param name="searchOperator">The AFSearchOperator.</param>
		/// <returns>Returns the associated text.</returns>
		private string GetSearchOperatorText(OSIsoft.AF.Search.AFSearchOperator searchOperator)
		{
			if (this.contextMenuOperators == null)
				return string.Empty;
			if (this.contextMenuOperators.Items.Count <= 0)
				return string.Empty;
			foreach (var item in this.contextMenuOperators.Items)
			{
				if (item != null)
				{
					var aSearchOperator = (ToolStripMenuItem)item;
					if (aSearchOperator != null)
					{
						if (aSearchOperator.Tag is OSIsoft.AF.Search.AFSearchOperator)
						{
							OSIsoft.AF.Search.AFSearchOperator op = (OSIsoft.AF.Search.AFSearchOperator)aSearchOperator.Tag;
							if (searchOperator == op)
							{
								// Returns the item's ToString, which for a ToolStripMenuItem is
								// its Text, so a set operator shows the same label as when picked
								// from the menu. Regex and Default have no menu item and give an
								// empty string.
								return aSearchOperator.ToString();
							}
						}
					}
				}
			}
			return string.Empty;
		}
		private static ComboResourceCollection GetSearchOperatorsResourcesCollection()
		{
			// Rebuilt on every call, unlike the operator map, so each new control gets a fresh
			// list.
			mSearchOperatorsResourcesCollection = DrawingHelper.GetEnumList(typeof(OSIsoft.AF.Search.AFSearchOperator), false, true);
			return mSearchOperatorsResourcesCollection;
		}

		/// <summary>
		/// Creates the Context Menu for users to change the search operator in the control.
		/// </summary>
		protected void BuildContextMenu()
		{
			ComboResourceCollection aSearchOperatorsResCollection = GetSearchOperatorsResourcesCollection();
			if (aSearchOperatorsResCollection != null)
			{
				
				string defaultSearchOperator = string.Empty;
				foreach (ComboResourceItem aResItem in aSearchOperatorsResCollection)
				{
					OSIsoft.AF.Search.AFSearchOperator asearchOp = (AFSearchOperator)aResItem.Tag;
					// The default label is taken from the resource list before the skip test, so
					// the button starts on Equal's text.
					if (asearchOp == DefaultSearchOperator)
					{
						defaultSearchOperator = aResItem.ToString();
					}
					if (asearchOp != AFSearchOperator.Regex &&
						asearchOp != AFSearchOperator.Default)
					// skip regex, and default
					{
						// The enum name is the item name and the enum value is the Tag, which
						// GetSearchOperatorText matches against.
						AddMenuItem(this.contextMenuOperators, asearchOp.ToString(), aResItem.ToString(), aResItem.FullName, asearchOp);
					}
				}//end of foreach
				btnComparer.AccessibleDescription = NonTranslatable.AC_DurationOperators;
				// Text and Tag are set together, so the button starts in a consistent state before
				// any user pick.
				btnComparer.Text = defaultSearchOperator;
				btnComparer.Size = btnComparer.PreferredSize;
				btnComparer.Tag = DefaultSearchOperator;
			}//end if collection not null
		}

		private void menuItemOperators_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem mi = sender as ToolStripMenuItem;
			if (mi != null)
			{
				try
				{
					// Text and Tag are kept in step; the Text is what GetSearchOperator reads
					// back.
					this.btnComparer.Text = mi.Text;
					this.btnComparer.Tag = mi.Tag;
					// Raised on every menu pick, even when the same operator is chosen again.
					QueryUpdated();
				}
				catch (Exception)
				{
				}
			}
		}
		/// <summary>
		/// Raises the <see cref="UpdatedQuery"/> event.
		/// </summary>
		protected virtual void QueryUpdated()
		{
			// Copied to a local first so a handler removed between the null check and the call
			// does not cause a null reference.
			EventHandler evnt = UpdatedQuery;
			if (evnt != null)
				evnt(this, EventArgs.Empty);
		}



		/// <summary>
		/// Occurs when the operator or the severity of the query changes.
		/// </summary>
		public event EventHandler UpdatedQuery;

		/// <summary>
		/// Creates a menu item with the given name and text.
		/// </summary>
		/// <param name="name">Name of the item.</param>
		/// <param name="text">Text that will be displayed to the user.</param>
		/// <returns>The new menu item, or null if the name is null or empty.</returns>
		protected ToolStripMenuItem GetToolStripMenuItem(string name, string text)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}

			ToolStripMenuItem retMenuItem = new ToolStripMenuItem()
			{
				Name = name,
				Size = new System.Drawing.Size(131, 22),
				Text = text
			};

			return retMenuItem;
		}

		/// <summary>
		/// Executes the post processing.
		/// </summary>
		protected override void ExecutePostProcessEvent()
		{
			// Runs the base processing first; the relayout flag is cleared before the relayout so
			// that a hidden control, which sets it again, queues a new pass instead of being lost.
			base.ExecutePostProcessEvent();
			try
			{
				if (this.RelayOutTheControls)
				{
					this.RelayOutTheControls = false;
					this.RelayoutControls();
				}
			}
			catch (Exception)
			{


			}
		}
		#endregion

		#endregion

		#region IEditControl Members

		#region Hidden Properties
		/// <summary>
		/// Gets or sets whether the control will cause the grid to commit the control's data when the Enter key is pressed.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override bool CommitOnEnterKeyOnlyOnEditing
		{
			get
			{
				return base.CommitOnEnterKeyOnlyOnEditing;
			}
			set
			{
				base.CommitOnEnterKeyOnlyOnEditing = value;
				
				btnComparer.CommitOnEnterKeyOnlyOnEditing = value;
				cmbSeverity.CommitOnEnterKeyOnlyOnEditing = value;


			}
		}

		/// <summary>
		/// Gets or sets whether the control will cause the grid to commit the control's data when the Enter key is pressed.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override bool CommitOnEnterKey
		{
			get
			{
				return base.CommitOnEnterKey;
			}
			set
			{
				base.CommitOnEnterKey = value;
				btnComparer.CommitOnEnterKey = value;
				cmbSeverity.CommitOnEnterKey = value;
			}
		}

		/// <summary>
		/// This method is called by the <see cref="AFGrid"/> when it is attempting to commit an object.		
		/// </summary>
		/// <remarks>
		/// This method is only called by the <see cref="AFGrid"/> if this control is in Edit mode and needs to be committed.		
		/// If the <see cref="AFGrid"/> is not in Edit mode or the control is not in Edit mode then this method is not called.
		/// </remarks>
		/// <returns> Value should be true if commit successfull. False if the commit has failed.</returns>
		public override bool Committed()
		{
			// Outside edit mode there is nothing pending, so the commit counts as successful.
			if (this.Editing == false)
				return true;
			else
				return this.IssueCommit();
		}

		/// <summary>
		/// Gets or sets the <see cref="AFSeverityQuery"/> value of the control.
		/// </summary>
		/// <remarks>Values that are not an <see cref="AFSeverityQuery"/> are ignored.</remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override object EditedObject
		{
			get
			{
				// A new query object is built on each read, so changing the returned value does
				// not change the control.
				return new AFSeverityQuery(this.GetSearchOperator(), this.GetSeverity());
			}
			set
			{
				// Values of any other type are ignored without error, and the current state is
				// kept.
				if (this.DoNotAllowChanges) return;
				if (value is AFSeverityQuery)
				{
					var query = (AFSeverityQuery)value;
					var searchOperator = query.SearchOperator;
					this.btnComparer.Text = this.GetSearchOperatorText(searchOperator);
					this.btnComparer.Tag = searchOperator;
					// Setting the selection can raise SelectedValueChanged and so UpdatedQuery
					// unless DontUpdate is set.
					this.cmbSeverity.AFSelection = query.Severity;
				}
			}
		}

		/// <summary>
		/// Sets the internal string that is bound to in data bound grids.
		/// </summary>
		/// <remarks>The string is the operator text followed by the severity.</remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override string EditedObjectString
		{
			get
			{
				// The cast holds because the getter always returns an AFSeverityQuery.
				return GetSeverityQueryString((AFSeverityQuery)this.EditedObject);
			}
			set
			{
				if (this.DoNotAllowChanges) return;

				Boolean bValidOp = false;
				// Unparsable text yields a default AFSeverityQuery, which is applied, so the
				// control resets instead of keeping its old state.
				this.EditedObject = GetSeverityQuery(value, out bValidOp);
			}
		}
		/// <summary>
		/// Operator symbol followed directly by the severity name with no separator, in the form
		/// that GetSeverityQuery parses back.
		/// </summary>
		internal static string GetSeverityQueryString(AFSeverityQuery query)
		{
			string sSeverity = query.Severity.ToString();

			var searchOperators = AFSeverityControl.GetOperators();
			string operatorString = searchOperators.FindOperatorString(query.SearchOperator);
			StringBuilder strReturn = new StringBuilder();

			strReturn.Append(operatorString);
			strReturn.Append(sSeverity);

			return strReturn.ToString();
		}
		/// <summary>
		/// The operator may lead or trail the severity text. The first map entry that matches wins,
		/// so an operator that is a prefix of a longer one must not come earlier in the collection,
		/// or the rest of the longer symbol ends up in the severity text.
		/// </summary>
		internal static AFSeverityQuery GetSeverityQuery(string text, out Boolean validOperator)
		{
			validOperator = false;
			AFSeverityQuery qry = new AFSeverityQuery();

			// Null, empty or unmatched text returns a default query with validOperator false.
			if (string.IsNullOrEmpty(text))
				return qry;
			text = text.Trim();

			foreach (SearchOperatorMap item in AFSeverityControl.GetOperators())
			{
				if (item != null)
				{
					string valstr = string.Empty;
					string opstr = item.OperatorString;
					if (text.StartsWith(opstr))
					{
						valstr = text.Substring(opstr.Length).Trim();
					}
					else if (text.EndsWith(opstr))
					{
						valstr = text.Substring(0, text.Length - opstr.Length).Trim();
					}
					// A symbol that matches while nothing else remains is not accepted, so the
					// search moves on to the next entry.
					if (!string.IsNullOrEmpty(valstr))
					{
						qry = new AFSeverityQuery(item.SearchOperator,AFOperations.GetAFSeverityFromString(valstr));
						validOperator = true;
						break;
					}

				}
			}

			return qry;
		}
		/// <summary>
		/// Gets or sets the selection of the severity list.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override object AFSelection
		{
			get
			{
				return this.cmbSeverity.AFSelection;
			}
			set
			{
				this.cmbSeverity.AFSelection = value;
			}
		}

		/// <summary>
		/// Gets or sets the System.Type that is the data stored in the object.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override Type UnderlyingArrayType
		{
			get
			{
				return this.mUnderLyingArrayType;
			}
			set
			{
				this.mUnderLyingArrayType = value;
				this.cmbSeverity.UnderlyingArrayType = value;
			}
		}

		/// <summary>
		/// Gets or sets the IgnoreCancelKey flag.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override bool IgnoreCancelKey
		{
			get
			{
				return base.IgnoreCancelKey;
			}
			set
			{
				base.IgnoreCancelKey = value;
				this.btnComparer.IgnoreCancelKey = value;
				this.cmbSeverity.IgnoreCancelKey = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the control is displayed in a grid view.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override bool GridViewBase
		{
			get
			{
				return base.GridViewBase;
			}
			set
			{
				// The child is set before the base, so the combo box is already in grid mode when
				// the base reacts.
				this.cmbSeverity.GridViewBase = value;

				base.GridViewBase = value;
			}
		}

		#endregion

		#endregion

	}
}
