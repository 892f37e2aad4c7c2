/*
 * A dialog that links a table to an external data source. It shows the table's name and
 * description, takes a connection string either as free text or as a choice of named table
 * connection, takes command text, offers three security modes, and edits named command parameters
 * with default values. InitializeShowDialog fills the controls from AFTable and picks the first
 * security option. Each edit then runs CheckOKButton, which enables OK only when the connection,
 * the command and the parameters are valid. EndShowDialog writes the connection, the source and
 * the parameters back when the user closes with OK. Parameter rows live in panelParameters as
 * triplets of key box, value box and link label, and several methods index the panel's controls by
 * that layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
	/// <exclude />
	/// <summary>
	/// Enables the user to connect to and filter data from an external source.
	/// </summary>
	/// <filterpriority>1</filterpriority>
	internal class TableLinkDialog : TableImportLinkBaseDialog
	{
		/// <summary>
		/// Requested impersonation, set through ImpersonateUser. It is read only by
		/// InitializeShowDialog, and only when the impersonation radio is enabled.
		/// </summary>
		private bool mImpersonateUser;
		private const string kDefaultPassword = "***************";
		/// <summary>
		/// Written into connection strings in place of a real password by UpdateConnectionString
		/// and AddPasswordString; the real password is kept in mPassword.
		/// </summary>
		private const string kReplacementPassword = "Password=<PASSWORD>";
		/// <summary>
		/// AddPasswordString strips every occurrence of this entry after appending the placeholder.
		/// </summary>
		private const string kInvalidIntegratedSecurity = "Integrated Security=\"\";";
		/// <summary>
		/// Group 3 lazily captures the value between '=' and the next ';', and group 1 anchors the
		/// key at the start or after a ';'. For "Server=s;Password=p;" the match is ";Password=p;"
		/// and group 3 is "p". A final key only matches when a trailing ';' follows it.
		/// </summary>
		protected const string kRegexPasswordValue = "(^|;)\\s*(pwd|password|pw)\\s*=(.*?);";
		/// <summary>
		/// Same shape as the password pattern, for the user keys; group 3 holds the user value.
		/// </summary>
		protected const string kRegexUserValue = "(^|;)\\s*(user id|uid|user)\\s*=(.*?);";
		/// <summary>
		/// Prefix of a connection string that stands for a table connection; btnBuild_Click treats
		/// such a string as empty so the builder starts a new string.
		/// </summary>
		private const string kTableConnectionTextStart = "AFTableConnection_ID=";
		/// <summary>
		/// Parameter name to default value. GetParametersFromPanel rebuilds it from the panel rows,
		/// txtSource_Leave and the Add link add to it, and EndShowDialog writes it to the table on
		/// OK.
		/// </summary>
		private Dictionary<string, object> parameters;
		/// <summary>
		/// Names removed with a Delete link, mapped to their last value. EndShowDialog writes them
		/// to the table with a null value before writing parameters, so a name deleted and then
		/// re-added keeps its new value.
		/// </summary>
		private Dictionary<string, object> deletedParameters;
		/// <summary>
		/// Password taken from a built connection string or from the password dialogs; the
		/// connection string itself carries only the placeholder.
		/// </summary>
		protected SecureString mPassword;
		/// <summary>
		/// Built on first use by UpdateConnectionString and shared by every instance of the dialog.
		/// </summary>
		private static Regex mRegexPasswordValue;
		private static Regex mRegexUserValue;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private AFTextBoxCtrl txtConnection;
		private AFTextBoxCtrl txtSource;
		private System.Windows.Forms.Button btnBuild;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox comboBoxConnection;
		private System.Windows.Forms.Panel panelParameters;
		private System.Windows.Forms.Label labelParameterName;
		private System.Windows.Forms.Label labelDefaultValue;
		private System.Windows.Forms.Label labelParameters;
		private System.Windows.Forms.RadioButton radioSupplyPassword;
		private System.Windows.Forms.RadioButton radioImpersonateUser;
		private System.Windows.Forms.RadioButton radioNoAdditionalSecurityContext;
		private System.Windows.Forms.Label labelSecurity;
		private System.Windows.Forms.Button buttonChangePassword;

		/// <exclude />
		/// <summary>
		/// Constructs a TableLinkDialog
		/// </summary>
		public TableLinkDialog() : base()
		{
			InitializeComponent();
			SetDefaultRegistryKey();
			// Add custom initialization code now
			txtConnection.DisplayTextVisualizerCue = true;
			txtSource.DisplayTextVisualizerCue = true;
		}

		/// <exclude />
		[DefaultValue(""), Bindable(false), Browsable(false), Description("The current connection string."), Category("AF")]
		public override string ConnectionString
		{
			get
			{
				// Only txtConnection backs this property. In combo mode the text box is hidden,
				// but UpdateConnectionString and a combo selection still write the string into it.
				return txtConnection.Text;
			}
			set
			{
				txtConnection.Text = value;
			}
		}

		/// <exclude />
		[DefaultValue(""), Bindable(false), Browsable(false), Description("The current source string."), Category("AF")]
		public override string SourceString
		{
			get
			{
				return txtSource.Text;
			}
			set
			{
				txtSource.Text = value;
			}
		}

		/// <summary>
		/// Gets the password for the connection string
		/// </summary>
		public SecureString Password
		{
			get
			{
				// A selected named table connection also yields null, even when the
				// supply-password radio is checked.
				if (!radioSupplyPassword.Checked || comboBoxConnection.SelectedItem is AFTableConnection)
				{
					return null;  // There is no password when impersonating the user
				}
				return mPassword;
			}
		}


		/// <summary>
		/// Indicates if the data connection should use impersonation for authentication
		/// </summary>
		public bool ImpersonateUser
		{
			get
			{
				// Reports the radio's current state, not the value given to the setter. The setter
				// only steers the first selection in InitializeShowDialog, so set it before the
				// dialog is shown.
				return radioImpersonateUser.Checked;
			}
			set 
			{
				mImpersonateUser = value;
			}
		}

		/// <exclude />
		protected override void InitializeShowDialog()
		{
			base.InitializeShowDialog();

			try
			{
		  		// Paired with RestoreInitializingState in the finally block, so the state is
		  		// restored even if loading the table throws.
		  		this.SaveInitializingState(true);
		  
				this.Text = Properties.Resources.TITLE_TableLink;
				bool readOnly = this.ReadOnly;

				// Without a valid table, OK and both text boxes stay disabled and none of the
				// security options are set up.
				if (AFFormBase.AFValid(AFTable))
				{
					bool supportsTableLink = AFHelper.SupportsFeature(AFTable, PISystemFeatures.ExternallyLinkedTable);
					bool supportsImpersonationProvider = AFHelper.SupportsFeature(AFTable, PISystemFeatures.ExternallyLinkedTableWithSecurity);
					bool supportsNoAdditionalSecurity = AFHelper.SupportsFeature(AFTable, PISystemFeatures.ExternallyLinkedTableWithNonImpersonatedUser);

					this.txtName.Text = AFTable.Name;
					this.txtDescription.Text = AFTable.Description;

					// The connection string and command are filled from the table only when still
					// empty, so values a caller set before showing the dialog win.
					if (AFTable.ExternalPersist)
					{
						if (string.IsNullOrEmpty(this.ConnectionString))
						{
							this.ConnectionString = AFTable.ExternalConnection;
						}
						if (string.IsNullOrEmpty(this.SourceString))
						{
							this.SourceString = AFTable.ExternalCommand;
						}
					}
					// Without admin rights the parameter panel keeps its designed state and only
					// impersonation can be selected.
					if (AFHelper.HasAdmin(AFTable))
 					{
						// AFTableConnection   
						if (AFHelper.SupportsFeature(AFTable, PISystemFeatures.TableParameters))
						{
							parameters = AFTable.GetDefaultTableParameters();
							DisplayTableParameters();
						}
						else
						{
							this.labelParameterName.Visible = false;
							this.labelDefaultValue.Visible = false;
							this.panelParameters.Controls.Clear();
							this.panelParameters.Visible = false;
							this.panelParameters.Enabled = false;
							this.labelParameters.Visible = false;
						}

						// A non-negative index counts as the connection string already holding a
						// password.
						bool isSpecifyPassword = (IndexOfPassword(this.ConnectionString) >= 0);

						// Each option needs the dialog to be writable and table links supported.
						// Supply password shares its feature check with impersonation.
						radioNoAdditionalSecurityContext.Enabled = !readOnly && supportsTableLink && supportsNoAdditionalSecurity;
						radioImpersonateUser.Enabled = !readOnly && supportsTableLink && supportsImpersonationProvider;
						radioSupplyPassword.Enabled = !readOnly && supportsTableLink && supportsImpersonationProvider;
						// True only when the caller asked for impersonation and that radio is
						// enabled.
						bool impersonationChecked = radioImpersonateUser.Enabled && mImpersonateUser;

						// Priority: supply password when the string has one and impersonation was
						// not requested, then impersonation when requested or when no added
						// security cannot be chosen, then no added security, then supply password
						// as the last enabled option.
						if (isSpecifyPassword && radioSupplyPassword.Enabled && !impersonationChecked)
						{
							CheckSecurityRadio(radioSupplyPassword);
						}
						else if (impersonationChecked || (radioImpersonateUser.Enabled && !radioNoAdditionalSecurityContext.Enabled))
						{
							CheckSecurityRadio(radioImpersonateUser);
						}
						else if (radioNoAdditionalSecurityContext.Enabled)
						{
							CheckSecurityRadio(radioNoAdditionalSecurityContext);
						}
						else if (radioSupplyPassword.Enabled)
						{
							// In read-only mode all three radios are disabled, no branch applies,
							// and no option is checked.
							CheckSecurityRadio(radioSupplyPassword);
						}

						// support named connection if the PI System supports it
						if (AFTable.PISystem.Supports(PISystemFeatures.TableConnection))
						{
							this.comboBoxConnection.Visible = true;
							this.comboBoxConnection.Enabled = true;
							this.txtConnection.Visible = false;
							this.btnBuild.Visible = false;

							// The combo lists the database's table connections, then the Build
							// label, and possibly the raw connection string as a last item. The
							// selection handler compares the selected text with the Build label to
							// start the builder.
							foreach (AFTableConnection tableConnection in AFTable.Database.TableConnections)
							{
								comboBoxConnection.Items.Add(tableConnection);
							}
							comboBoxConnection.Items.Add(Properties.Resources.LABEL_Build);

							// Resolves the current string to a named connection. If none is found,
							// the raw string is added as its own item so that it stays visible and
							// selected.
							AFTableConnection afTableConnection = AFTableConnection.GetTableConnectionFromConnectionString(AFTable, this.ConnectionString);

							if (null != afTableConnection)
							{
								foreach (Object item in this.comboBoxConnection.Items)
								{
									if (item is AFTableConnection)
									{
										if (afTableConnection.ID == ((AFTableConnection)item).ID)
										{
											// Setting the selection raises
											// comboBoxConnection_SelectedIndexChanged. That
											// handler assigns the table connection and replaces
											// ConnectionString with its reference connection. The
											// loop does not stop, so with duplicate IDs the last
											// match stays selected.
											this.comboBoxConnection.SelectedItem = item;
											this.comboBoxConnection.Refresh();
										}
									}
								}
							}
							else
							{
								if (!string.IsNullOrEmpty(this.ConnectionString))
								{
									int index = this.comboBoxConnection.Items.Add(this.ConnectionString);
									this.comboBoxConnection.SelectedIndex = index;
								}
							}
							// A named connection hides all security choices and the Change
							// Password button.
							if (this.comboBoxConnection.SelectedItem is AFTableConnection)
							{
								labelSecurity.Visible = false;
								radioImpersonateUser.Visible = false;
								radioNoAdditionalSecurityContext.Visible = false;
								radioSupplyPassword.Visible = false;
								buttonChangePassword.Visible = false;
							}
							else
							{
								labelSecurity.Visible = true;
								radioImpersonateUser.Visible = true;
								radioNoAdditionalSecurityContext.Visible = true;
								radioSupplyPassword.Visible = true;
								buttonChangePassword.Visible = true;
							}
						}
						else
						{
							// Without named-connection support, only the free-text box and the
							// Build button are used.
							this.comboBoxConnection.Visible = false;
							this.comboBoxConnection.Enabled = false;
							this.txtConnection.Visible = true;
							this.btnBuild.Visible = true;
							labelSecurity.Visible = true;
							radioImpersonateUser.Visible = true;
							radioNoAdditionalSecurityContext.Visible = true;
							radioSupplyPassword.Visible = true;
							buttonChangePassword.Visible = true;
						}
					}
					else
					{
						// Non-admin users get impersonation as the only option, if it is enabled
						// at all.
						this.radioNoAdditionalSecurityContext.Enabled = false;
						this.radioImpersonateUser.Enabled = !readOnly && supportsTableLink && supportsImpersonationProvider;
						CheckSecurityRadio(radioImpersonateUser);
						this.radioSupplyPassword.Enabled = false;
					}

					// Runs after all controls are filled, because it reads the text boxes, the
					// combo box and the parameter panel.
					CheckOKButton();
					txtConnection.Enabled = !readOnly;
					txtSource.Enabled = !readOnly;
				}
				else
				{
					this.btnOK.Enabled = false;
					txtConnection.Enabled = false;
					txtSource.Enabled = false;
				}
				txtSource.AllowTextChangedEventOnTextChange = true;
			}
			finally
			{
		  		this.RestoreInitializingState();
			}
		}

		/// <summary>
		/// Rebuilds the panel from parameters: one read-only row with a Delete link for each entry,
		/// then an empty editable row with an Add link.
		/// </summary>
		private void DisplayTableParameters()
		{
			int linkwidth = AFOperations.ScaleInt(50);
 			// txtSource_Leave returns early while this flag is set, so a Leave raised while the
 			// panel is cleared doesn't re-enter parameter handling. The focused control's tab
 			// number is saved first so ExecutePostProcessEvent can restore focus.
 			inDisplayTableParameter = true;
 			keepFocus = GetTabNumberOfPanelControlWithFocus();
 			panelParameters.Controls.Clear();
 			inDisplayTableParameter = false;

			panelParameters.Visible = true;
			panelParameters.Enabled = true;
			labelParameterName.Visible = true;
			labelDefaultValue.Visible = true;
			labelParameters.Visible = true;

			// Two equal text-box columns share what the link column and a 20-unit margin leave.
			// For a 400-wide panel at unit scale: (400 - 70) / 2 = 165.
			int width = (panelParameters.Width - (linkwidth + AFOperations.ScaleInt(20))) / 2;
			int height = AFOperations.ScaleInt(25);

			long top = 0;
			int index = 0;

			if (this.parameters != null)
			{
				foreach (string key in this.parameters.Keys)
				{
					string value = string.Empty;
					Object o = this.parameters[key];
					if (null != o)
					{
						value = o.ToString();
					}

					AddParameterControl(key, value, index, (int)top, height, width, linkwidth, EnumLink.Delete);
					index += 3;
					top += height;
				}
			}
			index += 3;
			// The trailing empty row is where new parameters are typed.
			AddParameterControl(string.Empty, string.Empty, index, (int)top, height, width, linkwidth, EnumLink.Add);
			top += height;

			this.CheckOKButton();
		}

		private void ReApplyFocus(int keepFocus)
		{
			// Matches by TabIndex, the number GetTabNumberOfPanelControlWithFocus recorded before
			// the rebuild; 0 or a negative number means there is nothing to restore.
			if ((keepFocus > 0) && (null != panelParameters) && (null != panelParameters.Controls)
				&& (keepFocus <= panelParameters.Controls.Count))
			{
				foreach (Control control in panelParameters.Controls)
				{
					if (control.TabIndex == keepFocus)
					{
						this.Activate();
						control.Focus();
						break;
					}
				}
			}
			keepFocus = -1;
		}

		private int GetTabNumberOfPanelControlWithFocus()
		{
			foreach (Control control in panelParameters.Controls)
			{
				if (control.Focused)
				{
					return control.TabIndex;
				}
			}
			// -1 means no panel control has focus.
			return -1;
		}

		private void tbValue_TextChanged(object sender, EventArgs e)
		{
			// Every value edit re-checks OK. That check also rebuilds parameters from the panel
			// through ValidParameters.
			this.CheckOKButton();
		}

		/// <summary>
		/// Adds the key box, the value box and the link in that order. GetParametersFromPanel reads
		/// them at i and i+1, and linkLabelParameter_LinkClicked reads them at the link's index
		/// minus 2 and minus 1.
		/// </summary>
		private void AddParameterControl(string key, string value, int index, int top, int height, int width, int linkwidth, EnumLink link)
		{
			TextBox headerkey = new TextBox();
			headerkey.Text = key;
			if (string.IsNullOrEmpty(key))
			{
				// The "@" prompt for an empty key is ignored by GetParametersFromPanel, which
				// skips keys made only of '@'.
				headerkey.Text = "@";
			}
			headerkey.Width = width;
			headerkey.Height = height;
			headerkey.Left = 0;
			headerkey.Top = top;
			// Only the Add row's name can be typed; names already in the list stay read-only.
			if (EnumLink.Add == link)
			{
				headerkey.ReadOnly = false;
			}
			else
			{
				headerkey.ReadOnly = true;
			}

			TextBox headervalue = new TextBox();
			headervalue.Width = width;
			headervalue.Height = height;
			headervalue.Left = width;
			headervalue.Top = top;
			headervalue.Text = value;
			headervalue.TextChanged += new System.EventHandler(this.tbValue_TextChanged);

			// implement the add/edit/delete links
			LinkLabel link1 = new LinkLabel();
			// The click handler reads the link's kind from Tag to choose between add and delete.
			link1.Tag = new ControlPosition(link);
			// Text is looked up by resource name, so each EnumLink value used needs a matching
			// LINK_ resource.
			link1.Text = Properties.Resources.ResourceManager.GetString(string.Format("LINK_{0}", link.ToString()));
			link1.Top = top;
			link1.Left = headervalue.Left + width;
		    link1.Width = linkwidth;
			link1.TabStop = true;
			link1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelParameter_LinkClicked);

			panelParameters.Controls.Add(headerkey);
			panelParameters.Controls.Add(headervalue);
			panelParameters.Controls.Add(link1);
		}


		/// <exclude />
		protected override void EndShowDialog(DialogResult dr)
		{
			base.EndShowDialog(dr);
			if (dr == DialogResult.OK)
			{
				try
				{
					// With a data adapter, the persisted string comes from its select command's
					// connection, and the command text is updated from txtSource.
					IDbDataAdapter dataAdapter = this.DataAdapter;
                    if (dataAdapter != null)
                    {
						this.PersistedConnectionString = DataAdapter.SelectCommand.Connection.ConnectionString;
						this.SourceString = txtSource.Text;

						// change command text for validation
						dataAdapter.SelectCommand.CommandText = txtSource.Text;
                    }
                    else
                    {
						// In combo mode txtConnection can be empty, so the combo's text is
						// persisted instead.
						if (string.IsNullOrEmpty(txtConnection.Text))
						{
							PersistedConnectionString = comboBoxConnection.Text;
							this.ConnectionString = comboBoxConnection.Text;
						}
						else
						{
							this.PersistedConnectionString = txtConnection.Text;
							this.ConnectionString = txtConnection.Text;
						}
						this.SourceString = txtSource.Text;
                    }
					// Deletions are written first, so a parameter in both dictionaries ends with
					// its value from parameters.
					if (deletedParameters != null)
					{
						foreach (string key in deletedParameters.Keys)
						{
							AFTable.SetExtendedProperty(null, key, null);
						}
					}
					if (parameters != null)
					{
						foreach (string key in parameters.Keys)
						{
							AFTable.SetExtendedProperty(null, key, parameters[key]);
						}
					}
				}
				catch (Exception ex)
				{
					// Failures are shown to the user and are not rethrown.
					DisplayErrorMessage(null, ex);
				}
			}
		}

		/// <summary>
		/// Tag payload for a parameter link: the link kind plus a new GUID string for each
		/// instance.
		/// </summary>
		private struct ControlPosition
		{
			public EnumLink EnumLink;
			public string Id;
			public ControlPosition(EnumLink link)
			{
				EnumLink = link;
				Id = Guid.NewGuid().ToString();
			}
		}
		
		private enum EnumLink
		{
			Unknown,
			Add,
			Edit,
			Delete
		}

		/// <exclude />
		protected override void AdjustTheControlsForLocalization()
		{
			base.AdjustTheControlsForLocalization();

			// Nothing is adjusted unless automatic layout of child controls is on.
			if (!this.AutoLayoutChildren) return;
  
			try
			{
				this.SuspendLayout();

				Control[] horizontalControls = { radioSupplyPassword, buttonChangePassword };
				// if controls overlap fit them all on one line.
				if (DrawingHelper.OverlappingHorizontalControlsExist(horizontalControls))
				{
					// Lays out the supply-password radio and the Change Password button on one row
					// when localized text makes them overlap.
					DrawingHelper.LayoutControlsHorizontal(horizontalControls, buttonChangePassword, -1, true, this.ClientSize.Width);
				}

				if (buttonChangePassword.Right > this.ClientSize.Width)
				{
					// The form grows by the overflow, and the button is then fitted inside the
					// client area. For a button whose right edge is 520 in a 500-wide client area,
					// the form widens by 20. The button is never narrower than 10.
					int increaseAmount = buttonChangePassword.Right - this.ClientSize.Width;
					this.Width += increaseAmount;
					buttonChangePassword.Width = Math.Max(10, this.ClientSize.Width - buttonChangePassword.Left - 4);
				}

				if (comboBoxConnection.Left < txtName.Left)
				{
					comboBoxConnection.Left = txtName.Left;
				}

				if (comboBoxConnection.Width > txtName.Width)
				{
					comboBoxConnection.Width = txtName.Width;
				}

				// Sizes the connection text box from the space left of the Build button, but no
				// smaller than the helper's minimum width.
				txtConnection.Width = Math.Max(DrawingHelper.MinimumControlWidth, btnBuild.Left - txtConnection.Margin.Right - txtConnection.Left - comboBoxConnection.Left - txtConnection.Margin.Left - comboBoxConnection.Margin.Left);
				txtName.Width = Math.Max(DrawingHelper.MinimumControlWidth, comboBoxConnection.Width);

				if (labelParameterName.Left < txtName.Left)
				{
					labelParameterName.Left = txtName.Left;
				}
				// When the impersonation radio sits further right than the supply radio, the
				// button is narrowed by the difference.
				int leftMost = radioImpersonateUser.Left - radioSupplyPassword.Left;
				if (leftMost > 0)
				{
					buttonChangePassword.Width -= leftMost;
				}

				radioSupplyPassword.Left = txtName.Left;
				radioNoAdditionalSecurityContext.Left = txtName.Left;
				// Stretches the command box down to 5 units above the parameter header.
				txtSource.Height = labelParameterName.Top - txtSource.Top - labelParameterName.Margin.Top - txtSource.Margin.Bottom - 5;

				// Fix up the Parameter panel
				if (panelParameters.Left > comboBoxConnection.Left)
				{
					panelParameters.Left = comboBoxConnection.Left;
					panelParameters.Width = comboBoxConnection.Width;
				}
				if (buttonChangePassword.Right > comboBoxConnection.Right)
				{
					// Shrinks by at least the helper's minimum width, even when the overflow is
					// smaller.
					int shrinkButtonAmount = Math.Max(DrawingHelper.MinimumControlWidth, buttonChangePassword.Right - comboBoxConnection.Right);
					buttonChangePassword.Width -= shrinkButtonAmount;
				}
			}
			catch (Exception)
			{
				// Any layout error abandons the remaining adjustments; the finally block still
				// resumes layout.
				return;
			}
			finally
			{
				this.ResumeLayout();
			}
		}

		/// <summary>
		/// Handles the Click event of the btnBuild control.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnBuild_Click(object sender, EventArgs e)
		{
			string text = this.ConnectionString;

			// Consequence of however AF cuts down on connection strings to be table connections
			if (text.StartsWith(kTableConnectionTextStart))
				text = String.Empty;

			// A non-empty string is edited; otherwise the builder starts a new one. A string that
			// comes back empty is ignored.
			if (!string.IsNullOrEmpty(text))
			{
				if (this.PromptEdit(ref text))
				{
					if (!string.IsNullOrEmpty(text))
					{
						this.UpdateConnectionString(text);
					}
				}
			}
			else if (this.PromptNew(ref text))
			{
				if (!string.IsNullOrEmpty(text))
				{
					this.UpdateConnectionString(text);
				}
			}
		}

		/// <summary>
		/// Normalizes a built connection string. It moves any password value into mPassword and
		/// leaves the placeholder in the string, stores the result in ConnectionString, and selects
		/// it in the combo when that is visible.
		/// </summary>
		private void UpdateConnectionString(string text)
		{
			// The trailing ';' lets both patterns match a final key.
			if (!text.EndsWith(";"))
			{
				text += ";";
			}

			// Passwords are only extracted while the supply-password option can be chosen.
			if (radioSupplyPassword.Enabled)
			{
				if (mRegexPasswordValue == null)
				{
					mRegexPasswordValue = new Regex(kRegexPasswordValue, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
				}
				// Example: "Data Source=s;User ID=u;Password=p;" matches ";Password=p;". "p" goes
				// to mPassword, and the string becomes "Data Source=s;User
				// ID=u;Password=<PASSWORD>;".
				Match m = mRegexPasswordValue.Match(text);
				// Check to see if password value exists
				if (m.Success && !string.IsNullOrEmpty(m.Groups[3]?.Value))
				{
					// Check radio button if it was not already
					if (!radioSupplyPassword.Checked)
					{
						CheckSecurityRadio(radioSupplyPassword);
					}

					// Save off string in SecureString and then replace with the AF placeholder password
					mPassword = AFHelper.StringToSecureString(m.Groups[3]?.Value);
					// A match at index 0 consumed no leading ';', so none is put back. Elsewhere
					// the consumed ';' is restored. Replace rewrites every match, not just the
					// first.
					if (m.Index == 0)
					{
						text = mRegexPasswordValue.Replace(text, kReplacementPassword + ";");
					}
					else
					{
						text = mRegexPasswordValue.Replace(text, ";" + kReplacementPassword + ";");
					}
				}
				else
				{
					// No password value exists, are we using a User or UserID portion?
					if (mRegexUserValue == null)
					{
						mRegexUserValue = new Regex(kRegexUserValue, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
					}
					// When there is no password value but a user value is present, the user is
					// asked for a password.
					Match m2 = mRegexUserValue.Match(text);
					if (m2.Success)
					{
						// Check to see if the user value exists and is not empty or ""
						if (!string.IsNullOrEmpty(m2.Groups[3]?.Value))
						{
							// A user value of two double quotes counts as no user.
							if (!string.Equals(m2.Groups[3]?.Value, "\"\"", StringComparison.CurrentCultureIgnoreCase))
							{
								// Check radio button if it was not already
								if (!radioSupplyPassword.Checked)
								{
									CheckSecurityRadio(radioSupplyPassword);
								}
								using (EnterPasswordDialog passwordDialog = new EnterPasswordDialog(Properties.Resources.MSG_EnterPasswordProviderFailed))
								{
									DialogResult result = passwordDialog.ShowDialog();
									if (result == DialogResult.OK)
									{
										// The placeholder is appended only when the dialog is
										// accepted; on cancel the string keeps no password entry.
										text += kReplacementPassword + ";";
										mPassword = AFHelper.StringToSecureString(passwordDialog.Password);
									}
								}
							}
						}
					}
				}
			}

			this.ConnectionString = text;

			if (this.comboBoxConnection.Visible)
			{
				// An equal item is reused, otherwise the string is appended. Selecting it raises
				// comboBoxConnection_SelectedIndexChanged.
				var index = this.comboBoxConnection.Items.IndexOf(text);
				if (index == -1)
				{
					index = this.comboBoxConnection.Items.Add(text);
				}
				this.comboBoxConnection.SelectedIndex = index;
			}
		}

		/// <exclude />
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);

			// The fixed help topic opens only when the base class didn't handle the request.
			if (hevent.Handled) return;

			// Display context sensative help...
			AFHelp.ShowHelpTopic("AF.chm", "GUID-03F790A5-36AC-4F12-A131-DB5D7ACEFFA7.html");
			hevent.Handled = true;
		}

		/// <summary>
		/// Add the placeholder password to the connection string. Remove any empty integrated security entry.
		/// </summary>
		/// <param name="connectionString">The connection string to update</param>
		protected void AddPasswordString(ref string connectionString)
		{
			// Null or empty strings are returned unchanged, with no placeholder added.
			if (string.IsNullOrEmpty(connectionString))
				return;

			connectionString = connectionString.Trim();
			if (!connectionString.EndsWith(";"))
			{
				connectionString = connectionString + ";";
			}

			// Example: " Server=s " becomes "Server=s;Password=<PASSWORD>". No ';' follows the
			// placeholder.
			connectionString = connectionString + kReplacementPassword;

			// check for the case of an empty Integrated Security entry
			if (connectionString.Contains(kInvalidIntegratedSecurity))
			{
				connectionString = connectionString.Replace(kInvalidIntegratedSecurity, string.Empty);
			}
		}

		private void GetParametersFromPanel()
		{
			// The dictionary is cleared and refilled from the panel, so names whose rows are gone
			// disappear. Rows are read three controls at a time. The trailing Add row counts once
			// its key has more than '@'. A repeated key keeps the later row's value.
			if (this.AFTable.PISystem.Supports(PISystemFeatures.TableParameters))
			{
				int parameterCount = panelParameters.Controls.Count;
				if (parameters == null)
				{
					parameters = new System.Collections.Generic.Dictionary<string, object>();
				}
				parameters.Clear();

				for (int i = 0; i < parameterCount; i = i + 3)
				{
					string key = panelParameters.Controls[i].Text;
					string value = panelParameters.Controls[i + 1].Text;
					// The "@" characters are removed only for this test; the stored key keeps
					// them.
					if (!string.IsNullOrEmpty(key.Replace("@", "")))
					{
						if (null == value)
						{
							value = string.Empty;
						}
						if (parameters.ContainsKey(key) == true)
						{
							parameters[key] = value;
						}
						else
						{
							parameters.Add(key, value);
						}
					}
				}
			}
		}

		private bool ValidParameters()
		{
			// Passes when parameters are not supported or the command names none. Otherwise each
			// name found in the command must exist in parameters with a string value. Example: a
			// command with @a and @b, but a panel with only @a, fails the count check.
			if (this.AFTable.PISystem.Supports(PISystemFeatures.TableParameters))
			{
				GetParametersFromPanel();

				List<string> parameterInCommand = GetParameterNameListFromCommand(txtSource.Text);
				if (parameterInCommand.Count > 0)
				{
					if (null == parameters)
					{
						return false;
					}
					if (parameters.Count < parameterInCommand.Count)
					{
						return false;
					}
					foreach (var item in parameterInCommand)
					{
						if (false == parameters.ContainsKey(item))
						{
							return false;
						}
						var value = parameters[item] as string;
						if (null == value)
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		private void CheckOKButton()
		{
			bool supportsTableLink = AFHelper.SupportsFeature(AFTable, PISystemFeatures.ExternallyLinkedTable);
			bool supportsImpersonationProvider = AFHelper.SupportsFeature(AFTable, PISystemFeatures.ExternallyLinkedTableWithSecurity);
			bool supportsNoAdditionalSecurity = AFHelper.SupportsFeature(AFTable, PISystemFeatures.ExternallyLinkedTableWithNonImpersonatedUser);
			bool supportsTableLinkPopup = AFHelper.SupportsFeature(AFTable, PISystemFeatures.TableConnection);

			// The ValidParameters call at the end rebuilds parameters from the panel, so every OK
			// check overwrites that dictionary with the panel rows. A named table connection
			// satisfies the connection condition even when both texts are empty.
			btnOK.Enabled = !this.ReadOnly && supportsTableLink && (supportsImpersonationProvider || supportsNoAdditionalSecurity) &&
				(!string.IsNullOrEmpty(txtConnection.Text) || !string.IsNullOrEmpty(comboBoxConnection.Text) || (supportsTableLinkPopup && !(null == this.mAFTable.TableConnection))) && !string.IsNullOrEmpty(txtSource.Text) && ValidParameters();
		}

		/// <exclude />
		private void txtConnection_TextChanged(object sender, EventArgs e)
		{
			this.CheckOKButton();
		}

		/// <exclude />
		private void txtSource_TextChanged(object sender, EventArgs e)
		{
			// Copies the command text into the table's named connection as it is typed.
			if (AFHelper.SupportsFeature(this.AFTable, PISystemFeatures.TableConnection))
			{
				if (!(null == (this.AFTable.TableConnection)))
				{
					this.AFTable.TableConnection.Command = this.txtSource.Text;
				}
			}
			this.CheckOKButton();
		}

		/// <exclude />
		private void comboBoxConnection_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The Build item clears the table connection, shows the security controls and runs the
			// builder. The builder may select a new item, which re-enters this handler for that
			// item, and SelectedItem is read again below.
			if (this.comboBoxConnection.SelectedItem.ToString() == (Properties.Resources.LABEL_Build))
			{
				mAFTable.TableConnection = null;
				labelSecurity.Visible = true;
				radioImpersonateUser.Visible = true;
				radioNoAdditionalSecurityContext.Visible = true;
				radioSupplyPassword.Visible = true;
				buttonChangePassword.Visible = true;
				btnBuild_Click(sender, e);
			}
			if (this.comboBoxConnection.SelectedItem is AFTableConnection)
			{
				this.mAFTable.TableConnection = (this.comboBoxConnection.SelectedItem as AFTableConnection);
				this.ConnectionString = this.mAFTable.TableConnection.ReferenceConnection;
				labelSecurity.Visible = false;
				radioImpersonateUser.Visible = false;
				radioNoAdditionalSecurityContext.Visible = false;
				radioSupplyPassword.Visible = false;
				buttonChangePassword.Visible = false;
			}
			CheckOKButton();
		}

		private void linkLabelParameter_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Determine which link was clicked within the LinkLabel.
			LinkLabel link = (LinkLabel)sender;
			// Finds the link's position in the panel, so its key and value are the two controls
			// just before it.
			int myIndex = -1;
			int panelCount = panelParameters.Controls.Count;
			for (int i = 0; i < panelCount; i++)
			{
				if (object.ReferenceEquals(panelParameters.Controls[i], link))
				{
					myIndex = i;
				}
			}

			ControlPosition position = (ControlPosition)link.Tag;
			string key = this.panelParameters.Controls[myIndex - 2].Text;
			string value = this.panelParameters.Controls[myIndex - 1].Text;

			switch (position.EnumLink)
			{
				case EnumLink.Add:
					// Adding needs both a name and a value. The Add row is turned into a Delete
					// row in place: its key becomes read-only, and a fresh Add row is placed below
					// it.
					if (!(string.IsNullOrEmpty(key)) && !(string.IsNullOrEmpty(value)))
					{
						parameters = parameters ?? new Dictionary<string, object>();
						if (parameters.ContainsKey(key))
						{
							parameters[key] = value;
						}
						else
						{
							parameters.Add(key, value);
						}

						string name = string.Empty;
						string name1 = string.Empty;
						int nextTop = this.panelParameters.Controls[myIndex - 2].Bottom;
						int height = link.Height;
						int width = this.panelParameters.Controls[myIndex - 2].Width;
						int linkwidth = link.Width;

						link.Text = Properties.Resources.LINK_Delete;
						link.Tag = new ControlPosition(EnumLink.Delete);
						TextBox textBox = panelParameters.Controls[myIndex - 2] as TextBox;
						if (null != textBox)
						{
							textBox.ReadOnly = true;
						}
						AddParameterControl(name, name1, myIndex, nextTop, height, width, linkwidth, EnumLink.Add);
					}
					break;
				case EnumLink.Delete:
					if (!(string.IsNullOrEmpty(key)))
					{
						// The first deleted value for a name is remembered, so EndShowDialog can
						// clear it on the table.
						if (this.parameters != null && this.parameters.ContainsKey(key))
						{
							deletedParameters = deletedParameters ?? new Dictionary<string, object>();
							if (!deletedParameters.ContainsKey(key))
							{
								deletedParameters.Add(key, parameters[key]);
							}

							this.parameters.Remove(key);
						}

						// Moves every later control up by one row before the removal.
						for (int i = myIndex + 1; i < panelCount; i++)
						{
							panelParameters.Controls[i].Top -= panelParameters.Controls[myIndex - 2].Height;
						}

						// Removing link, value and key in falling index order keeps the lower
						// indices valid. For a first row at 0 to 2, indices 2, 1 and 0 are
						// removed.
						panelParameters.Controls.RemoveAt(myIndex);
						panelParameters.Controls.RemoveAt(myIndex - 1);
						panelParameters.Controls.RemoveAt(myIndex - 2);
					}
					break;
			}

			this.CheckOKButton();
		}

		/// <summary>
		/// Auto display new parameters
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtSource_Leave(object sender, EventArgs e)
		{
			// Also returns while DisplayTableParameters is clearing the panel.
			if (inDisplayTableParameter)
			{
				return;
			}
			// If the connection string is wrong, the event is called.
			if (null != this.AFTable && this.AFTable.PISystem.Supports(PISystemFeatures.TableParameters))
			{
				if (this.AFTable.PISystem.Supports(PISystemFeatures.TableParameters))
				{
					// Adds every name in the command that is not yet known, with an empty default.
					// Redrawing the panel is left to ExecutePostProcessEvent, which rebuilds it
					// when changed is set.
					List<string> parameterInCommand = GetParameterNameListFromCommand(txtSource.Text);
					if (parameterInCommand.Count > 0)
					{
						changed = false;
						foreach (var item in parameterInCommand)
						{
							if(null == parameters)
							{
								parameters = new Dictionary<string, object>();
							}
							
							if (parameters.ContainsKey(item) == false)
							{
								parameters.Add(item, string.Empty);
								changed = true;
							}
						}
						if (changed)
						{
							this.SetPostProcessEvent();
						}
					}
				}
			}
			// OK is not checked when names were just added. CheckOKButton would rebuild parameters
			// from the old panel and drop those names before the panel shows them.
			if (changed == false)
			{
				this.CheckOKButton();
			}
		}

		#region ChangedCallback
		/// <summary>
		/// Set by txtSource_Leave when new names were added; ExecutePostProcessEvent reads it and
		/// then clears it.
		/// </summary>
		private bool changed = false;
		private bool inDisplayTableParameter = false;
		/// <summary>
		/// Tab number of the panel control that had focus before a rebuild, or -1.
		/// </summary>
		private int keepFocus = -1;

		/// <exclude />
		protected override void ExecutePostProcessEvent()
		{
			base.ExecutePostProcessEvent();
			// Redraws the rows for the newly added names and checks OK against the new panel, then
			// restores focus to the control that had it.
			if (changed)
			{
				DisplayTableParameters();
				CheckOKButton();
			}
			changed = false;
			if (keepFocus >= 0)
			{
				ReApplyFocus(keepFocus);
			}
		}

		/// <summary>
		/// Triggered when checking supply password radiobox
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void radioSupplyPassword_CheckedChanged(object sender, EventArgs e)
		{
			// The Change Password button is usable only while supply password is both enabled and
			// selected.
			buttonChangePassword.Enabled = (radioSupplyPassword.Enabled) && radioSupplyPassword.Checked;
		}

		/// <summary>
		/// Triggered when user changes password and clicks "Change Password"
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonChangePassword_Click(object sender, EventArgs e)
		{
			using (EnterPasswordDialog passwordDialog = new EnterPasswordDialog(Properties.Resources.MSG_EnterPasswordToUse))
			{
				DialogResult result = passwordDialog.ShowDialog();
				if (result == DialogResult.OK)
				{
					// Cancelling keeps the previous password.
					mPassword = AFHelper.StringToSecureString(passwordDialog.Password);
				}
			}
		}

		/// <summary>
		/// Triggered when user clicks text name for impersonate user radiobox
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void radioImpersonateUser_Click(object sender, EventArgs e)
		{
			CheckSecurityRadio(radioImpersonateUser);
		}

		/// <summary>
		/// Triggered when user clicks text name for supply password radiobox.  Ensure Password enter dialog is shown if we do not have a password.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void radioSupplyPassword_Click(object sender, EventArgs e)
		{
			// All three radios have AutoCheck off, so checking happens only through
			// CheckSecurityRadio. Supply password needs a password first; cancelling the prompt
			// leaves the previous choice.
			if (radioSupplyPassword.Enabled)
			{
				if (mPassword == null)
				{
					using (EnterPasswordDialog passwordDialog = new EnterPasswordDialog(Properties.Resources.MSG_EnterPasswordToUse))
					{
						DialogResult result = passwordDialog.ShowDialog();
						if (result == DialogResult.OK)
						{
							mPassword = AFHelper.StringToSecureString(passwordDialog.Password);
							CheckSecurityRadio(radioSupplyPassword);
						}
					}
				}
				else
				{
					CheckSecurityRadio(radioSupplyPassword);
				}
			}
		}

		/// <summary>
		/// Triggered when user clicks test name for no additional provider radiobox
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void radioNoAdditionalSecurityContext_Click(object sender, EventArgs e)
		{
			CheckSecurityRadio(radioNoAdditionalSecurityContext);
		}

		/// <summary>
		/// Ensure only one radiobutton is selected
		/// </summary>
		/// <param name="button">The button to select</param>
		private void CheckSecurityRadio(RadioButton button)
		{
			// A disabled button leaves the current selection untouched; otherwise exactly one of
			// the three radios ends up checked.
			if (button.Enabled)
			{
				radioImpersonateUser.Checked = false;
				radioSupplyPassword.Checked = false;
				radioNoAdditionalSecurityContext.Checked = false;
				button.Checked = true;
			}
		}
		#endregion

    protected override void Dispose(bool disposing)
    {
      // Designer-owned components are disposed only on explicit disposal, before the base form's
      // cleanup.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

		/// <summary>
		/// Designer layout. Positions and texts come from localized resources. The combo's
		/// TextUpdate is wired to txtConnection_TextChanged, so typing in the combo also re-checks
		/// OK.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableLinkDialog));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.txtName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.txtConnection = new AFTextBoxCtrl();
			this.txtSource = new AFTextBoxCtrl();
			this.btnBuild = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.comboBoxConnection = new System.Windows.Forms.ComboBox();
			this.panelParameters = new System.Windows.Forms.Panel();
			this.labelParameterName = new System.Windows.Forms.Label();
			this.labelDefaultValue = new System.Windows.Forms.Label();
			this.labelParameters = new System.Windows.Forms.Label();
			this.radioSupplyPassword = new System.Windows.Forms.RadioButton();
			this.radioImpersonateUser = new System.Windows.Forms.RadioButton();
			this.radioNoAdditionalSecurityContext = new System.Windows.Forms.RadioButton();
			this.labelSecurity = new System.Windows.Forms.Label();
			this.buttonChangePassword = new System.Windows.Forms.Button();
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
			// txtDescription
			// 
			resources.ApplyResources(this.txtDescription, "txtDescription");
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.ReadOnly = true;
			this.txtDescription.TabStop = false;
			// 
			// txtName
			// 
			resources.ApplyResources(this.txtName, "txtName");
			this.txtName.Name = "txtName";
			this.txtName.ReadOnly = true;
			this.txtName.TabStop = false;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// txtConnection
			// 
			resources.ApplyResources(this.txtConnection, "txtConnection");
			this.txtConnection.Name = "txtConnection";
			this.txtConnection.TextChanged += new System.EventHandler(this.txtConnection_TextChanged);
			// 
			// txtSource
			// 
			this.txtSource.AcceptsReturn = true;
			resources.ApplyResources(this.txtSource, "txtSource");
			this.txtSource.Name = "txtSource";
			this.txtSource.TextChanged += new System.EventHandler(this.txtSource_TextChanged);
			this.txtSource.Leave += new System.EventHandler(this.txtSource_Leave);
			// 
			// btnBuild
			// 
			resources.ApplyResources(this.btnBuild, "btnBuild");
			this.btnBuild.Name = "btnBuild";
			this.btnBuild.UseVisualStyleBackColor = true;
			this.btnBuild.Click += new System.EventHandler(this.btnBuild_Click);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// comboBoxConnection
			// 
			resources.ApplyResources(this.comboBoxConnection, "comboBoxConnection");
			this.comboBoxConnection.FormattingEnabled = true;
			this.comboBoxConnection.Name = "comboBoxConnection";
			this.comboBoxConnection.SelectedIndexChanged += new System.EventHandler(this.comboBoxConnection_SelectedIndexChanged);
			this.comboBoxConnection.TextUpdate += new System.EventHandler(this.txtConnection_TextChanged);
			// 
			// panelParameters
			// 
			resources.ApplyResources(this.panelParameters, "panelParameters");
			this.panelParameters.Name = "panelParameters";
			// 
			// labelParameterName
			// 
			resources.ApplyResources(this.labelParameterName, "labelParameterName");
			this.labelParameterName.Name = "labelParameterName";
			// 
			// labelDefaultValue
			// 
			resources.ApplyResources(this.labelDefaultValue, "labelDefaultValue");
			this.labelDefaultValue.Name = "labelDefaultValue";
			// 
			// labelParameters
			// 
			resources.ApplyResources(this.labelParameters, "labelParameters");
			this.labelParameters.Name = "labelParameters";
			// 
			// radioSupplyPassword
			// 
			this.radioSupplyPassword.AutoCheck = false;
			resources.ApplyResources(this.radioSupplyPassword, "radioSupplyPassword");
			this.radioSupplyPassword.Name = "radioSupplyPassword";
			this.radioSupplyPassword.TabStop = true;
			this.radioSupplyPassword.UseVisualStyleBackColor = true;
			this.radioSupplyPassword.CheckedChanged += new System.EventHandler(this.radioSupplyPassword_CheckedChanged);
			this.radioSupplyPassword.Click += new System.EventHandler(this.radioSupplyPassword_Click);
			// 
			// radioImpersonateUser
			// 
			this.radioImpersonateUser.AutoCheck = false;
			resources.ApplyResources(this.radioImpersonateUser, "radioImpersonateUser");
			this.radioImpersonateUser.Name = "radioImpersonateUser";
			this.radioImpersonateUser.TabStop = true;
			this.radioImpersonateUser.UseVisualStyleBackColor = true;
			this.radioImpersonateUser.Click += new System.EventHandler(this.radioImpersonateUser_Click);
			// 
			// radioNoAdditionalSecurityContext
			// 
			this.radioNoAdditionalSecurityContext.AutoCheck = false;
			resources.ApplyResources(this.radioNoAdditionalSecurityContext, "radioNoAdditionalSecurityContext");
			this.radioNoAdditionalSecurityContext.Name = "radioNoAdditionalSecurityContext";
			this.radioNoAdditionalSecurityContext.TabStop = true;
			this.radioNoAdditionalSecurityContext.UseVisualStyleBackColor = true;
			this.radioNoAdditionalSecurityContext.Click += new System.EventHandler(this.radioNoAdditionalSecurityContext_Click);
			// 
			// labelSecurity
			// 
			resources.ApplyResources(this.labelSecurity, "labelSecurity");
			this.labelSecurity.Name = "labelSecurity";
			// 
			// buttonChangePassword
			// 
			resources.ApplyResources(this.buttonChangePassword, "buttonChangePassword");
			this.buttonChangePassword.Name = "buttonChangePassword";
			this.buttonChangePassword.UseVisualStyleBackColor = true;
			this.buttonChangePassword.Click += new System.EventHandler(this.buttonChangePassword_Click);
			// 
			// TableLinkDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.buttonChangePassword);
			this.Controls.Add(this.radioSupplyPassword);
			this.Controls.Add(this.radioImpersonateUser);
			this.Controls.Add(this.radioNoAdditionalSecurityContext);
			this.Controls.Add(this.labelSecurity);
			this.Controls.Add(this.labelParameters);
			this.Controls.Add(this.labelDefaultValue);
			this.Controls.Add(this.labelParameterName);
			this.Controls.Add(this.panelParameters);
			this.Controls.Add(this.comboBoxConnection);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.btnBuild);
			this.Controls.Add(this.txtSource);
			this.Controls.Add(this.txtConnection);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TableLinkDialog";
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
  }
}
