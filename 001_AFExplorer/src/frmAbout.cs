/*
 * About dialog that reports version details for the running program, the AF SDK assembly, the
 * connected server and each loaded plug-in. The constructor stores the plug-in array and the
 * database, and the Load handler reads them to fill the labels and a sortable list, one row per
 * plug-in. Layout works in two steps. OnLoad measures the gap between the plug-in list and the
 * read-only text block below it, before the form is shown. OnLoad and OnSizeChanged then set the
 * base form's AdjustControlsForLocalization flag. The AdjustTheControlsForLocalization override
 * grows the text block upward when its text needs more room, and then stretches the list to fill
 * the space above it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using OSIsoft.AF;

namespace AFExplorer
{
    /// <summary>
    /// About dialog box.
    /// </summary>
    public class frmAbout : OSIsoft.AF.UI.AFFormBase
    {
        /// <summary>
        /// Kept only so that frmAbout_Load can build one list row per non-null entry. A null array
        /// leaves the list empty and unsorted.
        /// </summary>
        private OSIsoft.AF.UI.AFExplorer.AFExplorerPlugIn[] plugins;
        /// <summary>
        /// Used only to show the server name and version. It is ignored unless its PISystem is
        /// connected.
        /// </summary>
        private AFDatabase database;
        /// <summary>
        /// Vertical gap kept between the bottom of the plug-in list and the top of textBox1. It is
        /// measured once in OnLoad and reused on every layout pass.
        /// </summary>
        private int mBottomTopDifference = 0;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label txtAFExplorerVersion;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label txtCompany;
        private System.Windows.Forms.Label txtCopyright;
        private System.Windows.Forms.Label txtPIAFVersion;
        private OSIsoft.AF.UI.AFListView lvPlugIns;
        private System.Windows.Forms.ColumnHeader colPlugIn;
        private System.Windows.Forms.ColumnHeader colFileVersion;
        private System.Windows.Forms.ColumnHeader colAssemblyVersion;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.ColumnHeader colInitTime;
        private System.Windows.Forms.ColumnHeader colDatabaseTime;
        private System.Windows.Forms.Label txtAFServerVersion;
        private System.Windows.Forms.ColumnHeader colNetVersion;
        private System.Windows.Forms.Label txtBitness;

        /// <summary>
        /// Initializes a new instance <see cref="frmAbout" /> class.
        /// </summary>
        public frmAbout(OSIsoft.AF.UI.AFExplorer.AFExplorerPlugIn[] plugins, AFDatabase database)
        {
            this.plugins = plugins;
            this.database = database;

            // Must run before the list view calls below, because InitializeComponent is what
            // creates lvPlugIns.
            InitializeComponent();

            // (Must be done in the constructor - when W2K is running in its local language like Russian, Polish, etc.)
            this.SetDefaultRegistryKey();

            lvPlugIns.SmallImageList = null;
            // Columns 1 to 4 (file version, assembly version, runtime version and initialization
            // time) are registered for numeric sorting. The name column and the database time
            // column are not.
            lvPlugIns.AddNumericSortColumn(1);
            lvPlugIns.AddNumericSortColumn(2);
            lvPlugIns.AddNumericSortColumn(3);
            lvPlugIns.AddNumericSortColumn(4);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="System.Windows.Forms.Form" />.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; 
        /// false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handles the dialog box loading event.
        /// </summary>
        private void frmAbout_Load(object sender, System.EventArgs e)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();

            // This executable is CPU-agnostic (doesn't have a 32 or 64 bit specific portion, so we can use IntPtr.Size to determine the size.
            int bitness = 8 * IntPtr.Size;
            // A 64-bit process has an IntPtr.Size of 8, which gives 64, and a 32-bit process gives
            // 32.
            this.txtBitness.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.LABEL_Bitness, bitness);

            AssemblyProductVersionAttribute productVersionAttribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductVersionAttribute)) as AssemblyProductVersionAttribute;
            // The product label is overwritten only when the attribute exists and is non-empty.
            // Otherwise the designer text stays.
            if (productVersionAttribute != null && !String.IsNullOrEmpty(productVersionAttribute.ProductVersion)) {
                this.label1.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.LABEL_PISystemExplorer,
                    productVersionAttribute.ProductVersion);
            }

            string version;
            AssemblyName executingAssemblyName = assembly.GetName();
            System.Reflection.AssemblyFileVersionAttribute fileVersionAttribute =
                Attribute.GetCustomAttribute(assembly, typeof(System.Reflection.AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
            if (fileVersionAttribute != null) {
                version = fileVersionAttribute.Version;
            } else {
                version = executingAssemblyName.Version.ToString();
            }
            AssemblyBuildLabelAttribute buildLabelAttribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyBuildLabelAttribute)) as AssemblyBuildLabelAttribute;
            if (buildLabelAttribute != null && !String.IsNullOrEmpty(buildLabelAttribute.BuildLabel)) {
                version += " " + buildLabelAttribute.BuildLabel;
            }
            this.txtAFExplorerVersion.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.LABEL_AFExplorer_Version,
                                                            version, executingAssemblyName.Version, assembly.ImageRuntimeVersion);

            // Only the first company attribute is used. The label is set only when its text is
            // non-empty.
            object[] AttributeArray = assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), true);
            if ((AttributeArray != null) && (AttributeArray.Length > 0)) {
                AssemblyCompanyAttribute		CompanyAttribute;

                CompanyAttribute	= AttributeArray[0] as AssemblyCompanyAttribute;
                if ((CompanyAttribute != null) && (!string.IsNullOrEmpty(CompanyAttribute.Company))) {
                    this.txtCompany.Text = CompanyAttribute.Company;
                }
            }

            AttributeArray	= assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true);
            if ((AttributeArray != null) && (AttributeArray.Length > 0)) {
                AssemblyCopyrightAttribute CopyRightAttribute;

                CopyRightAttribute	= AttributeArray[0] as AssemblyCopyrightAttribute;
                if (CopyRightAttribute != null) {
                    this.txtCopyright.Text = CopyRightAttribute.Copyright;
                }
            }

            PISystems					piSystems;

            piSystems	= new PISystems();
            // The assembly and executingAssemblyName variables are reused here, so from this point
            // they describe the assembly that defines PISystems and not this program.
            assembly	= piSystems.GetType().Assembly;
            executingAssemblyName	= assembly.GetName();
            this.txtPIAFVersion.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.LABEL_AFSDKVersion, 
                                                        piSystems.Version, executingAssemblyName.Version, assembly.ImageRuntimeVersion);

            // The checks run in order so that PISystem is known to be non-null before its
            // ConnectionInfo is read. Without a connection the server label is cleared.
            if (database != null && database.PISystem != null && database.PISystem.ConnectionInfo.IsConnected) {
                this.txtAFServerVersion.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.LABEL_AFServerVersion,
                                                             database.PISystem.Name, database.PISystem.ServerVersion);
            } else {
                this.txtAFServerVersion.Text = String.Empty;
            }

            if (plugins != null) {
                for ( int i = 0; i < plugins.Length; i++ ) {
                    OSIsoft.AF.UI.AFExplorer.AFExplorerPlugIn plugin = plugins[i];
                    if (plugin != null) {
                        assembly = plugin.GetType().Assembly;
                        string fileVersion = string.Empty;
                        string netVersion = string.Empty;
                        string clrVersion = string.Empty;
                        fileVersionAttribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
                        if (fileVersionAttribute != null) {
                            fileVersion = fileVersionAttribute.Version;
                        }
                        executingAssemblyName = assembly.GetName();
                        netVersion = executingAssemblyName.Version.ToString();
                        clrVersion = assembly.ImageRuntimeVersion;

                        // Both times are cast to whole milliseconds in the row, which truncates.
                        // For example, 12.7 ms is shown as 12.
                        TimeSpan initTime = plugin.InitializationTime;
                        TimeSpan databaseTime = plugin.DatabaseLoadTime;

                        // The sub-items must stay in the same order as the designer columns: name,
                        // file version, assembly version, runtime version, initialization time,
                        // database time.
                        ListViewItem item = new ListViewItem(plugin.GetType().Name);
                        item.SubItems.Add(fileVersion);
                        item.SubItems.Add(netVersion);
                        item.SubItems.Add(clrVersion);
                        item.SubItems.Add(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.TT_TimeInMilliseconds, (int)initTime.TotalMilliseconds));
                        item.SubItems.Add(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.TT_TimeInMilliseconds, (int)databaseTime.TotalMilliseconds));
                        this.lvPlugIns.Items.Add(item);
                    }
                }
                // Sorting is set up on the name column once, after all rows have been added, and
                // only when an array was passed.
                this.lvPlugIns.InitializeSorting(0);
            }
        }

        /// <summary>
        /// Displays the help topic for this control.
        /// </summary>
        /// <param name="hevent"></param>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            OSIsoft.AF.UI.AFHelp.ShowHelpTopic("AF.chm", "GUID-21B52B10-20E6-4039-B358-E0159ECA76C2.html");
            // Marking the event handled stops it from also being passed on to the parent controls.
            hevent.Handled = true;
        }

        /// <summary>
        /// Event raised when the size of the form has changed.
        /// Re-autosize the controls.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            // The base handler runs first, and then the flag asks for the localized layout to be
            // redone at the new size.
            base.OnSizeChanged(e);
            AdjustControlsForLocalization = true;
        }

        /// <summary>
        /// Adjusts the controls for localization.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();

            // Guard against re-entrancy
            if (Initializing) return;

            // Nothing to do unless auto layout is on
            if (!AutoLayoutChildren) return;

            try {
                // The flag stays set for the whole adjustment, so a nested call made while the
                // sizes below are changing returns at once. The finally block clears it even if
                // the adjustment throws.
                Initializing = true;

                SuspendLayout();

                // Determine the preferred size of the long text block
                Size proposedSize    = new Size(textBox1.Width, int.MaxValue);
                Size preferredSize   = textBox1.GetPreferredSize(proposedSize);

                // Autosize doesn't expand this control, so handle it explicitly
                if (preferredSize.Height > textBox1.Height) {
                    // Text has become longer, expand the bottom edge of the 
                    // control and move the whole dialog up to accommodate
                    int oldHeight   = this.Height;
                    // Example: textBox1 is 40 high and prefers 60, so deltaHeight is 20. Its Top
                    // moves up 20 while its Height becomes 60, so its bottom edge stays in place.
                    // A minimum height of 200 becomes 220, and the form grows to 220 only if it
                    // was smaller than that.
                    int deltaHeight = Math.Max(0, preferredSize.Height - textBox1.Height);

                    // Change the size of the text block
                    textBox1.Top    -= deltaHeight;
                    textBox1.Height  = preferredSize.Height;

                    // Change the size of the dialog (and enforce a new minimum
                    // size while we're at it).
                    int newMinimumHeight = this.MinimumSize.Height + deltaHeight;
                    this.Height = Math.Max(newMinimumHeight, oldHeight);
                    this.MinimumSize = new Size(MinimumSize.Width, newMinimumHeight);
                }
            } catch (System.Exception) {
                // Catch and discard the exception. The dialog should still work, even if this fails.
            } finally {
                // Runs even when the block above failed, so the list is always resized against
                // textBox1's current Top.
                ResumeLayout();

                // Must set this height after the ResumeLayout(), or else the list view gets messed up.
                // Size the list view to fill the remaining space.
                this.lvPlugIns.Height = Math.Max(0, this.textBox1.Top - this.mBottomTopDifference - this.lvPlugIns.Top);

                Initializing = false;
            }
        }

        /// <summary>
        /// Called when the form is initially loading.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // (Must be done in onload - when W2K is running in its local language like Russian, Polish, etc.)
            this.mBottomTopDifference = Math.Max(textBox1.Margin.Top, textBox1.Top - this.lvPlugIns.Bottom);
            // The gap is measured before base.OnLoad, which raises Load, so it comes from the
            // designer positions before any adjustment. The flag is set after Load has filled the
            // list.
            base.OnLoad(e);
            AdjustControlsForLocalization = true;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAbout));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.txtAFExplorerVersion = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.txtPIAFVersion = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.txtCompany = new System.Windows.Forms.Label();
			this.txtCopyright = new System.Windows.Forms.Label();
			this.lvPlugIns = new OSIsoft.AF.UI.AFListView();
			this.colPlugIn = new System.Windows.Forms.ColumnHeader();
			this.colFileVersion = new System.Windows.Forms.ColumnHeader();
			this.colAssemblyVersion = new System.Windows.Forms.ColumnHeader();
			this.colNetVersion = new System.Windows.Forms.ColumnHeader();
			this.colInitTime = new System.Windows.Forms.ColumnHeader();
			this.colDatabaseTime = new System.Windows.Forms.ColumnHeader();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.txtAFServerVersion = new System.Windows.Forms.Label();
			this.txtBitness = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnOK.Name = "btnOK";
			// 
			// txtAFExplorerVersion
			// 
			resources.ApplyResources(this.txtAFExplorerVersion, "txtAFExplorerVersion");
			this.txtAFExplorerVersion.Name = "txtAFExplorerVersion";
			// 
			// panel3
			// 
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel3.Name = "panel3";
			// 
			// txtPIAFVersion
			// 
			resources.ApplyResources(this.txtPIAFVersion, "txtPIAFVersion");
			this.txtPIAFVersion.Name = "txtPIAFVersion";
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
			// lvPlugIns
			// 
			resources.ApplyResources(this.lvPlugIns, "lvPlugIns");
			this.lvPlugIns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.colPlugIn,
				this.colFileVersion,
				this.colAssemblyVersion,
				this.colNetVersion,
				this.colInitTime,
				this.colDatabaseTime});
			this.lvPlugIns.HideSelection = false;
			this.lvPlugIns.MultiSelect = false;
			this.lvPlugIns.Name = "lvPlugIns";
			this.lvPlugIns.ShowItemToolTips = true;
			this.lvPlugIns.UseCompatibleStateImageBehavior = false;
			this.lvPlugIns.View = System.Windows.Forms.View.Details;
			// 
			// colPlugIn
			// 
			resources.ApplyResources(this.colPlugIn, "colPlugIn");
			// 
			// colFileVersion
			// 
			resources.ApplyResources(this.colFileVersion, "colFileVersion");
			// 
			// colAssemblyVersion
			// 
			resources.ApplyResources(this.colAssemblyVersion, "colAssemblyVersion");
			// 
			// colNetVersion
			// 
			resources.ApplyResources(this.colNetVersion, "colNetVersion");
			// 
			// colInitTime
			// 
			resources.ApplyResources(this.colInitTime, "colInitTime");
			// 
			// colDatabaseTime
			// 
			resources.ApplyResources(this.colDatabaseTime, "colDatabaseTime");
			// 
			// textBox1
			// 
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			// 
			// txtAFServerVersion
			// 
			resources.ApplyResources(this.txtAFServerVersion, "txtAFServerVersion");
			this.txtAFServerVersion.Name = "txtAFServerVersion";
			// 
			// txtBitness
			// 
			resources.ApplyResources(this.txtBitness, "txtBitness");
			this.txtBitness.Name = "txtBitness";
			// 
			// frmAbout
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.btnOK;
			this.CausesValidation = false;
			this.Controls.Add(this.txtBitness);
			this.Controls.Add(this.txtAFServerVersion);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.lvPlugIns);
			this.Controls.Add(this.txtCopyright);
			this.Controls.Add(this.txtCompany);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.txtAFExplorerVersion);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.txtPIAFVersion);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAbout";
			this.ShowIcon = false;
			this.Load += new System.EventHandler(this.frmAbout_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion
    }
}
