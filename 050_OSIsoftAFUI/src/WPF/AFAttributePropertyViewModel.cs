using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.PI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using OSIsoft.AF.UI;
using System.Windows.Controls;
using OSIsoft.AF;
using OSIsoft.AF.UI.Properties;
using System.Globalization;

namespace OSIsoft.AF.UI.WPF
{
	/// <summary>
	/// View Model that supports the UI of Properties forms.
	/// </summary>
	public class AFAttributePropertyViewModel:INotifyPropertyChanged
	{
		#region Datamembers

		private string _errMsg;
		private string _attributeName;
		private AFObject _elementOrTemplate;
		private AFEnumerationItem _selItem;
		private AFEnumerationItem _selEnumItem;
		private AFEnumerationItem _selPIServerItem;
		private bool _oKEnabled;
		private bool _allowAttributeConversion;
		private string _toolTipName;
		private string _toolTipOk;
		private bool _isError;
		private string _enumString = Properties.Resources.LABEL_EnumerationSet;
		private int _defaultSelectedIndex = 0;

		// Non-localized string, as this is not shown to the user
		private string _defaultBaseName = "Output";

		/// <summary>
		/// Default PI Server option name SchemaDescriber
		/// </summary>
		public static readonly string DefaultPiServerTemplateOptionName = "%Server%";

		#endregion Datamembers

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="baseName">Initial value used to get a unique attribute name.</param>
		/// <param name="elementOrTemplate">Element or Template to which new attribute is to be added.</param>
		/// <param name="piPointDR">Whether DR is PIPoint or Analysis</param>
		/// <param name="allowAnalysisDR">Whether useAnalysis check is available</param>
		public AFAttributePropertyViewModel(AFObject elementOrTemplate, string baseName, bool piPointDR = true, bool allowAnalysisDR = true)
			: this(elementOrTemplate, piPointDR, allowAnalysisDR)
		{
			if (elementOrTemplate != null)
			{
				// Generate a valid attribute name
				if (baseName == string.Empty || baseName == null)
					baseName = _defaultBaseName;

				// The owner is already stored by the private constructor, so the uniqueness check
				// sees its collection. A generated unique name passes validation and leaves OK
				// enabled.
				AttributeName = GenerateUniqueName(baseName);

				// Define the Ok button behavior for creating a new Attribute/Attribute Template
				OkCommand = new AFCommand(
					string.Empty,
					unused =>
					{
						// The attribute is added only when OK runs, so cancelling leaves the owner
						// unchanged.
						IAFAttribute attribute;
						if (IsElement)
							attribute = ((AFElement)_elementOrTemplate).Attributes.Add(AttributeName);
						else
							attribute = ((AFElementTemplate)_elementOrTemplate).AttributeTemplates.Add(AttributeName);

						// save newly created attribute or attribute template
						AttributeOrTemplate = attribute;

						// set the properties this attribute selected
						SetAttributeProperties();

						// The type is set first because UpdateOutputPiPoint derives the point type
						// from AttributeOrTemplate.Type.
						if (UsePIPointDR)
							CreatePIPointDR();
						else
							CreateAnalysisDR();
                    },
					unused =>
					{
						// Always valid, so enabling the button relies on OKEnabled. No property
						// names are passed to AFCommand, so its CanExecuteChanged is never raised.
						return ValidationResult.ValidResult;
					},
					this);
			}
		}

		/// <summary>
		/// Constructor
		/// Used for Convert to attribute
		/// </summary>
		/// <param name="elementOrTemplate">Element or Template to which new attribute is to be added.</param>
		/// <param name="attribute">Attribute to be converted.</param>
		/// <param name="allowAttributeConversion">whether or not radio button for attribute conversion was chosen</param>
		public AFAttributePropertyViewModel(AFObject elementOrTemplate, IAFAttribute attribute, bool allowAttributeConversion)
			: this(elementOrTemplate, true, false, allowAttributeConversion)
		{
			// Conversion reuses the given attribute. OK adds nothing and always configures a PI
			// point reference, whatever UsePIPointDR holds.
			if ((elementOrTemplate != null) && (attribute != null))
			{
				AttributeOrTemplate = attribute;
				AttributeName = attribute.Name;
				AttributeDescription = attribute.Description;
				// Relies on the lists built by the private constructor. A type with no matching
				// item keeps the default selection.
				SetValueandEnumerationTypeItem();

				// Define the Ok button behavior for creating a new Attribute/Attribute Template
				OkCommand = new AFCommand(
					string.Empty,
					unused =>
					{

						// set the properties this attribute selected
						SetAttributeProperties();

                        CreatePIPointDR();

                    },
					unused =>
					{
						return ValidationResult.ValidResult;
					},
					this);
			}
		}

		/// <summary>
		/// Builds the lists before either public constructor sets AttributeName or selects items,
		/// since both read ValueTypeList and EnumerationList. With a null owner nothing is set: the
		/// lists, the selections and OkCommand all stay null.
		/// </summary>
		private AFAttributePropertyViewModel(AFObject elementOrTemplate, bool piPointDR, bool allowAnalysisDR, bool allowAttributeConversion = false)
		{
			if (elementOrTemplate != null)
			{
				this.UsePIPointDR = piPointDR;
				this.AllowAnalysisDR = allowAnalysisDR;
				_elementOrTemplate = elementOrTemplate;
				OKEnabled = true;
				// Must be set before any AttributeName assignment. While it is true,
				// ValidateAttributeOrTemplateName accepts every name, including one that already
				// exists.
				this.AllowAttributeConversion = allowAttributeConversion;
				if (this.IsElement)
				{
					// Any owner that is not an AFElement is cast to AFElementTemplate, so other
					// AFObject types throw InvalidCastException here.
					SetLists(((AFElement)_elementOrTemplate).Database);
				}
				else
				{
					SetLists(((AFElementTemplate)_elementOrTemplate).Database);
				}
			}
		}

		#endregion Constructor

		#region Public Members

		/// <summary>
		/// Error property to prompt the user.
		/// </summary>
		public string Error { get; private set; }

		/// <summary>
		/// boolean to indicate whether the owner is an element.
		/// </summary>
		public bool IsElement
		{
			get
			{
				return (_elementOrTemplate is AFElement);
			}
		}

		/// <summary>
		/// boolean to indicate whether the owner is an element template.
		/// </summary>
		public bool IsTemplate
		{
			get
			{
				return (_elementOrTemplate is AFElementTemplate);
			}
		}

		/// <summary>
		/// AFCommand command to create new Attribute or Attribute Template.
		/// </summary>
		public AFCommand OkCommand { get; private set; }

		/// <summary>
		/// Attribute or attribute template to be edited or created by this view model.
		/// </summary>
		public IAFAttribute AttributeOrTemplate { get; private set; }

		/// <summary>
		/// Boolean to indicate whether the OK button need to be enabled
		/// </summary>
		public bool OKEnabled
		{
			get
			{
				return _oKEnabled;
			}
			set
			{
				_oKEnabled = value;
				this.OnPropertyChanged("OKEnabled");
			}
		}

		/// <summary>
		/// Boolean to indicate whether the user is converting attributes, and allowing items to be converted.
		/// </summary>
		public bool AllowAttributeConversion
		{
			get
			{
				return _allowAttributeConversion;
			}
			private set
			{
				_allowAttributeConversion = value;
				this.OnPropertyChanged("AllowAttributeConversion");
			}
		}

		/// <summary>
		/// Gets the name of the attribute. Set also validates the name and sets the tooltip and boolean values respectively.
		/// </summary>
		public string AttributeName
		{
			get
			{
                return _attributeName;
			}
			set
			{
				_attributeName = value;
				// The validator stores its message in _errMsg, which the failure branch then shows
				// as both tooltips.
				if (ValidateAttributeOrTemplateName(_attributeName))
				{
					this.OKEnabled = true;
					this.ToolTipName = (this.IsElement) ? OSIsoft.AF.UI.Properties.Resources.TT_AttributeName : Properties.Resources.TT_AttributeTemplateName;
					this.ToolTipOk = (this.IsElement) ? OSIsoft.AF.UI.Properties.Resources.TT_CreateAttribute : Properties.Resources.TT_CreateAttributeTemplate;
					this.IsError = false;
				}
				else
				{
					this.OKEnabled = false;
					this.ToolTipName = _errMsg;
					this.ToolTipOk = _errMsg;
					this.IsError = true;
				}
			}
		}

		/// <summary>
		/// Boolean to tell the AttributeName TextBox whether or not there is an error.
		/// </summary>
		public bool IsError 
		{
			get
			{
				return _isError;
			}
			set
			{
				_isError = value;
				this.OnPropertyChanged("IsError");
			}
		}

		/// <summary>
		/// Gets or sets the description of the attribute
		/// </summary>
		public string AttributeDescription { get; set; }

		/// <summary>
		/// Label for PIDataArchive selection
		/// </summary>
		public static string LabelPIServer
		{
			get
			{
				return Properties.Resources.LABEL_PIDataArchive;
			}
		}

        /// <summary>
        /// Gets the list of value type
        /// </summary>
        public List<AFEnumerationItem> ValueTypeList { get; private set; }

        /// <summary>
        /// Gets the PI Sever List enumerations
        /// </summary>
        public List<AFEnumerationItem> PIServerList { get; private set; }

        /// <summary>
        /// Gets the enumeration List
        /// </summary>
        public List<AFEnumerationItem> EnumerationList { get; private set; }

		/// <summary>
		/// Gets or sets selected item in value type list
		/// </summary>
		public AFEnumerationItem SelectedValueTypeItem
		{
			set
			{
				_selItem = value;
				// Notifies EnumerationVisibility, not this property, so the enumeration set
				// combobox shows or hides as the value type changes.
				this.OnPropertyChanged("EnumerationVisibility");
			}
			get
			{
				return _selItem;
			}
		}

		/// <summary>
		/// Gets or sets selected item in Enumeration Set list
		/// </summary>
		public AFEnumerationItem SelectedEnumerationSetItem
		{
			set
			{
				_selEnumItem = value;
			}
			get
			{
				return _selEnumItem;
			}
		}

		/// <summary>
		/// Gets or sets selected item in PI Server list
		/// </summary>
		public AFEnumerationItem SelectedPIServerItem
		{
			set
			{
				_selPIServerItem = value;
			}
			get
			{
				return _selPIServerItem;
			}
		}

		/// <summary>
		/// Gets whether to Enumeration Set combobox is shown in UI
		/// </summary>
		public bool EnumerationVisibility
		{
			get
			{
				if (this.SelectedValueTypeItem == null || this.SelectedValueTypeItem.DisplayName == null || !this.SelectedValueTypeItem.DisplayName.Equals(_enumString))
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Gets whether to PI Server combobox is shown in UI
		/// </summary>
		public bool PIServerVisibility
		{
			get
			{
				return (this.UsePIPointDR) ? true : false;
			}
		}

		/// <summary>
		/// Gets the Title string and returns template group dialog title string if its not an element.
		/// </summary>
		public string Title
		{
			get
			{
				return (!this.IsElement) ? Properties.Resources.TITLE_AttributeTemplateProperties : OSIsoft.AF.UI.Properties.Resources.TITLE_AttributeProperties;
			}
		}

		/// <summary>
		/// Gets the text for checkbox
		/// </summary>
		public string CreateActionText
		{
			get
			{
				if (!this.UsePIPointDR)
					return Properties.Resources.LABEL_AnalysisDataReferenceCreated;
				if (this.IsElement)
					return OSIsoft.AF.UI.Properties.Resources.LABEL_PIPointAttributeCreated;
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets analysis dr checkbox text
		/// </summary>
		public string CreateAnalysisDataReferenceText
		{
			get
			{
				if (this.IsElement)
					return Properties.Resources.LABEL_AnalysisDataReferenceCreated;

				if (this.IsTemplate)
					return Properties.Resources.LABEL_AnalysisDataReferenceTemplateCreated;

				return string.Empty;
			}
		}

        /// <summary>
        /// Gets PIPoint DR checkbox text
        /// </summary>
		public string CreatePIPointDataReferenceText
		{
			get
			{
                if (this.IsElement)
                    return OSIsoft.AF.UI.Properties.Resources.LABEL_PIPointAttributeCreated;

                if(this.IsTemplate)
                    return OSIsoft.AF.UI.Properties.Resources.LABEL_PIPointAttributeTemplateCreated;

                return string.Empty;
			}
		}

		/// <summary>
		/// Label for converting attribute to piPoint DR
		/// </summary>
		public string ConvertToPIPointDataReferenceText
		{
			get
			{
				if (this.IsElement || this.IsTemplate)
				{
					return OSIsoft.AF.UI.Properties.Resources.LABEL_ConvertToPIPointAttribute;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets or sets whether to Use PIPoint DR box is shown selected in UI
		/// </summary>
		public bool UsePIPointDR { get; set; }

		/// <summary>
		/// Gets or sets whether to AF Analysis  DR box is shown selected in UI
		/// </summary>
		public bool AllowAnalysisDR { get; set; }

		/// <summary>
		/// Gets or sets tool tip on OK of create dialog
		/// </summary>
		public string ToolTipOk
		{
			get
			{
				return _toolTipOk;
			}
			set
			{
				_toolTipOk = value;
				OnPropertyChanged("ToolTipOk");
			}
		}

		/// <summary>
		/// Gets tool tip on cancel of create dialog
		/// </summary>
		public static string ToolTipCancel
		{
			get
			{
				return OSIsoft.AF.UI.Properties.Resources.BTN_Cancel;
			}
		}

		/// <summary>
		/// Gets or sets tool tip on name text box of create dialog
		/// </summary>
		public string ToolTipName
		{
			get
			{
				return this._toolTipName;
			}
			set
			{
				_toolTipName = value;
				OnPropertyChanged("ToolTipName");
			}
		}

		/// <summary>
		/// Gets tool tip on description text box of create dialog
		/// </summary>
		public string ToolTipDescription
		{
			get
			{
				return (this.IsElement ? Properties.Resources.TT_AttributeDescription : Properties.Resources.TT_AttributeTemplateDescription);
			}
		}

		/// <summary>
		/// Gets Ok button text
		/// </summary>
		public static string OkButtonText
		{
			get
			{
				return Properties.Resources.BTN_OK;
			}
		}

		/// <summary>
		/// Gets Cancel button text
		/// </summary>
		public static string CancelButtonText
		{
			get
			{
				return Properties.Resources.BTN_Cancel;
			}
		}

		/// <summary>
		/// Gets label for radio button 1
		/// </summary>
		public static string RadioButton1Label
		{
			get
			{
				return Properties.Resources.RADIO_Yes;
			}
		}

        /// <summary>
        /// Gets tooltip to show when radio buttons on the conversion page are disabled
        /// </summary>
        public string RadioButtonsToolTipWhenDisabled
        {
            get
            {
                if (!this.AllowAttributeConversion)
                {
                    // The no-analysis message is used only when the plug-in list exists and lacks
                    // the analysis GUID. A null owner or a null list gives the expression-only
                    // message.
                    return (_elementOrTemplate != null && _elementOrTemplate.PISystem.DataReferencePlugIns != null && !_elementOrTemplate.PISystem.DataReferencePlugIns.Contains(VariableViewModelHelper.AnalysisDataReferencePluginGuid))
                        ? OSIsoft.AF.UI.Properties.Resources.RADIODisabledNoAnalysisDR_ToolTip
                        : Properties.Resources.RADIODisabledOnlyExpression_ToolTip;
                }
                return null;
            }
        }

		/// <summary>
		/// Gets label for radio button 2
		/// </summary>
		public static string RadioButton2Label
		{
			get
			{
				return Properties.Resources.RADIO_No;
			}
		}

		/// <summary>
		/// Gets label for reference section
		/// </summary>
		public static string LabelReference
		{
			get
			{
				return Properties.Resources.LABEL_Reference;
			}
		}

		/// <summary>
		/// Gets label for name
		/// </summary>
		public static string LabelName
		{
			get
			{
				return Properties.Resources.LABEL_Name;
			}
		}

		/// <summary>
		/// Gets label for description
		/// </summary>
		public static string LabelDescription
		{
			get
			{
				return Properties.Resources.LABEL_Description;
			}
		}
		/// <summary>
		/// Gets label for Value Type
		/// </summary>
		public static string LabelValueType
		{
			get
			{
				return Properties.Resources.LABEL_ValueType;
			}
		}
		#endregion Public Members

		#region Private Methods

		/// <summary>
		/// Generate a non colliding name based on an existing name.
		/// If the name already ends with a number then preserver the length of the number and increment.
		/// If not found append digits to the string with default count 1.
		/// </summary>
		/// <param name="name">Initial name</param>
		/// <returns>modified unique name</returns>
		private string GenerateUniqueName(string name)
		{
			int rolloverAdd = 0;
			int rolloverPower = 1;
			int count = 0;
			IAFList attributeCollection;

			if (this.IsElement)
			{
				attributeCollection = ((AFElement)_elementOrTemplate).Attributes;
			}
			else
			{
				attributeCollection = ((AFElementTemplate)_elementOrTemplate).AttributeTemplates;
			}

			// If the collection is null or the name is free, the name is returned unchanged.
			if (attributeCollection != null && attributeCollection.Contains(name))
			{
				// Strips trailing digits from right to left and keeps at least one character.
				// Example: "Pump007" gives rolloverAdd 7 and count 3. With the format D3 the first
				// try is "Pump008".
				while (name.Length > 1 && char.IsDigit(name[name.Length - 1]))
				{
					rolloverAdd += (name[name.Length - 1] - '0') * rolloverPower;
					rolloverPower *= 10;
					count++;
					name = name.Substring(0, name.Length - 1);
				}
				// With no trailing digits one digit is appended: if "Output" exists, "Output1",
				// "Output2" and so on are tried. A one-character digit name such as "7" also lands
				// here, so the first try is "71".
				if (count == 0)
				{
					count = 1; //Append digits to name with default length as 1.
				}
				// D{count} is only a minimum width, so "Tank99" rolls over to "Tank100" rather
				// than wrapping.
				string fmt = "{0}{1:D" + count.ToString(CultureInfo.InvariantCulture) + "}";
				string s = string.Format(CultureInfo.InvariantCulture, fmt, name, ++rolloverAdd);
				while (attributeCollection.Contains(s))
					s = string.Format(CultureInfo.InvariantCulture, fmt, name, ++rolloverAdd);
				return s;
			}
			else
				return name;
		}

		private void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion Private Methods

		#region Private Helpers

		/// <summary>
		/// Sets the value type combobox and enumeration set combobox selected items so the user knows what the attribute that they are editing is.
		/// </summary>
		private void SetValueandEnumerationTypeItem()
		{
			AFEnumerationItem valueTypeItem;
			AFEnumerationItem enumTypeItem;
			// For enumeration attributes the value type item is the synthetic enumeration entry,
			// and the set is matched by name. If no item matches, the earlier default selection
			// stays.
			if (AttributeOrTemplate.Type == typeof(AFEnumerationValue))
			{
				AFEnumerationSet attrEnumSet;
				attrEnumSet = AttributeOrTemplate.TypeQualifier as AFEnumerationSet;
				valueTypeItem = this.ValueTypeList.Find(value => value.DisplayName == _enumString);
				this.SelectedValueTypeItem = (valueTypeItem != null) ? valueTypeItem : this.SelectedValueTypeItem;
				enumTypeItem = this.EnumerationList.Find(value => value.DisplayName == attrEnumSet.Name);
				this.SelectedEnumerationSetItem = (enumTypeItem != null) ? enumTypeItem : this.SelectedEnumerationSetItem;
			}
			else
			{
				// Matches the item whose AFType.BaseType equals the attribute's CLR type.
				valueTypeItem = this.ValueTypeList.Find(value => (((value.ListObject as AFType) != null) && (value.ListObject as AFType).BaseType == AttributeOrTemplate.Type));
				this.SelectedValueTypeItem = (valueTypeItem != null) ? valueTypeItem : this.SelectedValueTypeItem;
			}
		}

		private void UpdateOutputPiPoint()
		{
			// The plug-in is assigned before ConfigString so that the string is stored against the
			// PI point reference.
			AttributeOrTemplate.DataReferencePlugIn = AFDataReference.GetPIPointDataReference();
			
			string typeString = AFType.GetPIPointTypeString(new AFType(AttributeOrTemplate.Type));
			bool success = true;
			string serverName = UserSettings.GetAnalysisOutputAttributeSuggestion(null, ref success);

			// Templates omit the pointtype suffix when the settings lookup reports failure.
			// Elements always get it.
			string pointTypeString = (AttributeOrTemplate is AFAttributeTemplate && !success) ? String.Empty : ";pointtype=" + typeString;
			// The %Server% placeholder is kept unless a real server is chosen. The template
			// placeholder item has a null ListObject, so it falls through to here as well.
			string serverString = "\\\\%Server%\\";

			if (this.SelectedPIServerItem != null
				&& this.SelectedPIServerItem.DisplayName != DefaultPiServerTemplateOptionName
				&& this.SelectedPIServerItem.ListObject != null)
			{
				serverString = "\\\\" + this.SelectedPIServerItem.DisplayName + "\\";
			}

			// Example: with no server chosen the result is "\\%Server%\" + suggestion +
			// ";pointtype=" + typeString.
			string pathExpression = serverString + serverName + pointTypeString;
			AttributeOrTemplate.ConfigString = pathExpression;
		}

		private void CreatePIPointDR()
		{
			UpdateOutputPiPoint();
		}

		private void CreateAnalysisDR()
		{
			try
			{
				// A missing plug-in or any exception only sets Error. The attribute, already added
				// and typed, stays in place with its prior data reference.
				AFPlugIn drPluginAnalysis = _elementOrTemplate.PISystem.DataReferencePlugIns[VariableViewModelHelper.AnalysisDataReferencePluginGuid];
				if (drPluginAnalysis != null)
				{
					AttributeOrTemplate.DataReferencePlugIn = drPluginAnalysis;
				}
				else
				{
					this.Error = String.Format(OSIsoft.AF.UI.Properties.Resources.MSG_CouldNotFindAnalysisDRPlugIn, AttributeOrTemplate.Name);
				}
			}
			catch (Exception ex)
			{
				this.Error = String.Format(OSIsoft.AF.UI.Properties.Resources.MSG_CouldNotCreateAnalysisDR, AttributeOrTemplate.Name, ex.Message);
			}
		}

		private void SetAttributeProperties()
		{
			Type attributeType;

			AttributeOrTemplate.Description = AttributeDescription;
			// The enumeration entry has a null ListObject and the _enumString name, so either test
			// routes to the set branch. SelectedValueTypeItem must be non-null, and in the set
			// branch SelectedEnumerationSetItem must be non-null too.
			if ((SelectedValueTypeItem.ListObject != null) && (!SelectedValueTypeItem.DisplayName.Equals(_enumString)))
			{
				attributeType = ((AFType)SelectedValueTypeItem.ListObject).BaseType;
			}
			else
			{
				attributeType = ((AFType)SelectedEnumerationSetItem.ListObject).BaseType;
				AttributeOrTemplate.TypeQualifier = ((AFType)SelectedEnumerationSetItem.ListObject).OriginalObject;
			}
			AttributeOrTemplate.Type = attributeType;
			AttributeOrTemplate.IsConfigurationItem = false;
		}


		/// <summary>
		/// Helper Method to validate the new attribute/template name
		/// </summary>
		private bool ValidateAttributeOrTemplateName(string attributeOrTemplateName)
		{
			string errMsg = string.Empty;
			string alreadyExistsErrMsg = string.Empty;

			// Conversion keeps the existing name, which would otherwise fail as a duplicate of
			// itself.
			if (this.AllowAttributeConversion)
			{
				return true;
			}

			bool isValidName;
			bool alreadyExists;
			if (this.IsElement)
			{
				isValidName = AFObject.ValidateName(AFIdentity.Attribute, attributeOrTemplateName, out errMsg);
				alreadyExists = ((AFElement)(_elementOrTemplate)).Attributes.Contains(attributeOrTemplateName);
			}
			else
			{
				isValidName = AFObject.ValidateName(AFIdentity.AttributeTemplate, attributeOrTemplateName, out errMsg);
				alreadyExists = ((AFElementTemplate)_elementOrTemplate).AttributeTemplates.Contains(attributeOrTemplateName);
			}

			if (alreadyExists)
			{
				alreadyExistsErrMsg = string.Format("{0} {1}", attributeOrTemplateName, OSIsoft.AF.UI.Properties.Resources.MSG_AlreadyExists);
			}
			// An invalid-name message takes priority over the duplicate message. The result is
			// empty when both checks pass.
			this._errMsg = (isValidName) ? alreadyExistsErrMsg : errMsg;

			return isValidName && !alreadyExists;
		}

		/// <summary>
		/// Sets the PI Server list in combobox
		/// </summary>
		private void SetPIServerList()
		{
			PIServerList = new List<AFEnumerationItem>();
			PIServers piServers = PIServers.GetPIServers();
			// DefaultPIServer is read whether or not any servers are registered.
			string defaultDataArchiveName = piServers.DefaultPIServer.Name;
			bool isTemplate = false;

			// For templates the %Server% placeholder comes first and is preselected, and no real
			// server is marked as default.
			if (_elementOrTemplate is AFElementTemplate)
			{
				AFEnumerationItem piServerItem = new AFEnumerationItem()
				{
					DisplayName = DefaultPiServerTemplateOptionName,
					ListObject = null,
					IsSelectable = true,
					ToolTipDisplay = string.Empty,
					ToolTipStatus = false
				};

				PIServerList.Add(piServerItem);
				SelectedPIServerItem = piServerItem;
				isTemplate = true;
			}

			if (piServers.Count > 0)
			{
				foreach (PIServer obj in piServers)
				{
					AFEnumerationItem piServerItem = new AFEnumerationItem()
					{
						DisplayName = obj.Name,
						ListObject = obj,
						IsSelectable = true,
						ToolTipDisplay = string.Empty,
						ToolTipStatus = false
					};

					// For elements the default server is preselected and given a tooltip. If it is
					// not in the collection, SelectedPIServerItem stays null and the output path
					// falls back to %Server%.
					if (!isTemplate && piServerItem.DisplayName.Equals(defaultDataArchiveName))
					{
						SelectedPIServerItem = piServerItem;
						piServerItem.ToolTipStatus = true;
						piServerItem.ToolTipDisplay = OSIsoft.AF.UI.Properties.Resources.TT_DefaultPIServer;
					}

					PIServerList.Add(piServerItem);
				}
			}
		}

		/// <summary>
		/// Set the value type list in combobox and respective default selection.
		/// </summary>
		private void SetValueTypeList()
		{
			ValueTypeList = new List<AFEnumerationItem>();
			ArrayList basicTypes = (AFType.BasicTypes(false));
			bool doubleTypeFound = false;
			foreach (var value in basicTypes)
			{
				AFType afType = value as AFType;
				// Byte and Guid are never offered as value types.
				if (!afType.BaseType.Name.Equals(AFType.GetTypeString(typeof(Byte))) && !afType.BaseType.Name.Equals(AFType.GetTypeString(typeof(Guid))))
				{
					AFEnumerationItem item = new AFEnumerationItem()
					{
						DisplayName = afType.BaseType.Name,
						ListObject = afType,
						IsSelectable = true,
						ToolTipDisplay = string.Empty,
						ToolTipStatus = false
					};
					ValueTypeList.Add(item);
					// Double is the preferred default. Otherwise index 0 is chosen, before the
					// enumeration entry is added and before the sort.
					if (afType.BaseType.Name.Equals(AFType.GetTypeString(typeof(Double))))
					{
						doubleTypeFound = true;
						SelectedValueTypeItem = item;
					}
				}
			}

			if (!doubleTypeFound && ValueTypeList.Count > 0)
				SelectedValueTypeItem = ValueTypeList[_defaultSelectedIndex];
		}

		/// <summary>
		/// Set the Enumeration Set list in combobox and respective default selection
		/// </summary>
		private void SetEnumerationList(AFDatabase database)
		{
			EnumerationList = new List<AFEnumerationItem>();
			ArrayList enumerationSets = AFType.EnumerationSets(database);
			if (enumerationSets.Count > 0)
			{
				// Writes into ValueTypeList, so SetValueTypeList must run first or this throws
				// NullReferenceException.
				ValueTypeList.Add(new AFEnumerationItem()
				{
					DisplayName = _enumString,
					ListObject = null,
					IsSelectable = true,
					ToolTipDisplay = string.Empty,
					ToolTipStatus = false
				});

				foreach (var value in enumerationSets)
				{
					AFType afType = value as AFType;
					AFEnumerationItem item = new AFEnumerationItem()
					{
						DisplayName = AFType.GetMenuItemString(afType),
						ListObject = afType,
						IsSelectable = true,
						ToolTipDisplay = string.Empty,
						ToolTipStatus = false
					};
					EnumerationList.Add(item);
				}
				// The first enumeration set is preselected so the set branch of
				// SetAttributeProperties has a value.
				SelectedEnumerationSetItem = EnumerationList[_defaultSelectedIndex];
			}
			else
			{
				// With no sets the entry is still listed but cannot be selected, and its tooltip
				// explains why.
				ValueTypeList.Add(new AFEnumerationItem()
				{
					DisplayName = _enumString,
					ListObject = null,
					IsSelectable = false,
					ToolTipDisplay = OSIsoft.AF.UI.Properties.Resources.TT_NoEnumerationConfigured,
					ToolTipStatus = true
				});
			}
			//sort the ValueTypeList alphabetically by display name
			ValueTypeList.Sort(delegate (AFEnumerationItem x, AFEnumerationItem y)
			{
				// Selections are held by reference, so they survive this culture-sensitive sort.
				return x.DisplayName.CompareTo(y.DisplayName);
			});
		}
		
        /// <summary>
        /// Helper Method to populate the list controls of the view model.
        /// </summary>
        private void SetLists(AFDatabase database)
		{
			// The order matters because SetEnumerationList appends to and sorts the list created
			// by SetValueTypeList.
			SetPIServerList();
			SetValueTypeList();
			SetEnumerationList(database);
		}

		#endregion Private Helpers

		#region INotifyPropertyChanged Members
		/// <summary>
		/// Interface required to be implemented for view notification
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion INotifyPropertyChanged Memebers
	}
}
