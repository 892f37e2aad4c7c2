/*
 * Lets the user choose a UI culture code from a fixed set and decide whether to restart, and lets
 * other code check a culture string against that same set. The set is a static, case-insensitive
 * HashSet filled lazily and shared by the constructor and IsValidCulture.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using OSIsoft.AF.Data;

namespace OSIsoft.AF.UI.Dialog
{
    internal class SelectCultureDlg : AFFormBase
    {
        #region Construction and initialization
        public SelectCultureDlg()
        {
            InitializeComponent();

            BuildCultureList();
            // Sorting is off, so entries keep the set's enumeration order instead of being
            // alphabetised.
            cmbCultures.Sorted = false;

            if (mCultureList != null)
            {
                foreach (string str in mCultureList)
                {
                    if (!string.IsNullOrEmpty(str))
                        cmbCultures.Items.Add(str);
                }
            }

            // Preselecting the first entry gives SelectedCulture a valid index before the user
            // makes a choice.
            if (cmbCultures.Items.Count > 0)
                cmbCultures.SelectedIndex = 0;

            SetDefaultRegistryKey();
        }

        /// <summary>
        /// Runs on every construction and every IsValidCulture call. Adding codes already present
        /// leaves the set unchanged, because HashSet.Add ignores duplicates.
        /// </summary>
        private static void BuildCultureList()
        {
            if (mCultureList == null)
                mCultureList = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        #region Available languages
            mCultureList.Add("en-US");
            mCultureList.Add("de");
            mCultureList.Add("es");
            mCultureList.Add("fr");
            mCultureList.Add("ja");
            mCultureList.Add("ko");
            mCultureList.Add("pt");
            mCultureList.Add("ru");
            mCultureList.Add("zh-Hans");
        #endregion
        }
        #endregion Construction and initialization

        #region Protected/Internal Methods

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            AFHelp.ShowHelpTopic("AF.chm", "GUID-35121578-0C1B-465E-80E9-F4A9A99D4709.html");
            hevent.Handled = true;
        }

        /// <summary>
        /// Matches whole codes case-insensitively: "EN-us" returns true, while "en" returns false
        /// because only "en-US" is listed.
        /// </summary>
        internal static bool IsValidCulture(string culture)
        {
            if (string.IsNullOrEmpty(culture))
                return false;

            BuildCultureList();

            if (mCultureList == null || mCultureList.Count <= 0)
                return false;

            return mCultureList.Contains(culture);
        }

        #endregion

        #region Public Properties
        public string SelectedCulture
        {
            // Throws if SelectedIndex is -1, which cannot happen after the constructor selects
            // index 0 from a non-empty set.
            get { return cmbCultures.Items[cmbCultures.SelectedIndex] as string; }
        }

        public bool Restart
        {
            // Defaults to checked, as set in the designer.
            get { return chkRestart.Checked; }
        }

        #endregion

        #region Windows Form Designer-generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override
        void Dispose(bool disposing)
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

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectCultureDlg));
            this.btnOK = new OSIsoft.AF.UI.AFButton();
            this.cmbCultures = new OSIsoft.AF.UI.AFComboBox();
            this.labelCultures = new OSIsoft.AF.UI.AFLabel();
            this.btnCancel = new OSIsoft.AF.UI.AFButton();
            this.chkRestart = new OSIsoft.AF.UI.AFCheckBox();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // cmbCultures
            // 
            this.cmbCultures.DropDownHeight = 1200;
            this.cmbCultures.FormattingEnabled = true;
            resources.ApplyResources(this.cmbCultures, "cmbCultures");
            this.cmbCultures.Name = "cmbCultures";
            // 
            // labelCultures
            // 
            resources.ApplyResources(this.labelCultures, "labelCultures");
            this.labelCultures.BackColor = System.Drawing.Color.Transparent;
            this.labelCultures.Name = "labelCultures";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // chkRestart
            // 
            resources.ApplyResources(this.chkRestart, "chkRestart");
            this.chkRestart.Checked = true;
            this.chkRestart.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRestart.Name = "chkRestart";
            this.chkRestart.UseVisualStyleBackColor = true;
            // 
            // SelectCultureDlg
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.chkRestart);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.labelCultures);
            this.Controls.Add(this.cmbCultures);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectCultureDlg";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        private AFButton btnOK;
        private AFComboBox cmbCultures;
        private AFLabel labelCultures;
        private AFButton btnCancel;
        private AFCheckBox chkRestart;

        /// <summary>
        /// Static, so every dialog instance and IsValidCulture share one set.
        /// </summary>
        private static HashSet<string> mCultureList;
    }
}
