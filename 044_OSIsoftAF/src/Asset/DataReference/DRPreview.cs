/*
 * A WinForms control that previews a data reference's configuration against one attribute of an
 * example element the user picks. Evaluate raises CaptureConfiguration on the UI thread to get the
 * configuration object. PreviewConfigStringAndValue then starts one background task that raises
 * PreviewConfigString and then PreviewValue, passing each result back to the UI thread through
 * Invoke. The UI thread and the task share _configBeingPreviewed and _previewTask. If the
 * configuration was replaced while the task ran, the result is dropped and a new run starts with
 * the latest one. Initialize must run before an element is picked, because the handlers read
 * m_dataReference.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace OSIsoft.AF.Asset.DataReference
{
    internal partial class DRPreview : UserControl
    {
        /// <summary>
        /// Set only from the element search dialog, and Evaluate does nothing while it is null.
        /// </summary>
        AFBaseElement m_ExampleElement;
        AFDataReference m_dataReference;
        /// <summary>
        /// The most recently requested configuration, compared by reference with the configuration
        /// a finished step worked on.
        /// </summary>
        object _configBeingPreviewed;
        /// <summary>
        /// Not null while a preview run is in progress, so at most one run exists at a time.
        /// </summary>
        Task _previewTask;

        private IContainer components;
        private TextBox txtValue;
        private TextBox txtConfigString;
        private Label lblValue;
        private Label lblConfigString;
        private LinkLabel lnkExampleElement;
        private Label lblExampleElement;

        public DRPreview()
        {
            InitializeComponent();
        }

        public event EventHandler<CaptureTemplateConfigurationEventArgs> CaptureConfiguration;
        public event EventHandler<PreviewConfigStringEventArgs> PreviewConfigString;
        public event EventHandler<PreviewValueEventArgs> PreviewValue;

        internal void Initialize(AFDataReference dataReference)
        {
            // Save reference to data reference
            m_dataReference = dataReference;

        }

        internal void Evaluate()
        {
            // If no example element selected, do nothing
            if(m_ExampleElement == null)
            { return; }

            // ---------------------------------------
            // CAPTURE THE CONFIGURATION VALUE/OBJECT
            // ---------------------------------------

            // Raise the event
            var captureConfig = CaptureConfiguration;
            if (captureConfig != null)
            {
                //Invoke synchronously and get configuration to preview
                var args = new CaptureTemplateConfigurationEventArgs();
                // Handlers fill args synchronously, and with no subscriber nothing is previewed at
                // all.
                captureConfig(this, args);

                //Error
                if (args.ErrorMessage != null)
                {
                    // A capture error is shown at once, without starting any background work.
                    SetPreviewInUI(new Preview(args.ConfigurationToPreview, errorMessage: args.ErrorMessage));
                    return;
                }

                PreviewConfigStringAndValue(args.ConfigurationToPreview);
            }
        }

        private void PreviewConfigStringAndValue(object configToPreview)
        {
            // This is stored before the busy check, so a running task sees the newer configuration
            // when its step finishes and restarts with it.
            _configBeingPreviewed = configToPreview;

            if (_previewTask != null)
            { return; }

            // The attribute is looked up by the template's name on the UI thread, before the task
            // starts.
            var exampleAttribute = m_ExampleElement.Attributes[m_dataReference.Template.Name];

            _previewTask = Task.Run(() =>
            {
                var partialPreview = PreviewConfigStringInBackground(exampleAttribute, configToPreview);

                // Invoke blocks this worker until the UI thread returns. The value step runs only
                // on true, which means the configuration is unchanged and no error occurred.
                if ((bool)Invoke(new Func<bool>(() => SetPreviewOrRestartProcessingInUI(partialPreview, false))))
                {
                    var finalPreview = PreviewValueInBackground(partialPreview);
                    // With isCompleted true, this call always clears _previewTask or restarts the
                    // run.
                    Invoke(new Func<bool>(() => SetPreviewOrRestartProcessingInUI(finalPreview, true)));
                }
            });
        }

        /// <summary>
        /// Runs on the worker thread, so PreviewConfigString handlers are raised off the UI thread.
        /// </summary>
        private Preview PreviewConfigStringInBackground(AFAttribute exampleAttribute, object configToPreview)
        {
            var previewConfig = PreviewConfigString;
            if (previewConfig == null)
            { return new Preview(configToPreview); }

            var args = new PreviewConfigStringEventArgs(exampleAttribute, configToPreview);
            previewConfig(this, args);

            //Error
            if (args.ErrorMessage != null)
            { return new Preview(configToPreview, errorMessage: args.ErrorMessage); }

            // ResolvedConfigurationToEvaluate is the object the value step later hands to
            // PreviewValue.
            return new Preview(configToPreview, args.ConfigString, args.ResolvedConfigurationToEvaluate);
        }

        private Preview PreviewValueInBackground(Preview partialPreview)
        {
            var previewValue = PreviewValue;
            // With no subscriber, the partial preview is shown as final with an empty value box.
            if (previewValue == null)
            { return partialPreview; }

            var args = new PreviewValueEventArgs(partialPreview.ResolvedConfig);
            previewValue(this, args);

            return new Preview(partialPreview.Config, partialPreview.ConfigString, partialPreview.ResolvedConfig, args.PreviewValue);
        }

        private bool SetPreviewOrRestartProcessingInUI(Preview preview, bool isCompleted)
        {
            // Example: the task starts with config A, and the user captures B meanwhile. A is not
            // B, so the run restarts with B and A's result is never shown.
            var configChanged = _configBeingPreviewed != preview.Config;
            if (configChanged)
            {
                // This must be cleared first, or the busy check in PreviewConfigStringAndValue
                // would return without starting the new run.
                _previewTask = null;
                PreviewConfigStringAndValue(_configBeingPreviewed);
                return false;
            }

            var success = SetPreviewInUI(preview);
            if (success && !isCompleted)
            { return true; }

            // Reached after the final step or after a failed display, which ends the run.
            _previewTask = null;
            return false;
        }

        /// <summary>
        /// Returns true only when the preview has no error. An exception while updating controls is
        /// swallowed and yields false, which stops the run.
        /// </summary>
        private bool SetPreviewInUI(Preview preview)
        {
            this.txtConfigString.BackColor = this.txtConfigString.BackColor;

            try
            {
                if (preview.ErrorMessage == null)
                {
                    txtConfigString.Text = preview.ConfigString;
                    txtConfigString.ForeColor = Color.Black;
                    if (preview.Value != null)
                    {
                        // The value's own unit takes precedence, then the template's default unit,
                        // then no unit.
                        if (preview.Value?.UOM != null)
                        {
                            txtValue.Text = preview.Value + " " + preview.Value.UOM.Abbreviation;
                        }
                        else if (m_dataReference.Template.DefaultUOM != null)
                        {
                            txtValue.Text = preview.Value + " " + m_dataReference.Template.DefaultUOM.Abbreviation;
                        }
                        else
                        {
                            txtValue.Text = preview.Value?.ToString();
                        }
                    }
                    else
                    {
                        txtValue.Text = string.Empty;
                    }
                    return true;
                }
                else
                {
                    txtConfigString.Text = preview.ErrorMessage;
                    txtConfigString.ForeColor = Color.Red;
                    txtValue.Text = string.Empty;
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        // The example element whose attribute of this template is previewed is picked with the element search.
        private void lnkExampleElement_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The using block disposes the dialog once the selection has been read.
            using (var dialog = new OSIsoft.AF.UI.ElementSearchDialog())
            {
                dialog.Database = m_dataReference.Database;
                if (dialog.ShowDialog(this) == DialogResult.OK && dialog.Elements != null && dialog.Elements.Count > 0)
                {
                    // Only the first selected element is used.
                    m_ExampleElement = dialog.Elements[0];
                    lnkExampleElement.Text = m_ExampleElement.Name;
                    Evaluate();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout, with sizes and text taken from the control's resources.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(DRPreview));
            this.txtValue = new TextBox();
            this.txtConfigString = new TextBox();
            this.lblValue = new Label();
            this.lblConfigString = new Label();
            this.lnkExampleElement = new LinkLabel();
            this.lblExampleElement = new Label();
            this.SuspendLayout();
            // 
            // txtValue
            // 
            resources.ApplyResources(this.txtValue, "txtValue");
            this.txtValue.Name = "txtValue";
            this.txtValue.ReadOnly = true;
            // 
            // txtConfigString
            // 
            resources.ApplyResources(this.txtConfigString, "txtConfigString");
            this.txtConfigString.Name = "txtConfigString";
            this.txtConfigString.ReadOnly = true;
            // 
            // lblValue
            // 
            resources.ApplyResources(this.lblValue, "lblValue");
            this.lblValue.Name = "lblValue";
            // 
            // lblConfigString
            // 
            resources.ApplyResources(this.lblConfigString, "lblConfigString");
            this.lblConfigString.Name = "lblConfigString";
            // 
            // lnkExampleElement
            // 
            resources.ApplyResources(this.lnkExampleElement, "lnkExampleElement");
            this.lnkExampleElement.Name = "lnkExampleElement";
            this.lnkExampleElement.TabStop = true;
            this.lnkExampleElement.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkExampleElement_LinkClicked);
            // 
            // lblExampleElement
            // 
            resources.ApplyResources(this.lblExampleElement, "lblExampleElement");
            this.lblExampleElement.Name = "lblExampleElement";
            // 
            // DRPreview
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.txtConfigString);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.lblConfigString);
            this.Controls.Add(this.lnkExampleElement);
            this.Controls.Add(this.lblExampleElement);
            this.Name = "DRPreview";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Classes
        /// <summary>
        /// An immutable snapshot passed between the steps; each step builds a new one instead of
        /// changing it.
        /// </summary>
        sealed class Preview
        {
            public Preview(object config, string configString = null, object resolvedConfig = null, AFValue value = null, string errorMessage = null)
            {
                Config = config;
                ResolvedConfig = resolvedConfig;
                ConfigString = configString;
                Value = value;
                ErrorMessage = errorMessage;
            }

            public object Config { get; }
            public object ResolvedConfig { get; }
            public string ConfigString { get; }
            public AFValue Value { get; }
            public string ErrorMessage { get; }
        }

        #endregion
    }
}
