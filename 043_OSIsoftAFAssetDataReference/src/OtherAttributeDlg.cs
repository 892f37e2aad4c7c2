/*
 * Modal WinForms dialog that lets the user pick a formula variable letter, an attribute path and a
 * unit of measure for a data reference, or type a free attribute path under the Other choice.
 * Callers set DataReference, UsedVariables, UsedAttributes and the Initial* values, then call
 * ShowDialog. ShowDialog fills the variable, attribute and unit combo boxes in that order, because
 * the unit list depends on the chosen attribute and the attribute suggestion depends on the
 * initial variable. While the dialog is open, the attribute combo shows or hides the Other path
 * controls and changes the dialog height, and EnableOKButton controls whether OK can be pressed.
 * Afterwards the Get*Choice, AttributeIsOther, UOMIsNone and UOMIsDefault methods read the
 * selections back.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.UI;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Asset.DataReference.Properties;

namespace OSIsoft.AF.Asset.DataReference
{
	public class OtherAttributeDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// InitializeVariables counts up from 'A', so 26 gives A through Z; a larger value would
		/// step past 'Z' into other characters.
		/// </summary>
		private const Int32 kiMaxVariableCount = 26;   // must be between 1 and 26 inclusive (ie. A - Z)
		/// <summary>
		/// Localized list labels loaded in the constructor. Items are added and tested by comparing
		/// these exact strings, so the same resource text must be used for both.
		/// </summary>
		string ksOther;
		string ksNone;
		string ksDefault;
		/// <summary>
		/// If the initial attribute contains this separator, ShowDialog copies it into the Other
		/// path box.
		/// </summary>
		private const string ksElementDelimiter = "\\";
		/// <summary>
		/// Prefixed to a path returned by the search dialog when the found attribute is on the same
		/// element as the owning attribute.
		/// </summary>
		private const string ksAttributeDelimiter = "|";

		private AFDataReference mDataReference = null;


		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.TextBox textBox3;
		private System.Windows.Forms.TextBox textBox4;
		private System.Windows.Forms.TextBox textBox5;
		private System.Windows.Forms.TextBox textBox6;
		private System.Windows.Forms.TextBox textAttribute;
		private MyComboBox cboAtt;
		private MyComboBox cboVar;
		private MyComboBox cboUofM;
		private System.Windows.Forms.Label lblVariable;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label lblAttribute;
		private System.Windows.Forms.Label lblOtherExamples;
		private System.Windows.Forms.Button btnAttributeSearch;
        private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.ImageList imageList1;
		/// <summary>
		/// Designed full height, captured on Load. It stays -1 until then, which makes
		/// cboAtt_SelectedIndexChanged skip its layout and unit work while ShowDialog fills the
		/// combos before loading.
		/// </summary>
		private int mFullHeight = -1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Font assigned by InitializeComponent. SetDialogFont only replaces the font while it
		/// still equals this one, so a font set by the caller is kept.
		/// </summary>
		private Font mOriginalFont;
		
		public OtherAttributeDlg()
		{
			ksOther = Properties.Resources.LABEL_Other;
			ksNone = Properties.Resources.LABEL_None;
			ksDefault = Properties.Resources.LABEL_Default;
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			mOriginalFont = this.Font;
		}

		/// <summary>
		/// this method sets the dialog's font using the Windows System font and
		/// text direction based on the OS version and current culture.
		/// </summary>
		protected void SetDialogFont() 
		{
			if (!DesignMode)
			{
				if (System.Object.Equals(mOriginalFont, this.Font))
				{
					AFLocalization.SetDialogFont(this);
				}
				
				// Rescales controls after a possible font change; AutoScaleMode is Font.
				this.PerformAutoScale();
			}
		}

		/// <summary>
		/// override of the OnLoad event, assures that the dialog's font 
		/// is set for all resolutions and cultures. 
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			// The font is set before base.OnLoad raises Load, so OtherAttributeDlg_Load records
			// mFullHeight from the rescaled size.
			SetDialogFont();
			base.OnLoad(e);
		}
		/// <summary>
		/// Only the keys matter: Contains is tested against variable letters and attribute path
		/// strings.
		/// </summary>
		private System.Collections.Hashtable mUsedVariables = new System.Collections.Hashtable();
		private System.Collections.Hashtable mUsedAttributes = new System.Collections.Hashtable();
		/// <summary>
		/// Array of Variables that have already been used
		/// </summary>
		public System.Collections.Hashtable UsedVariables
		{
			get { return mUsedVariables;}
			set 
			{ 
				// Null is replaced by an empty table, so the Contains calls in InitializeVariables
				// and NotUsedAttribute have a table to search.
				if (value != null)
				{
					mUsedVariables = value;
				}
				else
				{
					mUsedVariables = new System.Collections.Hashtable();
				}
			}
		}
		/// <summary>
		/// Array of Attributes that have already been used
		/// </summary>
		public System.Collections.Hashtable UsedAttributes
		{
			get { return mUsedAttributes;}
			set 
			{ 
				if (value != null)
				{
					mUsedAttributes = value;
				}
				else
				{
					mUsedAttributes = new System.Collections.Hashtable();
				}
			}
		}
		/// <summary>
		/// To obtain the values for Attribute choices we need to know
		/// the path of any elements used.
		/// </summary>
		public AFDataReference DataReference 
		{
			// Must be set before ShowDialog. With null, the attribute list stays empty and the
			// Other controls stay hidden.
			get { return mDataReference;}
			set { mDataReference = value;}
		}

		#region Dialog State
		/// <summary>
		/// Preselections stored by InitialVariable, InitialAttribute and InitialUOM, with null
		/// normalized to empty. They are read only in ShowDialog.
		/// </summary>
		private string mInitialVariable = string.Empty;
		private string mInitialAttribute = string.Empty;
		private string mInitialUOM = string.Empty;

		/// <summary>
		/// Initial variable
		/// </summary>
		/// <param name="initialVariable">Variable</param>
		public void InitialVariable(string initialVariable)
		{
			if (initialVariable != null)
			{
				mInitialVariable = initialVariable;
			}
			else
			{
				mInitialVariable = string.Empty;
			}
		}
		/// <summary>
		/// Initial Attribute
		/// </summary>
		/// <param name="initialAttribute">Attribute</param>
		public void InitialAttribute(string initialAttribute)
		{
			if (initialAttribute != null)
			{
				mInitialAttribute = initialAttribute;
			}
			else
			{
				mInitialAttribute = string.Empty;
			}
		}
		/// <summary>
		/// Initial UnitsOfMeasure
		/// </summary>
		/// <param name="initialUOM">UnitsOfMeasure</param>
		public void InitialUOM(string initialUOM)
		{
			if (initialUOM != null)
			{
				mInitialUOM = initialUOM;
			}
			else
			{
				mInitialUOM = string.Empty;
			}
		}
		/// <summary>
		/// Initialize the Combo Box's state
		/// </summary>
		/// <param name="combo">Combo Box</param>
		/// <param name="initial">initial value</param>
		private void Initialize(ComboBox combo, string initial)
		{
			// An empty combo is left untouched, with no selection.
			if ((combo != null) && (combo.Items.Count > 0))
			{
				if (string.IsNullOrEmpty(initial) == false)
				{
					// Match order is the exact item text, then the Other item, then the first
					// item. FindStringExact ignores case. Example: initial "B" with items A, C,
					// Other selects Other; without an Other item it selects A.
					Int32 index = combo.FindStringExact(initial);
					if (index >= 0)
					{
						combo.SelectedIndex = index;
					}
					else
					{
						// not found, so use Other selection (if available)
						index = combo.FindStringExact(ksOther);
						if (index >= 0)
						{
							combo.SelectedIndex = index;
						}
						else
						{
							combo.SelectedIndex = 0;
						}
					}
				}
				else
				{
					combo.SelectedIndex = 0;
				}
			}
		}
		/// <summary>
		/// Initialize variables
		/// </summary>
		/// <param name="initialVariable"></param>
		private void InitializeVariables(string initialVariable)
		{
			cboVar.Items.Clear();
			if (mUsedVariables == null)
			{
				mUsedVariables = new System.Collections.Hashtable();   // init
			}
			// Example: with UsedVariables holding A and B and initial "B", the list is B, C … Z. A
			// is dropped because another variable already uses it.
			Char zLetter = 'A';
			for (Int32 i = 0; i < kiMaxVariableCount; i++)
			{
				string variable = zLetter.ToString();
				zLetter++;
				if (mUsedVariables.Contains(variable))
				{
					if (initialVariable == variable)
					{
						cboVar.Items.Add(variable);     // already used, but it is initialVariable
					}
					else
					{
						continue;                       // already used, but it is NOT initialVariable (skip)
					}
				}
				else
				{
					cboVar.Items.Add(variable);         // is not used, so add it
				}
			}
			Initialize((ComboBox)cboVar, initialVariable);
		}
		/// <summary>
		/// Initialize Units of Measure
		/// </summary>
		/// <param name="initialUOM"></param>
		private void InitializeUOM(string initialUOM)
		{
			// The do/while(false) lets the empty-attribute case break straight to the final
			// Initialize call.
			do
			{
				if (cboAtt.Items.Count <= 0) break;

				cboUofM.Items.Clear();
				// Units are added sorted, then sorting is switched off so the None or Default
				// entry inserted at index 0 stays first.
				cboUofM.Sorted = true;
				if (cboAtt.Text == ksOther)
				{
                    // For Other, every abbreviation in the PI system's unit database is offered,
                    // with None first.
                    UOMs uom_list = mDataReference.PISystem.UOMDatabase.UOMs;
                    foreach (UOM uom in uom_list)
					{
						cboUofM.Items.Add(uom.Abbreviation);
					}
					cboUofM.Sorted = false;
					cboUofM.Items.Insert(0, ksNone);
					cboUofM.SelectedIndex = 0;
				}
				else if (cboAtt.SelectedIndex >= 0)
				{
					// For a listed attribute, only units in the same class as its default unit are
					// offered, headed by "Default (abbr)". With no default unit the list stays
					// empty.
					if ((mDataReference != null) && ((mDataReference.Attribute != null) || (mDataReference.Template != null)))
					{
						if (mDataReference.Attribute != null)
						{
							// Resolves the selected path relative to the owning attribute; the
							// template branch below resolves it against the attribute template
							// instead.
							AFAttribute attribute = mDataReference.GetAttribute(cboAtt.Items[cboAtt.SelectedIndex] as string);
							if ((attribute != null) && (attribute.DefaultUOM != null))
							{
								UOM uom = attribute.DefaultUOM;
								if (uom != null)
								{
                                    UOMs uoms_in_class = uom.Class.UOMs;
                                    foreach (UOM u in uoms_in_class)
									{
										cboUofM.Items.Add(u.Abbreviation);
									}
									cboUofM.Sorted = false;
									cboUofM.Items.Insert(0, string.Format(Properties.Resources.Culture, "{0} ({1})", ksDefault, uom.Abbreviation.ToString()));
									cboUofM.SelectedIndex = 0;
								}
							}
						}
						else if (mDataReference.Template != null)
						{
							AFAttributeTemplate attributeTemplate = mDataReference.GetAttributeTemplate(cboAtt.Items[cboAtt.SelectedIndex] as string);
							if ((attributeTemplate != null) && (attributeTemplate.DefaultUOM != null))
							{
								UOM uom = attributeTemplate.DefaultUOM;
								if (uom != null)
								{
									UOMs uomsInClass = uom.Class.UOMs;
                                    foreach (UOM u in uomsInClass)
									{
										cboUofM.Items.Add(u.Abbreviation);
									}
									cboUofM.Sorted = false;
									cboUofM.Items.Insert(0, string.Format(Properties.Resources.Culture, "{0} ({1})", ksDefault, uom.Abbreviation.ToString()));
									cboUofM.SelectedIndex = 0;
								}
							}
						}
					}
				}
			} while (false);
			// Runs even after break. A stored unit whose text is in the new list overrides the
			// first entry; otherwise index 0 is chosen, since the unit list has no Other item.
			Initialize((ComboBox)cboUofM, initialUOM);
		}
		/// <summary>
		/// Get the name of an attribute not currently used
		/// </summary>
		/// <returns></returns>
		private String NotUsedAttribute()
		{
			// An empty result means no suggestion; Initialize then selects the first attribute
			// item.
			String result = String.Empty;

			if (mUsedAttributes != null)
			{
				String variableLetter = null;

				if (string.IsNullOrEmpty(mInitialVariable) == false)
				{
					variableLetter = mInitialVariable.ToUpperInvariant();
				}

				ArrayList secondGuess = new ArrayList();
				// Without an initial variable, the first unused path wins. With one, unused paths
				// are collected, and one starting with that letter is preferred, else the first
				// collected. Example: variable "b" and unused paths Flow and Bias give "BIAS",
				// upper-cased by the loop below.
				for (Int32 i = 0; i < cboAtt.Items.Count; i++)
				{
					String attribute = cboAtt.Items[i].ToString();
					if (string.IsNullOrEmpty(attribute))
						continue;

					// Other is skipped because it is not a path.
					if (attribute == ksOther)
						continue;

					// could be fooled on "performance equation" but is just
					// a hint of the next attribute to use
					if (!mUsedAttributes.Contains(attribute))
					{
						if (string.IsNullOrEmpty(variableLetter))
						{
							result = attribute;
							break;
						}
						else
						{
							secondGuess.Add(attribute);
						}
					}
				}
				// check what may be our next variable letter, first
				for (Int32 i = 0; i < secondGuess.Count; i++)
				{
					String attribute = secondGuess[i] as String;
					if (string.IsNullOrEmpty(attribute) == false)
					{
						attribute = attribute.ToUpperInvariant();
						if (attribute.StartsWith(variableLetter, StringComparison.OrdinalIgnoreCase) == true)
						{
							result = attribute;
							break;
						}
					}
				}
				if (string.IsNullOrEmpty(result))
				{
					// oh well, just grab the first unused
					if (secondGuess.Count > 0)
					{
						result = secondGuess[0] as String;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Initialize attributes
		/// </summary>
		/// <param name="initialAttribute"></param>
		private void InitializeAttributes(string initialAttribute)
		{
			// Clearing happens before the null check, so without a data reference the combo stays
			// empty and no Other item is added.
			cboAtt.Items.Clear();
			if (mDataReference == null)
				return;

			cboAtt.BeginUpdate();
			// init
			if (mUsedAttributes == null)
			{
				mUsedAttributes = new System.Collections.Hashtable();
			}
			// fill in all the known configured attributes
			string[] attributePaths = null;
			string[] primaryAttributesOfEventFrame = null;
			// An owning attribute yields its reachable attribute paths plus the primary-element
			// attributes of an event frame. A template yields only template paths. All candidates
			// pass through ValidAttribute or ValidAttributeTemplate.
			AFAttribute attribute = mDataReference.Attribute;
			if (attribute != null)
			{
				attributePaths = AFPath.GetAttributePaths(mDataReference.Attribute, new AFPath.ValidAttributeDelegate(ValidAttribute));
				primaryAttributesOfEventFrame = AFPath.GetEventFramePrimaryElementAttributes(attribute.Element as OSIsoft.AF.EventFrame.AFEventFrame, new AFPath.ValidAttributeDelegate(ValidAttribute));
			}
			else if (mDataReference.Template != null)
			{
				attributePaths = AFPath.GetAttributePaths(mDataReference.Template, new AFPath.ValidAttributeTemplateDelegate(ValidAttributeTemplate));
			}
			if (attributePaths != null)
			{
				foreach (String path in attributePaths)
				{
					cboAtt.Items.Add(path);
				}
			}
			if (primaryAttributesOfEventFrame != null)
			{
				foreach (String primaryAttribute in primaryAttributesOfEventFrame)
				{
					cboAtt.Items.Add(primaryAttribute);
				}
			}
			// add the *OTHER* choice
			cboAtt.Items.Add(ksOther);

			if (string.IsNullOrEmpty(initialAttribute))
			{
				// With no initial attribute, an unused path is suggested in its place.
				initialAttribute = NotUsedAttribute();
			}
			Initialize((ComboBox)cboAtt, initialAttribute);
			cboAtt.EndUpdate();
		}
		/// <summary>
		/// Is the attribute a valid type for references
		/// </summary>
		/// <param name="attribute"></param>
		/// <returns></returns>
		private bool ValidAttribute(AFAttribute attribute)
		{
			return TypeAllowed(attribute.Type);
		}
		private bool ValidAttributeTemplate(AFAttributeTemplate attribute)
		{
			return TypeAllowed(attribute.Type);
		}
		/// <summary>
		/// Arrays and strings are rejected. AFEnumerationValue, any value type and plain object are
		/// accepted. Other reference types are rejected. Example: double[] fails the array test
		/// before the value-type test; DateTime passes.
		/// </summary>
		private static bool TypeAllowed(Type valueType)
		{
			if (valueType.IsArray == true)
			{// arrays not allowed
				return false;
			}
			if (valueType == typeof(string))
			{// then our value is a string!, not allowed
				return false;
			}
			if (valueType == typeof(AFEnumerationValue))
			{// ENUM allowed
				return true;
			}
			// we will allow (covers Int16, Int32, Int64, UInt16, UInt32, UInt64, Float32, Float64, DateTime, other structs and object)
			if ((valueType.IsValueType == true) || (valueType == typeof(object)))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Show the dialog
		/// </summary>
		/// <returns></returns>
		public DialogResult ShowDialog()
		{
			// Order matters: the unit list reads the selected attribute, and the attribute
			// suggestion reads mInitialVariable.
			InitializeVariables(mInitialVariable);
			InitializeAttributes(mInitialAttribute);
			InitializeUOM(mInitialUOM);
			// When Initialize fell back to Other because the initial attribute was not a listed
			// path, a path containing the element delimiter is restored into the free text box.
			if ((AttributeIsOther() == true) && (mInitialAttribute != null) && (mInitialAttribute.IndexOf(ksElementDelimiter, StringComparison.OrdinalIgnoreCase) >= 0))
			{
				textAttribute.Text = mInitialAttribute;
			}

			// base.ShowDialog raises Load, which hides the Other controls unless Other is
			// selected.
			DialogResult result = base.ShowDialog();
			return result; 
		}
		#endregion
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			bool f2point4 = true;
			bool fmergedhelp = true;
			bool fafhelp = true;
			// The help file and topic are picked by comparing the data reference assembly's file
			// version against three thresholds. Without a file version attribute, all flags stay
			// true and the newest file and topic are used.
			Assembly dataref_assembly = typeof(AFDataReference).Assembly;
			AssemblyFileVersionAttribute versionInfo = Attribute.GetCustomAttribute(dataref_assembly, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
			if (versionInfo != null)
			{
				f2point4 = new Version(versionInfo.Version) >= new Version(2, 4);
				fmergedhelp = new Version(versionInfo.Version) >= new Version(2, 6);
				fafhelp = new Version(versionInfo.Version) >= new Version(2, 8, 5);
			}
			AFHelp.ShowHelpTopic(fafhelp ? "AF.chm" : (f2point4 ? "PISystemExplorerUser.chm" : "AFOverview.chm"), fmergedhelp ? "GUID-11505BD7-FE50-4E9E-881F-1958190ADD06.html" : "FillingInTheFormulaConfigurationDialogBox.htm");

			// Marks the event handled so the default help handling does not also run.
			if (hevent != null)
				hevent.Handled = true;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OtherAttributeDlg));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.textBox3 = new System.Windows.Forms.TextBox();
			this.textBox4 = new System.Windows.Forms.TextBox();
			this.textBox5 = new System.Windows.Forms.TextBox();
			this.textBox6 = new System.Windows.Forms.TextBox();
			this.lblAttribute = new System.Windows.Forms.Label();
			this.textAttribute = new System.Windows.Forms.TextBox();
			this.lblOtherExamples = new System.Windows.Forms.Label();
			this.cboAtt = new OSIsoft.AF.Asset.DataReference.MyComboBox();
			this.cboVar = new OSIsoft.AF.Asset.DataReference.MyComboBox();
			this.cboUofM = new OSIsoft.AF.Asset.DataReference.MyComboBox();
			this.lblVariable = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.btnAttributeSearch = new System.Windows.Forms.Button();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// btnOK
			//
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			// 
			// lblAttribute
			// 
			resources.ApplyResources(this.lblAttribute, "lblAttribute");
			this.lblAttribute.Name = "lblAttribute";
			// 
			// textAttribute
			// 
			resources.ApplyResources(this.textAttribute, "textAttribute");
			this.textAttribute.Name = "textAttribute";
			this.textAttribute.TextChanged += new System.EventHandler(this.textAttribute_TextChanged);
			this.textAttribute.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OtherAttributeDlg_KeyUp);
			// 
			// lblOtherExamples
			// 
			resources.ApplyResources(this.lblOtherExamples, "lblOtherExamples");
			this.lblOtherExamples.Name = "lblOtherExamples";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.Name = "label12";
			// 
			// label13
			// 
			resources.ApplyResources(this.label13, "label13");
			this.label13.Name = "label13";
			// 
			// label14
			// 
			resources.ApplyResources(this.label14, "label14");
			this.label14.Name = "label14";
			// 
			// textBox2
			// 
			resources.ApplyResources(this.textBox2, "textBox2");
			this.textBox2.Name = "textBox2";
			this.textBox2.ReadOnly = true;
			// 
			// textBox3
			// 
			resources.ApplyResources(this.textBox3, "textBox3");
			this.textBox3.Name = "textBox3";
			this.textBox3.ReadOnly = true;
			// 
			// textBox4
			// 
			resources.ApplyResources(this.textBox4, "textBox4");
			this.textBox4.Name = "textBox4";
			this.textBox4.ReadOnly = true;
			// 
			// textBox5
			// 
			resources.ApplyResources(this.textBox5, "textBox5");
			this.textBox5.Name = "textBox5";
			this.textBox5.ReadOnly = true;
			// 
			// textBox6
			// 
			resources.ApplyResources(this.textBox6, "textBox6");
			this.textBox6.Name = "textBox6";
			this.textBox6.ReadOnly = true;
			// 
			// cboAtt
			// 
			resources.ApplyResources(this.cboAtt, "cboAtt");
			this.cboAtt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboAtt.Name = "cboAtt";
			this.cboAtt.ReadOnly = false;
			this.cboAtt.SelectedIndexChanged += new System.EventHandler(this.cboAtt_SelectedIndexChanged);
			// 
			// cboVar
			// 
			this.cboVar.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cboVar, "cboVar");
			this.cboVar.Name = "cboVar";
			this.cboVar.ReadOnly = false;
			// 
			// cboUofM
			// 
			resources.ApplyResources(this.cboUofM, "cboUofM");
			this.cboUofM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboUofM.Name = "cboUofM";
			this.cboUofM.ReadOnly = false;
			this.cboUofM.Sorted = true;
			// 
			// lblVariable
			// 
			resources.ApplyResources(this.lblVariable, "lblVariable");
			this.lblVariable.Name = "lblVariable";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// btnAttributeSearch
			// 
			resources.ApplyResources(this.btnAttributeSearch, "btnAttributeSearch");
			this.btnAttributeSearch.ImageList = this.imageList1;
			this.btnAttributeSearch.Name = "btnAttributeSearch";
			this.btnAttributeSearch.Click += new System.EventHandler(this.btnAttributeSearch_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
			this.imageList1.Images.SetKeyName(0, "properties.bmp");
			this.imageList1.Images.SetKeyName(1, "Find.bmp");
			this.imageList1.Images.SetKeyName(2, "dots.bmp");
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// textBox1
			// 
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			// 
			// OtherAttributeDlg
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnAttributeSearch);
			this.Controls.Add(this.cboAtt);
			this.Controls.Add(this.cboVar);
			this.Controls.Add(this.cboUofM);
			this.Controls.Add(this.lblVariable);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.textAttribute);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.textBox3);
			this.Controls.Add(this.textBox4);
			this.Controls.Add(this.textBox5);
			this.Controls.Add(this.textBox6);
			this.Controls.Add(this.lblAttribute);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblOtherExamples);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.label12);
			this.Controls.Add(this.label13);
			this.Controls.Add(this.label14);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OtherAttributeDlg";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.OtherAttributeDlg_Load);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OtherAttributeDlg_KeyUp);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Behavior
		private void EnableOKButton()
		{
			// Either clause enables OK: variables exist and a listed attribute is chosen, or the
			// path text is non-empty with no ';'. Example: Other with empty text disables OK; with
			// a path typed, OK is enabled.
			if (((cboVar.Items.Count > 0) && (AttributeIsOther() == false))
				|| ((textAttribute.Text.Length > 0) && (textAttribute.Text.IndexOf(';') < 0)))
			{ btnOK.Enabled = true; }
			else
			{ btnOK.Enabled = false; }
		}
		private void textAttribute_TextChanged(object sender, System.EventArgs e)
		{
			EnableOKButton();
		}
		private void OtherAttributeDlg_Load(object sender, System.EventArgs e)
		{
			// Records the full designed height before any shrinking, so
			// cboAtt_SelectedIndexChanged can restore it.
			mFullHeight = this.Height;
			if ((cboAtt.Text != ksOther) || (mDataReference == null))
			{
				lblAttribute.Visible = false;
				textAttribute.Visible = false;
				textAttribute.Enabled = false;
				lblOtherExamples.Visible = false;
				textBox1.Enabled = false;
				textBox2.Enabled = false;
				textBox3.Enabled = false;
				textBox4.Enabled = false;
				textBox5.Enabled = false;
				textBox6.Enabled = false;
				// only visible when we need it!
				btnAttributeSearch.Visible = textAttribute.Visible;
				btnAttributeSearch.Enabled = false;
				// New height = textAttribute.Top + btnOK.Height + (old height − btnOK.Bottom).
				// Example: height 400, btnOK.Top 350, btnOK.Height 25 and textAttribute.Top 120
				// give 120 + 25 + 25 = 170.
				this.Height = textAttribute.Top + btnOK.Height + (this.Height - (btnOK.Height + btnOK.Top));
			}
		}
		private static string GetComboSelection(ComboBox combo)
		{
			if (combo == null)
				return String.Empty;

			// Returns the item text rather than combo.Text; an empty string means no selection.
			Int32 index = combo.SelectedIndex;
			if (index >= 0)
			{
				return combo.Items[index].ToString();
			}
			return String.Empty;
		}
		/// <summary>
		/// Did the user select "OTHER!"
		/// </summary>
		/// <returns>true on "OTHER!"</returns>
		public bool AttributeIsOther()
		{
			return (GetComboSelection(cboAtt) == ksOther);
		}
		/// <summary>
		/// Did the user select "NONE"
		/// </summary>
		/// <returns>true on "NONE"</returns>
		public bool UOMIsNone()
		{
			return (GetComboSelection(cboUofM) == ksNone);
		}
		/// <summary>
		/// Did the user select default units
		/// </summary>
		/// <returns>true on default</returns>
		public bool UOMIsDefault()
		{
			if (cboUofM.SelectedIndex < 0)
				return false;

			// Substring match: any item containing the Default label counts, such as the "Default
			// (abbr)" entry InitializeUOM puts first.
			return (cboUofM.Items[cboUofM.SelectedIndex].ToString().IndexOf(ksDefault, StringComparison.OrdinalIgnoreCase) >= 0);
		}
		/// <summary>
		/// Get the user's Attribute choice
		/// </summary>
		/// <returns></returns>
		public string GetAttributeChoice()
		{
			if (AttributeIsOther() == true)
			{
				return GetOtherAttribute();
			}
            return GetComboSelection(cboAtt);
		}
		/// <summary>
		/// Get the user's Attribute choice (if "Other" is selected)
		/// </summary>
		/// <returns></returns>
		public string GetOtherAttribute()
		{
            return textAttribute.Text;
		}
		/// <summary>
		/// Get the user's Variable choice
		/// </summary>
		/// <returns></returns>
		public string GetVariableChoice()
		{
			return GetComboSelection(cboVar);
		}
		/// <summary>
		/// Get the user's UOM choice.  Note: Will return String.Empty when
		/// for default UOM or NONE.
		/// </summary>
		/// <returns>UOM (default/none will return string.Empty)</returns>
		public string GetUOMChoice()
		{
			string result = GetComboSelection(cboUofM);
			// Default and None both map to empty, so callers use UOMIsDefault or UOMIsNone to tell
			// them apart.
			if ((result.IndexOf(ksDefault, StringComparison.OrdinalIgnoreCase) >= 0) || (result.IndexOf(ksNone, StringComparison.OrdinalIgnoreCase) >= 0))
			{// default or just plain NONE, return blank
				result = string.Empty;
			}
			return result;
		}

		private void cboAtt_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// mFullHeight is positive only after Load, so selections made during ShowDialog's
			// setup do not resize the form or rebuild the units here.
			if (mFullHeight > 0)
			{
				if ((AttributeIsOther() == true) && (mDataReference != null))
				{
					// Restores the full height and enables the Other path and example controls.
					this.Height = mFullHeight;
					lblAttribute.Visible = true;
					textAttribute.Visible = true;
					textAttribute.Enabled = true;
					lblOtherExamples.Visible = true;
					textBox1.Enabled = true;
					textBox2.Enabled = true;
					textBox3.Enabled = true;
					textBox4.Enabled = true;
					textBox5.Enabled = true;
					textBox6.Enabled = true;
					btnAttributeSearch.Enabled = (mDataReference != null);
					// only visible when we need it!
					btnAttributeSearch.Visible = textAttribute.Visible;
				}
				else
				{
					// Attribute Help
					textAttribute.Enabled = false;
					// Leaving Other only disables the path box and search button; the visibility
					// and height set earlier are kept.
					btnAttributeSearch.Enabled = false;
					// only visible when we need it!
					btnAttributeSearch.Visible = textAttribute.Visible;
				}
				// Rebuilds the units for the new attribute, keeping the current unit if its text
				// is in the new list.
				InitializeUOM(GetComboSelection(cboUofM));
			}
			// Runs even before Load, so the OK state tracks every attribute change.
			EnableOKButton();
		}
		#endregion

		private void btnOK_Click(object sender, EventArgs e)
		{
			// Other with an empty path shows an error and resets DialogResult to None, so the form
			// stays open.
			if ((AttributeIsOther() == true) && (string.IsNullOrEmpty(textAttribute.Text) == true))
			{
				MessageBox.Show(this, Resources.ERR_OtherRequiresPath, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.DialogResult = DialogResult.None;
			}
		}

		private void btnAttributeSearch_Click(object sender, EventArgs e)
		{
			AttributeSearchDialog dlgAttrSearch = null;
			try
			{
				// The search opens only when a data reference exists, and is scoped to that
				// reference's system and database.
				dlgAttrSearch = new AttributeSearchDialog();
				if (mDataReference != null)
				{
					AFAttribute thisAttr = mDataReference.Attribute;
					dlgAttrSearch.PISystem = mDataReference.PISystem;
					dlgAttrSearch.Database = mDataReference.Database;

					DialogResult result = dlgAttrSearch.ShowDialog();
					if (result == DialogResult.OK)
					{
						AFAttributeList attributes = dlgAttrSearch.Attributes;
						AFAttribute attr = null;
						if ((attributes != null) && (attributes.Count > 0))
						{
							// Only the first returned attribute is used.
							attr = attributes[0];
						}
						if (attr != null)
						{
							// Path form depends on context: on the owner's element, "|" plus the
							// element-relative path; with another owner, an owner-relative path;
							// for a template, a template-relative path; else the absolute path.
							if ((thisAttr != null) && (attr.Element == thisAttr.Element))
							{
								textAttribute.Text = string.Concat(ksAttributeDelimiter, attr.GetPath(thisAttr.Element));
							}
							else if (thisAttr != null)
							{
								textAttribute.Text = attr.GetPath(thisAttr);
							}
							else if (mDataReference.Template != null)
							{
								textAttribute.Text = attr.GetPath(mDataReference.Template);
							}
							else
							{
								textAttribute.Text = attr.GetPath();
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure in the search or in building the path is shown to the user rather
				// than leaving the click handler.
				MessageBox.Show(this, ex.Message, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				if (dlgAttrSearch != null)
				{
					// Disposing in finally releases the search dialog even when it threw.
					dlgAttrSearch.Dispose();
				}
				dlgAttrSearch = null;
			}
		}

		private void OtherAttributeDlg_KeyUp(object sender, KeyEventArgs e)
		{
			// F2, from the form or the path box, starts a search only while the button is enabled,
			// which is after Other was chosen with a data reference.
			if (e.KeyCode == Keys.F2)
			{
				if (btnAttributeSearch.Enabled)
				{
					btnAttributeSearch_Click(btnAttributeSearch, new EventArgs());
				}
			}
		}
	}
}
