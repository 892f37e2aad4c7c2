/*
 * Shows a modal form where the user picks a target XML file and export options, then writes an AF
 * object, or the results of an AF search, to that file through PISystem.ExportXml. Callers must
 * use the three-argument ShowDialog. It derives the default path from the object and fills in the
 * form before it is shown. The OK handler turns the check boxes into a PIExportMode flag set and a
 * time range, hides the form, and runs ExportOperation under a ProgressDialog. Layout repairs
 * after load or resize are deferred through the CheckTheComboLayout flag and run in
 * ExecutePostProcessEvent. ImportDialog.ImportExportDirectory is shared with the import side: it
 * seeds the default path and is updated on browse and on OK.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	internal class ExportDialog : AFFormBase
	{
		/// <summary>
		/// Target path, kept in step with txtFileName by the TextChanged handler, the browse button
		/// and the OK handler.
		/// </summary>
		private string filePath;

		/// <summary>
		/// Object to export; ExportOperation replaces it with the search results when it is an
		/// AFSearchBase.
		/// </summary>
		private object afobject;

		private object afcontext;

		/// <summary>
		/// Start and end stay AFTime.MaxValue unless cases and transfers are requested without the
		/// library option.
		/// </summary>
		private AFTime startTime;

		private AFTime endTime;

		/// <summary>
		/// Flag set built in btnOK_Click and read only by ExportOperation.
		/// </summary>
		private PIExportMode mode;

		private ImageList mImageList;

		private IContainer components;

		private Button btnCancel;

		private Button btnOK;

		private TextBox txtFileName;

		private Label label1;

		private Button btnFile;

		private CheckBox btnUniqueIDs;

		private CheckBox btnDefaultValues;

		private GroupBox gbOptions;

		private GroupBox gbIncludeCasesAndTransfers;

		private TextBox txtEndTime;

		private TextBox txtStartTime;

		private Label label3;

		private Label label2;

		private CheckBox btnIncludeCasesAndTransfers;

		private CheckBox btnAllReferences;

		private ToolTip toolTip1;

		private CheckBox btnSecurity;

		private CheckBox btnFlat;

		private CheckBox btnLibrary;

		private CheckBox btnSimpleCfgStrings;

		public ExportDialog()
		{
			this.InitializeComponent();
			this.SetDefaultRegistryKey();
			// AddStrip cuts the resource bitmap into 14-pixel images; the browse button shows
			// image 4 in place of text.
			this.mImageList = new ImageList
			{
				ColorDepth = ColorDepth.Depth8Bit,
				ImageSize = new Size(14, 14),
				TransparentColor = Color.Magenta
			};
			Bitmap bitmap = Resources.afimageSmallButton;
			this.mImageList.Images.AddStrip(bitmap);
			this.btnFile.Text = string.Empty;
			this.btnFile.ImageList = this.mImageList;
			this.btnFile.ImageIndex = 4;
			// These controls are left out of the base class layout adjustment because
			// CheckComboLayout positions them itself.
			Control[] controls = new Control[]
			{
				this.btnAllReferences,
				this.btnDefaultValues,
				this.btnSecurity,
				this.btnUniqueIDs,
				this.label2,
				this.txtStartTime,
				this.label3,
				this.txtEndTime
			};
			base.AddExcludedFromLayoutAdjustmentControl(controls);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Only sets the flag; the layout check runs later in ExecutePostProcessEvent, once per
			// request.
			this.CheckTheComboLayout = true;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.CheckTheComboLayout = true;
		}

		protected override void AdjustTheControlsForLocalization()
		{
			base.AdjustTheControlsForLocalization();
			if (!base.AutoLayoutChildren)
			{
				return;
			}
			try
			{
				base.Initializing = true;
				this.SuspendLayout();
				// Places OK just left of Cancel with both margins between them, e.g. Cancel.Left
				// 300, margins 3 and 3, width 75 gives 219; a negative result is clamped to 0.
				int okLeft = this.btnCancel.Left - this.btnCancel.Margin.Left - this.btnOK.Margin.Right - this.btnOK.Width;
				this.btnOK.Left = ((okLeft >= 0) ? okLeft : 0);
			}
			catch (Exception)
			{
			}
			finally
			{
				this.ResumeLayout();
				base.Initializing = false;
			}
		}

		private bool CheckTheComboLayout
		{
			get;
			set;
		}

		/// <summary>
		/// Spaces out overlapping check boxes and the time row, and widens the form if any check
		/// box runs past its group box.
		/// </summary>
		protected void CheckComboLayout()
		{
			Control parent = this.btnAllReferences.Parent;
			if (parent == null)
			{
				return;
			}
			try
			{
				base.SuspendLayout();
				parent.SuspendLayout();
				Control[] controls = new Control[]
				{
					this.btnAllReferences,
					this.btnDefaultValues
				};
				if (DrawingHelper.OverlappingHorizontalControlsExist(controls))
				{
					DrawingHelper.LayoutControlsHorizontal(controls, -1, true);
				}
				controls = new Control[]
				{
					this.btnDefaultValues,
					this.btnUniqueIDs,
					this.btnLibrary
				};
				// Takes the largest overrun past the group's padded right edge, e.g. limit 400
				// with Rights of 410 and 395 adds 10 to the form width.
				int maxOverrun = 0;
				int rightLimit = parent.ClientSize.Width - parent.Padding.Right;
				foreach (Control control in controls)
				{
					if (control != null && control.Right > rightLimit)
					{
						maxOverrun = Math.Max(control.Right - rightLimit, maxOverrun);
					}
				}
				if (maxOverrun > 0)
				{
					base.Width += maxOverrun;
				}
				controls = new Control[]
				{
					this.btnSecurity,
					this.btnUniqueIDs
				};
				if (DrawingHelper.OverlappingHorizontalControlsExist(controls))
				{
					DrawingHelper.LayoutControlsHorizontal(controls, -1, true);
				}
				controls = new Control[]
				{
					this.label2,
					this.txtStartTime,
					this.label3,
					this.txtEndTime
				};
				if (DrawingHelper.OverlappingHorizontalControlsExist(controls))
				{
					// If label2 keeps its position after the layout, timeBoxWidth works out to the
					// sum of both box widths, e.g. 120 + 80 = 200, which is then split evenly as
					// 100 each.
					int rowWidth = this.gbIncludeCasesAndTransfers.ClientSize.Width - this.label2.Left;
					DrawingHelper.LayoutControlsHorizontal(controls, this.txtStartTime, -1, true, rowWidth);
					int timeBoxWidth = rowWidth - (this.gbIncludeCasesAndTransfers.ClientSize.Width - this.label2.Left - this.txtStartTime.Width - this.txtEndTime.Width);
					if (timeBoxWidth > 0)
					{
						timeBoxWidth /= 2;
						this.txtStartTime.Width = timeBoxWidth;
						this.txtEndTime.Width = timeBoxWidth;
						DrawingHelper.EnsureHorizontalOrder(controls, -1, true);
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				parent.ResumeLayout();
				base.ResumeLayout();
			}
		}

		protected override void ExecutePostProcessEvent()
		{
			base.ExecutePostProcessEvent();
			if (this.CheckTheComboLayout)
			{
				// The flag is cleared before the check runs, so later post-process events skip it
				// until another load or resize sets it again.
				this.CheckTheComboLayout = false;
				this.CheckComboLayout();
			}
		}

		protected override void PriorToRelayOutLabelsAndControls()
		{
			try
			{
				base.SuspendLayout();
				// Raises MinimumSize by the largest horizontal overrun of a child before the base
				// class relays out labels and controls.
				int overrun = DrawingHelper.FindMaximumControlParentHorizontalOverrun(this.Controls);
				if (overrun > 0)
				{
					this.MinimumSize = new Size(this.MinimumSize.Width + overrun, this.MinimumSize.Height);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				base.ResumeLayout();
			}
			base.PriorToRelayOutLabelsAndControls();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				if (this.btnFile != null)
				{
					this.btnFile.ImageList = null;
				}
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		public DialogResult ShowDialog(IWin32Window window, object afobject, object afcontext)
		{
			// Template lists with a Type context are named by the plural template type; a search
			// with non-empty Text uses that text instead.
			string fileName = string.Empty;
			if (afobject is AFNamedCollectionList<AFElementTemplate> && afcontext is Type)
			{
				fileName = AFHelper.GetName(AFHelper.GetPluralTemplateTypeIdentity(afcontext as Type));
			}
			else
			{
				fileName = AFHelper.GetName(afobject);
			}
			AFSearchBase search = afobject as AFSearchBase;
			if (search != null && !string.IsNullOrEmpty(search.Text))
			{
				fileName = search.Text;
			}
			char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
			// Each character that is invalid in a file name becomes '_', e.g. "Pump:A" gives
			// "Pump_A", before ".xml" is appended under the shared directory.
			if (fileName.IndexOfAny(invalidFileNameChars) >= 0)
			{
				for (int i = 0; i < invalidFileNameChars.Length; i++)
				{
					char c = invalidFileNameChars[i];
					fileName = fileName.Replace(c, '_');
				}
			}
			this.filePath = Path.Combine(ImportDialog.ImportExportDirectory, fileName + ".xml");
			this.txtFileName.Text = this.filePath;
			this.afobject = afobject;
			this.afcontext = afcontext;
			// The library and cases-and-transfers options apply only to an AFDatabase.
			if (!(afobject is AFDatabase))
			{
				this.btnLibrary.Visible = false;
				this.gbIncludeCasesAndTransfers.Visible = false;
				this.btnIncludeCasesAndTransfers.Visible = false;
			}
			return base.ShowDialog(window);
		}

		private void btnFile_Click(object sender, EventArgs e)
		{
			SaveFileDialog saveFileDialog = null;
			try
			{
				saveFileDialog = new SaveFileDialog();
				saveFileDialog.Filter = Resources.FMT_DefaultXMLFilter;
				saveFileDialog.FilterIndex = 1;
				saveFileDialog.FileName = this.txtFileName.Text;
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					this.filePath = saveFileDialog.FileName;
					this.txtFileName.Text = saveFileDialog.FileName;
					// Remembers the chosen folder for the next import or export dialog.
					ImportDialog.ImportExportDirectory = Path.GetDirectoryName(this.filePath);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message);
			}
			finally
			{
				if (saveFileDialog != null)
				{
					saveFileDialog.Dispose();
				}
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			ProgressDialog progressDialog = null;
			try
			{
				progressDialog = new ProgressDialog();
				// The text box is re-read, and a path without an extension gets one, e.g.
				// "C:\x\Pump" becomes "C:\x\Pump.xml".
				this.filePath = this.txtFileName.Text;
				if (string.IsNullOrEmpty(Path.GetExtension(this.filePath)))
				{
					this.filePath = Path.ChangeExtension(this.filePath, ".xml");
				}
				ImportDialog.ImportExportDirectory = Path.GetDirectoryName(this.filePath);
				// Starts from AllReferences or None and ORs in the other options; NoUniqueID is
				// added when its box is unchecked, the reverse of the others.
				if (this.btnAllReferences.Checked)
				{
					this.mode = PIExportMode.AllReferences;
				}
				else
				{
					this.mode = PIExportMode.None;
				}
				if (!this.btnUniqueIDs.Checked)
				{
					this.mode |= PIExportMode.NoUniqueID;
				}
				if (this.btnDefaultValues.Checked)
				{
					this.mode |= PIExportMode.Config;
				}
				if (this.btnSecurity.Checked)
				{
					this.mode |= PIExportMode.Security;
				}
				if (this.btnFlat.Checked)
				{
					this.mode |= PIExportMode.Flat;
				}
				if (this.btnLibrary.Checked)
				{
					this.mode |= PIExportMode.IncludeLibrary;
				}
				if (this.btnSimpleCfgStrings.Checked)
				{
					this.mode |= PIExportMode.SimpleCfgStrings;
				}
				// A time that fails to parse sets DialogResult to None, which cancels the OK
				// button's close, and focuses the bad box.
				if (!this.btnLibrary.Checked && this.btnIncludeCasesAndTransfers.Checked)
				{
					try
					{
						this.startTime = new AFTime(this.txtStartTime.Text);
					}
					catch (Exception ex)
					{
						base.DialogResult = DialogResult.None;
						this.txtStartTime.Focus();
						MessageBox.Show(this, ex.Message);
						return;
					}
					try
					{
						this.endTime = new AFTime(this.txtEndTime.Text);
					}
					catch (Exception ex)
					{
						base.DialogResult = DialogResult.None;
						this.txtEndTime.Focus();
						MessageBox.Show(this, ex.Message);
						return;
					}
				}
				else
				{
					this.startTime = AFTime.MaxValue;
					this.endTime = AFTime.MaxValue;
				}
				// The form is hidden while the progress dialog runs ExportOperation; any exception
				// is reported in a message box.
				base.Hide();
				progressDialog.ShowDialog(this, base.Text, new ProgressDialog.DoOperation(this.ExportOperation), null);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message);
			}
			finally
			{
				if (progressDialog != null)
				{
					progressDialog.Dispose();
				}
			}
		}

		private void ExportOperation(EventHandler<AFProgressEventArgs> handler, object param)
		{
			// Falls back to the context's PISystem; if neither object yields one, nothing is
			// exported and no error is raised.
			PISystem system = AFHelper.GetPISystem(this.afobject);
			if (system == null)
			{
				system = AFHelper.GetPISystem(this.afcontext);
			}
			if (system != null)
			{
				AFSearchBase search = this.afobject as AFSearchBase;
				if (search != null)
				{
					this.afobject = search.SearchResults;
				}
				system.ExportXml(this.afobject, this.mode, this.filePath, this.startTime, this.endTime, handler);
			}
		}

		private void txtFileName_TextChanged(object sender, EventArgs e)
		{
			try
			{
				this.filePath = this.txtFileName.Text;
				if (!string.IsNullOrEmpty(this.filePath))
				{
					string directoryName = Path.GetDirectoryName(this.filePath);
					// OK is enabled only while the folder of the typed path exists; an empty path
					// or one that makes a Path call throw disables it.
					this.btnOK.Enabled = Directory.Exists(directoryName);
				}
				else
				{
					this.btnOK.Enabled = false;
				}
			}
			catch
			{
				this.btnOK.Enabled = false;
			}
		}

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);
			// Opens the help topic only when no earlier handler has marked the request handled.
			if (!hevent.Handled)
			{
				AFHelp.ShowHelpTopic("AF.chm", "GUID-8A58A015-31AB-4BD1-827D-00134C093285.html");
				hevent.Handled = true;
			}
		}

		private void ExportDialog_Load(object sender, EventArgs e)
		{
		}

		private void btnLibrary_CheckedChanged(object sender, EventArgs e)
		{
			bool @checked = this.btnLibrary.Checked;
			// Checking the library option disables the time-range controls, matching btnOK_Click,
			// which ignores the range in that case.
			this.btnIncludeCasesAndTransfers.Enabled = !@checked;
			this.txtStartTime.Enabled = !@checked;
			this.txtEndTime.Enabled = !@checked;
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ExportDialog));
			this.btnCancel = new Button();
			this.btnOK = new Button();
			this.txtFileName = new TextBox();
			this.label1 = new Label();
			this.btnFile = new Button();
			this.btnUniqueIDs = new CheckBox();
			this.btnDefaultValues = new CheckBox();
			this.gbOptions = new GroupBox();
			this.btnSimpleCfgStrings = new CheckBox();
			this.btnLibrary = new CheckBox();
			this.btnFlat = new CheckBox();
			this.btnSecurity = new CheckBox();
			this.btnAllReferences = new CheckBox();
			this.gbIncludeCasesAndTransfers = new GroupBox();
			this.txtEndTime = new TextBox();
			this.txtStartTime = new TextBox();
			this.label3 = new Label();
			this.label2 = new Label();
			this.btnIncludeCasesAndTransfers = new CheckBox();
			this.toolTip1 = new ToolTip(this.components);
			this.gbOptions.SuspendLayout();
			this.gbIncludeCasesAndTransfers.SuspendLayout();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.CausesValidation = false;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.txtFileName.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			this.txtFileName.AutoCompleteSource = AutoCompleteSource.FileSystem;
			componentResourceManager.ApplyResources(this.txtFileName, "txtFileName");
			this.txtFileName.Name = "txtFileName";
			this.txtFileName.TextChanged += new EventHandler(this.txtFileName_TextChanged);
			componentResourceManager.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			componentResourceManager.ApplyResources(this.btnFile, "btnFile");
			this.btnFile.Name = "btnFile";
			this.toolTip1.SetToolTip(this.btnFile, componentResourceManager.GetString("btnFile.ToolTip"));
			this.btnFile.UseVisualStyleBackColor = true;
			this.btnFile.Click += new EventHandler(this.btnFile_Click);
			componentResourceManager.ApplyResources(this.btnUniqueIDs, "btnUniqueIDs");
			this.btnUniqueIDs.Name = "btnUniqueIDs";
			this.toolTip1.SetToolTip(this.btnUniqueIDs, componentResourceManager.GetString("btnUniqueIDs.ToolTip"));
			this.btnUniqueIDs.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.btnDefaultValues, "btnDefaultValues");
			this.btnDefaultValues.Name = "btnDefaultValues";
			this.toolTip1.SetToolTip(this.btnDefaultValues, componentResourceManager.GetString("btnDefaultValues.ToolTip"));
			this.btnDefaultValues.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.gbOptions, "gbOptions");
			this.gbOptions.Controls.Add(this.btnSimpleCfgStrings);
			this.gbOptions.Controls.Add(this.btnLibrary);
			this.gbOptions.Controls.Add(this.btnFlat);
			this.gbOptions.Controls.Add(this.btnSecurity);
			this.gbOptions.Controls.Add(this.btnAllReferences);
			this.gbOptions.Controls.Add(this.btnDefaultValues);
			this.gbOptions.Controls.Add(this.btnUniqueIDs);
			this.gbOptions.Name = "gbOptions";
			this.gbOptions.TabStop = false;
			componentResourceManager.ApplyResources(this.btnSimpleCfgStrings, "btnSimpleCfgStrings");
			this.btnSimpleCfgStrings.Name = "btnSimpleCfgStrings";
			this.toolTip1.SetToolTip(this.btnSimpleCfgStrings, componentResourceManager.GetString("btnSimpleCfgStrings.ToolTip"));
			this.btnSimpleCfgStrings.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.btnLibrary, "btnLibrary");
			this.btnLibrary.Name = "btnLibrary";
			this.toolTip1.SetToolTip(this.btnLibrary, componentResourceManager.GetString("btnLibrary.ToolTip"));
			this.btnLibrary.UseVisualStyleBackColor = true;
			this.btnLibrary.CheckedChanged += new EventHandler(this.btnLibrary_CheckedChanged);
			componentResourceManager.ApplyResources(this.btnFlat, "btnFlat");
			this.btnFlat.Name = "btnFlat";
			this.toolTip1.SetToolTip(this.btnFlat, componentResourceManager.GetString("btnFlat.ToolTip"));
			this.btnFlat.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.btnSecurity, "btnSecurity");
			this.btnSecurity.Name = "btnSecurity";
			this.toolTip1.SetToolTip(this.btnSecurity, componentResourceManager.GetString("btnSecurity.ToolTip"));
			this.btnSecurity.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.btnAllReferences, "btnAllReferences");
			this.btnAllReferences.Name = "btnAllReferences";
			this.toolTip1.SetToolTip(this.btnAllReferences, componentResourceManager.GetString("btnAllReferences.ToolTip"));
			this.btnAllReferences.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.gbIncludeCasesAndTransfers, "gbIncludeCasesAndTransfers");
			this.gbIncludeCasesAndTransfers.Controls.Add(this.txtEndTime);
			this.gbIncludeCasesAndTransfers.Controls.Add(this.txtStartTime);
			this.gbIncludeCasesAndTransfers.Controls.Add(this.label3);
			this.gbIncludeCasesAndTransfers.Controls.Add(this.label2);
			this.gbIncludeCasesAndTransfers.Controls.Add(this.btnIncludeCasesAndTransfers);
			this.gbIncludeCasesAndTransfers.Name = "gbIncludeCasesAndTransfers";
			this.gbIncludeCasesAndTransfers.TabStop = false;
			componentResourceManager.ApplyResources(this.txtEndTime, "txtEndTime");
			this.txtEndTime.Name = "txtEndTime";
			componentResourceManager.ApplyResources(this.txtStartTime, "txtStartTime");
			this.txtStartTime.Name = "txtStartTime";
			componentResourceManager.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			componentResourceManager.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			componentResourceManager.ApplyResources(this.btnIncludeCasesAndTransfers, "btnIncludeCasesAndTransfers");
			this.btnIncludeCasesAndTransfers.Name = "btnIncludeCasesAndTransfers";
			this.toolTip1.SetToolTip(this.btnIncludeCasesAndTransfers, componentResourceManager.GetString("btnIncludeCasesAndTransfers.ToolTip"));
			this.btnIncludeCasesAndTransfers.UseVisualStyleBackColor = true;
			this.toolTip1.AutoPopDelay = 50000;
			this.toolTip1.InitialDelay = 500;
			this.toolTip1.ReshowDelay = 100;
			this.AcceptButton = this.btnOK;
			componentResourceManager.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			base.Controls.Add(this.gbIncludeCasesAndTransfers);
			base.Controls.Add(this.gbOptions);
			base.Controls.Add(this.btnFile);
			base.Controls.Add(this.label1);
			base.Controls.Add(this.txtFileName);
			base.Controls.Add(this.btnOK);
			base.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			base.Name = "ExportDialog";
			this.SaveWindowState = false;
			this.ShowIcon = false;
			base.Load += new EventHandler(this.ExportDialog_Load);
			this.gbOptions.ResumeLayout(false);
			this.gbOptions.PerformLayout();
			this.gbIncludeCasesAndTransfers.ResumeLayout(false);
			this.gbIncludeCasesAndTransfers.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
