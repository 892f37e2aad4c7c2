using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Analysis.AnalysisRule;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI;
using OSIsoft.AN.PerformanceEquation;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Point of interest for Performance Equation Analysis Rule.
    /// Contains and configures PEBuilder.
    /// Provides Text, Target, and PerformanceEquation properties that can be manipulated by AF SDK.
    /// </summary>
    public partial class PEConfigControl : OSIsoft.AF.UI.AFPlugInControl
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PEConfigControl"/> class.
        /// </summary>
        public PEConfigControl()
        {
            // Both constructors funnel into Initialize so the designer layout and the TextChanged
            // forwarding are wired exactly once per instance.
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PEConfigControl"/> class.
        /// </summary>
        public PEConfigControl(IContainer container)
        {
            // The container is required here; passing null throws before the control is added or
            // initialized, so no half-built control is left registered.
            if (null == container)
            {
                throw new ArgumentNullException("container");
            }
            // Adding to the container before Initialize means the container owns disposal of this
            // control even if initialization later throws.
            container.Add(this);
            Initialize();
        }
        #endregion

        #region Class Members
        #region events
        /// <summary>
        /// Raised when the text of the expression changes.
        /// </summary>
        internal event ExpressionChanged ExpressionChange;
        #endregion

        #region properties
        /// <summary>
        /// Overridden - The text associated with the control.
        /// This is a pass-through property for PEBuilder value stored in its RichTextBox.
        /// </summary>
        public override string Text
        {
            get
            {
                // Exceptions from the builder are shown to the user rather than propagated, so
                // callers reading Text must accept null as the failure result.
                try
                {
                    return peBuilder.Text;
                }
                catch (Exception ex)
                {
                    OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage((IWin32Window)this, null, null, ex);
                }
                // Reached only when reading the builder text threw; the error has already been
                // displayed.
                return null;
            }
            set
            {
                try
                {
                    // Failures while setting text are shown in a dialog and swallowed, so the
                    // caller cannot tell the assignment did not take effect.
                    peBuilder.Text = value;
                }
                catch (Exception ex)
                {
                    OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage((IWin32Window)this, null, null, ex);
                }
            }
        }

        /// <summary>
        /// PerformanceEquation AnalysisRule.
        /// PerformanceEquationConfigControl is associated with this object.
        /// </summary>
        public AFAnalysisRule AnalysisRule
        {
            get { return _afAnalysisRule; }
            set
            {
                // No validation is done here; the Target setter later casts this value, so it must
                // be set before Target is assigned.
                _afAnalysisRule = value;
            }
        }

        /// <summary>
        /// Overridden - PerformanceEquationConfigControl can Browse for an Attribute.
        /// This is a pass-through property for PEBuilder value stored in its RichTextBox.
        /// </summary>
        public override object Target
        {
            get
            {
                try
                {
                    return peBuilder.Target;
                }
                catch (Exception ex)
                {
                    OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage((IWin32Window)this, null, null, ex);
                }
                return null;
            }
            set
            {
                try
                {
                    // The builder is updated first, so if the cast or Equation access below
                    // throws, the builder keeps the new target while the rule's equation keeps the
                    // old one.
                    peBuilder.Target = value;
                    //  propagate the Target on the PerformanceEquation
                    ((OSIsoft.AF.Analysis.AnalysisRule.PerformanceEquation)(object)this.AnalysisRule).Equation.Target = value;
                }
                catch (Exception ex)
                {
                    // This catch also covers an AnalysisRule that is null or not castable to
                    // PerformanceEquation; the user sees an error dialog and nothing is rethrown.
                    OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage((IWin32Window)this, null, null, ex);
                }
            }
        }

        /// <summary>
        /// PerformanceEquation Evaluation.
        /// This is a pass-through property for PEBuilder value stored in its RichTextBox.
        /// </summary>
        internal ANPerformanceEquation PerformanceEquation
        {
            get
            {
                try
                {
                    return peBuilder.PerformanceEquation;
                }
                catch (Exception ex)
                {
                    OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage((IWin32Window)this, null, null, ex);
                }
                // Returned only after a failure was displayed; callers such as CheckSyntax
                // dereference this result without a null check.
                return null;
            }
            set
            {
                try
                {
                    SetEquationOnPEBuilder(value);
                }
                catch (Exception ex)
                {
                    OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage((IWin32Window)this, null, null, ex);
                }
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Evaluate the PerformanceEquation.
        /// The results can be sent to an output window.
        /// Called from the Plug-In.
        /// </summary>
        internal AFValue Evaluate()
        {
            // Unlike the property pass-throughs, exceptions from evaluation are not caught here
            // and reach the caller.
            return peBuilder.Evaluate();
        }

        /// <summary>
        /// Perform a Syntax Check.
        /// The results are shown in a message window.
        /// Called from the Plug-In.
        /// </summary>
        internal void CheckSyntax()
        {
            try
            {
                CheckEquationSyntax();

                //  No exception was generated so no errors happened.
                OSIsoft.AF.UI.DrawingHelper.ShowInfoMessage(
                    (IWin32Window)this, OSIsoft.AF.Analysis.UIResources.N_CheckPESyntax, null, @"No syntax error found.");
            }
            catch (MissingMethodException)
            {
                // When CheckSyntax is not available, readiness of the equation decides between
                // reporting success and showing its LastError text.
                if (this.PerformanceEquation.IsReady)
                {
                    OSIsoft.AF.UI.DrawingHelper.ShowInfoMessage(
                       (IWin32Window)this, OSIsoft.AF.Analysis.UIResources.N_CheckPESyntax, null, @"No syntax error found.");
                    return;
                }
                OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage(
                    (IWin32Window)this, OSIsoft.AF.Analysis.UIResources.E_IncorrectPESyntax, null,
                    this.PerformanceEquation.LastError);
            }
            catch (Exception ex)
            {
                //  an exception was generated so there were errors;
                //  an error window will be generated so the calling method does not need to do anything.
                OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage(
                    (IWin32Window)this, OSIsoft.AF.Analysis.UIResources.E_IncorrectPESyntax, null, ex);
            }
        }

        internal void AppendText(string text)
        {
            peBuilder.AppendText(text);
        }

        internal void InsertText(string text)
        {
            // Wrapping the replacement in BeginUpdate and EndUpdate keeps the builder from
            // redrawing mid-edit; finally guarantees EndUpdate runs even if the assignment throws.
            peBuilder.BeginUpdate();
            try
            {
                // Assigning SelectedText replaces the current selection, or inserts at the caret
                // when nothing is selected.
                peBuilder.SelectedText = text;
            }
            finally
            {
                peBuilder.EndUpdate();
            }
        }

        internal void InsertFunction(string functionText)
        {
            // Only the opening parenthesis is inserted, leaving the caret inside so the user types
            // the arguments and closing parenthesis; for example "Abs" becomes "Abs(".
            InsertText(functionText + "(");
        }

        /// <summary>
        /// Get the current cursor position
        /// This method also give current userselect position because PEBuilder has been modified
        /// </summary>
        internal int GetCursorPosition()
        {
            // The selection start doubles as the caret position, since with no selection the caret
            // sits at SelectionStart.
            return this.peBuilder.SelectionStart;
        }

        #endregion

        #region Private Members
        /// <summary>
        /// Initialize the public members.
        /// </summary>
        private void Initialize()
        {
            //  Startup VS Windows Form initializations.
            InitializeComponent();

            // Subscribed after InitializeComponent because peBuilder does not exist until then.
            peBuilder.TextChanged += new EventHandler(PEBuilder_TextChanged);
        }

        /// <summary>
        /// Helper function to set the Equation on PEBuilder.
        /// </summary>
        /// <param name="value"></param>
        private void SetEquationOnPEBuilder(ANPerformanceEquation value)
        {
            // Kept as a separate helper so the property setter's try/catch wraps every builder
            // update.
            peBuilder.PerformanceEquation = value;
        }

        /// <summary>
        /// Check the syntax of the performance equation.
        /// </summary>
        private void CheckEquationSyntax()
        {
            // Success is signalled only by returning normally; callers must treat any exception as
            // a syntax error.
            this.PerformanceEquation.CheckSyntax();
            //  CheckSyntax throws an exception if there is an error, so we don't have to return anything.
        }

        private void PEBuilder_TextChanged(object sender, EventArgs e)
        {
            // The null check avoids a NullReferenceException when nobody has subscribed; the
            // original sender is passed on, not this control.
            if (ExpressionChange != null)
                ExpressionChange(sender, e);
        }
        #endregion
        #endregion
    }
}
