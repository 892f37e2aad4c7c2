using OSIsoft.AF.Asset.DataReference.Properties;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.AF.Asset.DataReference
{
	public partial class PIPointDRConfigTemplate : AFFormBase
	{

		/// <summary>
		/// Tri-state: -1 means the SDK version has not been read yet, then 1 or 0. The bool flags
		/// below stay false until that read succeeds. All of them are static, so the check runs
		/// once per process. If the version attribute is missing it stays -1 and is retried on each
		/// construction.
		/// </summary>
		private static int isAF24SDKOrGreater = -1;
		private static bool isAF285SDKOrGreater = false;
		private static bool isAF27SDKOrGreater = false;
		private static bool isAF26SDKOrGreater = false;
		private static bool isAF23SDKOrGreater = false;
		private static bool isAF22SDKOrGreater = false;
		#region Constructors

		public PIPointDRConfigTemplate(PIPointDR dataReference, bool readOnly)
		{
			if (dataReference == null)
				throw new ArgumentNullException("dataReference");

			// Detect the AF SDK version by reading the assembly version attribute from the data reference's assembly
			if (isAF24SDKOrGreater == -1 && dataReference != null)
			{
				System.Reflection.Assembly asm = dataReference.GetType().Assembly;
				System.Reflection.AssemblyFileVersionAttribute attribute = System.Attribute.GetCustomAttribute(asm, typeof(System.Reflection.AssemblyFileVersionAttribute)) as System.Reflection.AssemblyFileVersionAttribute;
				if (attribute != null)
				{
					isAF285SDKOrGreater = new Version(attribute.Version) >= new Version(2, 8, 5);
					isAF27SDKOrGreater = new Version(attribute.Version) >= new Version(2, 7);
					isAF26SDKOrGreater = new Version(attribute.Version) >= new Version(2, 6);
					isAF24SDKOrGreater = new Version(attribute.Version) >= new Version(2, 4) ? 1 : 0;
					isAF23SDKOrGreater = new Version(attribute.Version) >= new Version(2, 3);
					isAF22SDKOrGreater = new Version(attribute.Version) >= new Version(2, 2);
				}
			}

			InitializeComponent();

			// SetTheDialogFont compares against this to tell whether the font was changed after
			// construction.
			_originalFont = this.Font;

			// Setting up these properties in a text box through the designer
			// would result in values being reset on hovering.
			btnTag.ImageList = this.imageList1;
			// Index 1 is "Find.bmp" in imageList1.
			btnTag.ImageIndex = 1;

			// DevDiv 190561: PI Point DR editor: Happens when you push the upper right X close button. [2007/01/12]
			// In ACE Alpha2 release it appears the changes in ACE controls produce instances where the text is saved as
			// null instead of string.Empty causing an exception (item with matching key not found) when the text is read from
			// the control.
			editControlWithCompletionAidTag.Text = "";

			drPreview.CaptureConfiguration += new EventHandler<OSIsoft.AF.Asset.DataReference.CaptureTemplateConfigurationEventArgs>(DrPreview_CaptureConfiguration);
			drPreview.PreviewConfigString += new EventHandler<OSIsoft.AF.Asset.DataReference.PreviewConfigStringEventArgs>(DrPreview_PreviewConfiguration);
			drPreview.PreviewValue += new EventHandler<OSIsoft.AF.Asset.DataReference.PreviewValueEventArgs>(DrPreview_Value);

			_dataReference = dataReference;
			_savedConfig = dataReference.Config; // May be null if the attribute doesn't have a DR
			m_readOnly = readOnly;

			if (readOnly)
			{
				comboServer.ReadOnly = true; // Not using btnServer.Enabled here to make it match how it looks when comboServer.Enabled=false.
				btnServer.Enabled = false;   // Disables the default button action during the readonly mode.
				comboUOM.ReadOnly = true;
				radioTag.Enabled = false;
				radioAttribute.Enabled = false;
				editControlWithCompletionAidTag.Editing = true;
				btnTag.Visible = false;
				btnAutoCreate.Enabled = false;
				comboAttribute.ReadOnly = true;
				btnReadOnly.Enabled = false;
				comboTimeMethod.ReadOnly = true;
				txtRelativeTime.ReadOnly = true;
				comboTimeRangeMethod.ReadOnly = true;
				comboTimeRangeBasis.ReadOnly = true;
				txtPercentGood.ReadOnly = true;
				comboRateUOM.ReadOnly = true;

				btnAutoCreate.Enabled = false;
				btnSettings.Enabled = false;
				txtSettings.ReadOnly = true;

				// Change cancel button's text to Close and move the buttons to be adjacent.
				// Hide and disable OK since user will never need it.
				btnOK.Visible = false;
				btnOK.Enabled = false;
				// Centres Cancel between the two old positions: with OK at 300 and Cancel at 390
				// it moves to 345.
				btnCancel.Left = (btnOK.Left + btnCancel.Left) / 2;
				btnCancel.Text = Resources.BTN_Close;

				// OK is hidden and disabled, so Enter is routed to Cancel, which now reads Close.
				AcceptButton = btnCancel;
			}

			foreach (Control control in editControlWithCompletionAidTag.Controls)
			{
				_evwcaTextBox tb = control as _evwcaTextBox;
				if (tb != null)
				{
					// It makes it hard to spot where a DR is within the cell so
					// we use the auto size of the evwca textbox and add it to the width
					tb.Auto_Size = false;
					tb.BorderStyle = BorderStyle.None;
					if (isAF27SDKOrGreater)
					{
						// The default size of the text box is configured to match a standard DPI of 96x96.
						// Resize the text box to be equal to its default appearance at the current DPI setting.
						using (Image image = new Bitmap(1, 1))
						{
							Graphics image_graphics = Graphics.FromImage(image);
							// At 144 DPI the ratio is 1.5, so the box grows by floor(4.5) = 4
							// pixels and shrinks by floor(7.5) = 7. At 96 DPI this gives the same
							// +3 and -5 as the else branch.
							float autoScaleRatio = ((float)image_graphics.DpiX / 96.0F);
							tb.Size = new System.Drawing.Size(tb.Width + (int)Math.Floor(autoScaleRatio * 3.0F), tb.Height - (int)Math.Floor(autoScaleRatio * 5.0F));
						}
					}
					else
					{
						tb.Size = new System.Drawing.Size(tb.Width + 3, tb.Height - 5);
					}
				}
			}

			// Add the custom substitution values to the context menu via our new extensibility method
			ContextMenu extender = editControlWithCompletionAidTag.HelpMenu;

			MenuItem defaultMenu = extender.MenuItems.Add(Resources.MENU_RestoreDefaultValue);
			defaultMenu.Click += new EventHandler(menuItemDefault_Click);

			MenuItem substituteMenu = extender.MenuItems.Add(Resources.MENU_SubstituteValues);
			AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteServer, new EventHandler(menuItem_Click));
			AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteDatabase, new EventHandler(menuItem_Click));

			// Choose the menu items that apply to the type of object
			// Note, the order that we check these matters because when checking the Event Frame we need to exclude
			// other, more specific element types that derive from Event Frame.
			if (IsPartOfTransfer(dataReference) && isAF22SDKOrGreater)
			{
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteElement, new EventHandler(menuItem_Click));
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteElementID, new EventHandler(menuItem_Click));
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteElementDescription, new EventHandler(menuItem_Click));

				// These were introduced in 2.3 so we only add them to the menu when we roll up to a newer version of the SDK
				if (isAF23SDKOrGreater)
				{
					AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteSource, new EventHandler(menuItem_Click));
					AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteDestination, new EventHandler(menuItem_Click));
				}
			}
			else if (IsPartOfEventFrame(dataReference) && isAF22SDKOrGreater)
			{
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteEventFrame, new EventHandler(menuItem_Click));
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteEventFrameID, new EventHandler(menuItem_Click));
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteParentEventFrame, new EventHandler(menuItem_Click));
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteRootEventFrame, new EventHandler(menuItem_Click));
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteEventFrameDescription, new EventHandler(menuItem_Click));
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteElement, new EventHandler(menuItem_Click));
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteElementID, new EventHandler(menuItem_Click));
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteParentElement, new EventHandler(menuItem_Click));
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteRootElement, new EventHandler(menuItem_Click));
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteElementDescription, new EventHandler(menuItem_Click));
			}
			else
			{
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteElement, new EventHandler(menuItem_Click));
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteElementID, new EventHandler(menuItem_Click));
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteParentElement, new EventHandler(menuItem_Click));
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteRootElement, new EventHandler(menuItem_Click));
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteElementDescription, new EventHandler(menuItem_Click));
			}

			AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteAttribute, new EventHandler(menuItem_Click));
			AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteAttributeID, new EventHandler(menuItem_Click));
			AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteParentAttribute, new EventHandler(menuItem_Click));
			AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteDescription, new EventHandler(menuItem_Click));

			// AF 2.4.0.0 or later, and
			// this is an attribute reference and there is a template, add "Template" item to the context menu.
			if (isAF24SDKOrGreater == 1 && dataReference != null &&
				(dataReference.Template != null ||
				(dataReference.Attribute != null && dataReference.Attribute.Template != null)))
			{
				AddSubMenuItem(substituteMenu, Resources.MENU_SubstituteTemplate, new EventHandler(menuItem_Click));
			}

			if (dataReference.Template != null)
			{
				// Retrieve the attributes that are available to this DR so we can fill the autocomplete
				string[] attributes = null;

				// If instantiated, use the retrieval method that also includes intra-element AF references
				if (dataReference != null && dataReference.Attribute != null)
				{
					attributes = AFPath.GetAttributePaths(dataReference.Attribute, new AFPath.ValidAttributeDelegate(ValidAttribute));
				}
				// otherwise if this is a template, use the retrieval method that works on templates
				else if (dataReference != null && dataReference.Template != null)
				{
					attributes = AFPath.GetAttributePaths(dataReference.Template, new AFPath.ValidAttributeTemplateDelegate(ValidAttributeTemplate));
				}

				if (attributes != null && attributes.Length > 0)
				{
					MenuItem childAttributesMenu = extender.MenuItems.Add(Resources.MENU_AttributeValues);

					foreach (String attribute in attributes)
					{
						// Add the path, but do not add it if it is part of the template because
						// the code granularity is not high enough to calculate "parent" against
						// a template and still arrive at the discrete attribute.  It does add the
						// attribute if it is contained within the template (like from a sibling)
						// but that is low enough probability that we will take the trade off
						if (attribute != dataReference.Template.Name)
							AddSubMenuItem(childAttributesMenu, "%@" + attribute + "%", new EventHandler(menuItem_Click));
					}
				}
			}

			// A new submenu for related attribute value examples
			MenuItem relatedAttributeValueMenu = extender.MenuItems.Add(Resources.MENU_RelatedAttributeValues);
			AddSubMenuItem(relatedAttributeValueMenu, Resources.MENU_RelatedAttributeExample1, new EventHandler(menuItem_Click));
			AddSubMenuItem(relatedAttributeValueMenu, Resources.MENU_RelatedAttributeExample2, new EventHandler(menuItem_Click));
			AddSubMenuItem(relatedAttributeValueMenu, Resources.MENU_RelatedAttributeExample3, new EventHandler(menuItem_Click));
			AddSubMenuItem(relatedAttributeValueMenu, Resources.MENU_RelatedAttributeExample4, new EventHandler(menuItem_Click));
			AddSubMenuItem(relatedAttributeValueMenu, Resources.MENU_RelatedAttributeExample5, new EventHandler(menuItem_Click));
			AddSubMenuItem(relatedAttributeValueMenu, Resources.MENU_RelatedAttributeExample6, new EventHandler(menuItem_Click));

			// If Template or its ElementTemplate is null, the comparison is with null and the item
			// is not added. Only an exact AFEventFrame instance type matches.
			if (dataReference.Template?.ElementTemplate?.InstanceType == typeof(AF.EventFrame.AFEventFrame))
			{
				AddSubMenuItem(relatedAttributeValueMenu, Resources.MENU_PrimaryElementAttributeExample, new EventHandler(menuItem_Click));
			}

			// Document the new "Related" wildcard option and new typed wildcards
			AddSubMenuItem(relatedAttributeValueMenu, Resources.MENU_Search, new EventHandler(menuSearch_Click));

			// Set the registry key for the files to be opened for help.
			SetDefaultRegistryKey();
		}

		/// <summary>
		/// Preview uses the lenient path, so an incomplete form can still be previewed. On failure
		/// only ErrorMessage is set.
		/// </summary>
		private void DrPreview_CaptureConfiguration(object sender, CaptureTemplateConfigurationEventArgs e)
		{
			SinglePIPointConfiguration configuration;
			Control errorControl;
			string errorMessage;
			if (GetValuesFromForm(false, out configuration, out errorMessage, out errorControl))
				e.ConfigurationToPreview = configuration;
			else
				e.ErrorMessage = errorMessage;
		}

		/// <summary>
		/// The example attribute must use this data reference type and take its reference from the
		/// template; otherwise a message is set and nothing is resolved. Resolution exceptions
		/// become the message.
		/// </summary>
		private void DrPreview_PreviewConfiguration(object sender, PreviewConfigStringEventArgs e)
		{
			PIPointDR dr = e.ExampleAttribute.DataReference as PIPointDR;
			if (dr == null)
			{
				e.ErrorMessage = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_Not_PI_Point_DR);
			}
			else if (!e.ExampleAttribute.IsDataReferenceDefinedByTemplate)
			{
				e.ErrorMessage = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_AttributeDRNotDefinedByTemplate);
			}
			else
			{
				try
				{
					SinglePIPointConfiguration configuration = (SinglePIPointConfiguration)e.ConfigurationToPreview;
					var resolvedConfiguration = SinglePIPointResolvedConfiguration.Resolve(dr, configuration);
					e.ConfigString = resolvedConfiguration.Configuration.GetConfigString(dr, forDisplay: true);
					e.ResolvedConfigurationToEvaluate = resolvedConfiguration;
				}
				catch (Exception ex)
				{
					e.ErrorMessage = ex.Message;
				}
			}
		}

		private void DrPreview_Value(object sender, PreviewValueEventArgs e)
		{
			// Without a resolved configuration there is nothing to evaluate, so no value is
			// produced.
			if (e.ResolvedConfigurationToEvaluate == null)
				return;
			try
			{
				SinglePIPointResolvedConfiguration resolvedConfiguration = (SinglePIPointResolvedConfiguration)e.ResolvedConfigurationToEvaluate;
				e.PreviewValue = _dataReference.GetValueInternal((object)null, null, resolvedConfiguration);
				// The returned value is labelled with the resolved configuration's UOM.
				e.PreviewValue.UOM = resolvedConfiguration.UOM;
			}
			catch (Exception ex)
			{
				// Because the Preview Control controls UOM conversion on the returned value, we cannot rely on a Units.NotEnabled
				// error to show in the UOM combo, so we do so here.
				e.PreviewValue = new AFValue(ex, AF.Time.AFTime.MinValue);
			}
		}

		private MenuItem AddSubMenuItem(MenuItem menu, string text, EventHandler menu_Click)
		{
			MenuItem menuItem = menu.MenuItems.Add(text);
			// Each item gets a new delegate to the given handler's Invoke, so every item calls the
			// same handler with itself as sender.
			menuItem.Click += menu_Click.Invoke;
			return menuItem;
		}

		private void menuItemDefault_Click(object sender, EventArgs e)
		{
			editControlWithCompletionAidTag.Text = Resources.TEXT_DefaultTemplateConfig;
		}

		private void menuItem_Click(object sender, EventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;

			// DevDiv 190561: PI Point DR editor: Happens when you push the upper right X close button. [2007/01/12]
			if (editControlWithCompletionAidTag.Text == Resources.TEXT_DefaultTemplateConfig)
				editControlWithCompletionAidTag.Text = "";

			editControlWithCompletionAidTag.InsertText(menuItem.Text);
		}

		private void menuSearch_Click(object sender, EventArgs e)
		{
			AFAttribute output = DoAttributeSearch(this, _dataReference);

			if (output != null)
			{
				AFAttribute attribute = _dataReference.Attribute;
				string configString = string.Empty;

				// If there is no configured path, or the is a match for the element
				// of the DR giving back the PE or Template info for the matched attribute
				if (attribute != null && output.Element == attribute.Element)
					// Preceding | with PE or Template path info
					configString = "|" + output.GetPath(attribute.Element);
				else if (attribute != null)
					configString = output.GetPath(attribute);
				// If there is a _template (we are configuring at the template level
				// by the above checks) give back the path relative to the root of the
				// template
				else if (_dataReference.Template != null)
					configString = output.GetPath(_dataReference.Template);
				// Otherwise give back the fully qualified path to the attribute
				else
					configString = output.GetPath();

				// The result replaces the whole tag text as one "%@path%" substitution, whereas
				// menu items insert at the caret.
				if (!string.IsNullOrEmpty(configString))
				{
					configString = "%@" + configString + "%";
					editControlWithCompletionAidTag.Text = configString;
				}
			}
		}

		/// <summary>
		/// Returns only the first selected attribute. It returns null when the search is cancelled,
		/// when it fails (after showing the error) or when there is no data reference. The dialog
		/// is disposed on every path.
		/// </summary>
		private static AFAttribute DoAttributeSearch(IWin32Window owner, AFDataReference dataReference)
		{
			AttributeSearchDialog dialog = null;

			try
			{
				dialog = new AttributeSearchDialog();

				if (dataReference != null)
				{
					dialog.PISystem = dataReference.PISystem;
					dialog.Database = dataReference.Database;

					DialogResult result = dialog.ShowDialog();

					if (result == DialogResult.OK)
					{
						AFAttributeList attributes = dialog.Attributes;
						AFAttribute attribute = null;

						if (attributes != null && attributes.Count > 0)
							attribute = attributes[0];

						return attribute;
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(owner, ex.Message, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				if (dialog != null)
				{
					dialog.Dispose();
				}
			}

			return null;
		}

		// The "Substitute Transfer X" menu items apply to Transfer event frames; other event frames
		// use the event frame substitution values.
		private static bool IsPartOfTransfer(AFDataReference dataReference)
		{
			// Instantiated DR case
			if (dataReference.Attribute != null)
				return dataReference.Attribute.Element is AF.EventFrame.AFTransfer;
			// Template DR case
			else if (dataReference.Template != null
				&& dataReference.Template.ElementTemplate != null
				&& dataReference.Template.ElementTemplate.InstanceType == typeof(AF.EventFrame.AFTransfer))
				return true;
			// Reached when neither an attribute nor a template is set, or when the template's
			// instance type is not exactly AFTransfer.
			return false;
		}

		/// <summary>
		/// Instantiated references count only for event frames that are neither transfers nor
		/// cases.
		/// </summary>
		private static bool IsPartOfEventFrame(AFDataReference dataReference)
		{
			// Instantiated DR case
			if (dataReference.Attribute != null)
				return dataReference.Attribute.Element is AF.EventFrame.AFEventFrame &&
					!(dataReference.Attribute.Element is AF.EventFrame.AFTransfer) &&
					!(dataReference.Attribute.Element is OSIsoft.AF.Analysis.AFCase);
			// Template DR case
			else if (dataReference.Template != null
				&& dataReference.Template.ElementTemplate != null
				&& dataReference.Template.ElementTemplate.InstanceType == typeof(AF.EventFrame.AFEventFrame))
				return true;
			// Reached when the template's instance type is not exactly AFEventFrame, so templates
			// for transfers or cases land here.
			return false;
		}


		#endregion Constructors

		#region Fields (2)

		private const string ksAttributeDelimiter = "|";
		private PIPointDR _dataReference;
		private bool m_readOnly;
		private readonly PIPointConfiguration _savedConfig;
		private System.Drawing.Font _originalFont;

		#endregion Fields

		#region Methods (17)

		protected void SetTheDialogFont()
		{
			if (DesignMode == false)
			{
				// The dialog font is applied only while the font is still the one captured after
				// InitializeComponent, so a font set by the caller is kept. Auto-scaling runs
				// either way.
				if (Object.Equals(_originalFont, this.Font))
					AFLocalization.SetDialogFont(this);
				this.PerformAutoScale();
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			SetTheDialogFont();
			base.OnLoad(e);

			// DevDiv 221747: Units Editor - Autosize / Sizable
			this.AutoSize = false;
		}

		private void PIPointDRConfig_Load(object sender, EventArgs e)
		{
			// Server selection order: an exact list match, then "%Server%" for an empty name, then
			// a lookup through the server collection, and finally the saved text unchanged.
			SinglePIPointConfiguration configBeingEdited = _dataReference.SinglePIPointConfiguration;
			string savedPIServerName = _dataReference.PIServer;// A value in savedConfig may actually be a substitution string.
			string savedTagName = configBeingEdited.TagName;// A value in savedConfig may actually be a substitution string.

			comboServer.Items.Add("%Server%"); // A server value can be resolved to a local variable
			PIServers servers = null;
			try
			{
				// servers stays null if this throws; the lookup further down checks for that.
				servers = new PIServers(); // Will not be connected during a destructive refresh.
				foreach (PIServer server in servers)
				{
					comboServer.Items.Add(server.Name);
				}
			}
			catch
			{
				// Ignore if there is no default server set or if the default server could not be resolved.
			}
			int index = comboServer.FindStringExact(savedPIServerName);
			if (0 <= index)
			{
				comboServer.SelectedIndex = index;
			}
			else if ((savedPIServerName == null) || (savedPIServerName.Length == 0))
			{
				comboServer.Text = "%Server%";
			}
			else
			{
				try
				{
					// The collection lookup may return a server whose Name differs from the saved
					// text. That name is selected if it is listed; otherwise the saved text is
					// shown as is.
					PIServer server = ((servers == null) ? null : servers[savedPIServerName]);
					if (server != null)
					{
						index = comboServer.FindStringExact(server.Name);
						if (0 <= index)
						{
							comboServer.SelectedIndex = index;
						}
						else
						{
							comboServer.Text = savedPIServerName;
						}
					}
					else
					{
						comboServer.Text = savedPIServerName;
					}
				}
				catch
				{
					comboServer.Text = savedPIServerName;
				}
			}

			InitializeUOM(); // Need to specify UOM order before calling setComboSelection.

			//
			//Add all the attribute names (in Template DR mode) of this database for the possiblility of
			//using a BDR "related attribute" that may point to a DR like the "attributeValue.PiPoint.xyz"
			//related attribute that would be generated when creating an "Auto Create DR" Template.
			//
			//We specifically DON'T check the referencing type of the attributes.  Users are free to
			//configure any targeting they want. In the worst case the configuration will be invalid
			//for that particular attribute, because the referencing options are different per one.
			//
			//This is of course just a list of reccommended possible sources so the Custom Entry
			//is "ON" by default since this is a combobox.  You "can" free-text it with anything
			//you want.
			//
			string[] attributeNames = null;
			string[] primaryElementAttributeNames = null;

			if (_dataReference.Template != null)
			{
				// Get attributes from Element or subelemnt context within the AF Model
				if (_dataReference.Attribute is AFAttribute attribute)
				{
					// If instantiated, use the retrieval method that also includes intra-element AF references
					attributeNames = AFPath.GetAttributePaths(attribute, new AFPath.ValidAttributeDelegate(ValidAttribute));
					// Event Frames have ability to rollup to attribute values in Primary Referenced Element, so add those, if any.
					primaryElementAttributeNames = AFPath.GetEventFramePrimaryElementAttributes(attribute.Element as AF.EventFrame.AFEventFrame, new AFPath.ValidAttributeDelegate(ValidAttribute));
				}
				// Get attributes within a template context
				else if (_dataReference.Template != null) // Object is still from a template
				{
					// If this is a template, use the retrieval method that works on template
					// Note that output from this method is as if it were relative to an element
					// based containing the template so we anticipate and manage cases where someone
					// may be configuring a "sub-element" template later on
					attributeNames = AFPath.GetAttributePaths(_dataReference.Template, new AFPath.ValidAttributeTemplateDelegate(ValidAttributeTemplate));
				}

				if (attributeNames != null)
				{
					foreach (string attribName in attributeNames)
					{
						comboAttribute.Items.Add(attribName);
					}
				}

				if (primaryElementAttributeNames != null)
				{
					foreach (string attribName in primaryElementAttributeNames)
					{
						comboAttribute.Items.Add(attribName);
					}
				}
			}

			//
			// Setup the Step 2: Configuration fields based on the values of the current configuration.
			//
			if (_dataReference.IsAttributeReference)
			{
				comboAttribute.Text = savedTagName;
				radioAttribute.Checked = true;
				EnableAttribute(true);
				// Helper function to auto-select the textbox to "attention" the form
				this.ActiveControl = comboAttribute;
			}
			else
			{
				editControlWithCompletionAidTag.Text = savedTagName; // Clears the combo dropdown.
				radioTag.Checked = true;
				// Helper function to auto-select the textbox to "attention" the form
				this.ActiveControl = comboServer;
				// Focus moves three tab stops forward from comboServer. SendKeys only queues the
				// keys, so they are processed after Load returns, and where focus lands depends on
				// the designer's tab order.
				SendKeys.Send("{TAB}");
				SendKeys.Send("{TAB}");
				SendKeys.Send("{TAB}");
			}
			btnAutoCreate.Enabled = radioTag.Checked;

			//
			// Specific properties in the "Step:2 Configuration" group
			//
			InitializeAutoCreate();

			// SelectTag raises the combo's SelectedIndexChanged, which sets the enabled state, but
			// only when the index actually changes. The explicit assignments below set the same
			// state so it is right either way.
			PIPointDRConfig.AddEnumerations(comboTimeMethod, typeof(RetrievalType));
			PIPointDRConfig.SelectTag(comboTimeMethod, configBeingEdited.TimeMethod);// Enable/disable etc. handled by event handler.
			txtRelativeTime.Enabled = ((configBeingEdited.TimeMethod == RetrievalType.NotSupported) ? false : true);
			txtRelativeTime.Text = configBeingEdited.RelativeTimeConfigString;

			PIPointDRConfig.AddEnumerations(comboTimeRangeMethod, typeof(RangeRetrievalType));
			PIPointDRConfig.SelectTag(comboTimeRangeMethod, configBeingEdited.TimeRangeMethod);// Handles enabling other controls.
			PIPointDRConfig.AddEnumerations(comboTimeRangeBasis, typeof(CalculationBasis));
			PIPointDRConfig.SelectTag(comboTimeRangeBasis, configBeingEdited.TimeRangeBasis);
			// The five methods that disable the basis here must match
			// comboTimeRangeMethod_SelectedIndexChanged and the forced TimeWeighted basis in
			// GetValuesFromForm.
			comboTimeRangeBasis.Enabled = (
				(configBeingEdited.TimeRangeMethod == RangeRetrievalType.NotSupported)
				|| (configBeingEdited.TimeRangeMethod == RangeRetrievalType.Delta)
				|| (configBeingEdited.TimeRangeMethod == RangeRetrievalType.StartTime)
				|| (configBeingEdited.TimeRangeMethod == RangeRetrievalType.Minimum)
				|| (configBeingEdited.TimeRangeMethod == RangeRetrievalType.Maximum)) ? false : true;
			// Shown in the culture that GetValuesFromForm parses it with.
			txtPercentGood.Text = configBeingEdited.TimeRangeMinPercentGood.ToString(System.Globalization.CultureInfo.CurrentCulture);
			// Percent good is disabled for a shorter list (NotSupported, Delta, StartTime) than
			// the basis. Keep it in step with the handler and with the 80 percent default in
			// GetValuesFromForm.
			txtPercentGood.Enabled = (
				(configBeingEdited.TimeRangeMethod == RangeRetrievalType.NotSupported)
				|| (configBeingEdited.TimeRangeMethod == RangeRetrievalType.Delta)
				|| (configBeingEdited.TimeRangeMethod == RangeRetrievalType.StartTime)) ? false : true;
			btnReadOnly.Checked = _dataReference.ReadOnly;

			//
			// Preview and Evaluation setup
			//

			// Send the DR off to the Preview area for setup.
			drPreview.Initialize(_dataReference);
		}

		// Validate that the attribute has a PI Point data reference
		private bool ValidAttribute(AFAttribute attribute)
		{
			try
			{
				// A reference counts only when its plug-in name is exactly "PI Point". Any
				// exception while reading the plug-in is treated as not valid.
				if (attribute != null && attribute.DataReferencePlugIn != null && attribute.DataReferencePlugIn.Name == "PI Point")
					return true;
			}
			catch
			{
			}
			return false;
		}

		// Validate that the attribute template has a PI Point data reference
		private bool ValidAttributeTemplate(AFAttributeTemplate attribute)
		{
			try
			{
				if (attribute != null && attribute.DataReferencePlugIn != null && attribute.DataReferencePlugIn.Name == "PI Point")
					return true;
			}
			catch
			{
			}
			return false;
		}

		private static string RemoveSubstitutionStringsHelper(string strInput, string strMatch)
		{
			// find the first instance
			int idx = strInput.IndexOf(strMatch, StringComparison.Ordinal);

			while (idx >= 0)
			{
				// find the closing % (should have been validated in CheckForAttributeSubstitution function but just to be safe)
				int idx2 = strInput.IndexOf('%', idx + 1);
				if (idx2 >= 0)
				{
					// remove the substitution string
					strInput = strInput.Remove(idx, 1 + idx2 - idx);
				}
				else
				{
					// We found an unclosed attribute name, so we'll just remove the rest of the string
					strInput = strInput.Substring(0, idx);
				}

				// find the next instance
				idx = strInput.IndexOf(strMatch, StringComparison.Ordinal);
			}

			return strInput;
		}

		private static string RemoveSubstitutionStrings(string strInput)
		{
			// Remove %@
			strInput = RemoveSubstitutionStringsHelper(strInput, "%@");

			// Remove %\Element% - since it is case insensitive, we'll use regex.
			strInput = System.Text.RegularExpressions.Regex.Replace(strInput, @"%\\element%", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			// Remove %..\ for example %..\Path|Attribute%
			strInput = RemoveSubstitutionStringsHelper(strInput, @"%..\");

			return strInput;
		}

		/// <summary>
		/// comboServer.Enabled doubles as the mode flag. The tag branch runs only when leaving
		/// attribute mode, and the attribute branch only when leaving tag mode, so repeated calls
		/// with the same argument change nothing but the auto-create line at the end. In read-only
		/// mode the tag branch never runs.
		/// </summary>
		private void EnableAttribute(bool enable)
		{
			if ((enable == false) && (comboServer.Enabled == false) && (!m_readOnly))
			{
				// Set up for DR config. PI Server is a tag property.
				comboServer.Enabled = true;
				btnServer.Visible = true;

				string savedPIServerName = _dataReference.PIServer; // A value in savedConfig may actually be a substitution string.
				int index = comboServer.FindStringExact(savedPIServerName);

				if (0 <= index)
				{
					comboServer.SelectedIndex = index;
				}
				else if ((savedPIServerName == null) || (savedPIServerName.Length == 0))
				{
					comboServer.Text = "%Server%";
				}
				else
				{
					// DevDiv180937: Default Server isn't respected when changing between local and remote modes
					comboServer.Text = PIPointHelper.GetDefaultPIServerName(_dataReference.Database);
				}

				comboUOM.ReadOnly = m_readOnly;
				if (0 < comboUOM.Items.Count)
					if (_dataReference.UOM != null) // Can be null for Text or Blob DRs.
					{
						if (!PIPointDRConfig.SetComboSelection(comboUOM, _dataReference.UOM.Abbreviation))
							comboUOM.SelectedIndex = 0;
					}
					else
					{
						comboUOM.SelectedIndex = 0; // Set the combobox to blank
					}
			}
			else if ((enable == true) && (comboServer.Enabled == true))
			{
				// Set up for Attribute config.
				// Set AF attribute properties.
				// Transfer the PI Tag/DR properties to the AF attribute.
				comboServer.Enabled = false;
				btnServer.Visible = false;

				// This is decided from the saved TimeRangeMethod on the data reference, not from
				// comboTimeRangeMethod. With any method other than Total the UOM is locked and,
				// unless the dialog is read-only, cleared.
				if (_dataReference.TimeRangeMethod != RangeRetrievalType.Total)
				{
					comboUOM.ReadOnly = true;
					if (m_readOnly == false)
						comboUOM.SelectedIndex = -1;
				}
			}

			if (m_readOnly == false)
				btnAutoCreate.Enabled = radioTag.Checked; // AutoCreate only relavent to PI Tags.
		}

		/// <summary>
		/// Setting btnAutoCreate.Checked from false to true fires btnAutoCreate_CheckedChanged
		/// first, which may write a default pointtype string and check radioTag. The next line then
		/// overwrites the text with the saved auto-create string.
		/// </summary>
		private void InitializeAutoCreate()
		{
			btnAutoCreate.Checked = !string.IsNullOrEmpty(_dataReference.AutoCreate);
			txtSettings.Text = _dataReference.AutoCreate;
			txtSettings.Enabled = !string.IsNullOrEmpty(_dataReference.AutoCreate);
			btnSettings.Enabled = !string.IsNullOrEmpty(_dataReference.AutoCreate);
		}

		/// <summary>
		/// _dataReference.Template is dereferenced without a check, so it must be non-null. With a
		/// default UOM, only units of that UOM's class are listed.
		/// </summary>
		private void InitializeUOM()
		{
			UnitsOfMeasure.UOMs uoms;

			if (_dataReference.Template.DefaultUOM != null)
				uoms = _dataReference.Template.DefaultUOM.Class.UOMs;
			else
				uoms = _dataReference.SafeGetPISystem.UOMDatabase.UOMs;

			foreach (UnitsOfMeasure.UOM uom in uoms)
			{
				comboUOM.Items.Add(uom.Abbreviation);
			}

			// Sorted is turned off before the insert so the Default or None label stays at index
			// 0, which later code uses as the blank choice. The units already added keep their
			// sorted order.
			comboUOM.Sorted = false;
			if (_dataReference.Template.DefaultUOM != null)
				comboUOM.Items.Insert(0, AFBackwardCompatibility.Format(Resources.Culture, Resources.LABEL_Default, _dataReference.Template.DefaultUOM.Abbreviation));
			else
				comboUOM.Items.Insert(0, Resources.LABEL_None);

			if (0 < comboUOM.Items.Count)
				if (_dataReference.UOM != null) // Can be null for Text or Blob DRs.
				{
					if (!PIPointDRConfig.SetComboSelection(comboUOM, _dataReference.UOM.Abbreviation))
						comboUOM.SelectedIndex = 0;
				}
				else
				{
					comboUOM.SelectedIndex = 0;
				}

			// Setup per-rate UOM now
			PIPointDRConfig.FillTimeUOMCombo(_dataReference.SafeGetPISystem, comboRateUOM);
			// This runs before the Load handler fills the range and basis combos, so their item
			// counts are zero, validRateConversion stays true and the rate combo is shown.
			// comboTimeRangeMethod_SelectedIndexChanged calls this again once a range method is
			// selected.
			EnableRateConversion();
			if (_dataReference.RateConversion && _dataReference.RateUOM != null)
				PIPointDRConfig.SetComboSelection(comboRateUOM, _dataReference.RateUOM.Name);
		}

		private void EnableRateConversion()
		{
			if (_dataReference != null)
			{
				bool validRateConversion = true;
				if (0 < comboTimeRangeMethod.Items.Count)
				{
					RangeRetrievalType rangeType = GetRangeRetrievalType();
					if (0 < comboTimeRangeBasis.Items.Count)
					{
						CalculationBasis basis = GetCalculationBasis();
						validRateConversion = PIBaseDR.ValidRateConversion(rangeType.ToString(), basis.ToString());
						// A count summary fixes the UOM text: seconds for any time-weighted basis,
						// "count" otherwise.
						if (rangeType == RangeRetrievalType.Count)
						{
							// A time weighted count is expressed in seconds
							if (basis == CalculationBasis.TimeWeighted
								|| basis == CalculationBasis.TimeWeightedDiscrete
								|| basis == CalculationBasis.TimeWeightedContinuous)
								comboUOM.Text = "s";
							else
								comboUOM.Text = "count";
						}
					}
				}

				// The UOM combo is locked when the dialog is read-only, when no rate units exist,
				// or in attribute mode when the range and basis do not allow rate conversion.
				comboUOM.ReadOnly = m_readOnly || comboRateUOM.Items.Count <= 0 || (radioAttribute.Checked && !validRateConversion);
				comboRateUOM.Enabled = validRateConversion && comboRateUOM.Items.Count > 0;
				comboRateUOM.Visible = validRateConversion;
				lblRate.Visible = comboRateUOM.Visible;
			}
		}

		private RetrievalType GetRetrievalType()
		{
			RetrievalType retrievalType;
			object tag = PIPointDRConfig.GetSelectedTag(comboTimeMethod, typeof(RetrievalType));
			if (tag != null)
				retrievalType = (RetrievalType)tag;
			else
				retrievalType = (RetrievalType)PIPointDRConfig.GetDefaultString(_dataReference.TimeMethod.GetType(), comboTimeMethod.Text);
			return retrievalType;
		}

		private RangeRetrievalType GetRangeRetrievalType()
		{
			RangeRetrievalType rangeRetrievalType;
			object tag = PIPointDRConfig.GetSelectedTag(comboTimeRangeMethod, typeof(RangeRetrievalType));
			if (tag != null)
				rangeRetrievalType = (RangeRetrievalType)tag;
			else
				rangeRetrievalType = (RangeRetrievalType)PIPointDRConfig.GetDefaultString(_dataReference.TimeRangeMethod.GetType(), comboTimeRangeMethod.Text);
			return rangeRetrievalType;
		}

		private CalculationBasis GetCalculationBasis()
		{
			CalculationBasis calculationBasis;
			object tag = PIPointDRConfig.GetSelectedTag(comboTimeRangeBasis, typeof(CalculationBasis));
			if (tag != null)
				calculationBasis = (CalculationBasis)tag;
			else
				calculationBasis = (CalculationBasis)PIPointDRConfig.GetDefaultString(_dataReference.TimeRangeBasis.GetType(), comboTimeRangeBasis.Text);
			return calculationBasis;
		}

		/// <summary>
		/// On any failure this returns false with errMsg set and config null. errorLocation is the
		/// control to focus, or null. bDisplayError false is the preview path, which also skips the
		/// blank relative time and auto-create checks.
		/// </summary>
		private bool GetValuesFromForm(bool bDisplayError, out SinglePIPointConfiguration config, out string errMsg, out Control errorLocation)
		{
			errMsg = null;
			errorLocation = null;

			// Avoid directory changes while only previewing
			PISystems.AFDirectoryOptions savedDirectoryOptions = PIServers.DirectoryOptions;
			if (!bDisplayError)
				PIServers.DirectoryOptions = default(PISystems.AFDirectoryOptions);

			try
			{
				string serverName = string.Empty;
				string tagName;
				string autoCreate = null;
				PIServer server = null;

				if (!radioAttribute.Checked)
				{
					serverName = comboServer.Text.Trim();
					PIServers servers = new PIServers();
					// A '%' marks a substitution that cannot be looked up, so the default server
					// stands in for validation. serverName keeps the typed text.
					if (serverName.IndexOf('%') >= 0)
					{
						server = servers.DefaultPIServer;
					}
					else
					{
						try
						{
							server = servers[serverName];
							if (server == null)
							{
								errMsg = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_PIServerNotFound, serverName);
								errorLocation = comboServer;
								config = null;
								return false;
							}
						}
						catch (Exception ex)
						{
							errMsg = ex.Message;
							errorLocation = comboServer;
							config = null;
							return false;
						}
					}
				}

				if (radioAttribute.Checked)
				{
					serverName = string.Empty;
					// Length is checked before Trim, so a name of only spaces passes here and is
					// left for IsValidPathSyntax to judge.
					if (comboAttribute.Text.Length <= 0)
					{
						errMsg = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_AttributeNameCannotBeBlank);
						errorLocation = comboAttribute;
						config = null;
						return false;
					}

					string attributePath = comboAttribute.Text.Trim();
					if (!AFPath.IsValidPathSyntax(attributePath, _dataReference.Template))
					{
						errMsg = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_AttributeNameInvalid);
						errorLocation = comboAttribute;
						config = null;
						return false;
					}

					// A path that already holds a delimiter, or is exactly "..", is kept as typed.
					// Otherwise "Flow" becomes "|Flow" on a template with no parent, and "..|Flow"
					// everywhere else.
					if (attributePath.IndexOfAny(PIPointHelper.PathDelimiters) >= 0 || attributePath == "..")
						tagName = attributePath;
					else if (_dataReference.Template != null && _dataReference.Template.Parent == null)
						tagName = ksAttributeDelimiter + attributePath;
					else
						tagName = ".." + ksAttributeDelimiter + attributePath;
				}
				else
				{
					if (editControlWithCompletionAidTag.Text.Length <= 0)
					{
						errMsg = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_TagNameCannotBeBlank);
						errorLocation = editControlWithCompletionAidTag;
						config = null;
						return false;
					}

					tagName = editControlWithCompletionAidTag.Text.Trim();
					// Auto-create options are only kept in tag mode with a resolved server. With a
					// substituted server name they are kept without validation.
					if (server != null && btnAutoCreate.Checked)
					{
						autoCreate = txtSettings.Text;
						if (serverName.IndexOf('%') < 0)
						{
							string invalidValue = string.Empty;
							string pointAttributeName = "base";
							// The single & evaluates ValidPiPtAttributes even while previewing;
							// only the error return depends on bDisplayError. pointAttributeName
							// and invalidValue come back through ref for the message.
							if (!_dataReference.ValidPiPtAttributes(autoCreate, server, ref invalidValue, ref pointAttributeName) & bDisplayError)
							{
								errMsg = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_Attribute_Load, pointAttributeName, invalidValue);
								errorLocation = txtSettings;
								config = null;
								return false;
							}
						}
					}
				}

				RetrievalType timeMethod = GetRetrievalType();
				RangeRetrievalType timeRangeMethod = GetRangeRetrievalType();
				CalculationBasis timeRangeBasis = GetCalculationBasis();

				string relativeTime = txtRelativeTime.Text.Trim();
				// One leading '*' is dropped, so "*-1h" is stored and parsed as "-1h". Error
				// messages still show the text as typed.
				if (relativeTime.StartsWith("*", StringComparison.Ordinal))
					relativeTime = relativeTime.Substring(1);

				if (timeMethod == RetrievalType.TimeRange || timeMethod == RetrievalType.TimeRangeOverride)
				{
					if (relativeTime.Length <= 0 & bDisplayError)
					{
						errMsg = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_RelativeTimeCannotBeBlank);
						errorLocation = txtRelativeTime;
						config = null;
						return false;
					}
				}

				if (relativeTime.Length > 0)
				{
					try
					{
						// Substitution values are not parsed because they are only known after
						// resolution. The parse result is discarded; the call only serves to throw
						// on bad input.
						if (!PIPointHelper.IsAttributeSubstitute(relativeTime, 0))
							AF.Time.AFTime.Parse(relativeTime, (IFormatProvider)null);
					}
					catch (Exception)
					{
						errMsg = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_RelativeTimeFormatInvalid, txtRelativeTime.Text);
						errorLocation = txtRelativeTime;
						config = null;
						return false;
					}
				}

				// These summaries change the UOM, so they cannot be combined with a time method
				if (timeRangeMethod == RangeRetrievalType.Total || timeRangeMethod == RangeRetrievalType.Count)
				{
					// Total and Count are only accepted with no time method or with one of the two
					// time-range methods.
					if (timeMethod != RetrievalType.NotSupported && timeMethod != RetrievalType.TimeRange && timeMethod != RetrievalType.TimeRangeOverride)
					{
						errMsg = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_TimeRangeCannotBeCombinedWithTimeBecauseOfUOM, timeRangeMethod.ToString());
						errorLocation = comboTimeMethod;
						config = null;
						return false;
					}
				}

				// The basis combo is disabled for these methods, so whatever it shows is replaced
				// by TimeWeighted.
				if (timeRangeMethod == RangeRetrievalType.NotSupported
					|| timeRangeMethod == RangeRetrievalType.Delta
					|| timeRangeMethod == RangeRetrievalType.StartTime
					|| timeRangeMethod == RangeRetrievalType.Minimum
					|| timeRangeMethod == RangeRetrievalType.Maximum)
					timeRangeBasis = CalculationBasis.TimeWeighted;

				// This default is used whenever the percent field is disabled. Otherwise the text
				// must parse in the current culture and lie in 0 to 100 inclusive.
				double minPercentGood = 80.0;
				if (timeRangeMethod != RangeRetrievalType.NotSupported
					&& timeRangeMethod != RangeRetrievalType.Delta
					&& timeRangeMethod != RangeRetrievalType.StartTime)
				{
					try
					{
						minPercentGood = Convert.ToDouble(txtPercentGood.Text, System.Globalization.CultureInfo.CurrentCulture);
					}
					catch
					{
						errMsg = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_MinPercentGood);
						errorLocation = txtPercentGood;
						config = null;
						return false;
					}

					if (minPercentGood < 0.0 || minPercentGood > 100.0)
					{
						errMsg = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_MinPercentGood);
						errorLocation = txtPercentGood;
						config = null;
						return false;
					}
				}

				UnitsOfMeasure.UOM uom = GetValidatedUom();
				try
				{
					// Built from Blank each time, so nothing from the saved configuration carries
					// over except through the form. Builder exceptions are reported without a
					// control to focus.
					config = (SinglePIPointConfiguration)SinglePIPointConfiguration.Blank
						.WithTagName(tagName)
						.WithAutoCreateOptions(_dataReference, autoCreate)
						.WithServerName(serverName)
						.WithUom(uom)
						.WithTimeMethod(timeMethod)
						.WithRelativeTimeConfigString(relativeTime)
						.WithTimeRangeMethod(timeRangeMethod)
						.WithTimeRangeBasis(timeRangeBasis)
						.WithTimeRangeMinPercentGood(minPercentGood)
						.WithReadOnly(btnReadOnly.Checked)
						.WithRateUomName(PIPointDRConfig.GetComboSelection(comboRateUOM));
				}
				catch (Exception ex)
				{
					errMsg = ex.Message;
					errorLocation = null;
					config = null;
					return false;
				}
			}
			catch (Exception ex)
			{
				// Anything else thrown is wrapped in the apply-changes message.
				errMsg = AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_UnableToApplyChanges, ex.Message);
				errorLocation = null;
				config = null;
				return false;
			}
			finally
			{
				if (!bDisplayError)
					PIServers.DirectoryOptions = savedDirectoryOptions;
			}

			return true;
		}

		/// <summary>
		/// Returns null whenever the UOM combo is hidden, or in attribute mode while it is locked.
		/// Otherwise the unit is looked up by the combo text.
		/// </summary>
		private UnitsOfMeasure.UOM GetValidatedUom()
		{
			if (comboUOM.Visible)
			{
				if (!radioAttribute.Checked || !comboUOM.ReadOnly)
					return _dataReference.SafeGetPISystem.UOMDatabase.UOMs[comboUOM.Text];
			}
			return null;
		}

		#endregion Methods

		#region Event Handlers

		private void btnOK_Click(object sender, EventArgs e)
		{
			SinglePIPointConfiguration configuration;
			Control errorControl;
			string errorMessage;
			if (GetValuesFromForm(true, out configuration, out errorMessage, out errorControl))
			{
				_dataReference.Config = configuration;
			}
			else
			{
				MessageBox.Show(this, errorMessage, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2,
					RightToLeft == RightToLeft.Yes ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign : 0);
				if (errorControl != null)
					errorControl.Focus();
				// btnOK carries DialogResult OK from the designer. Resetting it to None keeps the
				// dialog open after a failed validation, and the data reference is left unchanged.
				DialogResult = DialogResult.None;
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Puts back the configuration captured in the constructor, which may be null. In
			// read-only mode this button reads Close and is also the accept button, so it runs
			// there too.
			_dataReference.Config = _savedConfig;
		}

		private void btnServer_Click(object sender, EventArgs e)
		{
			try
			{
				PIServer selectedServer = DialogWrapper.ShowConnectionsDialog(this);
				PIServers servers = new PIServers();
				servers.Refresh();

				// The typed text is saved before Items.Clear and restored after the list is
				// rebuilt. The new list holds only server names; the "%Server%" entry from Load is
				// not added again. Precedence afterwards: the server chosen in the dialog, then
				// the existing text, then the default server.
				string currentText = comboServer.Text;
				comboServer.BeginUpdate();
				comboServer.Items.Clear();
				foreach (PIServer server in servers)
				{
					comboServer.Items.Add(server.Name);
				}
				comboServer.Text = currentText;

				if (selectedServer != null)
					comboServer.Text = selectedServer.Name;
				else if (string.IsNullOrEmpty(comboServer.Text) && servers.DefaultPIServer != null)
					comboServer.Text = servers.DefaultPIServer.Name;
				comboServer.EndUpdate();
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
					RightToLeft == RightToLeft.Yes ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign : 0);
			}
		}

		private void btnTag_Click(object sender, EventArgs e)
		{
			try
			{
				// If more than one point comes back, the last one's name and server remain.
				IList<PIPoint> points = DialogWrapper.ShowTagSearch(this, comboServer.Text, false);
				if (points != null)
				{
					foreach (PIPoint point in points)
					{
						radioTag.Checked = true;
						editControlWithCompletionAidTag.Text = point.Name;
						comboServer.Text = point.Server.Name;
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
					RightToLeft == RightToLeft.Yes ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign : 0);
			}
		}

		private void txtTag_TextChanged(object sender, EventArgs e)
		{
			radioTag.Checked = true;
		}

		/// <summary>
		/// This is wired to both TextChanged and SelectedIndexChanged, so any change selects
		/// attribute mode, including the one made in Load.
		/// </summary>
		private void comboAttribute_TextChanged(object sender, EventArgs e)
		{
			radioAttribute.Checked = true;
		}

		private void comboTimeMethod_SelectedIndexChanged(object sender, EventArgs e)
		{
			RetrievalType retrievalType = GetRetrievalType();
			txtRelativeTime.Enabled = retrievalType != RetrievalType.NotSupported;
		}

		private void comboTimeRangeMethod_SelectedIndexChanged(object sender, EventArgs e)
		{
			RangeRetrievalType rangeType = GetRangeRetrievalType();
			comboTimeRangeBasis.Enabled = rangeType != RangeRetrievalType.NotSupported
				&& rangeType != RangeRetrievalType.Delta
				&& rangeType != RangeRetrievalType.StartTime
				&& rangeType != RangeRetrievalType.Minimum
				&& rangeType != RangeRetrievalType.Maximum;
			txtPercentGood.Enabled = rangeType != RangeRetrievalType.NotSupported
				&& rangeType != RangeRetrievalType.Delta
				&& rangeType != RangeRetrievalType.StartTime;
			EnableRateConversion();
		}

		private void btnAutoCreate_CheckedChanged(object sender, EventArgs e)
		{
			bool autoCreate = btnAutoCreate.Checked;
			txtSettings.Enabled = autoCreate;
			btnSettings.Enabled = autoCreate;

			// A default "pointtype=..." is filled in only when the settings box is empty,
			// formatted with the invariant culture. Turning auto-create on also forces tag mode.
			if (autoCreate && txtSettings.Text.Length <= 0)
			{
				AFAttributeTemplate template = _dataReference != null ? _dataReference.Template : null;
				txtSettings.Text = AFBackwardCompatibility.Format(System.Globalization.CultureInfo.InvariantCulture, "pointtype={0}", AFPIPointHelper.GetPointType(template));
			}

			if (btnAutoCreate.Checked)
				radioTag.Checked = true;
		}

		private void btnSettings_Click(object sender, EventArgs e)
		{
			AutoCreate dialog = null;
			try
			{
				string serverName = comboServer.Text.Trim();
				PIServer server = null;
				PIServers servers = new PIServers();
				// Server resolution matches GetValuesFromForm, except that a failed lookup falls
				// back to the default server instead of reporting an error.
				if (serverName.IndexOf('%') >= 0)
				{
					server = servers.DefaultPIServer;
				}
				else
				{
					try
					{
						server = servers[serverName];
					}
					catch
					{
						server = servers.DefaultPIServer;
					}
				}

				dialog = new AutoCreate(_dataReference, server, txtSettings.Text, editControlWithCompletionAidTag.Editing);
				if (dialog.ShowDialog() == DialogResult.OK)
					txtSettings.Text = dialog.AutoCreateString;
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
					RightToLeft == RightToLeft.Yes ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign : 0);
			}
			finally
			{
				if (dialog != null)
					dialog.Dispose();
			}
		}

		private void comboTimeRangeBasis_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnableRateConversion();
		}

		/// <summary>
		/// Both radio buttons share this handler, so it runs for the one being checked and the one
		/// being cleared. EnableAttribute ignores the call that does not change the mode.
		/// </summary>
		private void radio_CheckedChanged(object sender, EventArgs e)
		{
			EnableAttribute(radioAttribute.Checked);
			if (radioAttribute.Checked)
				comboServer.DropDownStyle = ComboBoxStyle.DropDownList;
			else
				comboServer.DropDownStyle = ComboBoxStyle.DropDown;
		}

		#endregion Event Handlers

		#region Overrides

		protected override void control_TextChanged(object sender, EventArgs e)
		{
			// Every edit re-runs the preview after the base class has handled the event.
			base.control_TextChanged(sender, e);
			drPreview.Evaluate();
		}

		protected override void combo_SelectedIndexChanged(object sender, EventArgs e)
		{
			base.combo_SelectedIndexChanged(sender, e);
			drPreview.Evaluate();
		}

		protected override void checkBox_CheckedChanged(object sender, EventArgs e)
		{
			base.checkBox_CheckedChanged(sender, e);
			drPreview.Evaluate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			if (hevent == null)
			{
				throw new ArgumentNullException("hevent");
			}
			// The flags are only set by the constructor. If the version could not be read they are
			// all false, and the last topic is used.
			if (isAF285SDKOrGreater)
			{
				AFHelp.ShowHelpTopic("AF.chm", @"GUID-9FA38FDC-4325-4222-BBBF-926DC1183685.html");
			}
			else if (isAF27SDKOrGreater)
			{
				AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", @"GUID-9FA38FDC-4325-4222-BBBF-926DC1183685.html");
			}
			else if (isAF26SDKOrGreater)
			{
				AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", "92778.htm");
			}
			else
			{
				AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", @"GUID-E2FA4CC5-E5A3-4764-BDF6-6C6E6B10BAAB.html");
			}
			hevent.Handled = true;
		}

		#endregion Overrides

	}
}
