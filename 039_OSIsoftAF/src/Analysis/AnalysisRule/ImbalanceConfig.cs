using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Analysis.AnalysisRule.Properties;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
public class ImbalanceConfig : System.Windows.Forms.Form
{
	private Imbalance analysisRule;
	private System.Windows.Forms.Button btnOK;
	private System.Windows.Forms.Button btnCancel;
	private System.Windows.Forms.ComboBox comboUOM;
	private System.Windows.Forms.TextBox txtBalance;
	private System.Windows.Forms.TextBox txtImbalance;
	private System.Windows.Forms.Label label3;
	private System.Windows.Forms.Label labelBalance;
	private System.Windows.Forms.Label labelImbalance;
	private System.ComponentModel.Container components = null;

	private Font mOriginalFont;

	public ImbalanceConfig(Imbalance analysisRule, bool readOnly)
	{
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();
		this.mOriginalFont = this.Font;

        this.analysisRule = analysisRule; 

        if (readOnly)
        {
        	// Read only
        	this.txtBalance.ReadOnly = true;
            this.txtImbalance.ReadOnly = true;
            this.comboUOM.Enabled = false;
			this.btnOK.Visible = false;
			this.btnOK.Enabled = false;
			this.btnCancel.Left = (this.btnOK.Left + this.btnCancel.Left) / 2;
			this.btnCancel.Text = Resources.TITLE_Close;
			this.AcceptButton = btnCancel;
        }

		// loop through the list of available UOM's
		if (analysisRule != null)
		{
			UOMs a = analysisRule.PISystem.UOMDatabase.UOMs;
			foreach(UOM UOM in a)
				this.comboUOM.Items.Add(UOM.Abbreviation);
		}

	    this.comboUOM.Sorted = false;
		// Insert empty UOM at the first position
        this.comboUOM.Items.Insert(0, "<None>");
		
		if (analysisRule != null)
		{
			this.txtBalance.Text = analysisRule.BalanceAttribute;
            this.txtImbalance.Text = analysisRule.ImbalanceAttribute;
			
			// Check for UOM value being NULL prevents a crash when grabbing the existing abbreviation
			if (analysisRule.UOM == null)
				this.comboUOM.SelectedIndex = 0;
			else
				this.comboUOM.Text = analysisRule.UOM.Abbreviation;
		}
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if( components != null )
				components.Dispose();
		}
		base.Dispose( disposing );
	}
	
	/// <summary>
	/// Localize the form
	/// </summary>
	protected void SetDialogFont()
	{
		#if !DESIGN                            
		if (DesignMode) return;
		
		if (Equals(mOriginalFont, Font))
		{
			AFLocalization.SetDialogFont(this);
		}
		PerformAutoScale(); 
		#endif
	}	
	
	protected override void OnLoad(EventArgs e)
	{
		SetDialogFont();
		base.OnLoad(e);
	}

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImbalanceConfig));
		btnOK = new System.Windows.Forms.Button();
		btnCancel = new System.Windows.Forms.Button();
		txtBalance = new System.Windows.Forms.TextBox();
		txtImbalance = new System.Windows.Forms.TextBox();
		comboUOM = new System.Windows.Forms.ComboBox();
		labelBalance = new System.Windows.Forms.Label();
		labelImbalance = new System.Windows.Forms.Label();
		label3 = new System.Windows.Forms.Label();
		SuspendLayout();
		//
		// btnOK
		//
		resources.ApplyResources(btnOK, "btnOK");
		btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
		btnOK.Name = "btnOK";
		btnOK.Click += new System.EventHandler(btnOK_Click);
		//
		// btnCancel
		//
		resources.ApplyResources(btnCancel, "btnCancel");
		btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		btnCancel.Name = "btnCancel";
		//
		// txtBalance
		//
		resources.ApplyResources(txtBalance, "txtBalance");
		txtBalance.Name = "txtBalance";
		//
		// txtImbalance
		//
		resources.ApplyResources(txtImbalance, "txtImbalance");
		txtImbalance.Name = "txtImbalance";
		//
		// comboUOM
		//
		resources.ApplyResources(comboUOM, "comboUOM");
		comboUOM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		comboUOM.Name = "comboUOM";
		comboUOM.Sorted = true;
		//
		// labelBalance
		//
		resources.ApplyResources(labelBalance, "labelBalance");
		labelBalance.Name = "labelBalance";
		//
		// labelImbalance
		//
		resources.ApplyResources(labelImbalance, "labelImbalance");
		labelImbalance.Name = "labelImbalance";
		//
		// label3
		//
		resources.ApplyResources(label3, "label3");
		label3.Name = "label3";
		//
		// ImbalanceConfig
		//
		AcceptButton = btnOK;
		resources.ApplyResources(this, "$this");
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		CancelButton = btnCancel;
		Controls.Add(label3);
		Controls.Add(labelImbalance);
		Controls.Add(labelBalance);
		Controls.Add(comboUOM);
		Controls.Add(txtImbalance);
		Controls.Add(txtBalance);
		Controls.Add(btnCancel);
		Controls.Add(btnOK);
		FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		MaximizeBox = false;
		MinimizeBox = false;
		this.Name = "ImbalanceConfig";
		ShowInTaskbar = false;
		ResumeLayout(false);
		PerformLayout();

	}
	#endregion

	private void btnOK_Click(object sender, System.EventArgs e)
	{
		if (GetValuesFromForm() == false)
			this.DialogResult = System.Windows.Forms.DialogResult.None;
	}

	/// <summary>
	/// Read values from the form.
	/// </summary>
	/// <returns>
	/// true if successful, otherwise false.
	/// </returns>
	protected bool GetValuesFromForm()
	{
		try
		{
            string reason;
            if (!AFObject.ValidateName(txtBalance.Text, out reason))
            {
                MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Resources.ERR_InvalidAttributeName, "Balance", reason));
                txtBalance.Focus();
                return false;
            }

            if (!AFObject.ValidateName(txtImbalance.Text, out reason))
            {
                MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Resources.ERR_InvalidAttributeName, "Imbalance", reason));
                txtImbalance.Focus();
                return false;
            }

            analysisRule.BalanceAttribute = txtBalance.Text;
            analysisRule.ImbalanceAttribute = txtImbalance.Text;

			// Set the Units Of Measure
            analysisRule.UOM = analysisRule.PISystem.UOMDatabase.UOMs[comboUOM.Text];
		}
		catch(Exception ex)
		{
			MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Resources.ERR_UnableToApplyChanges, ex.Message), Resources.TITLE_Error);
			return false;
		}

		return true;
	}
}
}
