using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

using OSIsoft.AF;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Base class that defines general behavior for all editing controls.
	/// </summary>
	public class AFBaseEditControl : AFBaseUserControl, IGridControl
	{
		#region Private Data

        /// <summary>
        /// Defaults to AFType.MissingType rather than null, so the type is never null until it is
        /// assigned.
        /// </summary>
        protected System.Type	mUnderLyingArrayType = AFType.MissingType;
		protected object                                mEditedObject;
		protected object								mActualEditedObject;   
		protected bool mbAFGridViewBase;
		protected AFGridViewCell      mAFGridViewCell;
		protected bool                               mbIgnoreCancelKey = true;
		protected bool                               mbCommitOnEnterKey = true;
		protected bool                               mbIsArray;
		protected bool                               mbVisibleChoice;
		protected bool                               mbUseAFTime = true;
		protected bool                               mIssueCancelIfEditing;
		protected bool                               mbConvertBetweenLocalAndUniversalTime = true;
		protected bool                               mCommitOnEnterKeyOnlyOnEditing;
		private bool								 mPreventEditingSet;
		protected bool                               mDoNotAllowChanges;


		#endregion
		#region Constructors

		/// <summary>
		/// With EnablePreventFocusChange, focus cannot leave the control while its validation is
		/// cancelled.
		/// </summary>
		public AFBaseEditControl()
		{
			// Setting to enable postvalidating as we focus from the AFGridViewControl back to regular controls
			AutoValidate = AutoValidate.EnablePreventFocusChange;
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// AFBaseEditControl
			// 
			this.Name = "AFBaseEditControl";
			this.ResumeLayout(false);
		}

		#endregion

		#region virtual Properties

        /// <summary>
        /// Assigning Text goes through EditedObjectString inside SaveInitializingState and
        /// RestoreInitializingState. The state is restored in finally even if the setter throws.
        /// The assignment is ignored while changes are prevented.
        /// </summary>
        public virtual string Text
        {
            get{ return(EditedObjectString);}
            set
            {
                if (mDoNotAllowChanges == true)
                {
                    return;
                }

                try
                {
                    SaveInitializingState(true);
                    EditedObjectString = value;
                }
                finally
                {
                    RestoreInitializingState();
				}
			}
		}

        /// <summary>
        /// The object is reset before the base clear. The array flag and editing state are cleared
        /// afterwards.
        /// </summary>
        internal override void ClearControl(bool bInitializeObject)
	    {
		    if (bInitializeObject == true)
		    {
			    InitializeObject(String.Empty);
		    }
		    base.ClearControl(bInitializeObject);
		    IsAnArray = false;
		    SetEditing(false);
	    }
		/// <summary>
		/// Gets/Sets the flag to stop whether to allow maintenance of Initializig
		/// state in AFBaseEditControl. Gets/Sets the PreventEditingSet flag
		/// on the object to false or true.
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
			// False is always stored, but true is stored only during validation. Child grid
			// controls receive the value either way, so outside validation a true reaches only the
			// children.
			set
			{
				if (value == false || DuringValidation)
				{
					mPreventEditingSet = value;
				}

				for (int i = 0; i < Controls.Count; i++)
				{
					IGridControl			gridControl = this.Controls[i] as IGridControl;
					if (gridControl != null)
					{
						gridControl.PreventEditingSet = value;
					}
				}
			}
		}

		protected bool DuringValidation {get; set;}

		#endregion

		#region Virtual Protected Methods

		/// <summary>
		/// Allow the control to verify that we really meant to do an editing change in 
		/// Committed
		/// </summary>
		protected virtual bool IssueCommit()
        {
            return true;
        }

		/// <summary>
		/// Sets/Gets the private member mbIsArray that is used to determine
		/// whether the object is an array or not.
		/// </summary>
		protected virtual bool IsAnArray
		{
			get
			{
				return mbIsArray;
			}
			set
			{
				mbIsArray = value;
			}
		}

		protected bool DoNotAllowChanges {get{return(mDoNotAllowChanges);}set{mDoNotAllowChanges = value;}}

		#endregion
		#region IGridControl Interface

		//  Summary:
		//    Cancels the editing done be the control.
		//
		//  Remarks:
		//    Restores the control to the state before editing began..
		public virtual void CancelTheEditing()
		{
			// The cancel event is raised first. Setting PreventEditingSet afterwards only changes
			// this control's flag if a validation is in progress.
			OnCancelEdit(EventArgs.Empty);
			PreventEditingSet = true;
		}
		/// <summary>
		/// Gets/Sets the flag on the object to determine whether we should
		/// commit the edit when the user presses the enter key and the object is
		/// an editing state.
		/// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool CommitOnEnterKeyOnlyOnEditing
		{
			get{return(mCommitOnEnterKeyOnlyOnEditing);}
			set{mCommitOnEnterKeyOnlyOnEditing = value;}
		}

		public virtual void SelectAllText()
		{
		}

		/// <summary>
		/// Focus is only requested once a handle exists and the control is visible. Otherwise the
		/// call does nothing.
		/// </summary>
		public virtual void SetFocus()
		{
			if (this.IsHandleCreated == true && this.Visible == true)
			{
				this.Focus();
			}
		}

		/// <summary>
		/// While prevented, assignments to Text, EditedObject and EditedObjectString are ignored.
		/// </summary>
		public virtual void PreventChanges(bool bPrevent)
		{
			mDoNotAllowChanges = bPrevent;
		}


		/// <summary>
		/// Gets/Sets the flags on the object to determine whether to display
		/// or edit the dates and times in the current timzone or UTC time
		/// </summary>
		
		[
		Description("If set, the time will be converted to local time for display purposes."),
		Category("AF"),
		Bindable(true),
		Browsable(true),
		DefaultValue(true)
		]
		public virtual bool ConvertBetweenLocalAndUniversalTime
		{
			get{return(mbConvertBetweenLocalAndUniversalTime);}
			set{mbConvertBetweenLocalAndUniversalTime = value;}
		}

		/// <summary>
		/// Gets/Sets the flags on the object to determine whether the object uses AFTime
		/// or System.DateTime.
		/// </summary>
		
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool UseAFTime
		{
			get{return(mbUseAFTime);}
			set{mbUseAFTime = value;}
		}

		/// <summary>
		/// When not editing, the result is true without calling IssueCommit. The base Editing is
		/// always false, so the base class always reports committed.
		/// </summary>
		public virtual bool Committed()
		{
			if (Editing == false)
			{
				return true;
			}
			return IssueCommit();
		}

        /// <summary>
        /// Only visible children that are grid controls are refreshed. The previous
        /// RefreshingControl value is restored in finally, so a nested refresh does not clear an
        /// outer one's flag. An exception from a child ends the pass without propagating.
        /// </summary>
        public virtual void RefreshControl()
	    {
		    bool			bIsRefreshing = RefreshingControl;
		    try
		    {
			    RefreshingControl= true;
			    foreach (Control control in Controls)
			    {
				    if (control != null && control.Visible == true)
				    {
					    IGridControl		gridControl = control as IGridControl;
					    if (gridControl != null)
					    {
						    gridControl.RefreshControl();
					    }
				    }
			    }
			    return;
		    }
		    catch (Exception)
		    {
		    }
		    finally
		    {
			    RefreshingControl = bIsRefreshing;
		    }
        }

        public virtual void SetEditing(bool bEditing)
        {
        }

		/// <summary>
		/// Gets/Sets the flag on the object to determine whether we should
		/// commit the edit when the object is edited but not in an object state.
		/// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool IssueCancelIfEditing
		{
			get{return(mIssueCancelIfEditing);}
			set{mIssueCancelIfEditing = value;}
		}

        /// <summary>
        /// Read-only view of IsAnArray, so derived classes control the value through the protected
        /// property.
        /// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsArray{get{return(IsAnArray);}}

        /// <summary>
		/// Gets a boolean value denoting whether the object is
		/// being editing or not.
		/// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool Editing{get{return(false);}}

		/// <summary>
		/// Gets a boolean value denoting whether the object is
		/// visible on the screen or not.
		/// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Active { get { return Visible; } }

		/// <summary>
		/// Gets/Sets the DataGridCell that contains this control.
		/// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual AFGridViewCell Cell {get{return(mAFGridViewCell);}set{mAFGridViewCell = value;}}

        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool GridViewBase{get{return(mbAFGridViewBase);}set{mbAFGridViewBase = value;}}

		/// <summary>
		/// Initializes the object to the specified object.
		/// </summary>
		/// <param name="inObj"> :INPUT:	The object to set the control to..</param>
		public virtual void InitializeObject(object inObj)
		{
		}

		/// <summary>
		/// Gets/Sets the editedObject.
		/// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual object EditedObject
		{
			get
			{
				return mEditedObject;
			}
			set
			{
				// Ignored while changes are prevented, so the edited object keeps its last value.
				if (mDoNotAllowChanges == true)
				{
					return;
				}
				mEditedObject = value;
			}
		}

		/// <summary>
		/// This property does the same as setting the text property except it does
		/// not initialize the EditedObject which & in effect the object(ex. for values, timestamps).
		/// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string EditedObjectString
		{
			get
			{
				return base.Text;
			}
			set
			{
				if (mDoNotAllowChanges == true)
				{
					return;
				}

                // Null clears the text. Any other value is converted with the current culture, and
                // if the conversion throws, the existing text is left unchanged.
                if (value != null)
                {
                    try
                    {
                        base.Text = Convert.ToString(value, CultureInfo.CurrentCulture);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    base.Text = String.Empty;
                }
            }
        }


		/// <summary>
		/// Gets/Sets the arrayType.
		/// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual System.Type UnderlyingArrayType{get{return(mUnderLyingArrayType);}set{mUnderLyingArrayType = value;}}

		/// <summary>
		/// Sets/Gets whether to allow control maintenance of cancels.
		/// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool IgnoreCancelKey{get{return(mbIgnoreCancelKey);}set{mbIgnoreCancelKey = value;}}


		/// <summary>
		/// Sets/Gets whether to allow control maintenance of enter key commits.
		/// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool CommitOnEnterKey{get{return(mbCommitOnEnterKey);}set{mbCommitOnEnterKey = value;}}


		/// <summary>
		/// Gets/Sets whether the control is visible or on the left or right side of the cell.
		/// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool VisibleChoice{get{return(mbVisibleChoice);}set{mbVisibleChoice = value;}}

		#endregion
    }
}
