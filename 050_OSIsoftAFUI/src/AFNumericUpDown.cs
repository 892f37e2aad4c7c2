namespace OSIsoft.AF.UI
{
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using OSIsoft.AF;

/// <summary>
/// Numeric Updown control.
/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Winforms Control Designer will not display control if Dispose is implemented.")]
	public class AFNumericUpDown : NumericUpDown, OSIsoft.AF.UI.IGridControl
	{

/// <summary>
/// Default constructor for the AFNumericUpDown class
/// </summary>
		public AFNumericUpDown()
        {
			// With this setting, a failed validation keeps focus in the control and does not let
			// it move elsewhere.
			AutoValidate = AutoValidate.EnablePreventFocusChange;
			MinimumText = Properties.Resources.NUM_Minimum;
            MaximumText = Properties.Resources.NUM_Maximum;
			// This starts the control in a non-editing state, even though setting the minimum and
			// maximum words above does not change the flag.
			SetEditing(false); //this will ensure the editing flag gets set
        }
		
	
		/// <summary>
		/// Text to display for the minimum value.
		/// </summary>
		[DefaultValue("")]
		[Bindable(true)]
		[Browsable(true)]
		[Description("Text to display for the minimum value.")]
		[Category("AF")]
		[Localizable(true)]
		public string MinimumText
		{
			get
			{
				return this.mMinimumText;
			}
			set
			{
				this.mMinimumText = value;
			}
		}

		/// <summary>
		/// Text to display for the maximum value.
		/// </summary>
		[DefaultValue("")]
		[Bindable(true)]
		[Browsable(true)]
		[Description("Text to display for the maximum value.")]
		[Category("AF")]
		[Localizable(true)]
		public string MaximumText
		{
			get
			{
				return this.mMaximumText;
			}
			set
			{
				this.mMaximumText = value;
			}
		}

		/// <summary>
		/// If set, the minimum text is displayed for the minimum value.
		/// </summary>
		[DefaultValue(false)]
		[Bindable(true)]
		[Browsable(true)]
		[Description("If set, the minimum text is displayed for the minimum value.")]
		[Category("AF")]
		public bool ShowMinimumText
		{
			get
			{
				return mbShowMinimumText;
			}
			set
			{
				mbShowMinimumText = value;
			}
		}

		/// <summary>
		/// If set, the maximum text is displayed for the maximum value.
		/// </summary>
		[DefaultValue(false)]
		[Bindable(true)]
		[Browsable(true)]
		[Description("If set, the maximum text is displayed for the maximum value.")]
		[Category("AF")]
		public bool ShowMaximumText
		{
			get
			{
				return this.mbShowMaximumText;
			}
			set
			{
				this.mbShowMaximumText = value;
			}
		}

		/// <summary>
		/// Text shown in the control.
		/// </summary>
		public virtual string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				if(DoNotAllowChanges)
				{
					return;
				}
				
				// While TextUpdating is set, OnTextChanged and OnValueChanged return without
				// touching the editing flag. The saved flag is written back afterwards so a change
				// made from code does not mark the control as edited.
				bool bEditing = this.Editing;
				try
				{
					this.TextUpdating = true;
					base.Text = value;
				}
				finally
				{
					SetEditing(bEditing);
					this.TextUpdating = false;
				}
			}
		}
		
		/// <summary>
		/// This method is invoked when Value is changed
		/// </summary>
		/// <param name="e">Empty event args</param>
        protected override void OnValueChanged(EventArgs e)
        {
			base.OnValueChanged(e);
			
			// Changes made from code are already bracketed by TextUpdating, so only a change made
			// by the user reaches SetEditing below.
			if(this.TextUpdating)
			{
				return; //prevent recusion
			}
			
			// A control with no parent is not on screen, so a value change there is not counted as
			// an edit.
			SetEditing(this.Parent != null);
		}
		
		/// <summary>
		/// Flag to prevent recursion
		/// </summary>
		protected bool AlreadyInUpdateEditText
		{
			get
			{
				return mbAlreadyInUpdateEditText;
			}
			set
			{
				this.mbAlreadyInUpdateEditText=value;
			}

		}


		/// <summary>
		/// This method will update the Text property of the up-down control.
		/// </summary>
		/// <remarks>The IntegerValue property gets converted to its corresponding string representation.
		/// If the ShowMaxText or ShowMinText properties are set, the up-down control will set the text
		/// to the maximum or minimum value of the range represented by the numeric up-down control.</remarks>
        protected override void UpdateEditText()
        {
			// UpdateEditText can re-enter itself when it assigns Text below, so this guard makes a
			// nested call return at once and leaves the outer call to finish the update.
			if(AlreadyInUpdateEditText)
			{
				return; //prevent recusion
			}
			
			// Writing Text raises OnTextChanged and OnValueChanged, and either one may change the
			// editing flag. The flag is saved here and put back in the finally block, so
			// refreshing the display never counts as a user edit.
			bool bEditing = this.Editing;
			try
			{
				this.TextUpdating = true;
				AlreadyInUpdateEditText = true;
				
				decimal iValue = this.Value;
				decimal iMax = this.Maximum;
				
				// The maximum word is checked before the minimum word. When Minimum equals Maximum
				// and both words are shown, the maximum word wins. If either word is null or
				// empty, the plain number is shown.
				if(mbShowMaximumText && iValue == iMax && !string.IsNullOrEmpty(MaximumText))
				{
					// This goes through the overridden Text setter, so it is skipped while
					// DoNotAllowChanges is set and the previous text stays.
					Text = MaximumText;
					return;
				}

				if(mbShowMinimumText && iValue == this.Minimum && !string.IsNullOrEmpty(MinimumText))
				{
					Text = MinimumText;
					return;
				}

				base.UpdateEditText();
				// The base marks the text as its own until the text box reports a change; an unchanged
				// text reports none under Mono, so the user's next typing would not be taken as an edit.
				ChangingText = false;
			}
			finally
			{
				// This block also runs after the early returns above, so selection, the editing
				// flag and both guard flags are restored on every path.
				SetEditing(bEditing);
				SelectAllText();
				AlreadyInUpdateEditText = false;
				this.TextUpdating = false;
			}

		}

		/// <summary>
		/// Value shown by the control.
		/// </summary>
		/// <value>Present numeric value of the control.</value>
		[Bindable(true)]
		[Browsable(true)]
		[Description("Gets or sets the value assigned to the spin box (also known as an up-down control).")]
		[Category("AF")]
        public new decimal Value 
		{
			get 
			{
				return base.Value;
			}
			
			set 
			{
				decimal iOldValue = this.Value;
				
				base.Value = value;
			}
		}
        
		/// <summary>
		/// Value shown by the control as integer.
		/// </summary>
		[Bindable(false)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int IntValue
		{
			get
			{
				// Convert.ToInt32 rounds to the nearest whole number, sending halves to the even
				// neighbour: 2.5 gives 2 and 3.5 gives 4. A value outside the Int32 range throws
				// OverflowException.
				return Convert.ToInt32(this.Value);
			}
			set
			{
				this.Value = Convert.ToDecimal(value, CultureInfo.CurrentCulture); 
			}
		}

		/// <summary>
		/// This method is invoked when Value of the control is set.
		/// </summary>
		/// <param name="inObj">Value to be used for setting</param>
		internal void SetValue(object inObj)
		{
			if(inObj != null)
			{
				bool bEditing = Editing;
				decimal oldValue = this.Value;
				try
				{
					// Setting Maximum first makes sure the second assignment really changes Value.
					// This forces ValueChanged and a text refresh even when the new value equals
					// the old one. A value outside Minimum..Maximum, or one that cannot be
					// converted, throws; the throw is swallowed below and the previous Value is restored.
					this.Value = this.Maximum;
					this.Value = Convert.ToDecimal(inObj, CultureInfo.CurrentCulture);
				}
				catch(Exception)
				{
					// Don't let an error result in the loss of focus during commit...
					this.Value = oldValue;
				}
				finally
				{
					if(this.Parent == null)
					{
						//Minimized! Ignore encoding it as an edit from user input
						bEditing = false;
					}
					SetEditing(bEditing);
				}
				
				// This runs even when the assignment failed, so the display always matches Value
				// and shows the minimum or maximum word when one applies.
				UpdateEditText();
			}
			
		}

		/// <summary>
		/// Handler for the downbutton which will decrement the value by one step.
		/// </summary>
		public override void DownButton()
		{
			// When the control is ReadOnly, the spin buttons do nothing.
			if(!ReadOnly)
			{
				base.DownButton();
			}
		}
		
		/// <summary>
		/// Handler for the upbutton which will increment the value by one step.
		/// </summary>
		public override void UpButton()
		{
			if(!ReadOnly)
			{
				base.UpButton();
			}
		}

		/// <summary>
		/// This method is invoked when mouse down events are raised.
		/// </summary>
		/// <param name="e">Empty event args</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
			// Clicking the spin buttons in a grid cell counts as an edit as soon as the click
			// happens, before any value change.
			if(!ReadOnly && GridViewBase)
			{
				SetEditing(true);
			}

			base.OnMouseDown(e);
		}



		/// <summary>
		/// Text updating flag to prevent text events
		/// </summary>
		protected bool TextUpdating
		{
			get
			{
				return this.mbTextUpdating;
			}
			set
			{
				this.mbTextUpdating = value;
			}
		}

		/// <summary>
		/// For filtering text changes like ResetText
		/// </summary>
		/// <param name="e">Empty event args</param>
        protected override void OnTextChanged(EventArgs e)
        {
			if(TextUpdating)
			{
				return; //prevent recusion
			}
				
			base.OnTextChanged(e);
			// This applies the same parent rule as OnValueChanged: text changes only count as an
			// edit while the control is hosted.
			SetEditing(this.Parent != null);
		}


		/// <summary>
		/// When true, sets will be ignored for committing during lost
		/// focus and validation event.
		/// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool PreventEditingSet
		{
			get
			{
				return mPreventEditingSet;
			}
			set
			{
				// The flag can always be cleared, but it can be set only while OnCommit or
				// OnValidating is running. A set at any other time is dropped, because both of
				// those methods clear the flag in their finally blocks anyway.
				if(!value || DuringValidation)
				{
					mPreventEditingSet = value;
				}
			}
		}
		
		/// <summary>
		/// Indicates whether we are during validation
		/// </summary>
		protected bool DuringValidation {get; set;}

		/// <summary>
		/// Event raised when editing changes are committed.
		/// </summary>
		[Description("Event raised when editing changes are committed.")]
		[Category("AF")]
		public event CommitEventHandler Commit;
		
		/// <summary>
		/// Method invoked to raise Commit events
		/// </summary>
		/// <param name="e">CommitEventArguments</param>
		protected virtual void OnCommit(CommitEventArgs e)
		{
			try
			{
				// Commit handlers run with DuringValidation set, which lets them set
				// PreventEditingSet and keep their own editing state from being overwritten below.
				DuringValidation = true;
				if (Commit != null)
				{
					Commit(this, e);
				}

				if(!PreventEditingSet)
				{
					// If the commit fails, the control stays in editing mode; if it succeeds,
					// editing ends.
					SetEditing(!e.CommitSuccessful);
				}
			}
			finally
			{
				DuringValidation = false;
				PreventEditingSet = false;
			}
		}


		/// <summary>
		/// This method is invoked when the ocntrols Validating event is raised.
		/// </summary>
		/// <param name="e">Cancel Event Arguments </param>
		protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				DuringValidation = true;
				base.OnValidating(e);
				
				if(!PreventEditingSet)
				{
					// A cancelled validation keeps the control in editing mode. A passed
					// validation ends editing.
					SetEditing(e.Cancel);
				}
			}
			finally
			{
				DuringValidation = false;
				PreventEditingSet = false;
			}
		}

		/// <summary>
		/// Event raised when editing changes are canceled.
		/// </summary>
		[Description("Event raised when editing changes are canceled.")]
		[Category("AF")]
		public event CancelEditEventHandler CancelEdit;
		
		/// <summary>
		/// Method invoked to raise CancelEdit events
		/// </summary>
		/// <param name="e">Empty Event Args</param>
		protected virtual void OnCancelEdit(EventArgs e)
		{
			if (CancelEdit != null)
			{
				CancelEdit(this, e);
			}
			SetEditing(false);
		}

		/// <summary>
		/// This method is invoked when changes have to be committed.
		/// </summary>
		/// <returns>True if the commit was successful</returns>
		protected bool IssueCommit()
		{
			object inObj = this.Value;

			// The commit carries the current Value and the hosting grid cell. Cell is null when
			// the control is not hosted in a grid.
			CommitEventArgs e = new CommitEventArgs(string.Empty, inObj, Cell);

			OnCommit(e);

			return e.CommitSuccessful;
		}


		/// <summary>
		/// Handlder for the OnEnter event.
		/// </summary>
		/// <param name="e">Empty event argument</param>
        protected override void OnEnter(EventArgs e)
        {
			base.OnEnter(e);
			SelectAllText();
		}
		
		

		/// <summary>
		/// This method event handler for ProcessCmdKey
		/// </summary>
		/// <param name="msg">Message object</param>
		/// <param name="keyData">keyData</param>
		/// <returns>boolean</returns>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        [SecurityPermission(SecurityAction.InheritanceDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		protected override bool ProcessCmdKey(ref Message msg, System.Windows.Forms.Keys keyData)
		{
			bool bProcessed = true;
			switch (keyData)
			{
				case System.Windows.Forms.Keys.Escape:
					// By default IgnoreCancelKey is true, so Escape cancels only when
					// IssueCancelIfEditing is set and the user is editing. Otherwise the key is
					// passed on to the base class and the form.
					if(IgnoreCancelKey == false || (IssueCancelIfEditing && this.Editing) )
					{
						OnCancelEdit(EventArgs.Empty);
					}
					else
					{
						bProcessed = false;
					}
					break;

				case System.Windows.Forms.Keys.Return:
					if(CommitOnEnterKeyOnlyOnEditing)
					{
						// This value is overwritten on the next line after the switch. Return is
						// therefore always passed on to base.ProcessCmdKey after any commit, so
						// the form's accept button still sees it.
						bProcessed = this.Editing;
						if(this.Editing)
						{
							IssueCommit();
						}
					}
					else if(CommitOnEnterKey)
					{
						IssueCommit();
					}

					bProcessed = false;
					break;

				default:
					bProcessed = false;
					break;
			}

			/*You MUST NOT call base.ProcessCmdKey if you want to prevent the 
			 * Return and Escape buttons from automatically handling the return
			 */
			return bProcessed || base.ProcessCmdKey(ref msg, keyData);
		}


		/// <summary>
		/// No Changes will be made if this is set to true
		/// </summary>
		protected bool DoNotAllowChanges
		{
			get
			{
				return mDoNotAllowChanges;
			}
			set
			{
				mDoNotAllowChanges = value;
			}
		}

		
		/// <summary>
	    /// This is called when we need to update the read only status of controls.
	    /// </summary>
	    /// <param name="bLocked">Indicates whether we want to lock the controls or not</param>
	    /// <remarks>Overwrite to handle your own read only controls.</remarks>
	    protected virtual void OnUpdateSecurity(bool bLocked)
		{
			// Child controls that implement IAFControlSecurity get the lock passed on to them.
			// Plain text boxes become read-only instead of disabled. Tab controls and buttons are
			// left as they are.
			foreach(Control oControl in Controls)
			{
				if(oControl!=null)
				{
					IAFControlSecurity oChildAFControlRO = oControl as IAFControlSecurity;
					if(oChildAFControlRO !=null)
					{
						//Notify this control of a read only change
						oChildAFControlRO.IsSecurityReadOnly = bLocked;
					}
					else
					{
						TextBox oTextBox = oControl as TextBox;
						if (oTextBox != null)
						{
							oTextBox.ReadOnly = bLocked;
						}
						else if(!(oControl is TabControl) && !(oControl is Button))
						{
							oControl.Enabled = !bLocked;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// This method is invoked to cancel editing.
		/// </summary>
		public virtual void CancelTheEditing()
		{
			OnCancelEdit(EventArgs.Empty);
			// This runs after OnCancelEdit has already finished. DuringValidation is false at this
			// point, so this assignment only has an effect when the method is called from inside a
			// commit or validation handler.
			PreventEditingSet = true;
		}

		/// <summary>
		/// Method used to select all the text in the control.
		/// </summary>
		public virtual void SelectAllText()
		{
			// This selects the whole text, including a minimum or maximum word, so typing replaces
			// it completely.
			Select(0, this.Text.Length);
		}

		/// <summary>
		/// This method is used to set the focus.
		/// </summary>
		public virtual void SetFocus()
		{
			// Focus is asked for only once the window handle exists and the control is visible.
			if(IsHandleCreated && Visible)
			{
				Focus();
			}
		}
		
		/// <summary>
		/// Allows commit only when editing
		/// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool CommitOnEnterKeyOnlyOnEditing
		{
			get
			{
				return mCommitOnEnterKeyOnlyOnEditing;
			}
			set
			{
				mCommitOnEnterKeyOnlyOnEditing = value;
			}
		}


		/// <summary>
		/// Sets whether changes to the control are prevented.
		/// </summary>
		/// <param name="bPrevent">True to prevent changes</param>
		public virtual void PreventChanges(bool bPrevent)
		{
			mDoNotAllowChanges = bPrevent;
		}
		
		/// <summary>
		/// Called when readonly is changed
		/// </summary>
		/// <param name="bReadOnly">readonly flag</param>
		protected virtual void ReadOnlyUpdated(bool bReadOnly){}

		/// <summary>
		/// This property permits to indicate whether all modification of data will be cancelled if ESC is pressed (if true) or if modification of data have to be committed right away and must get out of the control.
		/// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool IssueCancelIfEditing
		{
			get
			{
				return mIssueCancelIfEditing;
			}
			set
			{
				mIssueCancelIfEditing = value;
			}
		}
		
		/// <summary>
		/// This method is used to force the validation of changes done in the cell.
		/// </summary>
		/// <returns>True if validated, false if canceled</returns>
		public virtual bool ForcedValidation()
		{
			bool bCommitSuccessful = true;

			// When the user is not editing, this returns true without running validation. Any
			// exception thrown by a validation handler is swallowed and also counts as success.
			if(Editing)
			{
				try
				{
					CancelEventArgs e = new CancelEventArgs();
					OnValidating(e);
					bCommitSuccessful = !e.Cancel;
				}
				catch
				{
				}
			}
			
			return(bCommitSuccessful);
			
		}
		private bool mPreventEditingSet;
        
        /// <summary>
        /// Indicates whether the control has not been initialized yet.
        /// </summary>
 	    [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Uninitialized
        {
            get
            {
                return mbUninitalized;
            }
            set
            {
                mbUninitalized = value;
            }
        }

        /// <summary>
        /// Indicates whether data should have its display time converted from local to UTC.
        /// </summary>
	    [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ConvertBetweenLocalAndUniversalTime
		{
			get
			{
				return mbConvertBetweenLocalAndUniversalTime;
			}
			set
			{
				mbConvertBetweenLocalAndUniversalTime=value;
			}
		}

		/// <summary>
		/// Allows AF Time to be used.
		/// </summary>
	    [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool UseAFTime
		{
			get
			{
				return mbUseAFTime;
			}
			set
			{
				mbUseAFTime=value;
			}
		}

		/// <summary>
		/// This method is invoked when the accept editing flag is set.
		/// </summary>
		public virtual bool Committed()
		{
			// When there is no pending edit, there is nothing to commit, and this reports success
			// without raising Commit.
			if(!Editing)
			{
				return(true);
			}

			return IssueCommit();
		}
		
		/// <summary>
		/// Indicates whether grid view should treat as an array or single element.
		/// </summary>
		/// <value>Always false, because AFNumericUpDown is not an array.</value>
 	    [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsArray
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Method used to refresh the control.
        /// </summary>
        public virtual void RefreshControl()
        {
        }
        
		/// <summary>
		/// Method used to set the editing of the control.
		/// </summary>
		/// <param name="bEditing">bool value to indicate whether the user is editing the cell value or not.</param>
		public virtual void SetEditing(bool bEditing)
		{
			this.mbEditing = bEditing;
		}

		/// <summary>
		/// Returns whether this control is being used to edit data in a grid.
		/// </summary>
 	    [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Editing
        {
            get
            {
                return mbEditing;
            }
        }

		/// <summary>
		/// Indicates whether the control is visible on screen
		/// </summary>
	    [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Active
        {
            get
            {
                return Visible;
            }
        }
        
        /// <summary>
		/// AFGridViewCell object representing the cell where this control is being used to edit data.
		/// </summary>
 	    [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFGridViewCell Cell
        {
            get
            {
                return mAFGridViewCell;
            }
            set
            {
                mAFGridViewCell = value;
            }
        }

		/// <summary>
		/// Determines whether control is being used in grid
		/// </summary>
	    [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool GridViewBase
        {
            get
            {
                return mbAFGridViewBase;
            }
            set
            {
                mbAFGridViewBase=value;
            }
        }
		
		/// <summary>
		/// This method is invoked when we initialize th object.
		/// </summary>
		/// <param name="inObj">Reference to the object</param>
		public virtual void InitializeObject(object inObj)
		{
			if(DoNotAllowChanges)
			{
				return; //no allow changes
			}
			// SetValue clears the editing flag only when the control has no parent. The call below
			// clears it in every case, so loading a value never looks like a user edit.
			SetValue(inObj); //updates the data control
				
			SetEditing(false);
		}

		/// <summary>
		/// Returns the Value of the up-down control.
		/// </summary>
 	    [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object EditedObject
        {
            get
            {
                return Value;
            }
            set
            {
				if(DoNotAllowChanges)
				{
					return;
				}
            }
        }

		/// <summary>
		/// Returns a string representation of the present value of the NumericUpDown control.
		/// </summary>
 	    [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string EditedObjectString
        {
			get
			{
				return Value.ToString(CultureInfo.CurrentCulture);
			}
			
			set
			{
				try
				{
					TextUpdating = true;
					if(DoNotAllowChanges)
					{
						return;
					}
				}
				finally
				{
					TextUpdating = false;
				}
			}
		}

		/// <summary>
		/// Returns the Value of the NumericUpDown control.
		/// </summary>
 	    [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object AFSelection
        {
            get
            {
                return Value;
            }
            set
            {
                SetValue(value);
            }
        }



		/// <summary>
		/// Returns the type of the element being displayed
		/// </summary>
	    [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Type UnderlyingArrayType
        {
            get
            {
                return typeof(decimal);
            }
            set{}
        }

		/// <summary>
		/// Whether we ignore the cancel key - we will by default.
		/// </summary>
 	    [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IgnoreCancelKey
		{
			get
			{
				return mbIgnoreCancelKey;
			}
			set
			{
				mbIgnoreCancelKey = value;
			}
		}
		
		/// <summary>
		/// Allows commit during enter
		/// </summary>
	    [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CommitOnEnterKey
        {
            get
            {
                return mbCommitOnEnterKey;
            }
            set
            {
                mbCommitOnEnterKey=value;
            }
        }

		/// <summary>
		/// Determines whether selection choice is visible within combobox or listview
		/// </summary>
	    [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool VisibleChoice
        {
            get
            {
                return mbVisibleChoice;
            }
            set
            {
                mbVisibleChoice=value;
            }
        }
        
        protected string mMinimumText = string.Empty;
		protected string mMaximumText = string.Empty;
		protected bool mbUninitalized = true;
		/// <summary>
		/// Escape is ignored by default. See ProcessCmdKey for when it still cancels.
		/// </summary>
		protected bool mbIgnoreCancelKey = true;
		
		protected bool mbShowMinimumText;
		protected bool mbShowMaximumText;
		protected bool mbTextUpdating=false;
		protected bool mbIsSecurityReadOnly = false;
		protected bool mbUseAFTime = true;
		protected bool mbConvertBetweenLocalAndUniversalTime = true;
		protected bool mbAlreadyInUpdateEditText;
        protected bool mbEditing = false;
        protected bool mbAFGridViewBase = false;
        protected AFGridViewCell mAFGridViewCell = null;
        protected object mSelectedObject = null;
        protected bool mbCommitOnEnterKey = false; //by default false
		protected bool mbVisibleChoice = false;
		protected bool mIssueCancelIfEditing = false;
		protected bool mCommitOnEnterKeyOnlyOnEditing = false;
		protected bool mDoNotAllowChanges = false;
      
	}
}
