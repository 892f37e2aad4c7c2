using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.PropertyPage;

namespace OSIsoft.AF.UI
{
	internal partial class AFAnnotationsDialog : AFFormBase
	{
		/// <summary>
		/// Stored as given, even when binding it to the page throws.
		/// </summary>
		private object mAnnotationsParent;
		/// <summary>
		/// True only when the parent is an AFObject whose PI system's FileMaxLength is above zero;
		/// it gates both attachment buttons.
		/// </summary>
		private bool serverAllowsAttachments;
		protected AFMenu afmenu = new AFMenu();

		/// <summary>
		/// AFAnnotationsDialog creation
		/// </summary>
		public AFAnnotationsDialog()
		{
			this.InitializeComponent();

			this.HelpFile = "AF.chm";
			this.HelpTopic = "GUID-6AE452FA-33FE-4B45-A063-A012FCF49F55.html";

			// All three menu events pass to the page only while it has focus.
			this.afmenu.BeforeOpening += new CancelEventHandler(this.OnMenuBeforeOpening);
			this.afmenu.Opening += new CancelEventHandler(this.OnMenuOpening);
			this.afmenu.MenuItemClicked += new MenuItemClickedEventHandler(this.OnMenuItemClicked);
			afAnnotationsCtrl.ContextMenuStrip = this.afmenu;

			this.SetDefaultRegistryKey();

			// Toolbar enabled states are recomputed on every selection change in the page's grid.
			this.afAnnotationsCtrl.AFGridpage.SelectionChange += new AFGridPage.SelectionChangeEventHandler(AFGridpage_SelectionChange);

			this.btnNewAnnotation.Image = this.afmenu.ImageList.Images[144];

			// Draws image 34 over the top-left of image 144 to build the delete-annotation icon,
			// then disposes the Graphics.
			System.Drawing.Image tempImage = this.afmenu.ImageList.Images[144];
			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(tempImage);
			graphics.DrawImage(this.afmenu.ImageList.Images[34], new System.Drawing.Point(0, 0)); // draw smaller image on top
			graphics.Dispose();

			this.btnDeleteAnnotation.Image = tempImage;
			this.btnDeleteAnnotation.Text = Properties.Resources.MENU_DeleteAnnotation;

			this.btnAddFile.Image = this.afmenu.ImageList.Images[145];

			this.btnRefresh.Image = this.afmenu.ImageList.Images[51];

			// The same overlay on image 145 builds the delete-attachment icon.
			tempImage = this.afmenu.ImageList.Images[145];
			graphics = System.Drawing.Graphics.FromImage(tempImage);
			graphics.DrawImage(this.afmenu.ImageList.Images[34], new System.Drawing.Point(0, 0)); // draw smaller image on top
			graphics.Dispose();

			this.btnDeleteAttachment.Image = tempImage;

		}

		void AFGridpage_SelectionChange(object sender, EventArgs e)
		{
			// Stays false for null and multi-item selections, so those show the add-attachment
			// text.
			bool annotationHasAttachment = false;
			if (this.afAnnotationsCtrl.AFGridpage.AFSelection == null)
			{
				this.btnDeleteAnnotation.Enabled = false;
				this.btnAddFile.Enabled = false;
				this.btnDeleteAttachment.Enabled = false;
			}
			else
			{
				// A single annotation: add file needs modify rights and server support, and delete
				// attachment also needs an existing attachment.
				AFAnnotation selAnnotation = this.afAnnotationsCtrl.AFGridpage.AFSelection as AFAnnotation;
				if (selAnnotation != null)
				{
					annotationHasAttachment = selAnnotation.Attachment != null;
					this.btnAddFile.Enabled = AFHelper.CanModifyAnnotation(selAnnotation) && this.serverAllowsAttachments;
					if (this.btnAddFile.Enabled && selAnnotation.Attachment != null)
					{
						this.btnDeleteAttachment.Enabled = this.serverAllowsAttachments;
                    }
                    else
					{
						this.btnDeleteAttachment.Enabled = false;
					}
					this.btnDeleteAnnotation.Enabled = AFHelper.CanDeleteAnnotation(selAnnotation);
				}
				else
				{
					this.btnAddFile.Enabled = false;
					this.btnDeleteAttachment.Enabled = false;
					// A multi-selection disables both attachment buttons and allows delete only if
					// every selected annotation can be deleted.
					Array selAnnotations = this.afAnnotationsCtrl.AFGridpage.AFSelection as Array;
					if (selAnnotations != null && selAnnotations.Length > 0)
					{
						this.btnDeleteAnnotation.Enabled = true;
						foreach (AFAnnotation selection in selAnnotations)
						{
							if (!AFHelper.CanDeleteAnnotation(selection))
							{
								this.btnDeleteAnnotation.Enabled = false;
								break;
							}
						}
					}
					else
					{
						// An empty array or a selection of another type disables deletion.
						this.btnDeleteAnnotation.Enabled = false;
					}
				}
			}

			if (annotationHasAttachment)
			{
				this.btnAddFile.Text = Properties.Resources.MENU_ChangeAttachment;
			}
			else
			{
				this.btnAddFile.Text = Properties.Resources.MENU_AddAttachment;
			}
		}

		#region Properties
		/// <summary>
		/// Gets or sets Annotations' parent.  The Annotations' parent is the Element or
		/// Event Frame that the Annotations are associated with.
		/// </summary>
		[DefaultValue(null)]
		[Bindable(false)]
		[Browsable(true)]
		[Description("The parent of the annotations.")]
		[Category("AF")]
		public object AnnotationsParent
		{
			set
			{
				this.mAnnotationsParent = value;

				// If any step throws, the error is shown and the later steps are skipped, so
				// serverAllowsAttachments keeps its earlier value.
				try
				{
					this.afAnnotationsCtrl.AFObject = value;
					this.IsSecurityReadOnly = !AFHelper.CanCreateAnnotation(value);
					this.afAnnotationsCtrl.Refresh();
					// A parent that is not an AFObject yields null here, and null > 0 is false.
					this.serverAllowsAttachments = (value as AFObject)?.PISystem.FileMaxLength > 0;
				}
				catch (Exception ex)
				{
					this.DisplayErrorMessage(ex);
				}

				// Outside the try, so the new-annotation button is updated even after an error.
				this.btnNewAnnotation.Enabled = AFHelper.CanCreateAnnotation(this.AnnotationsParent);
			}

			get { return this.mAnnotationsParent; }
		}
		#endregion

		#region AFDialog Events
		private void btnOK_Click(object sender, EventArgs e)
		{
		}

		[DefaultValue(false)]
		[Bindable(true)]
		[Browsable(true)]
		[Description("Gets or sets the read-only flag.")]
		[Category("AF")]
		public override bool ReadOnly
		{
			set
			{
				base.ReadOnly = value;

				// Keeps the hosted page's read-only state in step with the dialog's.
				this.afAnnotationsCtrl.ReadOnly = value;
			}
			get { return base.ReadOnly; }
		}
		#endregion

		#region CONTEXT MENU Events

		public void OnMenuBeforeOpening(object sender, CancelEventArgs e)
		{
			if (this.afAnnotationsCtrl.ContainsFocus)
			{
				this.afAnnotationsCtrl.OnMenuBeforeOpening(sender, e);
			}
			else
			{
				// With focus outside the page, no context menu opens.
				e.Cancel = true;
			}
		}

		public void OnMenuOpening(object sender, CancelEventArgs e)
		{
			if (this.afAnnotationsCtrl.ContainsFocus)
			{
				this.afAnnotationsCtrl.OnMenuOpening(sender, e);
			}
		}

		internal void RefreshData()
		{
			afAnnotationsCtrl.Refresh();
        }

        public void OnMenuItemClicked(object sender, MenuItemClickedEventArgs e)
		{
			// Indexes 51, 146 and 145 are handled here and marked handled; any other index goes to
			// the page.
			if (e.ClickedItem.MergeIndex == 51) // refresh 
			{
				this.afAnnotationsCtrl.Refresh();
				e.Handled = true;
				return;
			}

			if (e.ClickedItem.MergeIndex == 146)
			{
				this.DeleteAttachment();
				e.Handled = true;
				return;
			}

			if (e.ClickedItem.MergeIndex == 145)
			{
				this.AddOrModifyAttachment();
				e.Handled = true;
				return;
			}

			this.afAnnotationsCtrl.OnMenuItemClicked(sender, e);
		}

		private void btnNewAnnotation_Click(object sender, EventArgs e)
		{
			// This item exists only to carry merge index 144, so the page runs the same
			// new-annotation path as its context menu.
			ToolStripMenuItem dummy = new ToolStripMenuItem();
			dummy.MergeIndex = 144; // new annotation
			MenuItemClickedEventArgs args = new MenuItemClickedEventArgs(dummy, false);
			this.afAnnotationsCtrl.OnMenuItemClicked(sender, args);
		}

		private void btnDeleteAnnotation_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem dummy = new ToolStripMenuItem();
			// Merge index 34 makes the page's own delete path act on the current grid selection.
			dummy.MergeIndex = 34; // delete

			MenuItemClickedEventArgs args = new MenuItemClickedEventArgs(dummy, false);
			this.afAnnotationsCtrl.OnMenuItemClicked(sender, args);
		}

		private void btnAddFile_Click(object sender, EventArgs e)
		{
			AddOrModifyAttachment();
		}

		private void AddOrModifyAttachment()
		{
			// Acts only on one selected annotation that may be modified; a null upload result
			// leaves it unchanged.
			AFAnnotation annotation = this.afAnnotationsCtrl.AFGridpage.AFSelection as AFAnnotation;
			if (annotation != null && AFHelper.CanModifyAnnotation(annotation))
			{
				AFFile newAttachement = AFFileCtrl.UploadFileStatic(this, annotation.Owner.PISystem);
				if (newAttachement != null)
				{
					annotation.Attachment = newAttachement;
					annotation.Save();

					this.afAnnotationsCtrl.Refresh();
					// Refresh comes before reselecting, so the saved annotation is selected again.
					this.afAnnotationsCtrl.AFGridpage.AFSelection = annotation;
					// The annotation now has an attachment, so deleting it is allowed wherever the
					// server supports attachments.
					this.btnDeleteAttachment.Enabled = this.serverAllowsAttachments;
				}
			}
		}

		internal void DeleteAttachment()
		{
			AFAnnotation annotation = this.afAnnotationsCtrl.AFGridpage.AFSelection as AFAnnotation;
			if (annotation != null && AFHelper.CanModifyAnnotation(annotation))
			{
				DialogResult dlgResult;
				using (AFMessageBox mBox = new AFMessageBox())
				{
					mBox.ShowHelp = true;
					mBox.Message = Properties.Resources.MSG_DeleteAnnotationAttachment;
					mBox.Text = Properties.Resources.TITLE_DeleteAttachment;
					mBox.SetStandardIcon(MessageBoxIcon.Exclamation);
					mBox.YesNo = true;
					mBox.HelpButton = false;
					mBox.ShowHelp = false;
					dlgResult = mBox.ShowDialog(this);
				}
				// Any answer other than Yes leaves the attachment in place.
				if (dlgResult != DialogResult.Yes)
				{
					return;
				}

				annotation.Attachment = null;
				annotation.Save();

				// As with adding, the page is refreshed and then the annotation is reselected.
				this.afAnnotationsCtrl.Refresh();
				this.afAnnotationsCtrl.AFGridpage.AFSelection = annotation;
			}
		}

		private void btnRefresh_Click(object sender, EventArgs e)
		{
			this.afAnnotationsCtrl.Refresh();
		}

		private void btnDelete_Click(object sender, EventArgs e)
		{
			this.DeleteAttachment();
		}

		private void AFAnnotationsDialog_Load(object sender, EventArgs e)
		{
			// The two checks are independent, so each new parent type is applied on its own.
			AFEventFrame ef = this.AnnotationsParent as AFEventFrame;
			AFTransfer transfer = this.AnnotationsParent as AFTransfer;
			if (ef != null && ef.IsNew)
			{
				AFOperations.ApplyChanges(ef);
			}
			if (transfer != null && transfer.IsNew)
			{
				AFOperations.ApplyChanges(transfer);
			}
		}

		#endregion
	}
}
