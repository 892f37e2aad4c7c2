/*
 * Windows Forms dialog that edits one PIPointDR: it loads the reference's server, tag or attribute
 * path, retrieval settings and units of measure into controls, keeps the controls consistent while
 * the user edits, and writes everything back on OK. The Load handler fills the combos, then the
 * radio, text and combo handlers call EnableAttribute, ResolveAttribute and EnableRateConversion
 * to keep the server and UOM controls in step with the current mode. btnOK_Click runs
 * GetValuesFromForm, which suspends config events, validates, assigns properties and always
 * resumes events; a false result keeps the dialog open. Static helpers map enum values to combo
 * items wrapped in ComboResourceItem, and static version flags pick the help topic.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using System.ComponentModel;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF;
using System.Globalization;
using OSIsoft.AF.Time;
using System.Text.RegularExpressions;
using OSIsoft.AF.Asset.DataReference.Properties;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Configuration form for PIPoint data reference plug-in.
    /// </summary>
    public class PIPointDRConfig : AFFormBase
    {
        /// <summary>
        /// Tri-state and shared by every instance: -1 means not yet checked, 1 means the file
        /// version is at least 2.6, 0 means it is lower. It stays -1 if the assembly has no file
        /// version attribute, so a later constructor tries again.
        /// </summary>
        private static int isAF26SDKOrGreater = -1;
        /// <summary>
        /// Set together with isAF26SDKOrGreater and stays false until a file version has been read;
        /// OnHelpRequested checks it after the 2.8.5 flag.
        /// </summary>
        private static bool isAF27SDKOrGreater = false;
        private static bool isAF285SDKOrGreater = false;
        private PIPointDR m_dataReference;
        private bool m_readOnly;		// configuration form is read-only
        /// <summary>
        /// Cache for ResolveAttribute: the same path text is not resolved twice in a row.
        /// EnableAttribute clears it so that returning to attribute mode resolves again.
        /// </summary>
        private string m_lastAttributeName; // last attribute resolved
        private Button btnCancel;
        private Button btnOK;
		private MyComboBox comboServer;
        private Button btnServer;
        private Button btnTag;
        private RadioButton radioTag;
        private TextBox txtTag;
        private CheckBox btnReadOnly;
        private Label labelRetrieval;
        private MyComboBox comboTimeMethod;
		private MyComboBox comboTimeRangeMethod;
		private MyComboBox comboTimeRangeBasis;
		private TextBox txtPercentGood;
		private GroupBox grpUOM;
		private Label lblRate;
		private MyComboBox comboRateUOM;
		private MyComboBox comboUOM;  
		private Label labelUOM;
        private RadioButton radioAttribute;
		private MyComboBox comboAttribute;
		private Label labelPIServer;
		private Label labelByTimeRange;
		private GroupBox grpRetrieval;
		private Label labelCalculationBasis;
		private Label labelMinPercentGood;
		private Label labelRelativeTime;
		private TextBox txtRelativeTime;
		private Button btnTagProperties;
		private ImageList imageList1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Font as left by InitializeComponent; SetTheDialogFont swaps in the dialog font only
		/// while the form still uses this one.
		/// </summary>
		private System.Drawing.Font mOriginalFont;

		#region Public methods

		/// <summary>
		/// Initialize the configuration form with data reference and read-only parameters.
		/// </summary>
		/// <param name="dataReference">Data reference to be configured.</param>
		/// <param name="readOnly">Render the configuration form read-only.</param>
		public PIPointDRConfig(PIPointDR dataReference, bool readOnly)
		{
			// Version detection runs once per process, reading the file version of the assembly
			// that defines the data reference's runtime type.
			if ((isAF26SDKOrGreater == -1) && (dataReference != null))
			{
				Assembly dotNetObject = dataReference.GetType().Assembly;
				AssemblyFileVersionAttribute dotNetAttribute = 
					Attribute.GetCustomAttribute(dotNetObject, typeof(AssemblyFileVersionAttribute)) 
						as AssemblyFileVersionAttribute;
				if (dotNetAttribute != null)
				{
					isAF26SDKOrGreater = new Version(dotNetAttribute.Version) >= new Version(2, 6) ? 1 : 0;
					isAF27SDKOrGreater = new Version(dotNetAttribute.Version) >= new Version(2, 7);
					isAF285SDKOrGreater = new Version(dotNetAttribute.Version) >= new Version(2, 8, 5);
				}
			}

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Captured after InitializeComponent so it holds the designer font, which
			// SetTheDialogFont compares against.
			mOriginalFont = Font;
            
            // Index 0 and index 1 refer to the image keys "properties.bmp" and "Find.bmp" that
            // InitializeComponent assigns in imageList1.
            this.btnTagProperties.ImageList = this.imageList1;
            this.btnTagProperties.ImageIndex = 0;

            this.btnTag.ImageList = this.imageList1;
            this.btnTag.ImageIndex = 1;

            m_dataReference = dataReference;
            m_readOnly = readOnly;

            // Read-only mode locks every editor, hides OK, and turns Cancel into a Close button
            // that Enter also triggers.
            if (readOnly)
            {
				comboServer.ReadOnly = true;
                this.btnServer.Enabled = false;
				comboUOM.ReadOnly = true;

                this.radioTag.Enabled = false;
                this.radioAttribute.Enabled = false;

                this.txtTag.ReadOnly = true;
                this.btnTag.Visible = false;

				this.comboAttribute.ReadOnly = true;

                this.btnReadOnly.Enabled = false;

				comboTimeMethod.ReadOnly = true;
				this.txtRelativeTime.ReadOnly = true;

				comboTimeRangeMethod.ReadOnly = true;
				comboTimeRangeBasis.ReadOnly = true;
				this.txtPercentGood.ReadOnly = true;
				comboRateUOM.ReadOnly = true;

				this.btnOK.Visible = false;
                this.btnOK.Enabled = false;
                // Moves Cancel to the midpoint of the two buttons, e.g. OK at 200 and Cancel at
                // 300 puts Cancel at 250.
                btnCancel.Left = (btnOK.Left + btnCancel.Left) / 2;
				btnCancel.Text = Resources.BTN_Close;
				this.AcceptButton = this.btnCancel;
            }

			SetDefaultRegistryKey();
		}

		#endregion

		#region Base class methods

		/// <summary>
		/// Sets the Backoffice Classic Look-and-Feel and any programmatically defined styles.
		/// </summary>
		protected void SetTheDialogFont()
		{
			if (!DesignMode)
			{
				// The dialog font is applied only when nothing has replaced the designer font
				// since construction.
				if (object.Equals(mOriginalFont, this.Font))
				{
					AFLocalization.SetDialogFont(this);
				}
				// Runs even when the font was left as it was, so scaling always follows the font
				// now in effect.
				PerformAutoScale();
				// be sure to call PerformAutoScale() if you override this method.
			}
		}

		/// <summary>
		/// Raises the <see cref="E:Load"/> event.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// set the controls for the given element
			SetTheDialogFont();
			// base.OnLoad raises Load, so PIPointDRConfig_Load fills the controls only after the
			// dialog font has been set.
			base.OnLoad(e);
			this.AutoSize = false;
		}

		/// <summary>
		/// Load handler: fills and selects the server list, the UOM combos, the attribute path
		/// list, the tag or attribute text and the retrieval combos from the stored reference.
		/// </summary>
		private void PIPointDRConfig_Load(object sender, System.EventArgs e)
		{
			// get the PI server and tag/attribute name
			string strPIServerName = m_dataReference.PIServer;
			string strTagName = m_dataReference.TagName;

			// get the available PI servers
			PIServers piservers = new PIServers();

			foreach (PIServer piserver in piservers)
			{
				this.comboServer.Items.Add(piserver.Name);
			}

			// set the PI server text
			int iIndex = this.comboServer.FindStringExact(strPIServerName, -1);

			// The stored name is first matched against listed names. If that fails, the PIServers
			// indexer may still resolve it (for example through an alias) to a listed server;
			// otherwise the raw text is kept.
			if (iIndex >= 0)
			{
				// the name matched an existing server name in the combo
				this.comboServer.SelectedIndex = iIndex;
			}
			else
			{
				// see if this is the name or alias of a valid PI server
				try
				{
					PIServer piserver = piservers[strPIServerName];
					if (piserver != null)
					{
						iIndex = this.comboServer.FindStringExact(piserver.Name, -1);
						if (iIndex >= 0)
						{
							this.comboServer.SelectedIndex = iIndex;
						}
						else
						{
							this.comboServer.Text = strPIServerName;	// will produce valid state
						}
					}
					else
					{
						this.comboServer.Text = strPIServerName;		// will produce valid state
					}
				}
				catch
				{
					this.comboServer.Text = strPIServerName;			// will produce valid state
				}
			}

			// Runs before the retrieval combos are filled, so the rate-conversion check inside it
			// sees an empty range-method combo and leaves the rate combo enabled.
			InitializeUOM();

			// set the tag and attribute names
			string[] paths = null;
			string[] primaryElementPaths = null;
			AFAttribute attr = m_dataReference.Attribute;

			if (attr != null)
			{
				// Only paths of attributes whose plug-in is named "PI Point" are offered. The
				// primary element paths are added only when the owning element is an AFEventFrame;
				// for any other element the cast passes null.
				paths = AFPath.GetAttributePaths(attr, ValidAttribute);

				primaryElementPaths = AFPath.GetEventFramePrimaryElementAttributes(
					attr.Element as AFEventFrame, ValidAttribute);
			}
            else if (m_dataReference.Template != null)
            {
                // With no attribute but a template, the list comes from attribute templates whose
                // plug-in is "PI Point".
                paths = AFPath.GetAttributePaths(m_dataReference.Template, ValidAttributeTemplate);
            }

			if (paths != null)
			{
				foreach (string s in paths)
				{
					this.comboAttribute.Items.Add(s);
				}
			}

			if (primaryElementPaths != null)
			{
				foreach (string s in primaryElementPaths)
				{
					this.comboAttribute.Items.Add(s);
				}
			}

			// is this an attribute reference or a tag reference
			if (m_dataReference.IsAttributeReference)
			{
				// Setting the text raises TextChanged, whose handler checks radioAttribute and
				// resolves the path; EnableAttribute then locks the server combo, and its resolve
				// call is skipped by the m_lastAttributeName cache.
				this.comboAttribute.Text = strTagName;
				this.radioAttribute.Checked = true;
				EnableAttribute(true);
				this.ActiveControl = this.comboAttribute;
			}
			else
			{
				// Setting the text raises txtTag_TextChanged, which also checks radioTag and
				// updates the properties button.
				this.txtTag.Text = strTagName;
				this.radioTag.Checked = true;
				this.ActiveControl = this.txtTag;
			}

            // only enable the properties button if we have a tag
            this.btnTagProperties.Enabled = (txtTag.Text.Length > 0);

			// setup the extended properties
			AddEnumerations(this.comboTimeMethod, typeof(RetrievalType));
			// AddEnumerations leaves RetrievalType.NotSupported out, so a stored NotSupported
			// matches no item and SelectTag selects the first entry in the combo's sorted order.
			SelectTag(this.comboTimeMethod, m_dataReference.TimeMethod);
			// Enablement follows the stored method, not the combo entry shown, which can differ as
			// described above.
			this.txtRelativeTime.Enabled = (m_dataReference.TimeMethod != RetrievalType.NotSupported);
			this.txtRelativeTime.Text = m_dataReference.RelativeTime;

			AddEnumerations(this.comboTimeRangeMethod, typeof(RangeRetrievalType));
			SelectTag(this.comboTimeRangeMethod, m_dataReference.TimeRangeMethod);

			AddEnumerations(this.comboTimeRangeBasis, typeof(CalculationBasis));
			SelectTag(this.comboTimeRangeBasis, m_dataReference.TimeRangeBasis);
			// These five exclusions match comboTimeRangeMethod_SelectedIndexChanged and the forced
			// TimeWeighted basis in GetValuesFromForm; change all three together.
			this.comboTimeRangeBasis.Enabled = ((m_dataReference.TimeRangeMethod != RangeRetrievalType.NotSupported) &&
				(m_dataReference.TimeRangeMethod != RangeRetrievalType.Delta) &&
				(m_dataReference.TimeRangeMethod != RangeRetrievalType.StartTime) &&
				(m_dataReference.TimeRangeMethod != RangeRetrievalType.Minimum) &&
				(m_dataReference.TimeRangeMethod != RangeRetrievalType.Maximum));

			// Formatted in the current culture because GetValuesFromForm parses it back with the
			// current culture.
			this.txtPercentGood.Text = m_dataReference.TimeRangeMinPercentGood.ToString(System.Globalization.CultureInfo.CurrentCulture);
			// Unlike the basis combo, Minimum and Maximum keep the percent-good box enabled.
			this.txtPercentGood.Enabled = ((m_dataReference.TimeRangeMethod != RangeRetrievalType.NotSupported) &&
				(m_dataReference.TimeRangeMethod != RangeRetrievalType.Delta) &&
				(m_dataReference.TimeRangeMethod != RangeRetrievalType.StartTime));

            this.btnReadOnly.Checked = m_dataReference.ReadOnly;
		}

        /// <summary>
        /// Filter for AFPath.GetAttributePaths: true only for an attribute whose data reference
        /// plug-in is named exactly "PI Point". Any exception while reading the plug-in counts as
        /// false, so that attribute is just left out of the list.
        /// </summary>
        private bool ValidAttribute(AFAttribute attribute)
        {
            try
            {
				if ((attribute != null) &&
					(attribute.DataReferencePlugIn != null) &&
					(attribute.DataReferencePlugIn.Name == "PI Point"))
                {
					return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Same filter as ValidAttribute, applied to attribute templates when the reference has a
        /// template but no attribute.
        /// </summary>
        private bool ValidAttributeTemplate(AFAttributeTemplate attribute)
        {
            try
            {
				if ((attribute != null) &&
					(attribute.DataReferencePlugIn != null) &&
					(attribute.DataReferencePlugIn.Name == "PI Point"))
                {
					return true;
                }
            }
            catch
            {
            }

            return false;
        }
		
		private static string RemoveSubstitutionStringsHelper(string strInput, string strMatch)
		{
			for (int i = strInput.IndexOf(strMatch, StringComparison.Ordinal); i >= 0; i = strInput.IndexOf(strMatch, StringComparison.Ordinal))
			{
				int r = strInput.IndexOf('%', i+1);
				if (r >= 0)
				{
					strInput = strInput.Remove(i, (1 + r - i));
				}
				else
				{
					strInput = strInput.Substring(0, i);	// remove the whole string
				}
			}

			return strInput;
		}

		private static string RemoveSubstitutionStrings(string strInput)
		{
			// first, get rid of "%@" + text + '%'

			// next, remove "%\element%" (case insensitive so "%\ELEMENT%" will match, too)

			// then, remove "%..\"

			strInput = RemoveSubstitutionStringsHelper(strInput, "%@");

			Regex expr = new Regex("%\\\\element%", RegexOptions.IgnoreCase);
			strInput = expr.Replace(strInput, string.Empty);

			strInput = RemoveSubstitutionStringsHelper(strInput, "%..\\");

			return strInput;
		}
		
		/// <summary>
		/// Resolves an attribute path through the data reference and, if the target is itself a
		/// PIPointDR, copies its server into comboServer and picks a UOM. When the target does not
		/// resolve, is not a PIPointDR, or resolving throws, both the server and UOM selections are
		/// cleared.
		/// </summary>
		private void ResolveAttribute(string attrName)
		{
			if (m_lastAttributeName != attrName)
			{
				// reset
				m_lastAttributeName = attrName;

				try
				{
					// resolve the attribute string and get the data reference
					AFAttribute attr = m_dataReference.ResolveAttributeString(attrName);

					// The type test also guards the cast below, so pidr is never null inside this
					// branch.
					if ((attr != null) && (attr.DataReference is PIPointDR))
					{
						RangeRetrievalType rangeretrieval = GetRangeRetrievalType();

						PIPointDR pidr = attr.DataReference as PIPointDR;

						this.comboServer.Text = pidr.PIServer;

						// The target's own UOM is used only when both this form's range method and
						// the target's are supported and the target's is not Count. IndexOf
						// compares whole strings, so a missing abbreviation gives -1 and clears
						// the selection.
						if ((rangeretrieval != RangeRetrievalType.NotSupported) && 
							(pidr.UOM != null) && 
							(pidr.TimeRangeMethod != RangeRetrievalType.Count) &&
							(pidr.TimeRangeMethod != RangeRetrievalType.NotSupported))
						{
							// use the UOM, assuming we have one and it's a valid unit for the attribute
							this.comboUOM.SelectedIndex = this.comboUOM.Items.IndexOf(pidr.UOM.Abbreviation);
						}
						else if ((rangeretrieval != RangeRetrievalType.NotSupported) && 
							(pidr.TimeRangeMethod != RangeRetrievalType.NotSupported))
						{
							// use the default UOM, if there is one
							if (attr.DefaultUOM != null)
							{
								// Falls back to the resolved attribute's default UOM; if the
								// form's range method is NotSupported, neither branch runs and the
								// UOM selection is left as it was.
								this.comboUOM.SelectedIndex = this.comboUOM.Items.IndexOf(attr.DefaultUOM.Abbreviation);
							}
							else
							{
								this.comboUOM.SelectedIndex = -1;
							}
						}
					}
					else
					{
						this.comboServer.SelectedIndex = -1;
						this.comboUOM.SelectedIndex = -1;
					}
				}
				catch
				{
					this.comboServer.SelectedIndex = -1;
					this.comboUOM.SelectedIndex = -1;
				}
			}
		}

		/// <summary>
		/// Switches the server and UOM controls between tag mode (enable false) and attribute mode
		/// (enable true). Each branch is guarded by comboServer.Enabled, so calling it again for
		/// the mode already shown only repeats the cached resolve.
		/// </summary>
		private void EnableAttribute(bool enable)
		{
			// need to be able to edit PI server if attribute is not fully resolved
			if ((!enable) && (!this.comboServer.Enabled) && (!m_readOnly))
			{
				// Clearing the cache makes the next switch back to attribute mode resolve the path
				// again, even if its text is unchanged.
				m_lastAttributeName = null;
				this.comboServer.Enabled = true;
				this.btnServer.Visible = true;

				// set the PI server text
				string strPIServerName = m_dataReference.PIServer;
				int iIndex = this.comboServer.FindStringExact(strPIServerName, -1);

				if (iIndex >= 0)
				{
					// the name matched an existing server name in the combo
					this.comboServer.SelectedIndex = iIndex;
				}
				else
				{
					// If the stored server is not listed, the combo gets the default server for
					// the reference's database instead.
					this.comboServer.Text = PIPointHelper.GetDefaultPIServerName(m_dataReference.Database);
				}

				this.comboUOM.ReadOnly = m_readOnly;

				// see if UOM is set
				if (0 < this.comboUOM.Items.Count)
				{
					if (m_dataReference.UOM != null)
					{
						// SetComboSelection matches by abbreviation; if that fails, index 0 is
						// chosen, which InitializeUOM filled with the Default or None label.
						if (!SetComboSelection(this.comboUOM, m_dataReference.UOM.Abbreviation))
						{
							this.comboUOM.SelectedIndex = 0;
						}
					}
					else
					{
						this.comboUOM.SelectedIndex = 0;
					}
				}
			}
			// and not be editable when the attribute is fully resolved
			else if (enable && this.comboServer.Enabled)
			{
				this.comboServer.Enabled = false;
				this.btnServer.Visible = false;

				// default the UOM to whatever the server says is valid for the attribute
				if (m_dataReference.TimeRangeMethod != RangeRetrievalType.NotSupported)
				{
					// In attribute mode the UOM stays locked only while the stored range method is
					// supported; EnableRateConversion may change ReadOnly again later.
					this.comboUOM.ReadOnly = true;
				}
			}

			// only resolve the attribute name if the radio button is checked
			if (enable)
			{
				ResolveAttribute(this.comboAttribute.Text);
			}
		}

		/// <summary>
		/// Fills comboUOM with the default UOM's class, or with every UOM in the database when
		/// there is no default, puts a Default or None label first, selects the stored UOM, then
		/// prepares the rate-of-change combo.
		/// </summary>
		private void InitializeUOM()
		{
			UOMs uoms;
			// The default UOM comes from the attribute if there is one, otherwise from the
			// template, otherwise it is null.
			UOM defaultUOM = (m_dataReference.Attribute != null) ? m_dataReference.Attribute.DefaultUOM :
				((m_dataReference.Template != null) ? m_dataReference.Template.DefaultUOM : null);
			// if we were passed a default run with it, otherwise load all.
			if (defaultUOM != null)
			{
				uoms = defaultUOM.Class.UOMs;
			}
			else
			{
				uoms = m_dataReference.SafeGetPISystem.UOMDatabase.UOMs;
			}

			// fill the combo with all UOMs in the class
			foreach (UOM uom in uoms)
			{
				this.comboUOM.Items.Add(uom.Abbreviation);
			}
			// The designer sets Sorted to true; turning it off here lets the Insert(0, ...) below
			// put the label at the top rather than in sorted order.
			this.comboUOM.Sorted = false;	// service returns sorted anyway

			// the default should appear as the first in the list
			if (defaultUOM != null)
			{
				// the Default UOM is OK, and is the first item in the combo
				this.comboUOM.Items.Insert(0, AFBackwardCompatibility.Format(Resources.Culture, Resources.LABEL_Default, defaultUOM.Abbreviation));
			}
			else
			{
				this.comboUOM.Items.Insert(0, Resources.LABEL_None);
			}

			// select an UOM
			if (0 < this.comboUOM.Items.Count)
			{
				if (m_dataReference.UOM != null)
				{
					// Abbreviations are matched exactly; if the stored UOM is not in the list,
					// index 0 (the label entry) is selected.
					if (!SetComboSelection(this.comboUOM, m_dataReference.UOM.Abbreviation))
					{
						this.comboUOM.SelectedIndex = 0;
					}
				}
				else
				{
					// for an UOM-less attribute reference, there should be a Default UOM entry and it will not be selected
					// for a reference with only the UOM configured, it may be selected because a Default UOM entry will be present
					this.comboUOM.SelectedIndex = 0;
				}
			}

			// initialize the UOM combo for "Rate of Change of Time"
			FillTimeUOMCombo(m_dataReference.SafeGetPISystem, this.comboRateUOM);
			// At this point the range-method combo is still empty, so the rate combo stays
			// visible; the later SelectTag on that combo raises SelectedIndexChanged and runs this
			// check again.
			EnableRateConversion();

			if (m_dataReference.RateConversion &&
				(m_dataReference.RateUOM != null))
			{
				// Matched by Name, not abbreviation, because FillTimeUOMCombo adds UOM names.
				SetComboSelection(this.comboRateUOM, m_dataReference.RateUOM.Name);
			}
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.ComponentModel.Component"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// components owns imageList1, so disposing it releases the button images too.
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Raises the HelpRequested event.
		/// </summary>
		/// <param name="hevent">Contains information about the help request.</param>
		protected override void OnHelpRequested(System.Windows.Forms.HelpEventArgs hevent)
		{
			if (hevent == null)
			{
				throw new ArgumentNullException("hevent");
			}

			// The newest flag is tested first because a 2.8.5 version also sets the 2.7 flag. The
			// final branch covers a 2.6 or later version and also a version that was never read
			// (-1).
			if (isAF285SDKOrGreater)
			{
				AFHelp.ShowHelpTopic("AF.chm", @"GUID-9FA38FDC-4325-4222-BBBF-926DC1183685.html");
			}
			else if (isAF27SDKOrGreater)
			{
				AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", @"GUID-9FA38FDC-4325-4222-BBBF-926DC1183685.html");
			}
			else if (isAF26SDKOrGreater == 0)
			{
				AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", @"92778.htm");
			}
			else
			{
				AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", @"GUID-E2FA4CC5-E5A3-4764-BDF6-6C6E6B10BAAB.html");
			}
			// Marks the request handled so the base form does not process it as well.
			hevent.Handled = true;
		}

		#endregion

        //Windows Form Designer generated code
        #region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PIPointDRConfig));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.labelPIServer = new System.Windows.Forms.Label();
			this.btnServer = new System.Windows.Forms.Button();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.btnTag = new System.Windows.Forms.Button();
			this.radioTag = new System.Windows.Forms.RadioButton();
			this.txtTag = new System.Windows.Forms.TextBox();
			this.btnReadOnly = new System.Windows.Forms.CheckBox();
			this.labelRetrieval = new System.Windows.Forms.Label();
			this.labelByTimeRange = new System.Windows.Forms.Label();
			this.grpRetrieval = new System.Windows.Forms.GroupBox();
			this.txtRelativeTime = new System.Windows.Forms.TextBox();
			this.labelRelativeTime = new System.Windows.Forms.Label();
			this.txtPercentGood = new System.Windows.Forms.TextBox();
			this.labelCalculationBasis = new System.Windows.Forms.Label();
			this.comboTimeRangeBasis = new MyComboBox();
			this.comboTimeMethod = new MyComboBox();
			this.comboTimeRangeMethod = new MyComboBox();
			this.labelMinPercentGood = new System.Windows.Forms.Label();
			this.grpUOM = new System.Windows.Forms.GroupBox();
			this.lblRate = new System.Windows.Forms.Label();
			this.comboRateUOM = new MyComboBox();
			this.labelUOM = new System.Windows.Forms.Label();
			this.comboUOM = new MyComboBox();
			this.radioAttribute = new System.Windows.Forms.RadioButton();
			this.btnTagProperties = new System.Windows.Forms.Button();
			this.comboAttribute = new MyComboBox();
			this.comboServer = new MyComboBox();
			this.grpRetrieval.SuspendLayout();
			this.grpUOM.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// labelPIServer
			// 
			resources.ApplyResources(this.labelPIServer, "labelPIServer");
			this.labelPIServer.Name = "labelPIServer";
			// 
			// btnServer
			// 
			resources.ApplyResources(this.btnServer, "btnServer");
			this.btnServer.ImageList = this.imageList1;
			this.btnServer.Name = "btnServer";
			this.btnServer.Click += new System.EventHandler(this.btnServer_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
			this.imageList1.Images.SetKeyName(0, "properties.bmp");
			this.imageList1.Images.SetKeyName(1, "Find.bmp");
			this.imageList1.Images.SetKeyName(2, "dots.bmp");
			// 
			// btnTag
			// 
			resources.ApplyResources(this.btnTag, "btnTag");
			this.btnTag.Name = "btnTag";
			this.btnTag.Click += new System.EventHandler(this.btnTag_Click);
			// 
			// radioTag
			// 
			resources.ApplyResources(this.radioTag, "radioTag");
			this.radioTag.Name = "radioTag";
			this.radioTag.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
			// 
			// txtTag
			// 
			resources.ApplyResources(this.txtTag, "txtTag");
			this.txtTag.Name = "txtTag";
			this.txtTag.TextChanged += new System.EventHandler(this.txtTag_TextChanged);
			// 
			// btnReadOnly
			// 
			resources.ApplyResources(this.btnReadOnly, "btnReadOnly");
			this.btnReadOnly.Name = "btnReadOnly";
			// 
			// labelRetrieval
			// 
			resources.ApplyResources(this.labelRetrieval, "labelRetrieval");
			this.labelRetrieval.Name = "labelRetrieval";
			// 
			// labelByTimeRange
			// 
			resources.ApplyResources(this.labelByTimeRange, "labelByTimeRange");
			this.labelByTimeRange.Name = "labelByTimeRange";
			// 
			// grpRetrieval
			// 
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
			// 
			// txtRelativeTime
			// 
			resources.ApplyResources(this.txtRelativeTime, "txtRelativeTime");
			this.txtRelativeTime.Name = "txtRelativeTime";
			// 
			// labelRelativeTime
			// 
			resources.ApplyResources(this.labelRelativeTime, "labelRelativeTime");
			this.labelRelativeTime.Name = "labelRelativeTime";
			// 
			// txtPercentGood
			// 
			resources.ApplyResources(this.txtPercentGood, "txtPercentGood");
			this.txtPercentGood.Name = "txtPercentGood";
			// 
			// labelCalculationBasis
			// 
			resources.ApplyResources(this.labelCalculationBasis, "labelCalculationBasis");
			this.labelCalculationBasis.Name = "labelCalculationBasis";
			// 
			// comboTimeRangeBasis
			// 
			resources.ApplyResources(this.comboTimeRangeBasis, "comboTimeRangeBasis");
			this.comboTimeRangeBasis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboTimeRangeBasis.Name = "comboTimeRangeBasis";
			this.comboTimeRangeBasis.ReadOnly = false;
			this.comboTimeRangeBasis.Sorted = true;
			this.comboTimeRangeBasis.SelectedIndexChanged += new System.EventHandler(this.comboTimeRangeBasis_SelectedIndexChanged);
			// 
			// comboTimeMethod
			// 
			resources.ApplyResources(this.comboTimeMethod, "comboTimeMethod");
			this.comboTimeMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboTimeMethod.Name = "comboTimeMethod";
			this.comboTimeMethod.ReadOnly = false;
			this.comboTimeMethod.Sorted = true;
			this.comboTimeMethod.SelectedIndexChanged += new System.EventHandler(this.comboTimeMethod_SelectedIndexChanged);
			// 
			// comboTimeRangeMethod
			// 
			resources.ApplyResources(this.comboTimeRangeMethod, "comboTimeRangeMethod");
			this.comboTimeRangeMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboTimeRangeMethod.Name = "comboTimeRangeMethod";
			this.comboTimeRangeMethod.ReadOnly = false;
			this.comboTimeRangeMethod.Sorted = true;
			this.comboTimeRangeMethod.SelectedIndexChanged += new System.EventHandler(this.comboTimeRangeMethod_SelectedIndexChanged);
			// 
			// labelMinPercentGood
			// 
			resources.ApplyResources(this.labelMinPercentGood, "labelMinPercentGood");
			this.labelMinPercentGood.Name = "labelMinPercentGood";
			// 
			// grpUOM
			// 
			resources.ApplyResources(this.grpUOM, "grpUOM");
			this.grpUOM.Controls.Add(this.lblRate);
			this.grpUOM.Controls.Add(this.comboRateUOM);
			this.grpUOM.Controls.Add(this.labelUOM);
			this.grpUOM.Controls.Add(this.comboUOM);
			this.grpUOM.Name = "grpUOM";
			this.grpUOM.TabStop = false;
			// 
			// lblRate
			// 
			resources.ApplyResources(this.lblRate, "lblRate");
			this.lblRate.Name = "lblRate";
			// 
			// comboRateUOM
			// 
			resources.ApplyResources(this.comboRateUOM, "comboRateUOM");
			this.comboRateUOM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboRateUOM.Name = "comboRateUOM";
			this.comboRateUOM.ReadOnly = false;
			this.comboRateUOM.Sorted = true;
			// 
			// labelUOM
			// 
			resources.ApplyResources(this.labelUOM, "labelUOM");
			this.labelUOM.Name = "labelUOM";
			// 
			// comboUOM
			// 
			resources.ApplyResources(this.comboUOM, "comboUOM");
			this.comboUOM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboUOM.Name = "comboUOM";
			this.comboUOM.ReadOnly = false;
			this.comboUOM.Sorted = true;
			// 
			// radioAttribute
			// 
			resources.ApplyResources(this.radioAttribute, "radioAttribute");
			this.radioAttribute.Name = "radioAttribute";
			this.radioAttribute.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
			// 
			// btnTagProperties
			// 
			resources.ApplyResources(this.btnTagProperties, "btnTagProperties");
			this.btnTagProperties.Name = "btnTagProperties";
			this.btnTagProperties.Click += new System.EventHandler(this.btnTagProperties_Click);
			// 
			// comboAttribute
			// 
			resources.ApplyResources(this.comboAttribute, "comboAttribute");
			this.comboAttribute.Name = "comboAttribute";
			this.comboAttribute.ReadOnly = false;
			this.comboAttribute.SelectedIndexChanged += new System.EventHandler(this.comboAttribute_TextChanged);
			this.comboAttribute.TextChanged += new System.EventHandler(this.comboAttribute_TextChanged);
			// 
			// comboServer
			// 
			resources.ApplyResources(this.comboServer, "comboServer");
			this.comboServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboServer.Name = "comboServer";
			this.comboServer.ReadOnly = false;
			this.comboServer.Sorted = true;
			// 
			// PIPointDRConfig
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.comboAttribute);
			this.Controls.Add(this.radioAttribute);
			this.Controls.Add(this.grpRetrieval);
			this.Controls.Add(this.btnReadOnly);
			this.Controls.Add(this.labelPIServer);
			this.Controls.Add(this.comboServer);
			this.Controls.Add(this.btnServer);
			this.Controls.Add(this.radioTag);
			this.Controls.Add(this.txtTag);
			this.Controls.Add(this.btnTag);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.grpUOM);
			this.Controls.Add(this.btnTagProperties);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PIPointDRConfig";
			this.ShowIcon = false;
			this.Load += new System.EventHandler(this.PIPointDRConfig_Load);
			this.grpRetrieval.ResumeLayout(false);
			this.grpRetrieval.PerformLayout();
			this.grpUOM.ResumeLayout(false);
			this.grpUOM.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
        #endregion

        #region Helper Methods

		/// <summary>
		/// Turns display text into an enum value by removing every space and then calling
		/// Enum.Parse case-sensitively. A null type or an empty string is returned as it is, and
		/// text that names no member makes Enum.Parse throw.
		/// </summary>
		internal static object GetDefaultString(Type type, string inStr)
		{
			// inspired from http://msdn.microsoft.com/en-us/library/42bd9bdd(VS.80).aspx

			// Parse works much better than the Convert class because some values are not just values - they are descriptions

			if ((type == null) || string.IsNullOrEmpty(inStr))
			{
				return inStr;
			}

			return Enum.Parse(type, inStr.Replace(" ", string.Empty), false);
		}

		/// <summary>
		/// Returns the Tag of the selected ComboResourceItem. The result is null when there is no
		/// selection, when the item is not a ComboResourceItem, or when the tag's runtime type is
		/// not exactly expectedType.
		/// </summary>
		internal static object GetSelectedTag(ComboBox combo, Type expectedType)
		{
			if(combo == null)
			{
				return null;
			}
			int comboIndex = combo.SelectedIndex;

			if (combo == null || comboIndex < 0 || comboIndex >= combo.Items.Count)
			{
				return null;
			}

			ComboResourceItem rsrc = combo.Items[comboIndex] as ComboResourceItem;
			object ret = null;

			if (rsrc != null)
			{
				ret = rsrc.Tag;
			}

			if ((ret != null) && (ret.GetType() != expectedType))
			{
				return null;
			}

			return ret;
		}

		/// <summary>
		/// Replaces the combo's items with one ComboResourceItem per enum value. Only
		/// RetrievalType.NotSupported is skipped, so the range-method and basis combos still offer
		/// NotSupported.
		/// </summary>
		internal static void AddEnumerations(ComboBox combo, Type type)
		{
			if (combo == null)
			{
				return;
			}

			combo.Items.Clear();

			if (type == null)
			{
				return;
			}
			
			foreach (Enum enumVal in Enum.GetValues(type))
			{
				if (!(enumVal is RetrievalType) || ((RetrievalType)enumVal) != RetrievalType.NotSupported)
				{
					ComboResourceItem rsrc = new ComboResourceItem(enumVal);
					combo.Items.Add(rsrc);
				}
			}
		}

		/// <summary>
		/// Linear search returning the first index whose ComboResourceItem equals the tag, or whose
		/// item equals it by object.Equals (for plain entries such as strings); -1 when the combo
		/// is null or nothing matches.
		/// </summary>
		internal static int FindSelectedIndex(ComboBox combo, Object tag)
		{
			if (combo == null)
			{
				return -1;
			}

			for (int i=0; i<combo.Items.Count; i++)
			{
				object obj = combo.Items[i];

				// direct object compare
				ComboResourceItem rsrc = obj as ComboResourceItem;
				if ((rsrc != null) && (rsrc.Equals(tag)))
				{
					return i;
				}

				if (object.Equals(obj, tag))
				{
					return i;
				}
			}

			// not found
			return -1;
		}
	
		/// <summary>
		/// Selects the item matching the tag, or the first item when none matches; an empty or null
		/// combo is left untouched.
		/// </summary>
		internal static void SelectTag(ComboBox combo, Object tag)
		{
			if ((combo == null) || (combo.Items.Count <= 0))
			{
				return;
			}

			int index = FindSelectedIndex(combo, tag);
			if (index >= 0)
			{
				// select what we found
				combo.SelectedIndex = index;
			}
			else
			{
				// select the first item
				combo.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Returns the ToString text of the selected item, or an empty string when the combo has no
		/// items.
		/// </summary>
		internal static string GetComboSelection(ComboBox combo)
		{
			string uomName = string.Empty;

			if (0 < combo.Items.Count)
			{
				uomName = combo.Items[combo.SelectedIndex].ToString();
			}

			return uomName;
		}

		/// <summary>
		/// Selects the item equal to the name by exact, case-sensitive string comparison. A miss
		/// sets SelectedIndex to -1, clearing the selection, and returns false.
		/// </summary>
		internal static bool SetComboSelection(ComboBox combo, string name)
		{
			bool bResult = false;

			if (0 < combo.Items.Count)
			{
				combo.SelectedIndex = combo.Items.IndexOf(name);

				// was it found?
				if (combo.SelectedIndex != -1)
				{
					bResult = true;
				}
			}

			return bResult;
		}

		/// <summary>
		/// Fills the combo with the names of every UOM in the class that contains "s" from the
		/// system's UOM database. It preselects "d" if that class has it, otherwise the seconds
		/// UOM, otherwise the first item. It returns true only if at least one name was added.
		/// </summary>
		internal static bool FillTimeUOMCombo(PISystem afsystem, ComboBox combo)
		{
			bool bResult = false;

			// get the UOM Class for Time
			UOM uomSecs = afsystem.UOMDatabase.UOMs["s"];
			if (uomSecs != null)
			{
				UOMClass uomClass = uomSecs.Class;

				if (uomClass != null)
				{
					// fill the combo with all UOMs that are Time in the class
					foreach (UOM uom in uomClass.UOMs)
					{
						combo.Items.Add(uom.Name);
					}

					if (0 < combo.Items.Count)
					{
						bResult = true;

						UOM uomDay = uomSecs.Class.UOMs["d"];
						int index = combo.FindStringExact(uomSecs.Name);
						if (uomDay != null)
						{
							// The day lookup overrides the seconds index found just above; if
							// neither name is in the combo, index stays negative and item 0 is
							// chosen below.
							index = combo.FindStringExact(uomDay.Name);
						}

						// select an UOM
						if (0 <= index)
						{
							combo.SelectedIndex = index;
						}
						else
						{
							combo.SelectedIndex = 0;
						}
					}
				}
			}

			return bResult;
		}

		#endregion

		#region Methods to get values from form

		/// <summary>
		/// Validates the form and copies its values into the data reference between
		/// SuspendConfigEvents and ResumeConfigEvents. It returns false after showing one message
		/// box if anything fails; early returns still pass through the finally block, so events are
		/// always resumed.
		/// </summary>
		private bool GetValuesFromForm()
		{
			// Records that an error message has already been shown, so a failure in
			// ResumeConfigEvents does not add a second one.
			bool bExceptionThrown = false;
			PIPoint point = null;

			try
			{
				this.m_dataReference.SuspendConfigEvents();

				// server name
				string strPIServerName = string.Empty;

				// tag name
				string strTagName = string.Empty;

				// use an attribute?
				bool bUseAttribute = this.radioAttribute.Checked;

				// for an attribute
				if (bUseAttribute)
				{
					// The blank check uses untrimmed text; whitespace-only text passes here and is
					// trimmed before the path syntax check.
					if (this.comboAttribute.Text.Length <= 0)
					{
						MessageBox.Show(this, Resources.ERR_AttributeNameCannotBeBlank, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading : 0);
						return false;
					}

					string strTemp = this.comboAttribute.Text.Trim();

					// make sure the name is valid for the DR
					if (!AFPath.IsValidPathSyntax(strTemp, m_dataReference.Attribute))
					{
						MessageBox.Show(this, Resources.ERR_AttributeNameInvalid, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading : 0);
						return false;
					}

					// make sure the delimiters are there if this is a reference
					if ((strTemp.IndexOfAny(PIPointHelper.PathDelimiters) >= 0) || (strTemp == ".."))
					{
						// Text that contains any of PIPointHelper.PathDelimiters, or is exactly
						// "..", is taken as a full path. In attribute mode the server name stays
						// empty.
						strTagName = strTemp;
					}
					else
					{
						// Example: "Temp" on a top-level attribute becomes "|Temp", while on a
						// child attribute, or with no attribute at all (template case), it becomes
						// "..|Temp".
						if ((m_dataReference.Attribute != null) && (m_dataReference.Attribute.Parent == null))
						{
							strTagName = "|" + strTemp;
						}
						else
						{
							strTagName = @"..|" + strTemp;
						}
					}
				}
				else
				{
					// server name
					strPIServerName = this.comboServer.Text;

					// tag name
					if (this.txtTag.Text.Length <= 0)
					{
						MessageBox.Show(this, Resources.ERR_TagNameCannotBeBlank, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading : 0);
						return false;
					}
					strTagName = this.txtTag.Text.Trim();
				}

				// find the tag on the server
				if ((strPIServerName != this.m_dataReference.PIServer) || (strTagName != this.m_dataReference.TagName))
				{
					try
					{
						AFAttribute attr;
						point = this.m_dataReference.ResolveTag(strPIServerName, strTagName, out attr);
					}
					catch (Exception ex)
					{
						string strError = ex.Message;
						// A failed resolve is only a warning. The default button is Cancel, which
						// refocuses the name field and aborts, while OK continues saving with
						// point still null.
						if (MessageBox.Show(this, strError, Resources.TITLE_Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2, (RightToLeft == RightToLeft.Yes) ? MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading : 0) != DialogResult.OK)
						{
							if (bUseAttribute)
							{
								this.comboAttribute.Focus();
							}
							else
							{
								this.txtTag.Focus();
							}
							return false;
						}
					}
				}

				// determine the actual retrieval types
				RetrievalType retrieveType = GetRetrievalType();
				RangeRetrievalType rangeretrieval = GetRangeRetrievalType();
				CalculationBasis calcbasis = GetCalculationBasis();

				// process the relative time
				string strRelTime = this.txtRelativeTime.Text.Trim();

				// remove the TimeRange style prefix so TimeRange types are coerced into settings for Time
                if (strRelTime.StartsWith("*", StringComparison.Ordinal))
				{
					// Example: "*-1d" is stored as "-1d".
					strRelTime = strRelTime.Substring(1);
				}

				// verify a time expression exists
				if ((retrieveType == RetrievalType.TimeRange) || (retrieveType == RetrievalType.TimeRangeOverride))
				{
					if (strRelTime.Length <= 0)
					{
						MessageBox.Show(this, Resources.ERR_RelativeTimeCannotBeBlank, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading : 0);
						this.txtRelativeTime.Focus();
						return false;
					}
				}

				// check the format if specified
				if (strRelTime.Length > 0)
				{
					try
					{
						// Attribute substitution expressions are not checked as times; any other
						// text must pass AFTime.Parse or the untrimmed original is reported as
						// invalid.
						if (!PIPointHelper.IsAttributeSubstitute(strRelTime, 0))		// index 0 (%) is already set
						{
							AFTime.Parse(strRelTime, null);
						}
					}
					catch (Exception)
					{
						string strError = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_RelativeTimeFormatInvalid, this.txtRelativeTime.Text);
						MessageBox.Show(this, strError, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading : 0);
						this.txtRelativeTime.Focus();
						return false;
					}
				}

				// check the units of measure
				if ((rangeretrieval == RangeRetrievalType.Total) ||
					(rangeretrieval == RangeRetrievalType.Count))
				{
					// Total and Count change the UOM, so the time method must be NotSupported,
					// TimeRange or TimeRangeOverride.
					if ((retrieveType != RetrievalType.NotSupported) && 
					    (retrieveType != RetrievalType.TimeRange) && 
					    (retrieveType != RetrievalType.TimeRangeOverride))
					{
						string strError = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_TimeRangeCannotBeCombinedWithTimeBecauseOfUOM, rangeretrieval.ToString());
						MessageBox.Show(this, strError, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading : 0);
						this.comboTimeMethod.Focus();
						return false;
					}
				}

				// check if the basis is supported
				if ((rangeretrieval == RangeRetrievalType.NotSupported) ||
					(rangeretrieval == RangeRetrievalType.Delta) ||
					(rangeretrieval == RangeRetrievalType.StartTime) ||
					(rangeretrieval == RangeRetrievalType.Minimum) ||
					(rangeretrieval == RangeRetrievalType.Maximum))
				{
					// not supported
					calcbasis = CalculationBasis.TimeWeighted;
				}

				// and the minimum percent of data
				double dblPercentGood = 80;
				// 80 is kept for NotSupported, Delta and StartTime. Otherwise the text is parsed
				// in the current culture and must lie between 0 and 100 inclusive, so "85,5" in a
				// comma-decimal culture gives 85.5.
				if ((rangeretrieval != RangeRetrievalType.NotSupported) &&
				(rangeretrieval != RangeRetrievalType.Delta) &&
				(rangeretrieval != RangeRetrievalType.StartTime))
				{
					try
					{
						dblPercentGood = Convert.ToDouble(this.txtPercentGood.Text, CultureInfo.CurrentCulture);
					}
					catch
					{
						MessageBox.Show(this, Resources.ERR_MinPercentGood, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading : 0);
						this.txtPercentGood.Focus();
						return false;
					}

					if ((dblPercentGood < 0.0) || (dblPercentGood > 100.0))
					{
						MessageBox.Show(this, Resources.ERR_MinPercentGood, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading : 0);
						this.txtPercentGood.Focus();
						return false;
					}
				}

				// save the UOM if it is not read-only and either
				// 1. this is an Attribute
				// 2. this is a PIPoint and the UOM has changed
				if (!SaveUOM())
				{
					return false;
				}

				// save the new tag into the DR
				try
				{
					// Properties are assigned only after every check above has passed. If one
					// assignment throws, the ones already made stay in place and the message comes
					// from the inner catch.
					this.m_dataReference.TagName = strTagName;
					this.m_dataReference.PIServer = strPIServerName;
					this.m_dataReference.TimeMethod = retrieveType;
					this.m_dataReference.RelativeTime = strRelTime;
					this.m_dataReference.TimeRangeMethod = rangeretrieval;
					this.m_dataReference.TimeRangeBasis = calcbasis;
					this.m_dataReference.TimeRangeMinPercentGood = dblPercentGood;
                    this.m_dataReference.ReadOnly = this.btnReadOnly.Checked;

					// comboRateUOM.Visible is kept by EnableRateConversion. RateConversion is on
					// only when the selected name resolves to a time UOM and the range method and
					// basis allow it; a hidden combo clears both settings.
					if (this.comboRateUOM.Visible == true)
					{
						this.m_dataReference.RateUOM = this.m_dataReference.GetTimeUOM(GetComboSelection(this.comboRateUOM));
						this.m_dataReference.RateConversion = (this.m_dataReference.RateUOM != null) && PIBaseDR.ValidRateConversion(rangeretrieval, calcbasis);
					}
					else
					{
						this.m_dataReference.RateUOM = null;
						this.m_dataReference.RateConversion = false;
					}

					this.m_dataReference.CheckDataType(point);

                    // Config is rebuilt from ConfigString after every property has been set, so it
                    // reflects the values just saved.
                    this.m_dataReference.Config = SinglePIPointConfiguration.Create(this.m_dataReference.ConfigString, this.m_dataReference.Attribute != null);
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading : 0);
					bExceptionThrown = true;
					return false;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_UnableToApplyChanges, ex.Message), Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading : 0);
				bExceptionThrown = true;
				return false;
			}
			finally
			{
				try
				{
					// Runs on every exit path; a failure here is reported only when no earlier
					// error message was shown.
					this.m_dataReference.ResumeConfigEvents();
				}
				catch (Exception ex)
				{
					if (!bExceptionThrown)
					{
						MessageBox.Show(this, AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_UnableToApplyChanges, ex.Message), Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading : 0);
						bExceptionThrown = true;
					}
				}
			}

			// True only when no exception was recorded; validation failures have already returned
			// false above.
			return !bExceptionThrown;
		}

		/// <summary>
		/// Decides whether rate-of-change conversion applies to the selected range method and
		/// basis. It shows or hides the rate combo accordingly, sets comboUOM.ReadOnly, and for
		/// Count forces the UOM text.
		/// </summary>
		private void EnableRateConversion()
		{
			if (this.m_dataReference != null)
			{
				// Stays true while the range-method combo is empty, which is the case when this
				// runs from InitializeUOM during Load.
				bool bEnable = true;

				if (0 < this.comboTimeRangeMethod.Items.Count)
				{
					RangeRetrievalType rangeretrieval = GetRangeRetrievalType();

					// if count is required, time UOM is not available for drop down
					if (0 < this.comboTimeRangeBasis.Items.Count)
					{
						CalculationBasis calcbasis = GetCalculationBasis();

						bEnable = PIBaseDR.ValidRateConversion(rangeretrieval.ToString(), calcbasis.ToString());

						// Count yields "s" for the three time-weighted bases and "count" for any
						// other basis.
						if (rangeretrieval == RangeRetrievalType.Count)
						{
							if ((calcbasis == CalculationBasis.TimeWeighted) ||
								(calcbasis == CalculationBasis.TimeWeightedDiscrete) ||
								(calcbasis == CalculationBasis.TimeWeightedContinuous))
							{
								this.comboUOM.Text = "s";
							}
							else
							{
								this.comboUOM.Text = "count";
							}
						}
					}
				}

				// The UOM combo is locked when the form is read-only, when attribute mode has no
				// valid rate conversion, or when no time UOMs were loaded.
				this.comboUOM.ReadOnly = (m_readOnly ||
										(this.radioAttribute.Checked &&
										!bEnable) ||
										(0 >= this.comboRateUOM.Items.Count));

				// enable the time selection combo
				this.comboRateUOM.Enabled = bEnable && (0 < this.comboRateUOM.Items.Count);

				// but leave hidden for non-Time UOM attributes
				this.comboRateUOM.Visible = bEnable;
				this.lblRate.Visible = this.comboRateUOM.Visible;
			}
		}

		/// <summary>
		/// Reads the time method from the selected combo item. If no item matches, the combo text
		/// is parsed with spaces removed; if the text is empty, the stored TimeMethod is returned.
		/// </summary>
		private RetrievalType GetRetrievalType()
		{
			RetrievalType retVal = RetrievalType.NotSupported;

			// PI Retrieval types
			object tag = GetSelectedTag(this.comboTimeMethod, typeof(RetrievalType));
			if (tag != null)
			{
				retVal = (RetrievalType)tag;
			}
			else
			{
				// try to see if the user typed something valid
				if (!string.IsNullOrEmpty(this.comboTimeMethod.Text))
				{
					// try to coerce the string
					retVal = (RetrievalType)GetDefaultString(m_dataReference.TimeMethod.GetType(), comboTimeMethod.Text);
				}
				else
				{
					// keep what we had before
					retVal = this.m_dataReference.TimeMethod;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Same three-step lookup as GetRetrievalType, applied to the range method; the stored
		/// TimeRangeMethod is the last fallback.
		/// </summary>
		private RangeRetrievalType GetRangeRetrievalType()
		{
			RangeRetrievalType retVal = RangeRetrievalType.NotSupported;

			// PI Retrieval types
			object tag = GetSelectedTag(this.comboTimeRangeMethod, typeof(RangeRetrievalType));
			if (tag != null)
			{
				retVal = (RangeRetrievalType)tag;
			}
			else
			{
				// try to see if the user typed something valid
				if (!string.IsNullOrEmpty(this.comboTimeRangeMethod.Text))
				{
					// try to coerce the string
					retVal = (RangeRetrievalType)GetDefaultString(m_dataReference.TimeRangeMethod.GetType(), comboTimeRangeMethod.Text);
				}
				else
				{
					// keep what we had before
					retVal = this.m_dataReference.TimeRangeMethod;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Same three-step lookup for the calculation basis; GetValuesFromForm may still replace
		/// the result with TimeWeighted for methods that take no basis.
		/// </summary>
		private CalculationBasis GetCalculationBasis()
		{
			CalculationBasis retVal = CalculationBasis.TimeWeighted;

			// PI Retrieval types
			object tag = GetSelectedTag(this.comboTimeRangeBasis, typeof(CalculationBasis));
			if (tag != null)
			{
				retVal = (CalculationBasis)tag;
			}
			else
			{
				// try to see if the user typed something valid
				if (!string.IsNullOrEmpty(this.comboTimeRangeBasis.Text))
				{
					// try to coerce the string
					retVal = (CalculationBasis)GetDefaultString(m_dataReference.TimeRangeBasis.GetType(), comboTimeRangeBasis.Text);
				}
				else
				{
					// keep what we had before
					retVal = this.m_dataReference.TimeRangeBasis;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Writes the UOM when its combo is visible: in tag mode always, in attribute mode only
		/// when the combo is editable. The combo text, label entries included, is looked up in the
		/// system's UOM database, and the property is assigned only when the result differs from
		/// the current UOM. Every path shown returns true.
		/// </summary>
		private bool SaveUOM()
		{
			if (this.comboUOM.Visible == true)
			{
				if ((!this.radioAttribute.Checked) ||
					(!this.comboUOM.ReadOnly))
				{
					UOM configUOM = this.m_dataReference.SafeGetPISystem.UOMDatabase.UOMs[this.comboUOM.Text];
					if (configUOM != m_dataReference.UOM)
					{
						this.m_dataReference.UOM = configUOM;
					}
				}
			}

			return true;
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// btnOK has DialogResult OK; resetting it to None on failure keeps the dialog open so the
		/// user can correct the input.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if (!GetValuesFromForm())
			{
				// there was a problem with getting the values from the form
				this.DialogResult = DialogResult.None;
			}
		}

        /// <summary>
        /// Shows the connections dialog, rebuilds the server list from a refreshed PIServers
        /// collection, and keeps the previous text. That text is replaced by the newly chosen
        /// server, or by the default server when it ended up empty.
        /// </summary>
        private void btnServer_Click(object sender, System.EventArgs e)
        {
            try
            {
                PIServer newserver = DialogWrapper.ShowConnectionsDialog(this);
                PIServers piservers = new PIServers();
                piservers.Refresh();

                string strPIServerOriginal = comboServer.Text;

                comboServer.BeginUpdate();
                comboServer.Items.Clear();

                foreach (PIServer piserver in piservers)
                {
					this.comboServer.Items.Add(piserver.Name);
				}

				comboServer.Text = strPIServerOriginal;							// restore the text that was there before changing the combo

                if (newserver != null)
                {
                    comboServer.Text = newserver.Name;
                }
                else if (string.IsNullOrEmpty(comboServer.Text))
                {
                    // if we lost the combo text, try to set it to the default
                    if(piservers.DefaultPIServer != null)
                    {
                        comboServer.Text = piservers.DefaultPIServer.Name;
                    }
                }

                comboServer.EndUpdate();
            }
			catch (Exception ex)
			{
                MessageBox.Show(this, ex.Message, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading : 0);
			}
		}

		/// <summary>
		/// Opens the tag search for the current server. If several points come back, the last one
		/// sets both the tag and server text, and setting the tag text also switches the form to
		/// tag mode.
		/// </summary>
		private void btnTag_Click(object sender, System.EventArgs e)
		{
			try
			{
				IList<PIPoint> piPoints = DialogWrapper.ShowTagSearch(this, this.comboServer.Text, false);
				if (piPoints != null)
				{
					foreach(PIPoint piPoint in piPoints)
					{
						this.radioTag.Checked = true;
						this.txtTag.Text = piPoint.Name;
						this.comboServer.Text = piPoint.Server.Name;
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading : 0);
			}
		}

		/// <summary>
		/// Typing a tag name switches to tag mode; the radio change calls EnableAttribute(false),
		/// which re-enables the server combo.
		/// </summary>
		private void txtTag_TextChanged(object sender, System.EventArgs e)
		{
			this.radioTag.Checked = true;

            // only enable the properties button if we have a tag
            this.btnTagProperties.Enabled = (this.txtTag.Text.Length > 0);
		}

		/// <summary>
		/// Wired to both TextChanged and SelectedIndexChanged, so one selection can arrive twice;
		/// the m_lastAttributeName cache in ResolveAttribute makes the second call do nothing.
		/// </summary>
		private void comboAttribute_TextChanged(object sender, System.EventArgs e)
		{
			this.radioAttribute.Checked = true;
			ResolveAttribute(this.comboAttribute.Text);
		}

		/// <summary>
		/// Only the relative-time box follows this combo; its text is validated on OK.
		/// </summary>
		private void comboTimeMethod_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			RetrievalType retrieveType = GetRetrievalType();
			this.txtRelativeTime.Enabled = (retrieveType != RetrievalType.NotSupported);
		}

		/// <summary>
		/// These conditions repeat the ones in PIPointDRConfig_Load; the rate-conversion state is
		/// then recomputed for the new method.
		/// </summary>
		private void comboTimeRangeMethod_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			RangeRetrievalType rangeretrieval = GetRangeRetrievalType();
			this.comboTimeRangeBasis.Enabled = ((rangeretrieval != RangeRetrievalType.NotSupported) &&
				(rangeretrieval != RangeRetrievalType.Delta) &&
				(rangeretrieval != RangeRetrievalType.StartTime) &&
				(rangeretrieval != RangeRetrievalType.Minimum) &&
				(rangeretrieval != RangeRetrievalType.Maximum));
			this.txtPercentGood.Enabled = ((rangeretrieval != RangeRetrievalType.NotSupported) &&
				(rangeretrieval != RangeRetrievalType.Delta) &&
				(rangeretrieval != RangeRetrievalType.StartTime));

			EnableRateConversion();
		}

		/// <summary>
		/// A basis change can switch rate conversion on or off and, for Count, change the forced
		/// UOM text.
		/// </summary>
		private void comboTimeRangeBasis_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			EnableRateConversion();
		}

		/// <summary>
		/// Both radios share this handler, so it runs for the radio being unchecked as well as the
		/// one being checked; EnableAttribute's guards make the repeated call harmless.
		/// </summary>
		private void radio_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableAttribute(this.radioAttribute.Checked);
		}

		/// <summary>
		/// Resolves the tag from the current server and tag text, not from the stored values, and
		/// shows the property sheet for that single point; any failure is shown as an error
		/// message.
		/// </summary>
		private void btnTagProperties_Click(object sender, System.EventArgs e)
		{
			try
			{
                // resolve the tag name to make sure we get the right one
                string strPIServerName = this.comboServer.Text;
				string strTagName = this.txtTag.Text.Trim();

				AFAttribute attr;
				PIPoint point = m_dataReference.ResolveTag(strPIServerName, strTagName, out attr);

				DialogWrapper.ShowPointPropertySheet(this, new PIPoint[] { point });
			}
			catch (Exception ex)
			{
                MessageBox.Show(this, ex.Message, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading : 0);
			}
		}
		#endregion
	}
}
