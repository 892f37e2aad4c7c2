/*
 * Provides a Windows Forms dialog for viewing and editing a PIPtLstDR data reference: its PI
 * server, a '|'-separated list of tag names, the retrieval method and relative time, the
 * time-range method, calculation basis and minimum percent good, the units of measure and rate
 * unit, the read-only flag and the auto-create settings. The constructor records SDK version flags
 * in static fields and locks the controls when the dialog is read-only. The Load handler then
 * copies the data reference's current values into the controls. Selection-change handlers keep
 * dependent controls enabled or visible, and OK calls GetValuesFromForm, which validates every
 * entry and writes the values back between SuspendConfigEvents and ResumeConfigEvents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using OSIsoft.AF.Asset.DataReference.Properties;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Asset.DataReference
{
	/// <summary>
	/// Dialog bound to one PIPtLstDR, held in m_dataReference; the SDK version flags are static, so
	/// they are shared by every instance.
	/// </summary>
	public class PIPtLstDRConfigTemplate : AFFormBase
	{
		public PIPtLstDRConfigTemplate(PIPtLstDR dataReference, bool readOnly)
		{
			// The SDK version is detected once per process: -1 means not yet checked. If
			// dataReference is null or its assembly carries no file version attribute, the flag
			// stays -1 and the next instance tries again.
			if (PIPtLstDRConfigTemplate.isAF26SDKOrGreater == -1 && dataReference != null)
			{
				AssemblyFileVersionAttribute assemblyFileVersionAttribute = Attribute.GetCustomAttribute(dataReference.GetType().Assembly, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
				if (assemblyFileVersionAttribute != null)
				{
					if (new Version(assemblyFileVersionAttribute.Version) >= new Version("2.6"))
					{
						PIPtLstDRConfigTemplate.isAF26SDKOrGreater = 1;
					}
					else
					{
						PIPtLstDRConfigTemplate.isAF26SDKOrGreater = 0;
					}
					PIPtLstDRConfigTemplate.isAF27SDKOrGreater = (new Version(assemblyFileVersionAttribute.Version) >= new Version("2.7"));
					PIPtLstDRConfigTemplate.isAF285SDKOrGreater = (new Version(assemblyFileVersionAttribute.Version) >= new Version("2.8.5"));
				}
			}
			// The controls must exist before any of the lines below touch them.
			this.InitializeComponent();
			// Captured so SetTheDialogFont can tell whether the font was changed after
			// construction.
			this.mOriginalFont = this.Font;
			// Index 1 of imageList1 is the image keyed "Find.bmp" in InitializeComponent.
			this.btnTag.ImageList = this.imageList1;
			this.btnTag.ImageIndex = 1;
			this.m_dataReference = dataReference;
			if (readOnly)
			{
				// In read-only mode every input is locked and OK is hidden and disabled, so the
				// data reference cannot be written through this dialog.
				this.comboServer.ReadOnly = true;
				this.btnServer.Visible = false;
				this.txtTag.ReadOnly = true;
				this.btnTag.Visible = false;
				this.btnReadOnly.Enabled = false;
				this.comboTimeMethod.ReadOnly = true;
				this.txtRelativeTime.ReadOnly = true;
				this.comboTimeRangeMethod.ReadOnly = true;
				this.comboTimeRangeBasis.ReadOnly = true;
				this.txtPercentGood.ReadOnly = true;
				this.comboUOM.ReadOnly = true;
				this.comboRateUOM.ReadOnly = true;
				this.btnAutoCreate.Enabled = false;
				this.btnSettings.Enabled = false;
				this.txtSettings.ReadOnly = true;
				this.btnOK.Visible = false;
				this.btnOK.Enabled = false;
				// Moves Cancel to the midpoint between the two buttons; for example, OK at 300 and
				// Cancel at 390 puts Cancel at 345. It is then relabelled Close and becomes the
				// accept button, so Enter closes the dialog.
				this.btnCancel.Left = (this.btnOK.Left + this.btnCancel.Left) / 2;
				this.btnCancel.Text = Resources.BTN_Close;
				base.AcceptButton = this.btnCancel;
			}
			this.SetDefaultRegistryKey();
		}

		/// <summary>
		/// Applies the localized dialog font only when the font still equals the one captured in
		/// the constructor, so a font the caller set afterwards is kept. Nothing happens in design
		/// mode.
		/// </summary>
		protected void SetTheDialogFont()
		{
			if (!base.DesignMode)
			{
				if (Equals(this.mOriginalFont, this.Font))
				{
					AFLocalization.SetDialogFont(this);
				}
				base.PerformAutoScale();
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			// The font is set before base.OnLoad raises Load, so PIPtLstDRConfigTemplate_Load runs
			// with the final font and scaling.
			this.SetTheDialogFont();
			base.OnLoad(e);
			this.AutoSize = false;
		}

		/// <summary>
		/// Copies the data reference's settings into the controls. The server combo starts with the
		/// "%Server%" placeholder, followed by the known servers.
		/// </summary>
		private void PIPtLstDRConfigTemplate_Load(object sender, EventArgs e)
		{
			string pIServer = this.m_dataReference.PIServer;
			string tagName = this.m_dataReference.TagName;
			this.comboServer.Items.Add("%Server%");
			PIServers piservers = null;
			// If the servers cannot be enumerated, the error is ignored and the combo holds only
			// the placeholder.
			try
			{
				piservers = new PIServers();
				foreach (PIServer piserver in piservers)
				{
					this.comboServer.Items.Add(piserver.Name);
				}
			}
			catch
			{
			}
			// An exact match of the stored name is selected directly. Otherwise the name is looked
			// up through PIServers to find a listed server name, and failing that the raw text is
			// shown so that an unknown name or a substitution name is kept.
			int index = this.comboServer.FindStringExact(pIServer);
			if (index >= 0)
			{
				this.comboServer.SelectedIndex = index;
			}
			else
			{
				try
				{
					// piservers is null when constructing PIServers threw above.
					PIServer storedServer = (piservers == null) ? null : piservers[pIServer];
					if (storedServer != null)
					{
						index = this.comboServer.FindStringExact(storedServer.Name);
						if (index >= 0)
						{
							this.comboServer.SelectedIndex = index;
						}
						else
						{
							this.comboServer.Text = pIServer;
						}
					}
					else
					{
						this.comboServer.Text = pIServer;
					}
				}
				catch
				{
					this.comboServer.Text = pIServer;
				}
			}
			this.txtTag.Text = tagName;
			this.InitializeAutoCreate();
			this.InitializeUOM();
			PIPointDRConfig.AddEnumerations(this.comboTimeMethod, typeof(RetrievalType));
			PIPointDRConfig.SelectTag(this.comboTimeMethod, this.m_dataReference.TimeMethod);
			// The relative time applies only to TimeRange and TimeRangeOverride;
			// comboTimeMethod_SelectedIndexChanged and GetValuesFromForm use the same rule.
			this.txtRelativeTime.Enabled = (this.m_dataReference.TimeMethod == RetrievalType.TimeRange || this.m_dataReference.TimeMethod == RetrievalType.TimeRangeOverride);
			this.txtRelativeTime.Text = this.m_dataReference.RelativeTime;
			PIPointDRConfig.AddEnumerations(this.comboTimeRangeMethod, typeof(RangeRetrievalType));
			PIPointDRConfig.SelectTag(this.comboTimeRangeMethod, this.m_dataReference.TimeRangeMethod);
			PIPointDRConfig.AddEnumerations(this.comboTimeRangeBasis, typeof(CalculationBasis));
			PIPointDRConfig.SelectTag(this.comboTimeRangeBasis, this.m_dataReference.TimeRangeBasis);
			// The calculation basis is disabled for NotSupported, Delta, StartTime, Minimum and
			// Maximum. This is the same list GetValuesFromForm uses to force TimeWeighted.
			this.comboTimeRangeBasis.Enabled = (this.m_dataReference.TimeRangeMethod != RangeRetrievalType.NotSupported && this.m_dataReference.TimeRangeMethod != RangeRetrievalType.Delta && this.m_dataReference.TimeRangeMethod != RangeRetrievalType.StartTime && this.m_dataReference.TimeRangeMethod != RangeRetrievalType.Minimum && this.m_dataReference.TimeRangeMethod != RangeRetrievalType.Maximum);
			this.txtPercentGood.Text = this.m_dataReference.TimeRangeMinPercentGood.ToString(CultureInfo.CurrentCulture);
			// Percent good is disabled only for NotSupported, Delta and StartTime, so Minimum and
			// Maximum still use it, unlike the basis.
			this.txtPercentGood.Enabled = (this.m_dataReference.TimeRangeMethod != RangeRetrievalType.NotSupported && this.m_dataReference.TimeRangeMethod != RangeRetrievalType.Delta && this.m_dataReference.TimeRangeMethod != RangeRetrievalType.StartTime);
			this.btnReadOnly.Checked = this.m_dataReference.ReadOnly;
		}

		/// <summary>
		/// ParseAutoCreate is called only to get the enabled flag; the parsed attributes are
		/// discarded and the raw stored string is shown for editing.
		/// </summary>
		private void InitializeAutoCreate()
		{
			bool autoCreateFlag;
			IDictionary<string, string> attributes;
			PIBaseDR.ParseAutoCreate(this.m_dataReference, this.m_dataReference.AutoCreate, this.m_dataReference.PIServer, out autoCreateFlag, out attributes);
			this.btnAutoCreate.Checked = autoCreateFlag;
			this.txtSettings.Text = this.m_dataReference.AutoCreate;
			this.txtSettings.Enabled = autoCreateFlag;
			this.btnSettings.Enabled = autoCreateFlag;
		}

		/// <summary>
		/// Offers only the UOMs of the template default's class when the template has a default
		/// UOM, otherwise every UOM in the PI system's database. Index 0 holds a "Default"/"None"
		/// label.
		/// </summary>
		private void InitializeUOM()
		{
			UOMs uoms;
			if (this.m_dataReference.Template.DefaultUOM != null)
			{
				uoms = this.m_dataReference.Template.DefaultUOM.Class.UOMs;
			}
			else
			{
				uoms = this.m_dataReference.SafeGetPISystem.UOMDatabase.UOMs;
			}
			foreach (UOM uom in uoms)
			{
				this.comboUOM.Items.Add(uom.Abbreviation);
			}
			// The combo is sorted while the abbreviations are added. Sorting is then turned off so
			// the label inserted at index 0 stays first instead of being sorted in.
			this.comboUOM.Sorted = false;
			if (this.m_dataReference.Template.DefaultUOM != null)
			{
				this.comboUOM.Items.Insert(0, AFBackwardCompatibility.Format(Resources.Culture, Resources.LABEL_Default, new object[]
				{
					this.m_dataReference.Template.DefaultUOM.Abbreviation
				}));
			}
			else
			{
				this.comboUOM.Items.Insert(0, Resources.LABEL_None);
			}
			if (0 < this.comboUOM.Items.Count)
			{
				if (this.m_dataReference.UOM != null)
				{
					// Falls back to the label at index 0 when the stored UOM's abbreviation is not
					// among the items.
					if (!PIPointDRConfig.SetComboSelection(this.comboUOM, this.m_dataReference.UOM.Abbreviation))
					{
						this.comboUOM.SelectedIndex = 0;
					}
				}
				else
				{
					this.comboUOM.SelectedIndex = 0;
				}
			}
			// InitializeUOM runs before the time-range combos are filled, so EnableRateConversion
			// finds them empty and treats rate conversion as valid. It is checked again whenever
			// the time-range method or basis selection changes.
			PIPointDRConfig.FillTimeUOMCombo(this.m_dataReference.SafeGetPISystem, this.comboRateUOM);
			this.EnableRateConversion();
			bool rateConversion = this.m_dataReference.RateConversion;
			if (rateConversion)
			{
				// The rate unit is restored only when rate conversion is on and a RateUOM is
				// stored; otherwise the combo keeps whatever default FillTimeUOMCombo set.
				if (this.m_dataReference.RateUOM != null)
				{
					PIPointDRConfig.SetComboSelection(this.comboRateUOM, this.m_dataReference.RateUOM.Name);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Picks the help file and topic from the SDK flags, testing the newest version first. If
		/// the version was never detected (-1), the oldest topic is used.
		/// </summary>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			if (hevent == null)
			{
				throw new ArgumentNullException("hevent");
			}
			if (PIPtLstDRConfigTemplate.isAF285SDKOrGreater)
			{
				AFHelp.ShowHelpTopic("AF.chm", "GUID-AEB2411F-5E73-42A1-ACE9-6C2F7F263290.html");
			}
			else
			{
				bool isAF27SDKOrGreater = PIPtLstDRConfigTemplate.isAF27SDKOrGreater;
				if (isAF27SDKOrGreater)
				{
					AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", "GUID-AEB2411F-5E73-42A1-ACE9-6C2F7F263290.html");
				}
				else
				{
					if (PIPtLstDRConfigTemplate.isAF26SDKOrGreater > 0)
					{
						AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", "GUID-6B98C854-D74B-4E71-B929-3FC3E1712265.html");
					}
					else
					{
						AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", "ConfiguringThePIPointDataArrayReference.htm");
					}
				}
			}
			// Marked handled so the request is not passed on to parent controls.
			hevent.Handled = true;
		}

		/// <summary>
		/// Builds the controls, applies layout and text from the form's resources and wires the
		/// event handlers. The image keys give btnTag its index 1.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new global::System.ComponentModel.Container();
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(PIPtLstDRConfigTemplate));
			this.btnReadOnly = new global::System.Windows.Forms.CheckBox();
			this.labelPIServer = new global::System.Windows.Forms.Label();
			this.btnServer = new global::System.Windows.Forms.Button();
			this.imageList1 = new global::System.Windows.Forms.ImageList(this.components);
			this.txtTag = new global::System.Windows.Forms.TextBox();
			this.btnTag = new global::System.Windows.Forms.Button();
			this.btnOK = new global::System.Windows.Forms.Button();
			this.btnCancel = new global::System.Windows.Forms.Button();
			this.labelTagNames = new global::System.Windows.Forms.Label();
			this.grpRetrieval = new global::System.Windows.Forms.GroupBox();
			this.txtRelativeTime = new global::System.Windows.Forms.TextBox();
			this.labelRelativeTime = new global::System.Windows.Forms.Label();
			this.txtPercentGood = new global::System.Windows.Forms.TextBox();
			this.labelCalculationBasis = new global::System.Windows.Forms.Label();
			this.comboTimeRangeBasis = new global::OSIsoft.AF.Asset.DataReference.MyComboBox();
			this.labelRetrieval = new global::System.Windows.Forms.Label();
			this.comboTimeMethod = new global::OSIsoft.AF.Asset.DataReference.MyComboBox();
			this.labelByTimeRange = new global::System.Windows.Forms.Label();
			this.comboTimeRangeMethod = new global::OSIsoft.AF.Asset.DataReference.MyComboBox();
			this.labelMinPercentGood = new global::System.Windows.Forms.Label();
			this.btnSettings = new global::System.Windows.Forms.Button();
			this.txtSettings = new global::System.Windows.Forms.TextBox();
			this.btnAutoCreate = new global::System.Windows.Forms.CheckBox();
			this.grpAutoCreate = new global::System.Windows.Forms.GroupBox();
			this.grpUOM = new global::System.Windows.Forms.GroupBox();
			this.lblRate = new global::System.Windows.Forms.Label();
			this.comboRateUOM = new global::OSIsoft.AF.Asset.DataReference.MyComboBox();
			this.labelUOM = new global::System.Windows.Forms.Label();
			this.comboUOM = new global::OSIsoft.AF.Asset.DataReference.MyComboBox();
			this.comboServer = new global::OSIsoft.AF.Asset.DataReference.MyComboBox();
			this.grpRetrieval.SuspendLayout();
			this.grpUOM.SuspendLayout();
			base.SuspendLayout();
			resources.ApplyResources(this.btnReadOnly, "btnReadOnly");
			this.btnReadOnly.Name = "btnReadOnly";
			resources.ApplyResources(this.labelPIServer, "labelPIServer");
			this.labelPIServer.Name = "labelPIServer";
			resources.ApplyResources(this.btnServer, "btnServer");
			this.btnServer.ImageList = this.imageList1;
			this.btnServer.Name = "btnServer";
			this.btnServer.Click += new global::System.EventHandler(this.btnServer_Click);
			this.imageList1.ImageStream = ((global::System.Windows.Forms.ImageListStreamer)resources.GetObject("imageList1.ImageStream"));
			this.imageList1.TransparentColor = global::System.Drawing.Color.Magenta;
			this.imageList1.Images.SetKeyName(0, "properties.bmp");
			this.imageList1.Images.SetKeyName(1, "Find.bmp");
			this.imageList1.Images.SetKeyName(2, "dots.bmp");
			resources.ApplyResources(this.txtTag, "txtTag");
			this.txtTag.Name = "txtTag";
			resources.ApplyResources(this.btnTag, "btnTag");
			this.btnTag.Name = "btnTag";
			this.btnTag.Click += new global::System.EventHandler(this.btnTag_Click);
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = global::System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new global::System.EventHandler(this.btnOK_Click);
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			resources.ApplyResources(this.labelTagNames, "labelTagNames");
			this.labelTagNames.Name = "labelTagNames";
			resources.ApplyResources(this.grpRetrieval, "grpRetrieval");
			this.grpRetrieval.Controls.Add(this.txtRelativeTime);
			this.grpRetrieval.Controls.Add(this.labelRelativeTime);
			this.grpRetrieval.Controls.Add(this.txtPercentGood);
			this.grpRetrieval.Controls.Add(this.labelCalculationBasis);
			this.grpRetrieval.Controls.Add(this.comboTimeRangeBasis);
			this.grpRetrieval.Controls.Add(this.labelRetrieval);
			this.grpRetrieval.Controls.Add(this.comboTimeMethod);
			this.grpRetrieval.Controls.Add(this.labelByTimeRange);
			this.grpRetrieval.Controls.Add(this.comboTimeRangeMethod);
			this.grpRetrieval.Controls.Add(this.labelMinPercentGood);
			this.grpRetrieval.Name = "grpRetrieval";
			this.grpRetrieval.TabStop = false;
			resources.ApplyResources(this.txtRelativeTime, "txtRelativeTime");
			this.txtRelativeTime.Name = "txtRelativeTime";
			resources.ApplyResources(this.labelRelativeTime, "labelRelativeTime");
			this.labelRelativeTime.Name = "labelRelativeTime";
			resources.ApplyResources(this.txtPercentGood, "txtPercentGood");
			this.txtPercentGood.Name = "txtPercentGood";
			resources.ApplyResources(this.labelCalculationBasis, "labelCalculationBasis");
			this.labelCalculationBasis.Name = "labelCalculationBasis";
			resources.ApplyResources(this.comboTimeRangeBasis, "comboTimeRangeBasis");
			this.comboTimeRangeBasis.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboTimeRangeBasis.Name = "comboTimeRangeBasis";
			this.comboTimeRangeBasis.ReadOnly = false;
			this.comboTimeRangeBasis.Sorted = true;
			this.comboTimeRangeBasis.SelectedIndexChanged += new global::System.EventHandler(this.comboTimeRangeBasis_SelectedIndexChanged);
			resources.ApplyResources(this.labelRetrieval, "labelRetrieval");
			this.labelRetrieval.Name = "labelRetrieval";
			resources.ApplyResources(this.comboTimeMethod, "comboTimeMethod");
			this.comboTimeMethod.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboTimeMethod.Name = "comboTimeMethod";
			this.comboTimeMethod.ReadOnly = false;
			this.comboTimeMethod.Sorted = true;
			this.comboTimeMethod.SelectedIndexChanged += new global::System.EventHandler(this.comboTimeMethod_SelectedIndexChanged);
			resources.ApplyResources(this.labelByTimeRange, "labelByTimeRange");
			this.labelByTimeRange.Name = "labelByTimeRange";
			resources.ApplyResources(this.comboTimeRangeMethod, "comboTimeRangeMethod");
			this.comboTimeRangeMethod.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboTimeRangeMethod.Name = "comboTimeRangeMethod";
			this.comboTimeRangeMethod.ReadOnly = false;
			this.comboTimeRangeMethod.Sorted = true;
			this.comboTimeRangeMethod.SelectedIndexChanged += new global::System.EventHandler(this.comboTimeRangeMethod_SelectedIndexChanged);
			resources.ApplyResources(this.labelMinPercentGood, "labelMinPercentGood");
			this.labelMinPercentGood.Name = "labelMinPercentGood";
			resources.ApplyResources(this.btnSettings, "btnSettings");
			this.btnSettings.ImageList = this.imageList1;
			this.btnSettings.Name = "btnSettings";
			this.btnSettings.Click += new global::System.EventHandler(this.btnSettings_Click);
			resources.ApplyResources(this.txtSettings, "txtSettings");
			this.txtSettings.Name = "txtSettings";
			resources.ApplyResources(this.btnAutoCreate, "btnAutoCreate");
			this.btnAutoCreate.Name = "btnAutoCreate";
			this.btnAutoCreate.CheckedChanged += new global::System.EventHandler(this.btnAutoCreate_CheckedChanged);
			resources.ApplyResources(this.grpAutoCreate, "grpAutoCreate");
			this.grpAutoCreate.Name = "grpAutoCreate";
			this.grpAutoCreate.TabStop = false;
			resources.ApplyResources(this.grpUOM, "grpUOM");
			this.grpUOM.Controls.Add(this.lblRate);
			this.grpUOM.Controls.Add(this.comboRateUOM);
			this.grpUOM.Controls.Add(this.labelUOM);
			this.grpUOM.Controls.Add(this.comboUOM);
			this.grpUOM.Name = "grpUOM";
			this.grpUOM.TabStop = false;
			resources.ApplyResources(this.lblRate, "lblRate");
			this.lblRate.Name = "lblRate";
			resources.ApplyResources(this.comboRateUOM, "comboRateUOM");
			this.comboRateUOM.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboRateUOM.Name = "comboRateUOM";
			this.comboRateUOM.ReadOnly = false;
			this.comboRateUOM.Sorted = true;
			resources.ApplyResources(this.labelUOM, "labelUOM");
			this.labelUOM.Name = "labelUOM";
			resources.ApplyResources(this.comboUOM, "comboUOM");
			this.comboUOM.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboUOM.Name = "comboUOM";
			this.comboUOM.ReadOnly = false;
			this.comboUOM.Sorted = true;
			resources.ApplyResources(this.comboServer, "comboServer");
			this.comboServer.Name = "comboServer";
			this.comboServer.ReadOnly = false;
			this.comboServer.Sorted = true;
			base.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			base.CancelButton = this.btnCancel;
			base.Controls.Add(this.grpUOM);
			base.Controls.Add(this.btnSettings);
			base.Controls.Add(this.txtSettings);
			base.Controls.Add(this.txtTag);
			base.Controls.Add(this.btnAutoCreate);
			base.Controls.Add(this.grpAutoCreate);
			base.Controls.Add(this.grpRetrieval);
			base.Controls.Add(this.btnReadOnly);
			base.Controls.Add(this.labelPIServer);
			base.Controls.Add(this.comboServer);
			base.Controls.Add(this.btnServer);
			base.Controls.Add(this.btnTag);
			base.Controls.Add(this.btnOK);
			base.Controls.Add(this.btnCancel);
			base.Controls.Add(this.labelTagNames);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "PIPtLstDRConfigTemplate";
			base.ShowIcon = false;
			base.Load += new global::System.EventHandler(this.PIPtLstDRConfigTemplate_Load);
			this.grpRetrieval.ResumeLayout(false);
			this.grpRetrieval.PerformLayout();
			this.grpUOM.ResumeLayout(false);
			this.grpUOM.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		/// <summary>
		/// Rate conversion counts as valid unless both time-range combos have items and
		/// PIBaseDR.ValidRateConversion rejects the enum names of the current method and basis. The
		/// rate combo is enabled only when conversion is valid and it has items, and the combo and
		/// its label are hidden when conversion is invalid.
		/// </summary>
		private void EnableRateConversion()
		{
			if (this.m_dataReference != null)
			{
				bool validRateConversion = true;
				if (0 < this.comboTimeRangeMethod.Items.Count)
				{
					RangeRetrievalType rangeRetrievalType = this.GetRangeRetrievalType();
					if (0 < this.comboTimeRangeBasis.Items.Count)
					{
						CalculationBasis calculationBasis = this.GetCalculationBasis();
						validRateConversion = PIBaseDR.ValidRateConversion(rangeRetrievalType.ToString(), calculationBasis.ToString());
					}
				}
				this.comboRateUOM.Enabled = (validRateConversion && 0 < this.comboRateUOM.Items.Count);
				this.comboRateUOM.Visible = validRateConversion;
				this.lblRate.Visible = this.comboRateUOM.Visible;
			}
		}

		/// <summary>
		/// Uses the enum value tagged on the selected item. When there is none, GetDefaultString
		/// resolves the combo text against the enum type of the stored TimeMethod, so the initial
		/// NotSupported is overwritten on both paths.
		/// </summary>
		private RetrievalType GetRetrievalType()
		{
			RetrievalType result = RetrievalType.NotSupported;
			object selectedTag = PIPointDRConfig.GetSelectedTag(this.comboTimeMethod, typeof(RetrievalType));
			if (selectedTag != null)
			{
				result = (RetrievalType)selectedTag;
			}
			else
			{
				result = (RetrievalType)PIPointDRConfig.GetDefaultString(this.m_dataReference.TimeMethod.GetType(), this.comboTimeMethod.Text);
			}
			return result;
		}

		/// <summary>
		/// Same lookup as GetRetrievalType, applied to the time-range method combo and the
		/// RangeRetrievalType enum.
		/// </summary>
		private RangeRetrievalType GetRangeRetrievalType()
		{
			RangeRetrievalType result = RangeRetrievalType.NotSupported;
			object selectedTag = PIPointDRConfig.GetSelectedTag(this.comboTimeRangeMethod, typeof(RangeRetrievalType));
			if (selectedTag != null)
			{
				result = (RangeRetrievalType)selectedTag;
			}
			else
			{
				result = (RangeRetrievalType)PIPointDRConfig.GetDefaultString(this.m_dataReference.TimeRangeMethod.GetType(), this.comboTimeRangeMethod.Text);
			}
			return result;
		}

		/// <summary>
		/// Same lookup as GetRetrievalType, applied to the calculation basis combo.
		/// </summary>
		private CalculationBasis GetCalculationBasis()
		{
			CalculationBasis result = CalculationBasis.TimeWeighted;
			object selectedTag = PIPointDRConfig.GetSelectedTag(this.comboTimeRangeBasis, typeof(CalculationBasis));
			if (selectedTag != null)
			{
				result = (CalculationBasis)selectedTag;
			}
			else
			{
				result = (CalculationBasis)PIPointDRConfig.GetDefaultString(this.m_dataReference.TimeRangeBasis.GetType(), this.comboTimeRangeBasis.Text);
			}
			return result;
		}

		/// <summary>
		/// Validates the form and writes it to the data reference. It returns false, after showing
		/// a message and focusing the faulty control, at the first invalid entry. Nothing is
		/// written until every check has passed and SaveUOM returns true.
		/// </summary>
		private bool GetValuesFromForm()
		{
			// Set once an error message has been shown, so a failing ResumeConfigEvents in finally
			// does not show a second message.
			bool backedOut = false;
			bool result;
			try
			{
				// Config events stay suspended for all writes below; finally resumes them on every
				// path, including each early return.
				this.m_dataReference.SuspendConfigEvents();
				string serverName = this.comboServer.Text.Trim();
				string tagName = string.Empty;
				string autoCreateAttributes = null;
				if (this.txtTag.Text.Length > 0)
				{
					tagName = this.txtTag.Text.Trim();
				}
				PIServer piServer = null;
				PIServers piservers = new PIServers();
				// "%Server%" is matched case-insensitively and resolves to the default PI server
				// only to validate the auto-create settings; the literal text is still what gets
				// saved.
				if (string.Equals(serverName, "%Server%", StringComparison.OrdinalIgnoreCase))
				{
					piServer = piservers.DefaultPIServer;
				}
				else
				{
					try
					{
						piServer = piservers[serverName];
						// An unknown server name only triggers a warning, and OK keeps it. Names
						// containing '%' skip the warning because they are taken as substitution
						// patterns.
						if (piServer == null && serverName.IndexOf('%') < 0)
						{
							string message = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_PIServerNotFound, new object[]
							{
								serverName
							});
							if (MessageBox.Show(this, message, Resources.TITLE_Error, MessageBoxButtons.OKCancel, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button2, (this.RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading) : 0) != DialogResult.OK)
							{
								this.comboServer.Focus();
								return false;
							}
						}
					}
					catch (Exception exception)
					{
						MessageBox.Show(this, exception.Message, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (this.RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading) : 0);
						this.comboServer.Focus();
						return false;
					}
				}
				// Auto-create settings are checked only when a server was resolved. pointClass
				// starts as "base" and is passed by reference so the error message can name the
				// point class that ValidPiPtAttributes reports.
				if (piServer != null && this.btnAutoCreate.Checked)
				{
					autoCreateAttributes = this.txtSettings.Text;
					string attributeErrors = string.Empty;
					string pointClass = "base";
					if (!this.m_dataReference.ValidPiPtAttributes(autoCreateAttributes, piServer, ref attributeErrors, ref pointClass))
					{
						MessageBox.Show(this, AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_Attribute_Load, new object[]
						{
							pointClass,
							attributeErrors
						}), Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (this.RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading) : 0);
						this.txtSettings.Focus();
						return false;
					}
				}
				RetrievalType retrievalType = this.GetRetrievalType();
				RangeRetrievalType rangeRetrievalType = this.GetRangeRetrievalType();
				CalculationBasis calculationBasis = this.GetCalculationBasis();
				string relativeTime = this.txtRelativeTime.Text.Trim();
				// A leading '*' is dropped before validating and saving; for example, "*-1h" is
				// stored as "-1h".
				if (relativeTime.StartsWith("*", StringComparison.Ordinal))
				{
					relativeTime = relativeTime.Substring(1);
				}
				if (retrievalType == RetrievalType.TimeRange || retrievalType == RetrievalType.TimeRangeOverride)
				{
					if (relativeTime.Length <= 0)
					{
						MessageBox.Show(this, Resources.ERR_RelativeTimeCannotBeBlank, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (this.RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading) : 0);
						this.txtRelativeTime.Focus();
						return false;
					}
					// A value that IsAttributeSubstitute recognises is accepted without parsing.
					// Any other value must parse with AFTime.Parse, or the user sees the
					// originally entered text in the error.
					try
					{
						if (!PIPointHelper.IsAttributeSubstitute(relativeTime, 0))
						{
							AFTime.Parse(relativeTime);
						}
					}
					catch (Exception)
					{
						string message2 = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_RelativeTimeFormatInvalid, new object[]
						{
							this.txtRelativeTime.Text
						});
						MessageBox.Show(this, message2, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (this.RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading) : 0);
						this.txtRelativeTime.Focus();
						return false;
					}
				}
				// All and Count cannot be combined with a retrieval method other than
				// NotSupported, TimeRange or TimeRangeOverride.
				if (rangeRetrievalType == RangeRetrievalType.All || rangeRetrievalType == RangeRetrievalType.Count)
				{
					if (retrievalType != RetrievalType.NotSupported && retrievalType != RetrievalType.TimeRange && retrievalType != RetrievalType.TimeRangeOverride)
					{
						string message3 = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_TimeRangeCannotBeCombinedWithTimeBecauseOfUOM, new object[]
						{
							rangeRetrievalType.ToString()
						});
						MessageBox.Show(this, message3, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (this.RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading) : 0);
						this.comboTimeMethod.Focus();
						return false;
					}
				}
				// Methods that do not use a basis always save TimeWeighted, whatever the disabled
				// combo shows.
				if (rangeRetrievalType == RangeRetrievalType.NotSupported || rangeRetrievalType == RangeRetrievalType.Delta || rangeRetrievalType == RangeRetrievalType.StartTime || rangeRetrievalType == RangeRetrievalType.Minimum || rangeRetrievalType == RangeRetrievalType.Maximum)
				{
					calculationBasis = CalculationBasis.TimeWeighted;
				}
				// 80 is the value saved when the range method does not use percent good
				// (NotSupported, Delta, StartTime).
				double timeRangeMinPercentGood = 80.0;
				if (rangeRetrievalType != RangeRetrievalType.NotSupported && rangeRetrievalType != RangeRetrievalType.Delta && rangeRetrievalType != RangeRetrievalType.StartTime)
				{
					try
					{
						timeRangeMinPercentGood = Convert.ToDouble(this.txtPercentGood.Text, CultureInfo.CurrentCulture);
					}
					catch
					{
						MessageBox.Show(this, Resources.ERR_MinPercentGood, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (this.RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading) : 0);
						this.txtPercentGood.Focus();
						return false;
					}
					// The accepted range is 0 to 100 inclusive; for example, 100 passes and 100.5
					// is rejected.
					if (timeRangeMinPercentGood < 0.0 || timeRangeMinPercentGood > 100.0)
					{
						MessageBox.Show(this, Resources.ERR_MinPercentGood, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (this.RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading) : 0);
						this.txtPercentGood.Focus();
						return false;
					}
				}
				if (!this.SaveUOM())
				{
					result = false;
				}
				else
				{
					try
					{
						// The properties are set one by one while events are suspended. If a
						// setter throws, the ones before it keep their new values.
						this.m_dataReference.PIServer = serverName;
						this.m_dataReference.TagName = tagName;
						this.m_dataReference.TimeMethod = retrievalType;
						this.m_dataReference.RelativeTime = relativeTime;
						this.m_dataReference.TimeRangeMethod = rangeRetrievalType;
						this.m_dataReference.TimeRangeBasis = calculationBasis;
						this.m_dataReference.TimeRangeMinPercentGood = timeRangeMinPercentGood;
						this.m_dataReference.ReadOnly = this.btnReadOnly.Checked;
						this.m_dataReference.AutoCreate = autoCreateAttributes;
						// RateUOM is resolved from the rate combo's selection, and RateConversion
						// is true only when that unit exists and the method/basis pair allows rate
						// conversion.
						this.m_dataReference.RateUOM = this.m_dataReference.GetTimeUOM(PIPointDRConfig.GetComboSelection(this.comboRateUOM));
						this.m_dataReference.RateConversion = (this.m_dataReference.RateUOM != null && PIBaseDR.ValidRateConversion(rangeRetrievalType, calculationBasis));
					}
					catch (Exception exception)
					{
						MessageBox.Show(this, exception.Message, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (this.RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading) : 0);
						backedOut = true;
						return false;
					}
					result = true;
				}
			}
			catch (Exception exception)
			{
				MessageBox.Show(this, AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_UnableToApplyChanges, new object[]
				{
					exception.Message
				}), Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (this.RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading) : 0);
				backedOut = true;
				result = false;
			}
			finally
			{
				try
				{
					// Resuming events can itself throw. That error is reported only if no earlier
					// failure was shown, and in every case it makes the result false.
					this.m_dataReference.ResumeConfigEvents();
				}
				catch (Exception exception4)
				{
					if (!backedOut)
					{
						MessageBox.Show(this, AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_UnableToApplyChanges, new object[]
						{
							exception4.Message
						}), Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (this.RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading) : 0);
						backedOut = true;
					}
				}
			}
			return result && !backedOut;
		}

		/// <summary>
		/// Looks up the combo text in the PI system's UOM database and assigns the result only when
		/// it differs from the current UOM. Nothing is done when the combo is hidden, and every
		/// path returns true.
		/// </summary>
		private bool SaveUOM()
		{
			bool visible = this.comboUOM.Visible;
			if (visible)
			{
				UOM uom = this.m_dataReference.SafeGetPISystem.UOMDatabase.UOMs[this.comboUOM.Text];
				if (uom != this.m_dataReference.UOM)
				{
					this.m_dataReference.UOM = uom;
				}
			}
			return true;
		}

		/// <summary>
		/// btnOK carries DialogResult.OK; resetting it to None keeps the dialog open so the user
		/// can correct the entry that failed.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			if (!this.GetValuesFromForm())
			{
				base.DialogResult = DialogResult.None;
			}
		}

		/// <summary>
		/// Opens the connections dialog and then rebuilds the server list from a refreshed
		/// PIServers, restoring the typed text. A server chosen in the dialog replaces that text.
		/// If none was chosen and the text is empty, the default server's name is filled in.
		/// </summary>
		private void btnServer_Click(object sender, EventArgs e)
		{
			try
			{
				PIServer piserver = DialogWrapper.ShowConnectionsDialog(this);
				PIServers piservers = new PIServers();
				piservers.Refresh();
				string typedText = this.comboServer.Text;
				this.comboServer.BeginUpdate();
				// The rebuilt list holds only server names; the "%Server%" entry added on load is
				// not added again here.
				this.comboServer.Items.Clear();
				foreach (PIServer server in piservers)
				{
					this.comboServer.Items.Add(server.Name);
				}
				this.comboServer.Text = typedText;
				if (piserver != null)
				{
					this.comboServer.Text = piserver.Name;
				}
				else
				{
					if (string.IsNullOrEmpty(this.comboServer.Text) && piservers.DefaultPIServer != null)
					{
						this.comboServer.Text = piservers.DefaultPIServer.Name;
					}
				}
				this.comboServer.EndUpdate();
			}
			catch (Exception exception)
			{
				MessageBox.Show(this, exception.Message, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (this.RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading) : 0);
			}
		}

		/// <summary>
		/// The first returned point sets the server. Later points are appended with '|' only when
		/// they are on that same server; for example, A and B on S1 plus C on S2 give server S1 and
		/// tags "A|B". An empty result leaves txtTag unchanged.
		/// </summary>
		private void btnTag_Click(object sender, EventArgs e)
		{
			try
			{
				IList<PIPoint> points = DialogWrapper.ShowTagSearch(this, this.comboServer.Text, true);
				if (points != null)
				{
					int pointIndex = 0;
					string tagNames = string.Empty;
					foreach (PIPoint pipoint in points)
					{
						if (pointIndex == 0)
						{
							this.comboServer.Text = pipoint.Server.Name;
							tagNames = pipoint.Name;
						}
						else
						{
							if (this.comboServer.Text == pipoint.Server.Name)
							{
								tagNames = tagNames + "|" + pipoint.Name;
							}
						}
						pointIndex++;
					}
					if (tagNames.Length > 0)
					{
						this.txtTag.Text = tagNames;
					}
				}
			}
			catch (Exception exception)
			{
				MessageBox.Show(this, exception.Message, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (this.RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading) : 0);
			}
		}

		private void comboTimeMethod_SelectedIndexChanged(object sender, EventArgs e)
		{
			RetrievalType retrievalType = this.GetRetrievalType();
			// Same rule as the Load handler: the relative time is editable only for TimeRange and
			// TimeRangeOverride.
			this.txtRelativeTime.Enabled = (retrievalType == RetrievalType.TimeRange || retrievalType == RetrievalType.TimeRangeOverride);
		}

		private void comboTimeRangeMethod_SelectedIndexChanged(object sender, EventArgs e)
		{
			RangeRetrievalType rangeRetrievalType = this.GetRangeRetrievalType();
			// Repeats the Load handler's rules for the basis and percent good, then re-evaluates
			// rate conversion because the method affects whether it is valid.
			this.comboTimeRangeBasis.Enabled = (rangeRetrievalType != RangeRetrievalType.NotSupported && rangeRetrievalType != RangeRetrievalType.Delta && rangeRetrievalType != RangeRetrievalType.StartTime && rangeRetrievalType != RangeRetrievalType.Minimum && rangeRetrievalType != RangeRetrievalType.Maximum);
			this.txtPercentGood.Enabled = (rangeRetrievalType != RangeRetrievalType.NotSupported && rangeRetrievalType != RangeRetrievalType.Delta && rangeRetrievalType != RangeRetrievalType.StartTime);
			this.EnableRateConversion();
		}

		private void btnAutoCreate_CheckedChanged(object sender, EventArgs e)
		{
			bool autoCreateChecked = this.btnAutoCreate.Checked;
			this.txtSettings.Enabled = autoCreateChecked;
			this.btnSettings.Enabled = autoCreateChecked;
			// When auto-create is switched on with empty settings, a "pointtype=..." default is
			// filled in from the template's point type and formatted with the invariant culture.
			if (autoCreateChecked && this.txtSettings.Text.Length <= 0)
			{
				AFAttributeTemplate aftemplate = (this.m_dataReference != null) ? this.m_dataReference.Template : null;
				this.txtSettings.Text = AFBackwardCompatibility.Format(CultureInfo.InvariantCulture, "pointtype={0}", new object[]
				{
					AFPIPointHelper.GetPointType(aftemplate)
				});
			}
		}

		private void btnSettings_Click(object sender, EventArgs e)
		{
			AutoCreate autoCreate = null;
			try
			{
				// Resolves the server the same way GetValuesFromForm does, except that a lookup
				// failure falls back to the default server instead of stopping.
				string serverName = this.comboServer.Text.Trim();
				PIServer piServer = null;
				PIServers piservers = new PIServers();
				if (string.Equals(serverName, "%Server%", StringComparison.OrdinalIgnoreCase))
				{
					piServer = piservers.DefaultPIServer;
				}
				else
				{
					try
					{
						piServer = piservers[serverName];
					}
					catch
					{
						piServer = piservers.DefaultPIServer;
					}
				}
				// txtTag.ReadOnly is passed so the auto-create dialog follows this dialog's
				// read-only mode. The settings text is replaced only when that dialog returns OK.
				autoCreate = new AutoCreate(this.m_dataReference, piServer, this.txtSettings.Text, this.txtTag.ReadOnly);
				if (autoCreate.ShowDialog() == DialogResult.OK)
				{
					this.txtSettings.Text = autoCreate.AutoCreateString;
				}
			}
			catch (Exception exception)
			{
				MessageBox.Show(this, exception.Message, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (this.RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading) : 0);
			}
			finally
			{
				// The auto-create dialog is disposed whether it closed normally or threw.
				AutoCreate autoCreate2 = autoCreate;
				if (autoCreate2 != null)
				{
					autoCreate2.Dispose();
				}
			}
		}

		/// <summary>
		/// A change of basis can change whether rate conversion is valid, so the rate unit controls
		/// are re-evaluated.
		/// </summary>
		private void comboTimeRangeBasis_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.EnableRateConversion();
		}

		/// <summary>
		/// Three states: -1 means not yet detected, 0 means older than 2.6, and 1 means 2.6 or
		/// later.
		/// </summary>
		private static int isAF26SDKOrGreater = -1;

		/// <summary>
		/// Set only together with a detected file version; otherwise it stays false.
		/// </summary>
		private static bool isAF27SDKOrGreater = false;

		private static bool isAF285SDKOrGreater = false;

		/// <summary>
		/// The data reference being configured; the Load handler, validation and write-back all
		/// read or modify this object directly.
		/// </summary>
		private PIPtLstDR m_dataReference = null;

		private CheckBox btnReadOnly;
		private MyComboBox comboServer;
		private Button btnServer;
		private TextBox txtTag;
		private Button btnTag;
		private Button btnOK;
		private Button btnCancel;
		private TextBox txtPercentGood;
		private MyComboBox comboTimeRangeBasis;
		private Label labelRetrieval;
		private MyComboBox comboTimeMethod;
		private MyComboBox comboTimeRangeMethod;

		private Button btnSettings;
		private TextBox txtSettings;
		private CheckBox btnAutoCreate;
		private GroupBox grpUOM;

		private Label lblRate;
		private MyComboBox comboRateUOM;
		private Label labelUOM;
		private MyComboBox comboUOM;
		private Label labelRelativeTime;
		private TextBox txtRelativeTime;
		private Label labelPIServer;
		private Label labelTagNames;
		private GroupBox grpRetrieval;
		private Label labelCalculationBasis;
		private Label labelByTimeRange;
		private Label labelMinPercentGood;
		private GroupBox grpAutoCreate;
		private ImageList imageList1;

		private IContainer components;

		/// <summary>
		/// The font the form had right after InitializeComponent, compared in SetTheDialogFont.
		/// </summary>
		private global::System.Drawing.Font mOriginalFont;
	}
}
