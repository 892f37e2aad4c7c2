using System;
using System.Drawing;
using System.Windows.Forms;
using NLog;
using OSIsoft.AF;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.Legacy.Common.UI
{
	/// <summary>
	/// This form serves as a container for the AFDeliveryChannel's user interface
	/// as well as the AFContact' CCMO Options User control interface.
	/// </summary>
	public partial class ContactOptionsContainer : Form
	{
		private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Margin in pixels between stacked controls and around the group box contents.
		/// </summary>
		private const int _spaceBetweenControls = 6;
		private string _name = string.Empty;
		private ContactOptionsControl _contactOptionsControl;
		private IPlugInEditor _dcEditor;
		private AFNotificationContactTemplate _template;
		private bool _creatingTemplate;
		private bool _readOnly;

		/// <summary>
		/// Initializes a new instance of the <see cref="ContactOptionsContainer" /> class.
		/// </summary>
		public ContactOptionsContainer()
		{
			InitializeComponent();
		}

		public string ContactName
		{
			get{return _name;}
			// A non-empty name also keeps the Template setter from replacing the caption with the
			// template name.
			set{_name = value; Text = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is read only.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if read only; otherwise, <c>false</c>.
		/// </value>
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				// Updates only editors that are already loaded; editors loaded later read
				// _readOnly themselves.
				if (_readOnly != value)
				{
					_readOnly = value;
					btnOK.Enabled = !_readOnly;
					if (_contactOptionsControl != null)
						_contactOptionsControl.Enabled = !_readOnly;
					if (_dcEditor != null)
						_dcEditor.Enabled = !_readOnly;
				}
			}
		}

		public AFNotificationContactTemplate Template
		{
			get
			{
				return _template;
			}
			set
			{
				// The order matters. The options control must exist before LoadUI, the delivery
				// channel panel is positioned below the options box, and SizeControls runs last to
				// fit the dialog around both. A null template touches no UI.
				_template = value;
				if (_template != null)
				{
					LoadContactOptionControl(_template.ContactType);
					_contactOptionsControl.LoadUI(_template);
					if (String.IsNullOrEmpty(_name))
						Text = _template.Name;
					AFDeliveryChannel dc = _template.DeliveryChannel;
					LoadDeliveryChannelUI(dc);				
					SizeControls();
				}
			}
		}
		public bool CreatingTemplate
		{
			get
			{
				return _creatingTemplate;
			}
			set
			{
				// Set this before Template, because the defaults label text is chosen when the
				// options control loads.
				_creatingTemplate = value;
				//move over the OK button since there will be no cancel button
				btnOK.Left = btnCancel.Left;
				btnCancel.Visible = false;
			}
		}

		#region Event Handlers
		private void btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				if (_template != null)
				{
					// The configuration is written back only when the editor returns a string that
					// differs from the template's.
					_contactOptionsControl.SaveToSubscriber(_template);
					if (_dcEditor != null)
					{
						String config = _dcEditor.GetConfigString();
						if (config != null && _template.ConfigString != config)
						{
							_template.ConfigString = config;
						}
					}
				}
			}
			catch (Exception ex)
			{
				_Logger.ExceptionWithMethod(LogLevel.Debug, ex);
				ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
			}
			DialogResult = DialogResult.OK;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Updates the user interface with the delivery channel's user interface if any.
		/// </summary>
		/// <param name="dc">The dc.</param>
		private void LoadDeliveryChannelUI(AFDeliveryChannel dc)
		{
			if (dc != null)
			{
				try
				{
					// Reuses the current editor when it accepts the channel. An editor that throws
					// NotSupportedException is detached and replaced by one built from the
					// channel's editor type.
					if (_dcEditor != null)
					{
						try
						{
							_dcEditor.LoadSettings(dc);
						}
						catch (NotSupportedException)
						{
							//if Notsupported exception is thrown, use default editor and have it load up the settings from there.
							_dcEditor.Parent = null;
							_dcEditor = null;
						}
					}

					if (_dcEditor == null)
					{
						Type editorType = dc.EditorType;
						if (editorType == null)
						{
							//no editor, use default editor
							//no extra logic here, since legacy editor would throw a null reference exception
							//if the editorType is null.
							_dcEditor = new DefaultPlugInEditor(dc.ConfigString);
						}
						else
						{
							try
							{
								//legit editorType, use it.
								Control editor = (Control)Activator.CreateInstance(editorType, dc);
								_dcEditor = new LegacyPlugInEditorAdapter(editor);
							}
							catch (Exception Ex)
							{
								ANDrawingHelper.DisplayErrorMessage(null, String.Empty, String.Empty, Ex);
								_dcEditor = new DefaultPlugInEditor(dc.ConfigString);
							}
						}

						if (_dcEditor != null)
						{
							_dcEditor.Parent = pnlDeliveryChannel;
							// Stacks the panel below the options box and the buttons below the
							// panel. Example: a box bottom of 200 puts the panel top at 206.
							pnlDeliveryChannel.Top = boxContactOptionsControl.Bottom + _spaceBetweenControls;
							pnlDeliveryChannel.Width = _dcEditor.Width;
							pnlDeliveryChannel.Height = _dcEditor.Height;
							btnCancel.Top = pnlDeliveryChannel.Bottom + _spaceBetweenControls;
							_dcEditor.Enabled = !_readOnly;
						}
						else
						{
							pnlDeliveryChannel.Visible = false;
							btnCancel.Top = boxContactOptionsControl.Bottom + _spaceBetweenControls;
						}
					}
				}
				catch (Exception ex)
				{
					_Logger.ExceptionWithMethod(LogLevel.Debug, ex);
					ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
				}
			}
			else
			{
				pnlDeliveryChannel.Visible = false;
				btnCancel.Top = boxContactOptionsControl.Bottom + _spaceBetweenControls;
			}
		}

		/// <summary>
		/// Loads the contact options control that matches the given contact type.
		/// </summary>
		private void LoadContactOptionControl(AFNotificationContactType type)
		{
			try
			{
				string contactType = string.Empty;
				switch(type)
				{
					case AFNotificationContactType.Individual:
						_contactOptionsControl = new IndividualContactOptionsControl();
						contactType = LocalizedResources.N_IndividualContactUse;
						break;
					case AFNotificationContactType.Group:
						_contactOptionsControl = new GroupContactOptionsControl();
						contactType = LocalizedResources.N_GroupContactUse;
						break;
					case AFNotificationContactType.Escalation:
						_contactOptionsControl = new EscalationContactOptionsControl();
						contactType = LocalizedResources.N_EscalationContactUse;
						break;
				}
				if (_template != null)
				{
					if ( _creatingTemplate )
					{
						lblDefaults.Text = String.Format("{0} {1} {2}", LocalizedResources.N_DeliveryEndpointBeCreated, LocalizedResources.N_GlobalDefaultSettings, contactType);
					}
					else
					{
						lblDefaults.Text = String.Format("{0} {1}", LocalizedResources.N_GlobalDefaultSettings, contactType);
					}
					lblDefaults.Visible = true;
					boxContactOptionsControl.Top = lblDefaults.Bottom + _spaceBetweenControls;
				}
				// The 13 pixels leave room for the group box caption, so the control starts 19
				// pixels down. Example: a 300 by 150 control gives a box of 312 by 175.
				_contactOptionsControl.Top = _spaceBetweenControls + 13;
				_contactOptionsControl.Left = _spaceBetweenControls;
				_contactOptionsControl.Enabled = !_readOnly;
				boxContactOptionsControl.Controls.Add(_contactOptionsControl);
				boxContactOptionsControl.Width = _contactOptionsControl.Width + _spaceBetweenControls*2;
				boxContactOptionsControl.Height = _contactOptionsControl.Height + _spaceBetweenControls*2 + 13;
			}
			catch (Exception ex)
			{
				_Logger.ExceptionWithMethod(LogLevel.Debug, ex);
				ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
			}
		}

		/// <summary>
		/// Sizes and positions controls based on the plugin's size and the .NET minimum width of the dialog.
		/// </summary>
		private void SizeControls()
		{
			if (_dcEditor != null)
			{
				// Box and editor are both set to the wider of their two widths so their edges line
				// up.
				if (boxContactOptionsControl.Width > _dcEditor.Width)
				{
					_dcEditor.Width = boxContactOptionsControl.Width;
				}
				else
				{
					boxContactOptionsControl.Width = _dcEditor.Width;
				}
			}
			// put 6 pixels of space below the bottom-most control before we size the dialog, and make sure
			// the buttons and all the controls are visible and can be played with
			// note that btnOK and btnCancel should have the same bottom at this point
			ClientSize = new Size(boxContactOptionsControl.Right + _spaceBetweenControls*2, btnCancel.Bottom + _spaceBetweenControls);
			// The current size becomes the minimum, so the user can only enlarge the dialog.
			this.MinimumSize = new System.Drawing.Size(this.Width, this.Height);

			//resize and anchor - the controls don't move or resize correctly if we don't set this; they get lost off the 
			//right side of the dialog
			btnCancel.Top = ClientSize.Height - _spaceBetweenControls - btnCancel.Height;
			btnOK.Top = ClientSize.Height - _spaceBetweenControls - btnOK.Height;

			//set up anchors so that everything in the panel is anchored: the user resizes the dialog
			//and all controls resize if they can, and move the buttons down so that the buttons
			//and the bottom group box edge have _spaceBetweenControls above and to the left as appropriate
			if (_dcEditor != null)
			{
				// With an editor, the editor panel takes vertical growth and the options box only
				// widens. Without one, the box takes all growth.
				boxContactOptionsControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				pnlDeliveryChannel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				_dcEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			}
			else
			{
				//enough room to hold all the contacts even with lot of escalation members
				boxContactOptionsControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			}
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		}
		#endregion
	}
}
