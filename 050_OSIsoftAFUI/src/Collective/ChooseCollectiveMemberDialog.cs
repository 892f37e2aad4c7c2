/*
 * Lets the user pick one member of either an AF collective or a PI collective from a single combo
 * box. The constructor stores the collective and the current member. When the dialog is shown,
 * InitializeShowDialog fills the combo from whichever collective was given, with the AF collective
 * checked first, and preselects the current member or else the first entry. When the dialog closes
 * with OK, EndShowDialog writes the chosen entry back to Member or PIMember, so callers read those
 * properties after ShowDialog returns.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.Time;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Collective;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.UI.Collective
{
	public class ChooseCollectiveMemberDialog : AFFormBase
	{
		public ChooseCollectiveMemberDialog(AFCollective collective, AFCollectiveMember member)
		{
			// The collective and member are stored before InitializeComponent, and the PI
			// properties stay null, so InitializeShowDialog takes the AF branch.
			this.Collective = collective;
			this.Member = member;
			InitializeComponent();
			SetDefaultRegistryKey();
		}

		public ChooseCollectiveMemberDialog(PICollective collective, PICollectiveMember member)
		{
			// Here the AF properties stay null, so InitializeShowDialog falls through to the PI
			// branch.
			this.PICollective = collective;
			this.PIMember = member;
			InitializeComponent();
			SetDefaultRegistryKey();
		}

		#region Public Properties
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public PICollective PICollective
		{
			get
			{
				return mPICollective;
			}
			set
			{
				mPICollective = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public PICollectiveMember PIMember
		{
			get
			{
				return mPIMember;
			}
			set
			{
				mPIMember = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public AFCollective Collective
		{
			get
			{
				return mAFCollective;
			}
			set
			{
				mAFCollective = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public AFCollectiveMember Member
		{
			get
			{
				return mMember;
			}
			set
			{
				mMember = value;
			}
		}

		#endregion  //Public Properties

		#region Overrides
		protected override void InitializeShowDialog()
		{
			base.InitializeShowDialog();
			// If both kinds of collective are set through the properties, only the AF collective
			// is listed.
			if (this.Collective != null)
			{
				AFCollectiveMembers members = this.Collective.Members;
				try
				{
					this.comboMembers.BeginUpdate();
					foreach (AFCollectiveMember member in members)
					{
						int selectedIdx = this.comboMembers.Items.Add(member);
						// Selects the entry equal to the member passed in. If no entry matches,
						// nothing is selected in this loop.
						if (member == this.Member)
						{
							this.comboMembers.SelectedIndex = selectedIdx;
						}
					}
					if (this.Member != null)
					{
						this.comboMembers.InitializeObject(this.Member);
					}

					// This is the fallback selection. For example, if the given member is null or
					// not in a three-member collective, index 0 is selected. An empty collective
					// leaves no selection.
					if (comboMembers.AFSelection == null && comboMembers.Items.Count > 0)
					{
						comboMembers.SelectedIndex = 0;
					}
				}
				catch (Exception)
				{
				}
				finally
				{
					// EndUpdate runs even if loading throws, so the combo resumes drawing. Any
					// exception from loading is swallowed, and the combo keeps whatever entries
					// were added before the failure.
					this.comboMembers.EndUpdate();
				}
			}
			else if (this.PICollective != null)
			{
				PICollectiveMembers members = this.PICollective.Members;
				try
				{
					this.comboMembers.BeginUpdate();
					foreach (PICollectiveMember member in members)
					{
						int selectedIdx = this.comboMembers.Items.Add(member);
						if (member == this.PIMember)
						{
							this.comboMembers.SelectedIndex = selectedIdx;
						}
					}
					if (this.Member != null)
					{
						this.comboMembers.InitializeObject(this.Member);
					}

					if (comboMembers.AFSelection == null && comboMembers.Items.Count > 0)
					{
						comboMembers.SelectedIndex = 0;
					}
				}
				catch (Exception)
				{
				}
				finally
				{
					this.comboMembers.EndUpdate();
				}
			}
			else
			{
				// With neither collective set there is nothing to choose, so only Cancel can close
				// the dialog.
				this.btnOK.Enabled = false;
			}
		}

		protected override void EndShowDialog(DialogResult dr)
		{
			base.EndShowDialog(dr);
			if (dr == DialogResult.OK)
			{
				// The selection is first tried as an AF member and, failing that, as a PI member.
				// An AF selection leaves PIMember unchanged. On any result other than OK, both
				// properties keep their constructor values.
				this.Member = this.comboMembers.AFSelection as AFCollectiveMember;
				if (this.Member == null)
				{
					this.PIMember = this.comboMembers.AFSelection as PICollectiveMember;
				}
			}
		}

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);
			// If an earlier handler already dealt with the request, no help topic is opened.
			if (hevent.Handled)
				return;

			AFHelp.ShowHelpTopic("AF.chm", "GUID-8CE2545D-E797-4015-9D93-C3C472E10ECE.html");
			hevent.Handled = true;
		}
		#endregion  //Overrides

		#region Designer Stuff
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

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseCollectiveMemberDialog));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.comboMembers = new AFComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// comboMembers
			// 
			this.comboMembers.FormattingEnabled = true;
			resources.ApplyResources(this.comboMembers, "comboMembers");
			this.comboMembers.Name = "comboMembers";
			this.comboMembers.TextCueColor = System.Drawing.SystemColors.InactiveCaptionText;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// ChooseCollectiveMemberDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboMembers);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChooseCollectiveMemberDialog";
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion  //Designer Stuff

		#region Private Members
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// These are the backing fields for the four public properties, and they are visible to
		/// subclasses.
		/// </summary>
		protected OSIsoft.AF.Collective.AFCollective mAFCollective;
		protected OSIsoft.AF.Collective.AFCollectiveMember mMember;
		protected OSIsoft.AF.PI.PICollective mPICollective;
		protected OSIsoft.AF.PI.PICollectiveMember mPIMember;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private AFComboBox comboMembers;
		private System.Windows.Forms.Label label1;
		#endregion  //Private Members
	}
}
