/*
 * A property page that shows and edits a unit-of-measure class: its name, its description, the
 * name and abbreviation of its canonical UOM, and a list of its base classes with their powers.
 * Each text box handles Validating and Commit the same way. In deferred mode an edit only marks
 * the page dirty, and Save writes every field later. In immediate mode the matching Update method
 * writes to the object at once. CancelEdit reloads the box from the object. Assigning UOMClass
 * refills every control and subscribes to the class's database, so later change events can rebuild
 * the page or its base-class list.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using OSIsoft.AF;
using OSIsoft.AF.Data;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Search;

namespace OSIsoft.AF.UI.PropertyPage
{
	/// <summary>
	/// Generic property page for an UOM Class.
	/// </summary>
	public class AFGeneralUOMClassPage : AFPropertyPage
	{
		/// <summary>
		/// Container that owns the tooltip component; it is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private AFTextBoxCtrl txtDescription;
		private AFTextBoxCtrl txtName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private AFTextBoxCtrl txtCanonicalUOM;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ListView listBaseUOMs;
		protected System.Windows.Forms.Button btnDelete;
        protected System.Windows.Forms.Button btnNew;
		private System.Windows.Forms.ToolTip toolTip;
        private ColumnHeader columnHeaderBaseClass;
        private AFTextBoxCtrl txtCanonicalAbbreviation;
        private Label label5;

        /// <summary>
        /// Signatures used to re-invoke RefreshItems, AddTheItem and RemoveTheItem on the UI thread
        /// when they are called from another thread.
        /// </summary>
        private delegate void AddTheItemDelegate(object obj);
        private delegate void RemoveTheItemDelegate(object obj);

        #region Construction
        /// <summary>
		/// Default constructor.
		/// </summary>
		public AFGeneralUOMClassPage()
		{
			InitializeComponent();
			
			HelpFile = "AF.chm";
			HelpTopic = "GUID-22AEFFBD-32FF-4C59-BEE4-CEC74A7F7E60.html";

            // The buttons share the static small-button image list; Dispose detaches it again.
            this.btnNew.ImageList = AFImageList.ImageListSmallButton;
            this.btnNew.ImageIndex = (int)AFImageList.SmallButtonIndex.New;

            this.btnDelete.ImageList = AFImageList.ImageListSmallButton;
            this.btnDelete.ImageIndex = (int)AFImageList.SmallButtonIndex.Delete;

			// listBaseUOMs.Sort in AddBaseClasses orders the rebuilt list with this sorter.
			listBaseUOMs.ListViewItemSorter = new SimpleSorter();
			// These run after InitializeComponent, so they replace the tooltips that the designer
			// code set from resources.
			toolTip.SetToolTip(btnDelete, Properties.Resources.TT_DeleteBaseUOMClass);
            toolTip.SetToolTip(btnNew, Properties.Resources.TT_AddBaseUOMClass);

			// Keeps the delete button in step with the selection; SetButtonState applies the same
			// rule.
			listBaseUOMs.SelectedIndexChanged += new EventHandler(listBaseUOMs_SelectedIndexChanged);

			// Both Validating and Commit of each box reach the same update method, so a write
			// happens whether the edit ends by losing focus or by a commit.
			txtName.Validating += new System.ComponentModel.CancelEventHandler(this.txtName_Validating);
			txtName.Commit += new CommitEventHandler(this.txtName_Commit);

			txtDescription.Validating += new System.ComponentModel.CancelEventHandler(this.txtDescription_Validating);
			txtDescription.Commit += new CommitEventHandler(this.txtDescription_Commit);

			txtCanonicalUOM.Validating += new System.ComponentModel.CancelEventHandler(this.txtCanonicalUOM_Validating);
			txtCanonicalUOM.Commit += new CommitEventHandler(this.txtCanonicalUOM_Commit);

            txtCanonicalAbbreviation.Validating += new System.ComponentModel.CancelEventHandler(this.txtCanonicalAbbreviation_Validating);
            txtCanonicalAbbreviation.Commit += new CommitEventHandler(this.txtCanonicalAbbreviation_Commit);

			// Cancelling an edit puts the object's current value back into the box, discarding the
			// typed text.
			txtName.CancelEdit += new CancelEditEventHandler(this.txtName_CancelEdit);
			txtDescription.CancelEdit += new CancelEditEventHandler(this.txtDescription_CancelEdit);
			txtCanonicalUOM.CancelEdit += new CancelEditEventHandler(this.txtCanonicalUOM_CancelEdit);
            txtCanonicalAbbreviation.CancelEdit += new CancelEditEventHandler(this.txtCanonicalAbbreviation_CancelEdit);

			SetUpdateImmediately();
		}
		#endregion
	
		#region Control Layout
		protected override void  OnResize(EventArgs e)
		{
			base.OnResize( e );

			// The list has one column with a hidden header, so it is stretched to the full client
			// width; the guard covers a list with no columns.
			if( this.listBaseUOMs.Columns.Count > 0 ) 
			{
				this.listBaseUOMs.Columns[ 0 ].Width = this.listBaseUOMs.ClientSize.Width;
			}

			// Marks general work as pending; this class's DoGeneralWork override re-lays out the
			// controls.
			GeneralWorkRequired = true;
		}

		protected override void AdjustTheControlsForLocalization()
		{
			base.AdjustTheControlsForLocalization();

			// After localized text has resized the labels, label4 is moved to sit just below
			// label5, plus label5's bottom margin.
			this.label4.Top = label5.Bottom + label5.Margin.Bottom;
		}

		private void LayoutTheControls()
		{
            if (!this.AutoLayoutChildren) return;

			// Prevent flashing
			try
			{
				SuspendLayout();

				// Limits label5 to the space left of the abbreviation box, minus both margins,
				// clamped at zero. For example, a box Left of 120 with margins of 3 and 3 gives a
				// width of 114, and a Left of 4 gives 0.
				label5.Width = Math.Max(0, txtCanonicalAbbreviation.Left - label5.Margin.Right - label5.Margin.Left);
            }
			catch(Exception)
			{
			}
			finally
			{
				ResumeLayout();
			}
        }

		protected override void DoGeneralWork()
		{
			base.DoGeneralWork();

			if( !this.AutoLayoutChildren ) return;

			LayoutTheControls();
		}	
		#endregion

		#region Overrides
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad( e );				
			GeneralWorkRequired = true;
		}
	
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Detaches the shared image list from both buttons before the owned components are
			// disposed.
			if (disposing)
			{
                if (btnNew != null)
                    btnNew.ImageList = null;
                if (btnDelete != null)
                    btnDelete.ImageList = null;

				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected override void PostUpdateImmediatelyComplete()
		{
			base.PostUpdateImmediatelyComplete();

			// Passes the page's UpdateImmediately mode on to every text box.
			txtName.IssueCancelIfEditing = UpdateImmediately;
			txtDescription.IssueCancelIfEditing = UpdateImmediately;
			txtCanonicalUOM.IssueCancelIfEditing = UpdateImmediately;
            txtCanonicalAbbreviation.IssueCancelIfEditing = UpdateImmediately;
		}

        private void txtCanonicalAbbreviation_CancelEdit(object sender, EventArgs e)
        {
            // The canonical UOM can be null, so the abbreviation and name boxes are restored only
            // when it exists.
            if (AFBaseUserControl.AFValid(UOMClass) && (UOMClass.CanonicalUOM != null))
            {
                txtCanonicalAbbreviation.Text = UOMClass.CanonicalUOM.Abbreviation;
            }
        }

        private void txtCanonicalUOM_CancelEdit(object sender, EventArgs e)
		{
			if( AFBaseUserControl.AFValid( UOMClass ) && (UOMClass.CanonicalUOM != null ))
			{
				txtCanonicalUOM.Text = UOMClass.CanonicalUOM.Name;
			}
		}

		private void txtDescription_CancelEdit(object sender, EventArgs e)
		{
			if( AFBaseUserControl.AFValid( UOMClass ) ) 
			{
				txtDescription.Text = UOMClass.Description;
			}
		}

		private void txtName_CancelEdit(object sender, EventArgs e)
		{
			if( AFBaseUserControl.AFValid( UOMClass ) ) 
			{
				txtName.Text = UOMClass.Name;
			}
		}

        private void txtCanonicalAbbreviation_Commit(object sender, CommitEventArgs e)
        {
            // Ignores commits made while the box is not editing. In deferred mode it only marks
            // the page dirty and reports success, leaving the write to Save. In immediate mode it
            // writes now and sends a failure back through CommitSuccessful.
            if (!txtCanonicalAbbreviation.Editing)
            {
                return;
            }

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateCanonicalUOMAbbreviation(true))
            {
                e.CommitSuccessful = false;
            }
        }

        private void txtCanonicalAbbreviation_Validating(object sender, CancelEventArgs e)
        {
            // Mirrors the Commit handler. Setting e.Cancel to true after a failed write keeps
            // focus in the box, as WinForms validation does.
            if (!txtCanonicalAbbreviation.Editing)
            {
                return;
            }

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (!UpdateCanonicalUOMAbbreviation(true))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Same pattern as the abbreviation handlers. Here the write goes through
        /// UpdateCanonicalUOMName, with the error dialog enabled.
        /// </summary>
        private void txtCanonicalUOM_Commit(object sender, CommitEventArgs e)
		{
			if( ! this.txtCanonicalUOM.Editing ) 
			{
				return;
			}

			if( ! UpdateImmediately ) 
			{
				this.PageDirtyFlag = true;
				e.CommitSuccessful = true;
				return;
			}

			if( !UpdateCanonicalUOMName( true ) ) 
			{
				e.CommitSuccessful = false;
			}
		}

		private void txtCanonicalUOM_Validating(object sender, CancelEventArgs e)
		{
			if( ! this.txtCanonicalUOM.Editing ) 
			{
				return;
			}

			if( !UpdateImmediately ) 
			{
				this.PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}

			if( !UpdateCanonicalUOMName( true ) ) 
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Same pattern, writing the class name through UpdateName.
		/// </summary>
		private void txtName_Commit(object sender, CommitEventArgs e)
		{
			if( ! this.txtName.Editing ) 
			{
				return;
			}

			if( ! UpdateImmediately ) 
			{
				this.PageDirtyFlag = true;
				e.CommitSuccessful = true;
				return;
			}

			if( !UpdateName() ) 
			{
				e.CommitSuccessful = false;
			}
		}

		private void txtName_Validating(object sender, CancelEventArgs e)
		{
			if( ! this.txtName.Editing ) 
			{
				return;
			}

			if( !UpdateImmediately ) 
			{
				this.PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}

			if( !UpdateName() ) 
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Same pattern, writing the description through UpdateDescription.
		/// </summary>
		private void txtDescription_Commit(object sender, CommitEventArgs e)
		{
			if( ! this.txtDescription.Editing ) 
			{
				return;
			}

			if( ! UpdateImmediately ) 
			{
				this.PageDirtyFlag = true;
				e.CommitSuccessful = true;
				return;
			}

			if( !UpdateDescription() ) 
			{
				e.CommitSuccessful = false;
			}
		}

		private void txtDescription_Validating(object sender, CancelEventArgs e)
		{
			if( ! this.txtDescription.Editing ) 
			{
				return;
			}

			if( !UpdateImmediately ) 
			{
				this.PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}
		
			if( !UpdateDescription() ) 
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Returns true when the write succeeds, and also when nothing changed or the object is not
		/// valid. It returns false only after an exception has been shown to the user in a
		/// retry/cancel dialog.
		/// </summary>
		protected bool UpdateName()
		{
			bool result = false;
			// The name is captured before the write, so the comparison and the error caption both
			// use the name the object had before the edit.
			string origName = AFObjectName;
			try
			{
				Cursor = Cursors.WaitCursor;
				// Enters the initializing state while writing; RestoreInitializingState in finally
				// undoes it and resets the cursor on every path.
				SaveInitializingState(true);

				OSIsoft.AF.UnitsOfMeasure.UOMClass uomClass = this.UOMClass;
				if( AFBaseUserControl.AFValid( uomClass ) && Changed( origName, txtName ) ) 
				{
					uomClass.Name = txtName.Text;
					// Of the edits on this page, only renames of the class and of its canonical
					// UOM, and adding or removing base classes, also stamp the last-operation
					// time.
					AFOperations.SetLastOperationToNow();
				}

				result = true;
			}
			catch(Exception exc)
			{
				DisplayRetryCancel( this.txtName, GetCaption(origName), exc );
			}
			finally
			{
				RestoreInitializingState();
				Cursor = Cursors.Default;
			}

			return result;
		}
	
		/// <summary>
		/// Same shape as UpdateName, but it compares the box with the object's current description.
		/// </summary>
		protected bool UpdateDescription()
		{
			bool result = false;
			string origName = AFObjectName;
			try
			{
				Cursor = Cursors.WaitCursor;
				SaveInitializingState(true);

				OSIsoft.AF.UnitsOfMeasure.UOMClass uomClass = this.UOMClass;
				if( AFBaseUserControl.AFValid( uomClass ) && Changed( uomClass.Description, txtDescription ) ) 
				{
					uomClass.Description = txtDescription.Text;
				}

				result = true;
			}
			catch(Exception exc)
			{
				DisplayRetryCancel( this.txtDescription, GetCaption(origName), exc );
			}
			finally
			{
				RestoreInitializingState();
				Cursor = Cursors.Default;
			}

			return result;
		}

		protected override void OnUpdateSecurity(Control.ControlCollection controls,bool bLocked)
		{
			base.OnUpdateSecurity (controls,bLocked);

			// Need to refresh state
			SetButtonState();
		}
		
		/// <summary>
		/// Enables/Disables click-able buttons based on reflector's and UI states
		/// </summary>
		protected void SetButtonState()
		{
			btnNew.Enabled = ! IsSecurityReadOnly;
			// New needs write access only; Delete also needs at least one selected row.
			btnDelete.Enabled = !IsSecurityReadOnly && (listBaseUOMs.SelectedIndices.Count > 0);
		}

		private void listBaseUOMs_SelectedIndexChanged(object sender, EventArgs e)
		{
			btnDelete.Enabled = !IsSecurityReadOnly && (listBaseUOMs.SelectedIndices.Count > 0);
		}

		/// <summary>
		/// With bDisplayException true, as the edit handlers pass it, a failure shows a
		/// retry/cancel dialog and returns false. With false, as Save passes it, the exception is
		/// rethrown to the caller. Uses a plain null check on the class rather than AFValid.
		/// </summary>
		protected bool UpdateCanonicalUOMName( bool bDisplayException ) 
		{
			bool result = false;
			try
			{
				Cursor = Cursors.WaitCursor;
				SaveInitializingState(true);

				OSIsoft.AF.UnitsOfMeasure.UOMClass uomClass = this.UOMClass;
				if( (uomClass != null) && (uomClass.CanonicalUOM != null) &&
					Changed( uomClass.CanonicalUOM.Name, this.txtCanonicalUOM ) )
				{
					uomClass.CanonicalUOM.Name = this.txtCanonicalUOM.Text;
					AFOperations.SetLastOperationToNow();
				}

				result = true;
			}
			catch(Exception exc)
			{
				if( bDisplayException ) 
				{
					DisplayRetryCancel( this.txtCanonicalUOM, GetCaption(AFObjectName), exc );
				} 
				else 
				{
					// Rethrows with the original stack; the finally block still restores the
					// initializing state and the cursor.
					throw;
				}
			}
			finally
			{
				RestoreInitializingState();
				Cursor = Cursors.Default;
			}

			return result;
		}

        /// <summary>
        /// Same contract as UpdateCanonicalUOMName, applied to the canonical UOM's abbreviation.
        /// </summary>
        protected bool UpdateCanonicalUOMAbbreviation(bool bDisplayException) 
        {
            bool result = false;
            try
            {
                Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                OSIsoft.AF.UnitsOfMeasure.UOMClass uomClass = this.UOMClass;
                if ((uomClass != null) && (uomClass.CanonicalUOM != null) &&
                    Changed(uomClass.CanonicalUOM.Abbreviation, this.txtCanonicalAbbreviation))
                {
                    uomClass.CanonicalUOM.Abbreviation = this.txtCanonicalAbbreviation.Text;
                }

                result = true;
            }
            catch (Exception exc)
            {
                if (bDisplayException)
                {
                    DisplayRetryCancel(this.txtCanonicalAbbreviation, GetCaption(AFObjectName), exc);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                RestoreInitializingState();
                Cursor = Cursors.Default;
            }

            return result;
        }

        public override bool Save()
		{
			// A page that is not dirty goes straight to base.Save without touching the object.
			if( IsDirty ) 
			{
				try 
				{
					SaveInitializingState(true);

					// A failed validation returns false before any field is written; the finally
					// block still resets focus and state.
					if( !Validate(true) ) 
					{
						return false;
					}

					OSIsoft.AF.UnitsOfMeasure.UOMClass uomClass = this.UOMClass;
					if( AFBaseUserControl.AFValid( uomClass ) ) 
					{
						// Records which box is being written at each step. It is cleared only
						// after every write succeeds, so an exception leaves it naming the failing
						// field for ResetControlFocus in finally.
						mSetFocusControl = this.txtName;
						if( Changed( uomClass.Name, txtName ) ) 
						{
							uomClass.Name = txtName.Text;
							AFOperations.SetLastOperationToNow();
						}

						mSetFocusControl = this.txtDescription;
						if( Changed( uomClass.Description, txtDescription ) ) 
						{
							uomClass.Description = txtDescription.Text;
						}

						if( uomClass.CanonicalUOM != null ) 
						{
							mSetFocusControl = this.txtCanonicalUOM;
							// Passing false makes canonical UOM failures throw out of Save instead
							// of showing a dialog, so base.Save is not reached.
							UpdateCanonicalUOMName( false );

                            mSetFocusControl = this.txtCanonicalAbbreviation;
                            UpdateCanonicalUOMAbbreviation( false );
						}

						mSetFocusControl = null;
					}
				}
				finally
				{
					ResetControlFocus();
					RestoreInitializingState();
				}
			}

			return base.Save ();
		}

		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ) ]
		[ Bindable( false ) ]
		[ Browsable( false ) ]
		public override object AFObject
		{
			get
			{
				return this.UOMClass;
			}
			set
			{
				// Values that are not a UOMClass, including null, are ignored and the current
				// object stays assigned.
				OSIsoft.AF.UnitsOfMeasure.UOMClass uomClass = value as OSIsoft.AF.UnitsOfMeasure.UOMClass;
				if( uomClass != null ) 
				{
					this.UOMClass = uomClass;
				}
			}
		}

		protected override void ClearFields()
		{
			this.txtName.Text = String.Empty;
			this.txtDescription.Text = String.Empty;
			this.txtCanonicalUOM.Text = String.Empty;
			this.txtCanonicalAbbreviation.Text = String.Empty;

            this.listBaseUOMs.Items.Clear();
		}

        protected void AddBaseClass(UOMBaseClass baseClass)
        {
            if (baseClass != null)
            {
                StringBuilder slist = new StringBuilder();

                // Each row's text comes from the base class name and power, formatted in the
                // current culture. The Tag keeps the UOMBaseClass itself for deletion and for
                // FindTag.
                slist.AppendFormat(System.Globalization.CultureInfo.CurrentCulture, 
                    Properties.NonTranslatable.LIST_BaseClassPowers,
                    baseClass.Name, baseClass.Power);
                ListViewItem item = this.listBaseUOMs.Items.Add(slist.ToString());
                if (item != null)
                {
                    item.Tag = baseClass;
                }
            }
        }

		/// <summary>
		/// Rebuilds the whole list from UOMClass.BaseClasses, so rows always follow the object and
		/// their order comes from the sorter. Does nothing when no class is assigned.
		/// </summary>
		protected void AddBaseClasses()
		{
			if (this.UOMClass != null)
			{
                listBaseUOMs.Items.Clear();
                foreach (UOMBaseClass baseClass in this.UOMClass.BaseClasses)
                {
                    if (baseClass != null)
                    {
                        AddBaseClass(baseClass);
                    }
                }
                listBaseUOMs.Sort();
            }
        }

        protected override void FillInFields()
		{
			// Skips refilling while the page is initializing, which includes the time the Update
			// methods and Save spend writing to the object.
			if( Initializing ) 
			{
				return;
			}

			try
			{
				SaveInitializingState(true);
				OSIsoft.AF.UnitsOfMeasure.UOMClass uomClass = mAFObject as OSIsoft.AF.UnitsOfMeasure.UOMClass;
				// The fields are cleared first, so a null or wrong-type object leaves the page
				// empty.
				ClearFields();
				if( uomClass == null ) 
				{
					return;
				}

				txtName.Text = uomClass.Name;
				txtDescription.Text = uomClass.Description;

				if( uomClass.CanonicalUOM != null ) 
				{
					txtCanonicalUOM.Text = uomClass.CanonicalUOM.Name;
                    txtCanonicalAbbreviation.Text = uomClass.CanonicalUOM.Abbreviation;
                }

                AddBaseClasses();
            }
			catch(Exception)
			{
			}
			finally 
			{
				// Read-only state is refreshed in finally, so it is applied even for a null object
				// or after an exception.
				ReadOnlyUpdated( ReadOnly || IsSecurityReadOnly );
				RestoreInitializingState();
			}
		}		

		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ) ]
		[ Bindable( false ) ]
		[ Browsable( false ) ]
		public UOMClass UOMClass
		{
			get
			{
				return this.mAFObject as OSIsoft.AF.UnitsOfMeasure.UOMClass;
			}
			set
			{
				// Drops the subscriptions to the previous object before switching, so events from
				// the old database no longer reach this page.
				RemoveAllAFEvents();
				IgnoreBaseUpdateLoad = true;

				base.AFObject = value;
				FillInFields();

				OSIsoft.AF.UnitsOfMeasure.UOMClass uomClass = mAFObject as OSIsoft.AF.UnitsOfMeasure.UOMClass;
				if( uomClass != null ) 
				{
					// Subscribes to the class's database; its change notifications arrive through
					// object_Changed.
					AddObjectEvent(uomClass.Database);
				}
				IgnoreBaseUpdateLoad = false;
			}
		}

		protected override void object_Changed( object sender, AFChangedEventArgs e) 
		{
			try 
			{
				// Change events can arrive after the page has been disposed, so they are dropped
				// here.
				if( IsDisposed ) 
				{
					return;
				}

				base.object_Changed( sender, e );
	
				// Only removals, deletions and refreshes rebuild the whole page; other actions get
				// only the base handling.
				switch( e.Action ) 
				{
					case AFChangeAction.SubObjectRemove:
					case AFChangeAction.Delete:
					case AFChangeAction.SubObjectRefresh:
						// Request the most current version of this object.
						ReintializeAllInvoke();
						break;
				}
			}
			catch( Exception )
			{
			}
		}

		/// <summary>
		/// Rebuilds the base-class list from the object and does nothing for a null argument. It
		/// reuses AddTheItemDelegate because the signature matches.
		/// </summary>
		protected void RefreshItems(object afobject)
		{
			if (afobject == null)
			{
				return;
			}
			// When called off the UI thread, it calls itself again on the UI thread through Invoke
			// and waits for the result.
			if (this.InvokeRequired)
			{
				AddTheItemDelegate del = new AddTheItemDelegate( this.RefreshItems );
				this.Invoke(del, new object[] { afobject });
			}
			else
			{
				try
				{
                    AddBaseClasses();
					Invalidate();
				}
				catch(Exception)
				{
					// ignore any exceptions that may be thrown as a result of the object do not being valid etc
				}
			}
		}

		protected void AddTheItem(object afobject)
		{
			if (afobject == null)
			{
				return;
			}
			if (this.InvokeRequired)
			{
				AddTheItemDelegate del = new AddTheItemDelegate(this.AddTheItem);
				this.Invoke(del, new object[] { afobject });
			}
			else
			{
				try
				{
                    // Adds a row only when no existing row already holds this exact object, so
                    // repeated notifications do not create duplicates.
                    if (FindTag(afobject) == null)
                    {
                        UOMBaseClass baseClass = afobject as UOMBaseClass;
                        if (baseClass != null)
                        {
                            AddBaseClass(baseClass);
                        }

                        Invalidate();
                    }
				}
				catch (Exception)
				{
					// ignore any exceptions that may be thrown as a result of the object do not being valid etc
				}
			}
		}

		/// <summary>
		/// Removes the row whose Tag is this exact object; an unknown object leaves the list
		/// unchanged.
		/// </summary>
		protected void RemoveTheItem(object afobject)
		{
			if (afobject == null)
			{
				return;
			}
			if (this.InvokeRequired)
			{
				RemoveTheItemDelegate del = new RemoveTheItemDelegate(this.RemoveTheItem);
				this.Invoke(del, new object[] { afobject });
			}
			else
			{
				try
				{
					ListViewItem item = FindTag(afobject);
					if (item != null)
					{
						this.listBaseUOMs.Items.RemoveAt(item.Index);
					}
				}
				catch (Exception)
				{
					// ignore any exceptions that may be thrown as a result of the object do not being valid etc
				}
			}
		}

		/// <summary>
		/// Linear scan that matches Tag by reference, not by Equals; returns null when no row holds
		/// the object.
		/// </summary>
		protected ListViewItem FindTag(object inObj)
		{
			ListViewItem item = null;
			for (int i = 0; i < this.listBaseUOMs.Items.Count; i++)
			{
				ListViewItem itemT = this.listBaseUOMs.Items[i];
				if (itemT != null)
				{
					// want reference equality
					if (itemT.Tag == inObj)
					{
						item = itemT;
						break;
					}
				}
			}
			return item;
		}

		#region Base Classes
		
        private void btnNew_Click(object sender, EventArgs e)
		{
            AddBaseUOMDialog addBaseUOMDlg = null;
			try 
			{
				Cursor = Cursors.WaitCursor;
				SaveInitializingState(true);

                // The dialog gets the current class. On OK the chosen class is added as a base
                // class with the chosen power, and the list is rebuilt. The dialog is disposed in
                // finally, even after an error.
                addBaseUOMDlg = new AddBaseUOMDialog();
                addBaseUOMDlg.UOMClass = this.UOMClass;

                if (addBaseUOMDlg.ShowDialog(this) == DialogResult.OK)
                {
                    UOMClass uomClass = addBaseUOMDlg.SelectedUOMClass;
                    if (uomClass != null)
                    {
                        this.UOMClass.BaseClasses.Add(uomClass, addBaseUOMDlg.Power);
                        AddBaseClasses();
                    }
                }
            }
			catch(Exception exc)
			{
				DisplayErrorMessage( null, exc );
			}
			finally 
			{
				if( addBaseUOMDlg != null ) 
				{
					addBaseUOMDlg.Dispose();
                    addBaseUOMDlg = null;
				}

				RestoreInitializingState();
				Cursor = Cursors.Default;
			}
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			// Without an assigned class there is nothing to delete from.
			if( this.UOMClass == null ) 
			{
				return;
			}

			try 
			{
				Cursor = Cursors.WaitCursor;
				SaveInitializingState(true);

				// A single selection is confirmed by the base class's name; several are confirmed
				// by their count.
				if( listBaseUOMs.SelectedItems.Count == 1 ) 
				{
                    ListViewItem item = listBaseUOMs.SelectedItems[0];
                    if (item != null && item.Tag != null)
                    {
                        UOMBaseClass baseClass = item.Tag as UOMBaseClass;
                        if (baseClass != null )
                        {
                            StringBuilder slist = new StringBuilder();
                            slist.AppendFormat(Properties.Resources.MSG_DeleteUOMBaseClass, baseClass.Name);
							DialogResult res = DialogResult.Cancel;
							using (var dlg = new AFMessageBox())
							{
								dlg.ShowHelp = false;
								dlg.Message = slist.ToString();
								dlg.Text = Properties.Resources.TITLE_Delete;
								dlg.SetStandardIcon(MessageBoxIcon.Question);
								dlg.YesNo = true;
								dlg.HelpButton = false;
								res = dlg.ShowDialog(this);
							}
							if (res == DialogResult.Yes)
                            {
                                this.UOMClass.BaseClasses.Remove(baseClass);

					            AddBaseClasses();	
                            }
                        }
                    }
				}
			    else if (listBaseUOMs.SelectedItems.Count > 0 )
				{
                    StringBuilder slist = new StringBuilder();
                    slist.AppendFormat(Properties.Resources.MSG_DeleteUOMBaseClasses, 
                        listBaseUOMs.SelectedItems.Count);
					DialogResult res = DialogResult.Cancel;
					using (var dlg = new AFMessageBox())
					{
						dlg.ShowHelp = false;
						dlg.Message = slist.ToString();
						dlg.Text = Properties.Resources.TITLE_Delete;
						dlg.SetStandardIcon(MessageBoxIcon.Question);
						dlg.YesNo = true;
						dlg.HelpButton = false;
						res = dlg.ShowDialog(this);
					}
					if (res == DialogResult.Yes)
                    {
						bool bErrorMessageDisplayed = false;
						// Takes a snapshot of the selection before removing anything, so the loop
						// works over a fixed list.
						ArrayList selItems = new ArrayList(listBaseUOMs.SelectedItems);
                        string sTag = String.Empty;

                        for (int i = 0; i < selItems.Count; i++)
						{
                            try
                            {
                                ListViewItem listItem = selItems[i] as ListViewItem;
                                if (listItem != null)
                                {
                                    UOMBaseClass baseClass = listItem.Tag as UOMBaseClass;
                                    if (baseClass != null)
                                    {
                                        sTag = baseClass.Name;
                                        UOMClass.BaseClasses.Remove(baseClass);
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                // The first failure asks whether to go on; declining stops the
                                // loop. Once a message has been shown, the by-ref flag is set and
                                // later failures are skipped silently while the loop continues.
                                if (!bErrorMessageDisplayed && !ContinueErrorMessage( null, sTag, exc, ref bErrorMessageDisplayed))
                                {
                                    break;
                                }
                            }
                        }

					    // The list is rebuilt after the loop, even when it stopped early, so it
					    // shows whatever was actually removed.
					    AddBaseClasses();
				    }			
                }
			}
			catch(Exception exc)
			{
				DisplayErrorMessage( null, exc );
			}
			finally 
			{
				RestoreInitializingState();
				Cursor = Cursors.Default;
			}
		}
		
		#endregion

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Method InitializeComponent is required for the Windows Form Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGeneralUOMClassPage));
			this.txtDescription = new OSIsoft.AF.UI.AFTextBoxCtrl();
			this.txtName = new OSIsoft.AF.UI.AFTextBoxCtrl();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.txtCanonicalUOM = new OSIsoft.AF.UI.AFTextBoxCtrl();
			this.label4 = new System.Windows.Forms.Label();
			this.listBaseUOMs = new System.Windows.Forms.ListView();
            this.columnHeaderBaseClass = new System.Windows.Forms.ColumnHeader();
            this.btnDelete = new System.Windows.Forms.Button();
			this.btnNew = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.txtCanonicalAbbreviation = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.label5 = new System.Windows.Forms.Label();
            this.SuspendLayout();
			// 
			// txtDescription
			// 
			resources.ApplyResources(this.txtDescription, "txtDescription");
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.TextCueColor = System.Drawing.SystemColors.InactiveCaptionText;
			// 
			// txtName
			// 
			resources.ApplyResources(this.txtName, "txtName");
			this.txtName.Name = "txtName";
			this.txtName.TextCueColor = System.Drawing.SystemColors.InactiveCaptionText;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// txtCanonicalUOM
			// 
			resources.ApplyResources(this.txtCanonicalUOM, "txtCanonicalUOM");
			this.txtCanonicalUOM.Name = "txtCanonicalUOM";
			this.txtCanonicalUOM.TextCueColor = System.Drawing.SystemColors.InactiveCaptionText;
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// listBaseUOMs
			// 
			resources.ApplyResources(this.listBaseUOMs, "listBaseUOMs");
            this.listBaseUOMs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderBaseClass});
            this.listBaseUOMs.FullRowSelect = true;
            this.listBaseUOMs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listBaseUOMs.Name = "listBaseUOMs";
            this.listBaseUOMs.UseCompatibleStateImageBehavior = false;
            this.listBaseUOMs.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderBaseClass
            // 
            resources.ApplyResources(this.columnHeaderBaseClass, "columnHeaderBaseClass");
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
			this.toolTip.SetToolTip(this.btnDelete, resources.GetString("btnDelete.ToolTip"));
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnNew
			// 
			resources.ApplyResources(this.btnNew, "btnNew");
			this.btnNew.Name = "btnNew";
			this.toolTip.SetToolTip(this.btnNew, resources.GetString("btnNew.ToolTip"));
			this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
			this.toolTip.ShowAlways = true;
			this.toolTip.StripAmpersands = true;
			// 
			// txtCanonicalAbbreviation
			// 
			resources.ApplyResources(this.txtCanonicalAbbreviation, "txtCanonicalAbbreviation");
			this.txtCanonicalAbbreviation.Name = "txtCanonicalAbbreviation";
			this.txtCanonicalAbbreviation.TextCueColor = System.Drawing.SystemColors.InactiveCaptionText;
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// AFGeneralUOMClassPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.txtCanonicalAbbreviation);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnNew);
			this.Controls.Add(this.listBaseUOMs);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.txtCanonicalUOM);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.MinimumSize = new System.Drawing.Size(302, 164);
			this.Name = "AFGeneralUOMClassPage";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
