namespace OSIsoft.AF.Time.TimeRule
{
    partial class PeriodicConfig
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PeriodicConfig));
            this.groupFrequency = new System.Windows.Forms.GroupBox();
            this.rbtnMonthly = new System.Windows.Forms.RadioButton();
            this.rbtnDaily = new System.Windows.Forms.RadioButton();
            this.rbtnHourly = new System.Windows.Forms.RadioButton();
            this.lblStartAt = new System.Windows.Forms.Label();
            this.txtOffset = new System.Windows.Forms.TextBox();
            this.lblFrequency = new System.Windows.Forms.Label();
            this.txtFrequency = new System.Windows.Forms.TextBox();
            this.lblDays = new System.Windows.Forms.Label();
            this.cbxMon = new System.Windows.Forms.CheckBox();
            this.cbxTue = new System.Windows.Forms.CheckBox();
            this.cbxWed = new System.Windows.Forms.CheckBox();
            this.cbxThu = new System.Windows.Forms.CheckBox();
            this.cbxFri = new System.Windows.Forms.CheckBox();
            this.cbxSat = new System.Windows.Forms.CheckBox();
            this.cbxSun = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.rbtnMonthly1 = new System.Windows.Forms.RadioButton();
            this.rbtnMonthly2 = new System.Windows.Forms.RadioButton();
            this.txtDay = new System.Windows.Forms.TextBox();
            this.cbxJan = new System.Windows.Forms.CheckBox();
            this.cbxFeb = new System.Windows.Forms.CheckBox();
            this.cbxMar = new System.Windows.Forms.CheckBox();
            this.cbxApr = new System.Windows.Forms.CheckBox();
            this.cbxMay = new System.Windows.Forms.CheckBox();
            this.cbxJun = new System.Windows.Forms.CheckBox();
            this.cbxJul = new System.Windows.Forms.CheckBox();
            this.cbxAug = new System.Windows.Forms.CheckBox();
            this.cbxSep = new System.Windows.Forms.CheckBox();
            this.cbxOct = new System.Windows.Forms.CheckBox();
            this.cbxNov = new System.Windows.Forms.CheckBox();
            this.cbxDec = new System.Windows.Forms.CheckBox();
            this.txtDuration = new System.Windows.Forms.TextBox();
            this.lblDuration = new System.Windows.Forms.Label();
            this.panelPeriodic = new System.Windows.Forms.Panel();
            this.comboHMS2 = new OSIsoft.AF.Asset.DataReference.MyComboBox();
            this.comboHMS = new OSIsoft.AF.Asset.DataReference.MyComboBox();
            this.panelDaily = new System.Windows.Forms.Panel();
            this.panelMonthly = new System.Windows.Forms.Panel();
            this.comboSMTWTFS = new OSIsoft.AF.Asset.DataReference.MyComboBox();
            this.combo1234L = new OSIsoft.AF.Asset.DataReference.MyComboBox();
            this.groupFrequency.SuspendLayout();
            this.panelPeriodic.SuspendLayout();
            this.panelDaily.SuspendLayout();
            this.panelMonthly.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupFrequency
            // 
            this.groupFrequency.Controls.Add(this.rbtnMonthly);
            this.groupFrequency.Controls.Add(this.rbtnDaily);
            this.groupFrequency.Controls.Add(this.rbtnHourly);
            resources.ApplyResources(this.groupFrequency, "groupFrequency");
            this.groupFrequency.Name = "groupFrequency";
            this.groupFrequency.TabStop = false;
            // 
            // rbtnMonthly
            // 
            resources.ApplyResources(this.rbtnMonthly, "rbtnMonthly");
            this.rbtnMonthly.Name = "rbtnMonthly";
            this.rbtnMonthly.CheckedChanged += new System.EventHandler(this.rbtnMonthly_CheckedChanged);
            // 
            // rbtnDaily
            // 
            resources.ApplyResources(this.rbtnDaily, "rbtnDaily");
            this.rbtnDaily.Name = "rbtnDaily";
            this.rbtnDaily.CheckedChanged += new System.EventHandler(this.rbtnDaily_CheckedChanged);
            // 
            // rbtnHourly
            // 
            resources.ApplyResources(this.rbtnHourly, "rbtnHourly");
            this.rbtnHourly.Name = "rbtnHourly";
            this.rbtnHourly.CheckedChanged += new System.EventHandler(this.rbtnHourly_CheckedChanged);
            // 
            // lblStartAt
            // 
            resources.ApplyResources(this.lblStartAt, "lblStartAt");
            this.lblStartAt.Name = "lblStartAt";
            // 
            // txtOffset
            // 
            resources.ApplyResources(this.txtOffset, "txtOffset");
            this.txtOffset.Name = "txtOffset";
            this.txtOffset.TextChanged += new System.EventHandler(this.txtOffset_TextChanged);
            // 
            // lblFrequency
            // 
            resources.ApplyResources(this.lblFrequency, "lblFrequency");
            this.lblFrequency.Name = "lblFrequency";
            // 
            // txtFrequency
            // 
            resources.ApplyResources(this.txtFrequency, "txtFrequency");
            this.txtFrequency.Name = "txtFrequency";
            this.txtFrequency.TextChanged += new System.EventHandler(this.txtFrequency_TextChanged);
            // 
            // comboHMS
            // 
            this.comboHMS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboHMS.FormattingEnabled = true;
            resources.ApplyResources(this.comboHMS, "comboHMS");
            this.comboHMS.Name = "comboHMS";
            this.comboHMS.ReadOnly = false;
            this.comboHMS.SelectedIndexChanged += new System.EventHandler(this.comboHMS_SelectedIndexChanged);
            // 
            // lblDays
            // 
            resources.ApplyResources(this.lblDays, "lblDays");
            this.lblDays.Name = "lblDays";
            // 
            // cbxMon
            // 
            resources.ApplyResources(this.cbxMon, "cbxMon");
            this.cbxMon.Name = "cbxMon";
            // 
            // cbxTue
            // 
            resources.ApplyResources(this.cbxTue, "cbxTue");
            this.cbxTue.Name = "cbxTue";
            // 
            // cbxWed
            // 
            resources.ApplyResources(this.cbxWed, "cbxWed");
            this.cbxWed.Name = "cbxWed";
            // 
            // cbxThu
            // 
            resources.ApplyResources(this.cbxThu, "cbxThu");
            this.cbxThu.Name = "cbxThu";
            // 
            // cbxFri
            // 
            resources.ApplyResources(this.cbxFri, "cbxFri");
            this.cbxFri.Name = "cbxFri";
            // 
            // cbxSat
            // 
            resources.ApplyResources(this.cbxSat, "cbxSat");
            this.cbxSat.Name = "cbxSat";
            // 
            // cbxSun
            // 
            resources.ApplyResources(this.cbxSun, "cbxSun");
            this.cbxSun.Name = "cbxSun";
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
            // rbtnMonthly1
            // 
            resources.ApplyResources(this.rbtnMonthly1, "rbtnMonthly1");
            this.rbtnMonthly1.Name = "rbtnMonthly1";
            // 
            // rbtnMonthly2
            // 
            resources.ApplyResources(this.rbtnMonthly2, "rbtnMonthly2");
            this.rbtnMonthly2.Name = "rbtnMonthly2";
            // 
            // txtDay
            // 
            resources.ApplyResources(this.txtDay, "txtDay");
            this.txtDay.Name = "txtDay";
            this.txtDay.TextChanged += new System.EventHandler(this.txtDay_TextChanged);
            // 
            // comboSMTWTFS
            // 
            this.comboSMTWTFS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboSMTWTFS.FormattingEnabled = true;
            resources.ApplyResources(this.comboSMTWTFS, "comboSMTWTFS");
            this.comboSMTWTFS.Name = "comboSMTWTFS";
            this.comboSMTWTFS.ReadOnly = false;
            this.comboSMTWTFS.SelectedIndexChanged += new System.EventHandler(this.comboSMTWTFS_SelectedIndexChanged);
            // 
            // combo1234L
            // 
            this.combo1234L.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combo1234L.FormattingEnabled = true;
            resources.ApplyResources(this.combo1234L, "combo1234L");
            this.combo1234L.Name = "combo1234L";
            this.combo1234L.ReadOnly = false;
            this.combo1234L.SelectedIndexChanged += new System.EventHandler(this.combo1234L_SelectedIndexChanged);
            // 
            // cbxJan
            // 
            resources.ApplyResources(this.cbxJan, "cbxJan");
            this.cbxJan.Name = "cbxJan";
            // 
            // cbxFeb
            // 
            resources.ApplyResources(this.cbxFeb, "cbxFeb");
            this.cbxFeb.Name = "cbxFeb";
            // 
            // cbxMar
            // 
            resources.ApplyResources(this.cbxMar, "cbxMar");
            this.cbxMar.Name = "cbxMar";
            // 
            // cbxApr
            // 
            resources.ApplyResources(this.cbxApr, "cbxApr");
            this.cbxApr.Name = "cbxApr";
            // 
            // cbxMay
            // 
            resources.ApplyResources(this.cbxMay, "cbxMay");
            this.cbxMay.Name = "cbxMay";
            // 
            // cbxJun
            // 
            resources.ApplyResources(this.cbxJun, "cbxJun");
            this.cbxJun.Name = "cbxJun";
            // 
            // cbxJul
            // 
            resources.ApplyResources(this.cbxJul, "cbxJul");
            this.cbxJul.Name = "cbxJul";
            // 
            // cbxAug
            // 
            resources.ApplyResources(this.cbxAug, "cbxAug");
            this.cbxAug.Name = "cbxAug";
            // 
            // cbxSep
            // 
            resources.ApplyResources(this.cbxSep, "cbxSep");
            this.cbxSep.Name = "cbxSep";
            // 
            // cbxOct
            // 
            resources.ApplyResources(this.cbxOct, "cbxOct");
            this.cbxOct.Name = "cbxOct";
            // 
            // cbxNov
            // 
            resources.ApplyResources(this.cbxNov, "cbxNov");
            this.cbxNov.Name = "cbxNov";
            // 
            // cbxDec
            // 
            resources.ApplyResources(this.cbxDec, "cbxDec");
            this.cbxDec.Name = "cbxDec";
            // 
            // txtDuration
            // 
            resources.ApplyResources(this.txtDuration, "txtDuration");
            this.txtDuration.Name = "txtDuration";
            // 
            // lblDuration
            // 
            resources.ApplyResources(this.lblDuration, "lblDuration");
            this.lblDuration.Name = "lblDuration";
            // 
            // panelPeriodic
            // 
            this.panelPeriodic.Controls.Add(this.comboHMS2);
            this.panelPeriodic.Controls.Add(this.comboHMS);
            this.panelPeriodic.Controls.Add(this.txtDuration);
            this.panelPeriodic.Controls.Add(this.txtFrequency);
            this.panelPeriodic.Controls.Add(this.lblFrequency);
            this.panelPeriodic.Controls.Add(this.lblDuration);
            resources.ApplyResources(this.panelPeriodic, "panelPeriodic");
            this.panelPeriodic.Name = "panelPeriodic";
            // 
            // comboHMS2
            // 
            this.comboHMS2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboHMS2.FormattingEnabled = true;
            resources.ApplyResources(this.comboHMS2, "comboHMS2");
            this.comboHMS2.Name = "comboHMS2";
            this.comboHMS2.ReadOnly = false;
            // 
            // panelDaily
            // 
            this.panelDaily.Controls.Add(this.cbxFri);
            this.panelDaily.Controls.Add(this.cbxSat);
            this.panelDaily.Controls.Add(this.cbxSun);
            this.panelDaily.Controls.Add(this.cbxMon);
            this.panelDaily.Controls.Add(this.cbxTue);
            this.panelDaily.Controls.Add(this.cbxWed);
            this.panelDaily.Controls.Add(this.cbxThu);
            this.panelDaily.Controls.Add(this.lblDays);
            resources.ApplyResources(this.panelDaily, "panelDaily");
            this.panelDaily.Name = "panelDaily";
            // 
            // panelMonthly
            // 
            this.panelMonthly.Controls.Add(this.comboSMTWTFS);
            this.panelMonthly.Controls.Add(this.txtDay);
            this.panelMonthly.Controls.Add(this.combo1234L);
            this.panelMonthly.Controls.Add(this.rbtnMonthly1);
            this.panelMonthly.Controls.Add(this.rbtnMonthly2);
            this.panelMonthly.Controls.Add(this.cbxDec);
            this.panelMonthly.Controls.Add(this.cbxNov);
            this.panelMonthly.Controls.Add(this.cbxOct);
            this.panelMonthly.Controls.Add(this.cbxSep);
            this.panelMonthly.Controls.Add(this.cbxAug);
            this.panelMonthly.Controls.Add(this.cbxJul);
            this.panelMonthly.Controls.Add(this.cbxApr);
            this.panelMonthly.Controls.Add(this.cbxMay);
            this.panelMonthly.Controls.Add(this.cbxJun);
            this.panelMonthly.Controls.Add(this.cbxJan);
            this.panelMonthly.Controls.Add(this.cbxFeb);
            this.panelMonthly.Controls.Add(this.cbxMar);
            resources.ApplyResources(this.panelMonthly, "panelMonthly");
            this.panelMonthly.Name = "panelMonthly";
            // 
            // PeriodicConfig
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.txtOffset);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblStartAt);
            this.Controls.Add(this.groupFrequency);
            this.Controls.Add(this.panelMonthly);
            this.Controls.Add(this.panelDaily);
            this.Controls.Add(this.panelPeriodic);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PeriodicConfig";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.PeriodicConfig_Load);
            this.groupFrequency.ResumeLayout(false);
            this.groupFrequency.PerformLayout();
            this.panelPeriodic.ResumeLayout(false);
            this.panelPeriodic.PerformLayout();
            this.panelDaily.ResumeLayout(false);
            this.panelDaily.PerformLayout();
            this.panelMonthly.ResumeLayout(false);
            this.panelMonthly.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
