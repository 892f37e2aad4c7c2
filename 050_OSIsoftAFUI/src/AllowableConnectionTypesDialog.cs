using System;
using System.Windows.Forms;
using System.Drawing;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// <p><font color="orange">Warning: For internal use only. This class should not be used directly.</font></p>
	/// The dialog through which the user can select the types of connections that an input/output port can have.
	/// </summary>
	internal class AllowableConnectionTypesDialog : AFFormBase
	{
		/// <summary>
		/// The constructor for an AllowableConnectionTypesDialog
		/// </summary>
		public AllowableConnectionTypesDialog() :
			base()
		{
			InitializeComponent();

			SetDefaultRegistryKey();
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AllowableConnectionTypesDialog));
			this.label1 = new System.Windows.Forms.Label();
			this.txtPortName = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnAny = new System.Windows.Forms.Button();
			this.chkTransfer = new System.Windows.Forms.CheckBox();
			this.chkOther = new System.Windows.Forms.CheckBox();
			this.chkNode = new System.Windows.Forms.CheckBox();
			this.chkMeasurement = new System.Windows.Forms.CheckBox();
			this.chkFlow = new System.Windows.Forms.CheckBox();
			this.chkBoundary = new System.Windows.Forms.CheckBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// txtPortName
			// 
			resources.ApplyResources(this.txtPortName, "txtPortName");
			this.txtPortName.Name = "txtPortName";
			this.txtPortName.ReadOnly = true;
			this.txtPortName.TabStop = false;
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.btnAny);
			this.groupBox1.Controls.Add(this.chkTransfer);
			this.groupBox1.Controls.Add(this.chkOther);
			this.groupBox1.Controls.Add(this.chkNode);
			this.groupBox1.Controls.Add(this.chkMeasurement);
			this.groupBox1.Controls.Add(this.chkFlow);
			this.groupBox1.Controls.Add(this.chkBoundary);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// btnAny
			// 
			resources.ApplyResources(this.btnAny, "btnAny");
			this.btnAny.Name = "btnAny";
			this.btnAny.UseVisualStyleBackColor = true;
			this.btnAny.Click += new System.EventHandler(this.btnAny_Click);
			// 
			// chkTransfer
			// 
			resources.ApplyResources(this.chkTransfer, "chkTransfer");
			this.chkTransfer.Name = "chkTransfer";
			this.chkTransfer.UseVisualStyleBackColor = true;
			// 
			// chkOther
			// 
			resources.ApplyResources(this.chkOther, "chkOther");
			this.chkOther.Name = "chkOther";
			this.chkOther.UseVisualStyleBackColor = true;
			// 
			// chkNode
			// 
			resources.ApplyResources(this.chkNode, "chkNode");
			this.chkNode.Name = "chkNode";
			this.chkNode.UseVisualStyleBackColor = true;
			// 
			// chkMeasurement
			// 
			resources.ApplyResources(this.chkMeasurement, "chkMeasurement");
			this.chkMeasurement.Name = "chkMeasurement";
			this.chkMeasurement.UseVisualStyleBackColor = true;
			// 
			// chkFlow
			// 
			resources.ApplyResources(this.chkFlow, "chkFlow");
			this.chkFlow.Name = "chkFlow";
			this.chkFlow.UseVisualStyleBackColor = true;
			// 
			// chkBoundary
			// 
			resources.ApplyResources(this.chkBoundary, "chkBoundary");
			this.chkBoundary.Name = "chkBoundary";
			this.chkBoundary.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			// 
			// AllowableConnectionTypesDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.txtPortName);
			this.Controls.Add(this.label1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AllowableConnectionTypesDialog";
			this.ShowIcon = false;
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// Nice way to determine if we got passed all values (even the weird ones).
		/// </summary>
		public static bool AllPicked(AFElementType type)
		{
			// Both the combined value of all six element flags and Any count as everything picked.
			return type == kAllPicked || type == AFElementType.Any;
		}

		/// <summary>
		/// The element types that the port may be connected to.
		/// </summary>
		public AFElementType AFElementType
		{
			get
			{
				return mAFElementType;
			}
			set
			{
				mAFElementType = value;
			}
		}

		/// <summary>
		/// The port that you want to change the connection type for.
		/// </summary>
		public AFPort AFPort
		{
			get
			{
				return mAFPort;
			}
			set
			{
				mAFPort = value;
			}
		}

		/// <summary>
		/// This callback will handle the OnLoad event. We need it to capture the size of controls after they are sized from
		/// the design code and from the localized resources.
		/// </summary>
		/// <param name="e">EventArgs e</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Requests a layout adjustment after load, once sizes from the designer code and the
			// localized resources have been applied.
			AdjustControlsForLocalization = true;
		}

		/// <summary>
		/// Fixes localized values to adjust the overall size of the dialog.
		/// </summary>
		protected override void AdjustTheControlsForLocalization()
		{
			base.AdjustTheControlsForLocalization ();

			// Returns while Initializing is set. This method sets it for its own pass, so a call
			// made while that pass runs does nothing.
			if (Initializing)
				return;

			if (!AutoLayoutChildren)
				return;

			try
			{
				// Turn on the guard (in our case we know perfectly well what size everything should be set to since we've done it
				// once (the first time through)).
				Initializing = true;

				// Fixes the layout with the current size information of the children.
				SuspendLayout();

				// Move the checkboxes over since the "Any" button was wider than we had given it.
				Control[] cb = new Control[] { chkBoundary, chkFlow, chkMeasurement, chkNode, chkOther, chkTransfer };
				// Are the buttons too far to the left?
				if (btnAny.Right > chkBoundary.Left)
				{
					// Every checkbox is moved to the same left edge: just right of the Any button
					// plus its right margin.
					foreach (Control c in cb)
						c.Left = btnAny.Right + btnAny.Margin.Right;
				}

				// Are we going to fit? It's easy to say "yes" if they don't set the minimum and if they don't set the max to
				// something small. But teh code is here to make sure, just in case.
				int max = 0;
				Control focus = null;
				foreach (Control c in cb)
				{
					// Find the rightmost checkbox that extends past the group box client width. If
					// none does, max stays 0 and the minimum size is left alone.
					if (c.Right > groupBox1.ClientSize.Width)
					{
						if (c.Right > max)
						{
							focus = c;
							max = c.Right;
						}
					}
				}

				// max is in group box coordinates and is mapped to form client coordinates. For
				// example, a point at 300, a checkbox margin of 3, a group box padding of 3, a
				// border width of 8 and 12 pixels to the right of the group box give a minimum
				// width of 326. The minimum height is kept.
				if (max > 0 && null != focus)
				{
					// Get the absolute position
					Point pt_c = PointToClient(groupBox1.PointToScreen(new Point(max, 0)));
					// Add checkbox right margin, groupbox right padding, ourselves left margin
					int width = pt_c.X + focus.Margin.Right + groupBox1.Padding.Right + DrawingHelper.HorizontalBorderWidth(this) + 
						Math.Max(0, ClientSize.Width - groupBox1.Right);

					MinimumSize = new Size(width, MinimumSize.Height);
				}
			}
			catch (Exception)
			{
				// Eat any exception seen here, after all this is run-time only.
			}
			finally
			{
				// Layout resumes and the guard clears even when an exception was swallowed.
				ResumeLayout();
				Initializing = false;
			}
		}

		/// <summary>
		/// Provides handling of size changed.
		/// </summary>
		/// <param name="e">Event arguments passed for the event.</param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// Every size change requests another adjustment pass.
			AdjustControlsForLocalization = true;
		}

		/// <summary>
		/// Called to initialize the dialog.
		/// </summary>
		protected override void InitializeShowDialog()
		{
			base.InitializeShowDialog();

			if (this.AFPort != null)
			{
				txtPortName.Text = this.AFPort.ToString();
			}
			// Each box reflects its own flag bit. Other bits of AFElementType are not shown.
			chkBoundary.Checked = (AFElementType & AFElementType.Boundary) != 0;
			chkFlow.Checked = (AFElementType & AFElementType.Flow) != 0;
			chkMeasurement.Checked = (AFElementType & AFElementType.Measurement) != 0;
			chkNode.Checked = (AFElementType & AFElementType.Node) != 0;
			chkOther.Checked = (AFElementType & AFElementType.Other) != 0;
			chkTransfer.Checked = (AFElementType & AFElementType.Transfer) != 0;
		}

		/// <summary>
		/// Called to clean up after the dialog.
		/// </summary>
		/// <param name="dr">The dialog result.</param>
		protected override void EndShowDialog(DialogResult dr)
		{
			base.EndShowDialog(dr);

			// On any result other than OK, AFElementType keeps its old value.
			if (dr == DialogResult.OK)
			{
				// pickup what the user has specified
				AFElementType newValue = AFElementType.None;
				// Starts from None, so with no box checked the result stays None.
				if (chkBoundary.Checked)
					newValue |= AFElementType.Boundary;
				if (chkFlow.Checked)
					newValue |= AFElementType.Flow;
				if (chkMeasurement.Checked)
					newValue |= AFElementType.Measurement;
				if (chkNode.Checked)
					newValue |= AFElementType.Node;
				if (chkOther.Checked)
					newValue |= AFElementType.Other;
				if (chkTransfer.Checked)
					newValue |= AFElementType.Transfer;

				// All six flags together are stored as Any rather than as their combined value.
				if (!AllPicked(newValue))
				{
					AFElementType = newValue;
				}
				else
				{
					AFElementType = AFElementType.Any;
				}
			}
		}

		/// <summary>
		/// Called when the user presses the Any button.
		/// </summary>
		private void btnAny_Click(object sender, EventArgs e)
		{
			// Only checks the boxes. The conversion to Any happens when the dialog ends with OK.
			chkBoundary.Checked = true;
			chkFlow.Checked = true;
			chkMeasurement.Checked = true;
			chkNode.Checked = true;
			chkOther.Checked = true;
			chkTransfer.Checked = true;
		}

		/// <summary>
		/// Provides handling of Help
		/// </summary>
		/// <param name="hevent">Event arguments passed for the event.</param>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			// If we already handled the event, let it be
			base.OnHelpRequested(hevent);
			if (hevent.Handled) return;

			AFHelp.ShowHelpTopic("AF.chm", "GUID-80E3D91F-C030-43C6-B07C-D04FB31A298C.html");
			hevent.Handled = true;
		}

		/// <summary>
		/// Releases the unmanaged resources and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// true to release both managed and unmanaged resources; false to release only unmanaged resources.
		/// </param>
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

		private Label label1;
		private TextBox txtPortName;
		private GroupBox groupBox1;
		private CheckBox chkTransfer;
		private CheckBox chkOther;
		private CheckBox chkNode;
		private CheckBox chkMeasurement;
		private CheckBox chkFlow;
		private CheckBox chkBoundary;
		private Button btnCancel;
		private Button btnOK;
		private Button btnAny;
		/// <summary>
		/// The port the user wants to change.
		/// </summary>
		protected AFPort mAFPort;

		/// <summary>
		/// The element type.
		/// </summary>
		protected AFElementType mAFElementType;

		// The combined value when all element types are picked
		protected const AFElementType kAllPicked = AFElementType.Transfer | AFElementType.Flow | AFElementType.Boundary | AFElementType.Measurement | AFElementType.Node | AFElementType.Other;
	}
}
