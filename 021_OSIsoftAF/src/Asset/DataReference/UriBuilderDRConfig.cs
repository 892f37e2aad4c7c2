/*
 * Hosts a dialog that edits the configuration string of a UriBuilderDR and previews the Uri it
 * evaluates to. The stored string is parsed into a Coresight or a web configuration object, whose
 * editor control fills panel1. When there is no string, an example overlay lets the user enter a
 * sample Uri to build one from. Each configuration change raises a version counter and queues a
 * thread-pool evaluation, whose result returns through BeginInvoke and is discarded in favour of a
 * new run if the version moved meanwhile. OK writes the string back only when something changed
 * and the dialog is editable.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Asset.DataReference;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.Asset.DataReference
{
	/// <summary>
	/// Form for configuring the Uri builder data reference and previewing the resulting Uri.
	/// </summary>
	public class UriBuilderDRConfig : Form
	{

		private readonly UriBuilderDR _dataReference;
		private readonly bool _readOnly;
		/// <summary>
		/// Change counter, raised by each accepted Configuration assignment and each
		/// ConfigurationChanged event; previews carry the value they started with so stale results
		/// can be detected.
		/// </summary>
		private int _version;
		private bool _showExampleOverlay;
		/// <summary>
		/// True while a background preview is queued; blocks a second evaluation until
		/// UpdatePreview clears it.
		/// </summary>
		private bool _isPreviewInProgress;
		private IUriBuilderConfiguration _config;
		/// <summary>
		/// Reentrancy guard for the Configuration setter, also checked by the radio handlers so
		/// setting Checked inside the setter does not build another configuration.
		/// </summary>
		private bool _inUpdate;

		/// <summary>
		/// Shared by all instances: the SDK version is read once, by the first dialog constructed,
		/// and reused by OnHelpRequested.
		/// </summary>
		private static bool _helpVersionSet;
		private static bool _isAF28SDKOrGreater;
		private static bool _isAF285SDKOrGreater;

		/// <summary>
		/// Initializes a new instance of the <see cref="UriBuilderDRConfig" />
		/// class with specific intialization values.
		/// </summary>
		/// <param name="dataReference">The UriBuilderDR this control will configure</param>
		/// <param name="bReadOnly">Whether the control is readonly or not</param>
		public UriBuilderDRConfig(UriBuilderDR dataReference, bool bReadOnly)
		{
			_dataReference = dataReference;
			_readOnly = bReadOnly;
			InitializeComponent();
			btnClear.Visible = !_readOnly;

			string configString = _dataReference.ConfigString;
			LoadFromConfigString(configString);
			// The initial load passes through the Configuration setter, which increments the
			// counter; resetting it means loading alone does not make OK save. Example: load
			// leaves 1, reset gives 0, one editor change gives 1 and OK saves.
			_version = 0;

			if (!_helpVersionSet)
			{
				SetVersionForHelp();
			}
		}

		private void SetVersionForHelp()
		{
			// If the assembly has no file version attribute, both flags stay false and help falls
			// to the final branch.
			var result = Attribute.GetCustomAttribute(typeof(AFDataReference).Assembly, typeof(System.Reflection.AssemblyFileVersionAttribute)) as System.Reflection.AssemblyFileVersionAttribute;
			if (result != null)
			{
				_isAF28SDKOrGreater = new Version(result.Version) >= new Version(2, 8);
				_isAF285SDKOrGreater = new Version(result.Version) >= new Version(2, 8, 5);
			}
			_helpVersionSet = true;
		}

		private void ExampleOverlay_LoadFromExample(object sender, EventArgs e)
		{
			LoadConfigurationFromExampleText();
		}

		private IUriBuilderConfiguration Configuration
		{
			get
			{
				return _config;
			}
			set
			{
				// A nested assignment, such as one from a radio CheckedChanged raised below, is
				// ignored instead of replacing the configuration mid-swap.
				if (_inUpdate)
				{
					return;
				}

				try
				{
					_inUpdate = true;

					panel1.Enabled = true;

					if (_config != null)
					{
						// Detaching the outgoing configuration stops its later events from bumping
						// the version or starting previews.
						_config.ConfigurationChanged -= new EventHandler(Config_ConfigurationChanged);
					}
					_config = value;
					++_version;
					panel1.Controls.Clear();
					ResetPreview();

					if (_config != null)
					{
						_config.ConfigurationChanged += new EventHandler(Config_ConfigurationChanged);
						Control c = _config.GetEditorControl(_dataReference);
						panel1.Controls.Add(c);
						c.Dock = DockStyle.Fill;
						ShowExampleOverlay = false;
						txtPreview.Visible = true;
					}

					// Keeps the radio buttons in step with the configuration type; a null
					// configuration unchecks both.
					radioWeb.Checked = _config is UriBuilderConfigurationForUI;
					radioCoresight.Checked = _config is UriBuilderConfigurationForCoresight;

				}
				finally
				{
					// Runs even if building the editor throws, so the panel ends enabled exactly
					// when the dialog is editable and the guard is released.
					panel1.Enabled = !_readOnly;
					_inUpdate = false;
				}

				// Called outside the guard so the preview and buttons refresh once per accepted
				// assignment.
				OnConfigurationChanged();

			}
		}

		private bool ShowExampleOverlay
		{
			get
			{
				return _showExampleOverlay;
			}
			set
			{
				_showExampleOverlay = value;
				exampleOverlay.Visible = value;
			}
		}

		private string ConfigString
		{
			get
			{
				if (Configuration == null)
				{
					return string.Empty;
				}
				return Configuration.ToString();
}
		}

		private void LoadFromUri(Uri uri)
		{
			IUriBuilderConfiguration config;
			// Coresight Uris also receive the data reference when building their configuration;
			// any other Uri becomes a web configuration.
			if (UriBuilderParser.IsCoresightUri(uri))
			{
				config = new UriBuilderConfigurationForCoresight(uri, (AFDataReference)_dataReference);
}
			else
			{
				config = new UriBuilderConfigurationForUI(uri);
			}
			Configuration = config;
}

		private void LoadFromConfigString(string configString)
		{
			IUriBuilderConfiguration config;
			// Only an editable dialog shows the overlay for an empty string; a read-only one
			// passes it to the parser branches below.
			if (string.IsNullOrEmpty(configString) && !_readOnly)
			{
				exampleOverlay.ExampleText = string.Empty;
				ShowExampleOverlay = true;
				txtPreview.Visible = false;
				config = null;
}
			else if (UriBuilderParser.IsCoresightUri(configString))
			{
				config = new UriBuilderConfigurationForCoresight(configString);
}
			else
			{
				config = new UriBuilderConfigurationForUI(configString);
			}
			Configuration = config;
}

		private void OK_Click(object sender, EventArgs e)
		{
			if (!_readOnly && _version != 0)
			{
				_dataReference.ConfigString = ConfigString;
			}
		}
		private void Config_ConfigurationChanged(object sender, EventArgs e)
		{
			// Edits made in the hosted editor control count as changes, so OK will save them.
			++_version;
			OnConfigurationChanged();
		}

		private void radioWeb_CheckedChanged(object sender, EventArgs e)
		{
			if (!_inUpdate && radioWeb.Checked)
			{
				// Switching type rebuilds the configuration by parsing the current string with the
				// other configuration class.
				Configuration = new UriBuilderConfigurationForUI(ConfigString);
			}
		}

		private void radioCoresight_CheckedChanged(object sender, EventArgs e)
		{
			if (!_inUpdate && radioCoresight.Checked)
			{
				Configuration = new UriBuilderConfigurationForCoresight(ConfigString);
			}
		}

		private void OnConfigurationChanged()
		{
			PreviewConfiguration();
			// OK stays hidden while the example overlay is shown and disabled in read-only mode.
			btnOK.Visible = !ShowExampleOverlay;
			btnOK.Enabled = !_readOnly;
		}

		private void PreviewConfiguration()
		{
			// A request made while one is in flight is not queued; UpdatePreview sees the changed
			// version and starts a new run.
			if (_isPreviewInProgress)
			{
				return;
			}

			_isPreviewInProgress = true;
			// Version and string are captured on the UI thread so the worker evaluates a fixed
			// snapshot.
			int localVersion = _version;
			string configString = ConfigString;

			ThreadPool.QueueUserWorkItem(unused =>
			{
				try
				{
					UriBuilderConfigurationForEvaluation config = UriBuilderConfigurationForEvaluation.Create(_dataReference, configString);
					AFValues values = config.GetInputs()?.GetValue();
					AFObject owner = GetOwningObject(_dataReference);
					// Only an event frame owner supplies a time range; otherwise the time context
					// is null.
					object timeContext = (owner as OSIsoft.AF.EventFrame.AFEventFrame)?.TimeRange;
					AFValue previewValue = config.Evaluate(_dataReference, owner, timeContext, values);

					// BeginInvoke needs a window handle; wait for it at most 100 times 50 ms,
					// about 5 seconds.
					for (int i = 0; !IsHandleCreated && i < 100; ++i)
					{
						Thread.Sleep(50);
					}

					// A good value is taken as the Uri text, a bad value carrying a string is
					// shown as an error, and anything else clears the preview.
					if (previewValue.IsGood)
					{
						BeginInvoke(new Action<int, Uri, string>(UpdatePreview), localVersion, new Uri(previewValue.Value as string), null);
					}
					else if (!string.IsNullOrEmpty(previewValue.Value as string))
					{
						BeginInvoke(new Action<int, Uri, string>(UpdatePreview), localVersion, null, previewValue.Value as string);
					}
					else
					{
						BeginInvoke(new Action(ResetPreview));
					}
				}
				catch (Exception ex)
				{
					// If BeginInvoke itself throws, for instance because no handle exists, the
					// flag is cleared here so later previews are not blocked.
					try
					{
						BeginInvoke(new Action<int, Uri, string>(UpdatePreview), localVersion, null, ex.Message);
					}
					catch
					{
						_isPreviewInProgress = false;
					}
				}
			});
		}

		private static AFObject GetOwningObject(AFDataReference dataReference)
		{
			// Evaluation context: the attribute's element, else the template's element template,
			// else null.
			if (dataReference == null)
			{
				return null;
			}
			else if (dataReference.Attribute != null)
			{
				return dataReference.Attribute.Element;
			}
			else if (dataReference.Template != null)
			{
				return dataReference.Template.ElementTemplate;
			}
			return null;
		}

		private void ResetPreview()
		{
			// Passes the current version so the reset is never treated as stale.
			UpdatePreview(_version, null, string.Empty);
		}

		private void UpdatePreview(int version, Uri uri, string error)
		{
			// Cleared first so the rerun below is allowed to start.
			_isPreviewInProgress = false;

			if (version != _version)
			{
				PreviewConfiguration();
			}
			else if (uri != null)
			{
				// Colour signals the outcome: blue for a Uri, red for an error, black when empty.
				txtPreview.Text = uri.ToString();
				txtPreview.ForeColor = Color.Blue;
			}
			else if (!string.IsNullOrEmpty(error))
			{
				txtPreview.Text = error;
				txtPreview.ForeColor = Color.Red;
			}
			else
			{
				txtPreview.Text = string.Empty;
				txtPreview.ForeColor = Color.Black;
			}
		}

		private void LoadConfigurationFromExampleText()
		{
			radioWeb.Enabled = true;
			radioCoresight.Enabled = true;

			try
			{
				string text = exampleOverlay.ExampleText;
				if (!string.IsNullOrEmpty(text))
				{
					Uri uri;
					try
					{
						uri = new Uri(text);
					}
					catch
					{
						uri = new Uri("http://" + text);
					}
					LoadFromUri(uri);
				}
				else
				{
					// An empty example still leaves the overlay, because any non-null
					// configuration hides it.
					Configuration = new UriBuilderConfigurationForUI(string.Empty);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, 0);
			}
		}

		private void btnUpdateFromExample_Click(object sender, EventArgs e)
		{
			LoadConfigurationFromExampleText();
		}

		private bool _txtPreviewHasFocus;
		private void txtPreview_GotFocus(object sender, EventArgs e)
		{
			// With a mouse button down, selecting is left to MouseUp so the click does not undo
			// it.
			if (System.Windows.Forms.Control.MouseButtons == MouseButtons.None)
			{
				_txtPreviewHasFocus = true;
				txtPreview.SelectAll();
			}
		}

		private void txtPreview_MouseUp(object sender, MouseEventArgs e)
		{
			// Selects all on the first click after entering unless the user dragged a selection;
			// later clicks place the caret normally.
			if (!_txtPreviewHasFocus && txtPreview.SelectionLength == 0)
			{
				_txtPreviewHasFocus = true;
				txtPreview.SelectAll();
			}
		}

		private void txtPreview_Leave(object sender, EventArgs e)
		{
			_txtPreviewHasFocus = false;
		}

		private void txtExample_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
			{
				LoadConfigurationFromExampleText();
				// Treating Enter as an input key keeps the form from handling it, for example as
				// the accept button.
				e.IsInputKey = true;
			}
		}

		private void btnClear_Click(object sender, EventArgs e)
		{
			// Goes through the empty-string path, so the dialog returns to the example overlay.
			LoadFromConfigString(string.Empty);
		}

		/// <summary>
		/// Raises the <see cref="Control.HelpRequested" /> event.
		/// </summary>
		/// <param name="hevent">An <see cref="HelpEventArgs" />
		/// that contains the event data. </param>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			if (_isAF28SDKOrGreater)
			{
				AFHelp.ShowHelpTopic("AF.chm", "GUID-42CBCED1-6B92-4CD3-9DBC-661FE95C20A9.html");
			}
			else if (_isAF285SDKOrGreater)
			{
				AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", "GUID-42CBCED1-6B92-4CD3-9DBC-661FE95C20A9.html");
			}
			else
			{
				AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", "GUID-21B52B10-20E6-4039-B358-E0159ECA76C2.html");
			}
			if (hevent != null)
			{
				hevent.Handled = true;
			}
		}

		/// <summary>
		/// panel1 hosts the current configuration's editor; exampleOverlay covers the form while no
		/// configuration exists.
		/// </summary>
		private IContainer components;
		private Button btnOK;
		private Button btnCancel;
		private Panel panel1;
		private TextBox txtPreview;
		private Button btnClear;
		private RadioButton radioWeb;
		private RadioButton radioCoresight;
		private Label label1;
		private UriBuilderOverlay exampleOverlay;
		private TableLayoutPanel tableLayoutPanel1;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// txtPreview's Enter event is wired to the GotFocus handler; OK and Cancel are the form's
		/// accept and cancel buttons.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(UriBuilderDRConfig));
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.panel1 = new Panel();
			this.txtPreview = new TextBox();
			this.btnClear = new Button();
			this.radioWeb = new RadioButton();
			this.radioCoresight = new RadioButton();
			this.label1 = new Label();
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.exampleOverlay = new UriBuilderOverlay();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new EventHandler(this.OK_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// txtPreview
			// 
			resources.ApplyResources(this.txtPreview, "txtPreview");
			this.txtPreview.BackColor = SystemColors.ControlLight;
			this.txtPreview.Name = "txtPreview";
			this.txtPreview.ReadOnly = true;
			this.txtPreview.Enter += new EventHandler(this.txtPreview_GotFocus);
			this.txtPreview.Leave += new EventHandler(this.txtPreview_Leave);
			this.txtPreview.MouseUp += new MouseEventHandler(this.txtPreview_MouseUp);
			// 
			// btnClear
			// 
			resources.ApplyResources(this.btnClear, "btnClear");
			this.btnClear.Name = "btnClear";
			this.btnClear.UseVisualStyleBackColor = true;
			this.btnClear.Click += new EventHandler(this.btnClear_Click);
			// 
			// radioWeb
			// 
			resources.ApplyResources(this.radioWeb, "radioWeb");
			this.radioWeb.Name = "radioWeb";
			this.radioWeb.TabStop = true;
			this.radioWeb.UseVisualStyleBackColor = true;
			this.radioWeb.CheckedChanged += new EventHandler(this.radioWeb_CheckedChanged);
			// 
			// radioCoresight
			// 
			resources.ApplyResources(this.radioCoresight, "radioCoresight");
			this.radioCoresight.Name = "radioCoresight";
			this.radioCoresight.TabStop = true;
			this.radioCoresight.UseVisualStyleBackColor = true;
			this.radioCoresight.CheckedChanged += new EventHandler(this.radioCoresight_CheckedChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.btnClear, 4, 0);
			this.tableLayoutPanel1.Controls.Add(this.radioCoresight, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.radioWeb, 1, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// exampleOverlay
			// 
			resources.ApplyResources(this.exampleOverlay, "exampleOverlay");
			this.exampleOverlay.ExampleText = "";
			this.exampleOverlay.Name = "exampleOverlay";
			this.exampleOverlay.LoadFromExample += new EventHandler(this.ExampleOverlay_LoadFromExample);
			// 
			// UriBuilderDRConfig
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.exampleOverlay);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.txtPreview);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UriBuilderDRConfig";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}

}
