/*
 * A WinForms editor for a PerformanceEquation analysis rule, built as a toolbar on top of a
 * PEConfigControl (peConfig) that holds the rule, its target and the expression text. The
 * constructor rejects other rule types, builds the designer layout, attaches the expression-change
 * handler and then loads the rule, target and expression into peConfig. The Add menus insert
 * functions, operators and quoted attribute paths at the cursor. The target's type decides whether
 * Check Syntax (element template) or Evaluate (element) is shown. GetConfigString copies the
 * edited text back into the rule before reading its configuration string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;

using OSIsoft.AN;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    /// <summary>
    /// PEAnalysisRuleEditor is an editor control to view/edit a PEAnalysisRule (<see cref="PerformanceEquation"/>).
    /// </summary>
    public class PEAnalysisRuleEditor : AFPlugInControl
    {
        /// <summary>
        /// Backs ReadOnly. Setting it only disables peConfig; the toolbar buttons and Add menus
        /// keep their current state.
        /// </summary>
        private bool _readOnly = false;
        /// <summary>
        /// Initializes a new instance of the <see cref="OSIsoft.AF.Analysis.AnalysisRule.PEAnalysisRuleEditor"/> class using the specified analysis rule.
        /// </summary>
        /// <param name="rule">Specified analysis rule.</param>
        public PEAnalysisRuleEditor(AFAnalysisRule rule)
            : base(rule)
        {
            // The type check comes before any setup, so a wrong rule type throws ArgumentException
            // before the designer controls exist.
            if (rule is PerformanceEquation)
            {
                // Stays true until the last line of the constructor, so it brackets every loading
                // step below.
                IsInitializing = true;
            }
            else
            {
                throw new ArgumentException(String.Format(UIResources.EP_IncorrectAnalysisRuleType, typeof(PerformanceEquation).ToString()));
            }

            PerformanceEquation peRule = rule as PerformanceEquation;
            InitializeComponent();

            // Attached before the rule and text are loaded into peConfig, so later text changes
            // update the Evaluate button and IsDirty.
            peConfig.ExpressionChange += PEConfig_ExpressionChanged;

            peConfig.AnalysisRule = peRule;

            // An analysis target wins over a template target. If neither exists, the Target setter
            // is not called and the buttons keep their designer visibility.
            if (peRule.Analysis != null)
            {
                Target = peRule.Analysis.Target;
            }
            else if (peRule.AnalysisTemplate != null)
            {
                Target = peRule.AnalysisTemplate.Target;
            }

            peConfig.Text = peRule.Expression;
            // A blank or whitespace-only expression such as "   " disables Evaluate, matching the
            // rule in PEConfig_ExpressionChanged.
            if (string.IsNullOrEmpty(peConfig.Text.Trim()))
            {
                tsbEvaluate.Enabled = false;
            }

            // Fills the Function and Operator submenus only after InitializeComponent has created
            // them.
            InitializeAdd();
            IsInitializing = false;
        }

        /// <summary>
        /// Runs the public constructor first, then replaces the derived target through the Target
        /// setter so the button visibility follows the given object.
        /// </summary>
        internal PEAnalysisRuleEditor(AFAnalysisRule analysisRule, AFObject target) : this(analysisRule)
        {
            Target = target;
        }

        /// <summary>
        /// Gets or sets the analysis rule.
        /// </summary>
        public AFAnalysisRule AnalysisRule
        {
            get {
                return peConfig.AnalysisRule;
            }
            set
            {
                // Derives the target the same way the constructor does: analysis first, then
                // template, otherwise null.
                object target = null;

                if (value != null && value.Analysis != null)
                {
                    target = value.Analysis.Target;
                }
                else if (value != null && value.AnalysisTemplate != null)
                {
                    target = value.AnalysisTemplate.Target;
                }

                // Goes through SetAnalysisRuleAndTarget, which writes peConfig.Target directly, so
                // the Check Syntax and Evaluate visibility is not updated here.
                SetAnalysisRuleAndTarget(value, target);
            }
        }

        /// <summary>
        /// Gets or sets whether the control is read-only
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                _readOnly = value;
                // Read-only is applied by disabling the embedded editor.
                peConfig.Enabled = !value;
            }
        }

        /// <summary>
        /// Gets or sets the target object.
        /// </summary>
        public override object Target
        {
            get
            {
                return peConfig.Target;
            }
            set
            {
                // An element shows Evaluate and hides Check Syntax, and a template does the
                // reverse. Any other value, including null, leaves visibility unchanged but is
                // still passed to peConfig.
                if (value is AFElement)
                {
                    tsbCheckSyntax.Visible = false;
                    tsbEvaluate.Visible = true;  
                }
                else if (value is AFElementTemplate)
                {
                    tsbCheckSyntax.Visible = true;
                    tsbEvaluate.Visible = false;  
                }
                peConfig.Target = value;
            }
        }

        private PerformanceEquation PerformanceEquationAnalysisRule
        {
            get
            {
                // A direct cast, so a non-PerformanceEquation rule in peConfig throws
                // InvalidCastException, while null passes through as null.
                return (PerformanceEquation)peConfig.AnalysisRule;
            }
        }

        /// <summary>
        /// Sets the analysis rule and target fields of the editor.
        /// </summary>
        /// <param name="analysisRule">The analysis rule to be set.</param>
        /// <param name="target">The target to be set. Cannot be null since a peConfig.Target cannot be null.</param>
        public void SetAnalysisRuleAndTarget(AFAnalysisRule analysisRule, object target)
        {
            // Throws InvalidCastException for a non-PerformanceEquation rule. Unlike the
            // constructor, it loads the text even though the handler may already be attached.
            PerformanceEquation peRule = (PerformanceEquation)analysisRule;
            peConfig.AnalysisRule = peRule;
            peConfig.Target = target;
            peConfig.Text = peRule.Expression;
        }

        /// <summary>
        /// Gets the configuration string of the PerformanceEquation analysis rule
        /// </summary>
        /// <returns>Configuration string</returns>
        public override string GetConfigString()
        {
            try
            {
                if (PerformanceEquationAnalysisRule != null)
                {
                    // Writes the current text into the rule, so calling this method changes the
                    // rule object, not just a copy.
                    PerformanceEquationAnalysisRule.Expression = peConfig.Text;
                    return PerformanceEquationAnalysisRule.ConfigString;
                }
            }
            catch (Exception ex)
            {
                // Any failure is shown to the user and the method falls through to return
                // String.Empty. It also returns String.Empty when there is no rule.
                DrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }

            return String.Empty;
        }

        private void InitializeAdd()
        {
            // add functions
            foreach (string funcName in OSIsoft.AN.PerformanceEquation.ANPerformanceEquation.Functions)
            {
                ToolStripItem tsi = cmsFunction.Items.Add(funcName);
                tsi.Click += new EventHandler(Function_Click);
            }

            // Caps the drop-down at half its height after it is filled, so a long function list
            // scrolls instead of growing.
            cmsFunction.MaximumSize = new System.Drawing.Size(cmsFunction.Width, cmsFunction.Height / 2);

            // add operators
            string[] ops = OSIsoft.AN.PerformanceEquation.ANPerformanceEquation.Operators;
            ToolStripItem tsiOp = null;
            foreach (string op in ops)
            {
                // The trailing space is only a display difference. Operator_Click trims it, so "-"
                // is still inserted as " - ".
                if (op == "-")
                {
                    // To differentiate from Comments
                    tsiOp = cmsOperator.Items.Add("- ");
                }
                else
                {
                    tsiOp = cmsOperator.Items.Add(op);
                }
                tsiOp.Click += new EventHandler(Operator_Click);
            }
            cmsOperator.MaximumSize = new System.Drawing.Size(cmsOperator.Width, cmsOperator.Height / 2);

        }

        private string GetAttributeTemplate(object target)
        {
            // The cast assumes a template target, which Attribute_Click guarantees.
            // Element-with-default-attribute selection is turned off for templates and on for
            // elements.
            using (OSIsoft.AN.UI.AttributeSelectionForm attrForm = new OSIsoft.AN.UI.AttributeSelectionForm((AFElementTemplate)target))
            {
                attrForm.AllowElementWithDefaultAttributeSelect = false;
                if (attrForm.ShowDialog(this) == DialogResult.OK)
                {
                    // On cancel the method returns String.Empty, which the caller treats as
                    // nothing to insert.
                    return attrForm.RelativePath;
                }
            }
            return String.Empty;
        }

        private void Function_Click(object sender, EventArgs e)
        {
            try
            {
                // A ToolStripItem's ToString returns its Text, so the clicked menu text is the
                // function name.
                peConfig.InsertFunction(sender.ToString());
            }
            catch (Exception ex)
            {
                OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
        }

        private void Operator_Click(object sender, EventArgs e)
        {
            try
            {
                // Pads the trimmed operator with spaces, for example "*" becomes " * ".
                peConfig.InsertText(" " + sender.ToString().Trim() + " ");
            }
            catch (Exception ex)
            {
                OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
        }

        private void Attribute_Click(object sender, EventArgs e)
        {
            try
            {
                // Looks for a target in order: peConfig, then the rule's analysis, then its
                // template. Only element and element-template targets produce an attribute.
                object target = null;
                if (this.peConfig.Target != null)
                {
                    target = peConfig.Target;
                }
                else if (this.AnalysisRule.Analysis != null)
                {
                    target = this.AnalysisRule.Analysis.Target;
                }
                else if (this.AnalysisRule.AnalysisTemplate.Target != null)
                {
                    target = this.AnalysisRule.AnalysisTemplate.Target;
                }

                if (target != null)
                {
                    string attr = String.Empty;

                    if (target is AFElement)
                    {
                        using (OSIsoft.AN.UI.AttributeSelectionForm attrForm = new OSIsoft.AN.UI.AttributeSelectionForm((AFElement)target))
                        {
                            attrForm.AllowElementWithDefaultAttributeSelect = true;
                            if (attrForm.ShowDialog(this) == DialogResult.OK)
                            {
                                attr = attrForm.RelativePath;
                            }
                        }
                    }
                    else if (target is AFElementTemplate)
                    {
                        attr = GetAttributeTemplate(target);
                    }

                    if (!string.IsNullOrEmpty(attr))
                    {
                        // Adds a quote on each side unless the neighbouring non-blank text already
                        // has one. For example, with Text "5 * " and the cursor at 4, "Temp"
                        // becomes "'Temp'", giving "5 * 'Temp'". With Text "'" and the cursor at
                        // 1, only the closing quote is added.
                        int curPos = peConfig.GetCursorPosition();
                        string insertText = attr;
                        if (curPos > 0)
                        {
                            if (!peConfig.Text.Substring(0, curPos).Trim().EndsWith("'"))
                            {
                                insertText = "'" + insertText;
                            }
                            if (!peConfig.Text.Substring(curPos).Trim().StartsWith("'"))
                            {
                                insertText += "'";
                            }
                        }
                        else
                        {
                            // At position 0 both quotes are always added, even if the text after
                            // the cursor already starts with a quote.
                            insertText = "'" + insertText + "'";
                        }

                        peConfig.InsertText(insertText);
                    }
                }
            }
            catch (Exception ex)
            {
                OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
        }

        private void Evaluate_Click(object sender, EventArgs e)
        {
            try
            {
                // Captured before evaluating, because a null result has no timestamp of its own to
                // display.
                AFTime now = AFTime.Now;
                AFValue val = peConfig.Evaluate();
                if (val == null)
                {
                    MessageBox.Show(UIResources.N_NoOutput + ", " + UIResources.N_Time + ": " + now.LocalTime.ToString(), UIResources.N_EvaluatePE);
                }
                else
                {
                    string outcome = val.ToString();
                    // A value whose text is empty is reported as an evaluation failure rather than
                    // as an empty result.
                    if (!String.IsNullOrEmpty(outcome))
                    {
                        MessageBox.Show(UIResources.N_Value + ": " + outcome.ToString() + ", " + UIResources.N_Time + ": " + val.Timestamp.LocalTime.ToString(), UIResources.N_EvaluatePE);
                    }
                    else
                    {
                        OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage(this, UIResources.N_EvaluatePE, null, UIResources.E_UnableToEvaluatePE);
                    }
                }
            }
            catch (Exception ex)
            {
                OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage(this, UIResources.N_EvaluatePE, null, ex);
            }

        }

        private void PEConfig_ExpressionChanged(object sender, EventArgs e)
        {
            try
            {
                // Evaluate is enabled only when the text has non-blank characters. IsDirty is set
                // on every change, including changes made while IsInitializing is true.
                if (String.IsNullOrEmpty(peConfig.Text) || peConfig.Text.Trim().Length == 0)
                {
                    tsbEvaluate.Enabled = false;
                }
                else
                {
                    tsbEvaluate.Enabled = true;
                }
                IsDirty = true;
            }
            catch (Exception ex)
            {
                OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
        }

        private void CheckSyntax_Click(object sender, EventArgs e)
        {
            // Unlike the other handlers, there is no try/catch here, so exceptions from
            // CheckSyntax propagate.
            peConfig.CheckSyntax();
        }

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing"><b>True</b> if resources should be disposed; otherwise, <b>false</b>.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns the context menus and peConfig.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PEAnalysisRuleEditor));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsdbAdd = new System.Windows.Forms.ToolStripDropDownButton();
            this.cmsAdd = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiFunction = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsFunction = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiOperator = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsOperator = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAttribute = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbCheckSyntax = new System.Windows.Forms.ToolStripButton();
            this.tsbEvaluate = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.peConfig = new OSIsoft.AN.UI.PEConfigControl(this.components);
            this.toolStrip1.SuspendLayout();
            this.cmsAdd.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.AllowMerge = false;
            this.toolStrip1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsdbAdd,
            this.toolStripSeparator1,
            this.tsbCheckSyntax,
            this.tsbEvaluate,
            this.toolStripSeparator2});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // tsdbAdd
            // 
            this.tsdbAdd.DropDown = this.cmsAdd;
            resources.ApplyResources(this.tsdbAdd, "tsdbAdd");
            this.tsdbAdd.Name = "tsdbAdd";
            // 
            // cmsAdd
            // 
            this.cmsAdd.AllowDrop = true;
            this.cmsAdd.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiFunction,
            this.tsmiOperator,
            this.tsmiAttribute});
            this.cmsAdd.Name = "contextMenuStripAdd";
            this.cmsAdd.OwnerItem = this.tsdbAdd;
            resources.ApplyResources(this.cmsAdd, "cmsAdd");
            // 
            // tsmiFunction
            // 
            this.tsmiFunction.DropDown = this.cmsFunction;
            this.tsmiFunction.Name = "tsmiFunction";
            resources.ApplyResources(this.tsmiFunction, "tsmiFunction");
            // 
            // cmsFunction
            // 
            this.cmsFunction.Name = "cmsFunction";
            this.cmsFunction.OwnerItem = this.tsmiFunction;
            resources.ApplyResources(this.cmsFunction, "cmsFunction");
            // 
            // tsmiOperator
            // 
            this.tsmiOperator.DropDown = this.cmsOperator;
            this.tsmiOperator.Name = "tsmiOperator";
            resources.ApplyResources(this.tsmiOperator, "tsmiOperator");
            // 
            // cmsOperator
            // 
            this.cmsOperator.Name = "cmsOperator";
            this.cmsOperator.OwnerItem = this.tsmiOperator;
            resources.ApplyResources(this.cmsOperator, "cmsOperator");
            // 
            // tsmiAttribute
            // 
            this.tsmiAttribute.Name = "tsmiAttribute";
            resources.ApplyResources(this.tsmiAttribute, "tsmiAttribute");
            this.tsmiAttribute.Click += new System.EventHandler(this.Attribute_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // tsbCheckSyntax
            // 
            resources.ApplyResources(this.tsbCheckSyntax, "tsbCheckSyntax");
            this.tsbCheckSyntax.Name = "tsbCheckSyntax";
            this.tsbCheckSyntax.Click += new System.EventHandler(this.CheckSyntax_Click);
            // 
            // tsbEvaluate
            // 
            resources.ApplyResources(this.tsbEvaluate, "tsbEvaluate");
            this.tsbEvaluate.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tsbEvaluate.Name = "tsbEvaluate";
            this.tsbEvaluate.Click += new System.EventHandler(this.Evaluate_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // peConfig
            // 
            resources.ApplyResources(this.peConfig, "peConfig");
            this.peConfig.AnalysisRule = null;
            this.peConfig.BackColor = System.Drawing.SystemColors.Control;
            this.peConfig.Name = "peConfig";
            // 
            // PEAnalysisRuleEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.cmsAdd;
            this.Controls.Add(this.peConfig);
            this.Controls.Add(this.toolStrip1);
            this.MinimumSize = new System.Drawing.Size(172, 74);
            this.Name = "PEAnalysisRuleEditor";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.cmsAdd.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripDropDownButton tsdbAdd;
        private System.Windows.Forms.ContextMenuStrip cmsAdd;
        private System.Windows.Forms.ToolStripMenuItem tsmiFunction;
        private System.Windows.Forms.ContextMenuStrip cmsFunction;
        private System.Windows.Forms.ToolStripMenuItem tsmiOperator;
        private System.Windows.Forms.ContextMenuStrip cmsOperator;
        private System.Windows.Forms.ToolStripMenuItem tsmiAttribute;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        /// <summary>
        /// Enabled is toggled by expression content and Visible by target type; these are
        /// independent.
        /// </summary>
        private System.Windows.Forms.ToolStripButton tsbEvaluate;
        /// <summary>
        /// Holds all of the editor's state (rule, target and text). The AnalysisRule and Target
        /// properties read straight from it.
        /// </summary>
        private OSIsoft.AN.UI.PEConfigControl peConfig;
        private System.Windows.Forms.ToolStripButton tsbCheckSyntax;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        #endregion
    }
}
