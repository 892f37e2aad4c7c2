using System;

using System.Drawing;

using System.Reflection;

using System.Windows.Forms;

using OSIsoft;
using OSIsoft.AF;

using OSIsoft.AF.UI;


namespace PIAFBuilder
{
	/// <summary>
	/// AboutBox class displaying some information about the application version and build.
	/// </summary>
	internal class AboutBox : AFFormBase
	{
		private string builderLoadTime;
		private int mBottomTopDifference;

		private System.ComponentModel.IContainer components;
		private PictureBox pictureBox1;
		private Label label1;
		private Label txtCompany;
		private Label txtCopyright;
		private Panel panel3;
		private Label txtPIAFBuilderVersion;
		private Label txtPIAFVersion;
		private AFListView lvReferencedAssemblies;
		private ColumnHeader colAssembly;
		private ColumnHeader colFileVersion;
		private ColumnHeader colAssemblyVersion;
		private TextBox textBox1;
		private Button btnOK;
		private Button btnCopyInfo;
		private Label txtTimeToLoad;
		private ToolTip toolTip1;

		/// <summary>
		/// Constructor method.
		/// </summary>
		public AboutBox(string timeToLoadBuilder)
		{
			this.InitializeComponent();

			// Called right after the controls exist and before the load time is stored.
			SetDefaultRegistryKey();

			this.builderLoadTime = timeToLoadBuilder;

			// Do not use Images as the even height on all list item becomes weird.
			this.lvReferencedAssemblies.SmallImageList = null;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Assembly Attribute Accessors

		/// <summary>
		/// Common Assembly Attribute needed for building the dialog box
		/// </summary>
		public static string AssemblyTitle
		{
			get
			{
				// Falls back to the assembly file name when the title attribute is missing or
				// empty.
				object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
				if (attributes.Length > 0)
				{
					AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
					if (!string.IsNullOrEmpty(titleAttribute.Title))
					{
						return titleAttribute.Title;
					}
				}
				return System.IO.Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
			}
		}

		/// <summary>
		/// Common Assembly Attribute needed for building the dialog box
		/// </summary>
		public static string AssemblyProductVersion
		{
			get
			{
				object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductVersionAttribute), false);

				// Missing attributes yield an empty string rather than null, so callers can
				// concatenate the result directly.
				if (attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyProductVersionAttribute)(attributes[0])).ProductVersion;
			}
		}

		/// <summary>
		/// Common Assembly Attribute needed for building the dialog box
		/// </summary>
		public static string AssemblyFileVersion
		{
			get
			{
				object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);

				if (attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyFileVersionAttribute)attributes[0]).Version;
			}
		}

		/// <summary>
		/// Common Assembly Attribute needed for building the dialog box
		/// </summary>
		public static string AssemblyDescription
		{
			get
			{
				object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);

				if (attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyDescriptionAttribute)attributes[0]).Description;
			}
		}

		/// <summary>
		/// Common Assembly Attribute needed for building the dialog box
		/// </summary>
		public static string AssemblyProduct
		{
			get
			{
				object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);

				if (attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyProductAttribute)attributes[0]).Product;
			}
		}

		/// <summary>
		/// Common Assembly Attribute needed for building the dialog box
		/// </summary>
		public static string AssemblyCopyright
		{
			get
			{
				object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);

				if (attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
			}
		}

		/// <summary>
		/// Common Assembly Attribute needed for building the dialog box
		/// </summary>
		public static string AssemblyCompany
		{
			get
			{
				object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);

				if (attributes.Length == 0)
				{
					return "";
				}
				return ((AssemblyCompanyAttribute)attributes[0]).Company;
			}
		}
		#endregion

		/// <summary>
		/// AboutBox_Load event method set the fields from the Assembly Attributes and available PI Builder information.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void AboutBox_Load(object sender, EventArgs e)
		{
			// Skip runtime-only work such as connecting to the server-client library and
			// enumerating loaded assemblies when the designer hosts the form.
			if (!(this.DesignMode))
			{
				string strVersion = AssemblyProductVersion;
				if (!(String.IsNullOrEmpty(strVersion)))
				{
					// The product version is appended to the resource text of the title label only
					// when present, so an empty version leaves no trailing space.
					label1.Text += Properties.NonTranslatable.TEXT_Space + strVersion;
				}
				txtCompany.Text = AssemblyCompany;
				txtCopyright.Text = AssemblyCopyright;
				txtPIAFBuilderVersion.Text += Properties.NonTranslatable.TEXT_Space + AssemblyFileVersion;
				txtTimeToLoad.Text += Properties.NonTranslatable.TEXT_Space + this.builderLoadTime;

				PISystems systems = new PISystems();
				if (systems != null)
					txtPIAFVersion.Text += Properties.NonTranslatable.TEXT_Space + systems.Version;

				// fill up the referenced assemblies
				// Add dynamically loaded assemblies if any
				System.Collections.IEnumerator assemblies = AppDomain.CurrentDomain.GetAssemblies().GetEnumerator();
				// Uses every assembly loaded in the current domain at the time the dialog loads,
				// so libraries loaded later are not listed.
				while (assemblies.MoveNext())
				{
					Assembly assembly = (Assembly)assemblies.Current;
					AssemblyName assemblyName = assembly.GetName();
					if (assemblyName != null)
					{
						string assemblyShortName = assemblyName.Name;
						// Version is read without a null check, so an assembly whose name carries
						// no version would throw here.
						string internalVersion = assemblyName.Version.ToString();
						// return AssemblyName.Version or overriden AssemblyFileVersion
						string fileVersion = internalVersion;
						// Prefer the file version attribute when present, since it can differ from
						// the assembly identity version; otherwise both columns show the same
						// value.
						AssemblyFileVersionAttribute attribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
						if (attribute != null)
							fileVersion = attribute.Version;
						// Create the new entry
						ListViewItem item = new ListViewItem(assemblyShortName);
						item.SubItems.Add(fileVersion);
						item.SubItems.Add(internalVersion);
						lvReferencedAssemblies.Items.Add(item);
					}
				}

				// Set the initial sort column.
				lvReferencedAssemblies.InitializeSorting(0);
			}
		}

		/// <summary>
		/// btnCopyInfo button copies the About information to clipboard. 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCopyInfo_Click(object sender, EventArgs e)
		{
			// The finally block restores the cursor even when building the text or setting the
			// clipboard throws.
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();

				sb.AppendLine(label1.Text);
				sb.AppendLine(txtCompany.Text);
				sb.AppendLine(txtPIAFBuilderVersion.Text);
				sb.AppendLine(txtPIAFVersion.Text);
				sb.AppendLine(txtTimeToLoad.Text);

				foreach (ListViewItem lvItem in lvReferencedAssemblies.Items)
				{
					if (lvItem != null)
					{
						foreach (ListViewItem.ListViewSubItem lvSubItem in lvItem.SubItems)
						{
							if (lvSubItem != null)
							{
								// Each sub-item, including the first with the name, is prefixed
								// with a tab, so every assembly row starts with a tab.
								sb.Append("\t" + lvSubItem.Text);
							}
						}
						sb.AppendLine();
					}
				}
				sb.AppendLine(txtCopyright.Text);

				Clipboard.SetText(sb.ToString());
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Displays the help for this form.
		/// </summary>
		/// <param name="hevent"></param>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			// The help file and topic names are fixed; the request is marked handled so it does
			// not bubble to the parent.
			AFHelp.ShowHelpTopic(AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-FBEA1671-FF32-46B4-BDAB-E7307FA7A5C2.html");

			if (hevent != null)
			{
				hevent.Handled = true;
			}
		}

		/// <summary>
		/// Every resize requests another localization relayout, which refits the text box and list
		/// to the new size.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// Turn on auto-layout
			this.AdjustControlsForLocalization = true;
		}

		/// <summary>
		/// The version label and the copyright may be too large for the textbox provided on any given language.
		/// This method ensures that we correctly fit the label size without getting cut off.
		/// </summary>
		protected override void AdjustTheControlsForLocalization()
		{
			base.AdjustTheControlsForLocalization();

			// A relayout already in progress sets this flag, so returning here keeps the resize
			// below from re-entering itself.
			if (Initializing)
			{
				return;
			}

			if (!this.AutoLayoutChildren)
			{
				return;
			}

			try
			{
				// temporarily mark the form as initializing so it does not respond to localization requests
				Initializing = true;

				// Pause the layout
				this.SuspendLayout();
				// Measure the text at the current width with unbounded height so the preferred
				// height reflects all wrapped lines of the localized text.
				Size textSize = new Size(textBox1.Width, int.MaxValue);
				Size preferred = textBox1.GetPreferredSize(textSize);
				if (preferred.Height > textBox1.Height)
				{
					int previousBottom = Height;
					// Grow the text box upward by the overflow so its bottom edge stays put; e.g.
					// preferred 60 and current 40 moves the top up by 20 and makes it 60 high.
					int offset = Math.Max(0, (preferred.Height - textBox1.Height));
					textBox1.Top -= offset;
					textBox1.Height = preferred.Height;
					// Raise the minimum height by the same offset so the user cannot shrink the
					// form back to where the taller text would be clipped.
					int newMinHeight = MinimumSize.Height + offset;
					// Keep the current height if it already exceeds the new minimum, so a form the
					// user enlarged is not shrunk.
					Height = Math.Max(newMinHeight, previousBottom);
					MinimumSize = new Size(MinimumSize.Width, newMinHeight);
				}
			}
			catch (Exception)
			{
				// Ignore exceptions, since we just won't get the better fit.
			}
			finally
			{
				// resume the form layout
				this.ResumeLayout();

				// Fit the assembly list above the text box.
				lvReferencedAssemblies.Height = Math.Max(0, textBox1.Top - mBottomTopDifference - lvReferencedAssemblies.Top);
				// Clearing the flag last lets later size changes trigger the adjustment again.
				Initializing = false;
			}
		}

		/// <summary>
		/// Helper method to initialize various things like localization and sizes based on localization.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// Capture the gap between the list bottom and the text box top before any relayout, so
			// the list can later be resized while keeping that gap, and never less than the text
			// box top margin.
			mBottomTopDifference = Math.Max(textBox1.Margin.Top, (textBox1.Top - lvReferencedAssemblies.Bottom));
			base.OnLoad(e);
			// Force the localization relayout.
			this.AdjustControlsForLocalization = true;
		}

		/// <summary>
		/// Creates and lays out the controls of the form.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutBox));
			this.pictureBox1 = new PictureBox();
			this.label1 = new Label();
			this.txtCompany = new Label();
			this.txtCopyright = new Label();
			this.panel3 = new Panel();
			this.txtPIAFBuilderVersion = new Label();
			this.txtPIAFVersion = new Label();
			this.lvReferencedAssemblies = new AFListView();
			this.colAssembly = new ColumnHeader();
			this.colFileVersion = new ColumnHeader();
			this.colAssemblyVersion = new ColumnHeader();
			this.textBox1 = new TextBox();
			this.btnOK = new Button();
			this.btnCopyInfo = new Button();
			this.txtTimeToLoad = new Label();
			this.toolTip1 = new ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// txtCompany
			// 
			resources.ApplyResources(this.txtCompany, "txtCompany");
			this.txtCompany.Name = "txtCompany";
			// 
			// txtCopyright
			// 
			resources.ApplyResources(this.txtCopyright, "txtCopyright");
			this.txtCopyright.Name = "txtCopyright";
			// 
			// panel3
			// 
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.BorderStyle = BorderStyle.FixedSingle;
			this.panel3.Name = "panel3";
			// 
			// txtPIAFBuilderVersion
			// 
			resources.ApplyResources(this.txtPIAFBuilderVersion, "txtPIAFBuilderVersion");
			this.txtPIAFBuilderVersion.Name = "txtPIAFBuilderVersion";
			// 
			// txtPIAFVersion
			// 
			resources.ApplyResources(this.txtPIAFVersion, "txtPIAFVersion");
			this.txtPIAFVersion.Name = "txtPIAFVersion";
			// 
			// lvReferencedAssemblies
			// 
			resources.ApplyResources(this.lvReferencedAssemblies, "lvReferencedAssemblies");
			this.lvReferencedAssemblies.Columns.AddRange(new ColumnHeader[] {
				this.colAssembly,
				this.colFileVersion,
				this.colAssemblyVersion});
			this.lvReferencedAssemblies.HideSelection = false;
			this.lvReferencedAssemblies.MultiSelect = false;
			this.lvReferencedAssemblies.Name = "lvReferencedAssemblies";
			this.lvReferencedAssemblies.ShowItemToolTips = true;
			this.lvReferencedAssemblies.UseCompatibleStateImageBehavior = false;
			this.lvReferencedAssemblies.View = View.Details;
			// 
			// colAssembly
			// 
			resources.ApplyResources(this.colAssembly, "colAssembly");
			// 
			// colFileVersion
			// 
			resources.ApplyResources(this.colFileVersion, "colFileVersion");
			// 
			// colAssemblyVersion
			// 
			resources.ApplyResources(this.colAssemblyVersion, "colAssemblyVersion");
			// 
			// textBox1
			// 
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.BackColor = SystemColors.Control;
			this.textBox1.BorderStyle = BorderStyle.None;
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = DialogResult.Cancel;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCopyInfo
			// 
			resources.ApplyResources(this.btnCopyInfo, "btnCopyInfo");
			this.btnCopyInfo.Name = "btnCopyInfo";
			this.toolTip1.SetToolTip(this.btnCopyInfo, resources.GetString("btnCopyInfo.ToolTip"));
			this.btnCopyInfo.UseVisualStyleBackColor = true;
			this.btnCopyInfo.Click += new EventHandler(this.btnCopyInfo_Click);
			// 
			// txtTimeToLoad
			// 
			resources.ApplyResources(this.txtTimeToLoad, "txtTimeToLoad");
			this.txtTimeToLoad.Name = "txtTimeToLoad";
			// 
			// AboutBox
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnOK;
			this.CausesValidation = false;
			this.Controls.Add(this.txtTimeToLoad);
			this.Controls.Add(this.btnCopyInfo);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.lvReferencedAssemblies);
			this.Controls.Add(this.txtPIAFVersion);
			this.Controls.Add(this.txtPIAFBuilderVersion);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.txtCopyright);
			this.Controls.Add(this.txtCompany);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pictureBox1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBox";
			this.ShowIcon = false;
			this.Load += new EventHandler(this.AboutBox_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
