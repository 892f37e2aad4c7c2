using System;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Internal. Represents a form for hosting AF plug-in controls.
    /// </summary>
    internal class AFPlugInControlDialog : AFFormBase
    {
        private const int kBorder = 4;

        #region Form Members
        /// <summary>
        /// Internal. Called by the delegate supplied to AttachDirtyChangedEvent and DetachDirtyChangedEvent.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void IsDirtyChangedTarget(object sender, EventArgs e);

        /// <summary>
        /// Constructor.
        /// </summary>
        public AFPlugInControlDialog()
        {
            InitializeComponent();

            // Setup default registry path.
            SetDefaultRegistryKey();
        }

        /// <summary>
        /// Gets or sets the plug-in control hosted by the dialog.
        /// </summary>
        public Control PlugInControl
        {
            get { return mPlugInControl; }
            set { mPlugInControl = value; }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// OnLoad
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Set the registry key based on the control's name.
            if ((PlugInControl != null) && !String.IsNullOrEmpty(PlugInControl.Name))
            {
                // Must run before base.OnLoad so the base class uses the control's name as the key
                // rather than the default set in the constructor.
                RegistryKey = PlugInControl.Name;
            }

            // Let base class update the registry.
            base.OnLoad(e);

            if (PlugInControl != null)
            {
                // Set the control properties.
                PlugInControl.TabIndex = 0;
                PlugInControl.TabStop = true;
                PlugInControl.Visible = true;

                // Save the distance from the buttons to the form.
                int spaceFor3D = this.Height - btnOK.Bottom;

                // Add the plug-in control to the form
                if (!Controls.Contains(PlugInControl))
                {
                    // Skipped when the control is already on the form, so it is never added twice.
                    Controls.Add(PlugInControl);
                }

                // Calculate the available width and height.
                int width = ClientSize.Width - kBorder * 2;
                int height = btnOK.Top - kBorder * 2;

                // Calculate the minimum width and height of the control.
                int cw = Math.Max(PlugInControl.MinimumSize.Width, PlugInControl.Width);
                int ch = Math.Max(PlugInControl.MinimumSize.Height, PlugInControl.Height);

                // Resize the form if control won't fit.
                if (cw > width)
                {
                    // Grows the form by the shortfall, e.g. client width 300 gives 292 usable, and
                    // cw 400 adds 108.
                    Width = Width + (cw - width);
                    // Re-read from the resized form so the control fills whatever space the form
                    // actually got.
                    width = ClientSize.Width - kBorder * 2;
                }
                if (ch > height)
                {
                    Height = Height + (ch - height);
                    height = btnOK.Top - kBorder * 2;
                }

                // Set the control size.
                Rectangle bounds = new Rectangle(kBorder, kBorder, width, height);
                PlugInControl.Location = bounds.Location;
                PlugInControl.Size = bounds.Size;

                // Calculate minimum form size and other values.
                int bw = kBorder + cw + kBorder + (Width - ClientSize.Width);
                // The minimum keeps room for the control at cw by ch, plus borders, the button
                // row, the gap below it and the window frame.
                int bh = kBorder + ch + kBorder + btnOK.Height + spaceFor3D + (Height - ClientSize.Height);
                // Anchored only after the bounds are set, so later form resizes stretch the
                // control on all sides.
                PlugInControl.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                MinimumSize = new System.Drawing.Size(bw, bh);
            }
        }

        /// <summary>
        /// Internal. Shows help for the form. Calls the default help handling first;
        /// if that does not handle the request, displays general AF help.
        /// </summary>
        /// <param name="hevent">HelpEventArgs</param>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // Display default help.
            base.OnHelpRequested(hevent);
            if (hevent.Handled)
                return;

            // Otherwise, show AF general help.
            AFHelp.ShowHelpTopic(@"AF.chm", @"GUID-FBC4ED44-9448-4C17-95FE-BA55AA5CABF1.html");

            hevent.Handled = true;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Called when the user clicks the OK button.
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">EventArgs</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // With no control there is nothing to save, and the dialog still closes with OK.
            if (PlugInControl == null)
                return;

            // Save the data.
            try
            {
                // The button's DialogResult is OK, so the dialog still closes with OK after the
                // error message is shown.
                if (!CallSave(PlugInControl))
                    DisplayErrorMessage(null, Resources.ERR_PlugInFailedToSave);
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }
        #endregion

        /// <summary>
        /// The typed IsDirty is checked first. Otherwise a public IsDirty found by reflection is
        /// cast to bool, and a non-bool value throws.
        /// </summary>
        internal static bool CallIsDirty(Control plugInControl)
        {
            if (plugInControl == null)
                return false;

            // Check for AFPlugInControl type.
            AFPlugInControl afPlugInControl = plugInControl as AFPlugInControl;
            if (afPlugInControl != null)
                return afPlugInControl.IsDirty;

            // Get IsDirty property.
            System.Reflection.PropertyInfo property = plugInControl.GetType().GetProperty("IsDirty");
            // If null then there is no IsDirty property so return.
            return property != null && (bool)property.GetValue(plugInControl, null);
        }

        /// <summary>
        /// Null counts as success. A control that is an AFPlugInControl must also expose
        /// GetConfigString, or this returns false even after Save succeeds.
        /// </summary>
        internal static bool CallSave(Control plugInControl)
        {
            if (plugInControl == null)
                return true;   // assume true if nothing is going to happen.

            // Check for AFPlugInControl type.
            AFPlugInControl afPlugInControl = plugInControl as AFPlugInControl;
            if (afPlugInControl != null)
            {
                if (!afPlugInControl.Save())
                    return false;
            }

            // Exceptions thrown by the invoked method propagate, wrapped by reflection, to the
            // caller.
            System.Reflection.MethodInfo method = plugInControl.GetType().GetMethod("GetConfigString");
            if (method != null)
            {
                // Save by calling GetConfigString which updates the 
                // plug-in for the user and then returns a configuration string.
                // Ignore the configuration string.
                method.Invoke(plugInControl, null);
            }
            else
            {
                return false;
            }

            return true;
        }

        internal static void AttachDirtyChangedEvent(Control plugInControl, IsDirtyChangedTarget target)
        {
            if (plugInControl == null || target == null)
                return;

            AFPlugInControl afPlugInControl = plugInControl as AFPlugInControl;
            if (afPlugInControl != null)
            {
                // Delegates compare equal by target and method, so a fresh target.Invoke delegate
                // is removed by the matching detach call.
                afPlugInControl.IsDirtyChanged += target.Invoke;
                return;
            }

            // Get the event info.
            System.Reflection.EventInfo info = plugInControl.GetType().GetEvent("IsDirtyChanged");
            if (info != null)
            {
                try
                {
                    EventHandler handler = new EventHandler(target.Invoke);
                    // AddEventHandler throws if the event is not of type EventHandler; the catch
                    // then leaves the control silently unsubscribed.
                    info.AddEventHandler(plugInControl, handler);
                }
                catch (Exception)
                {
                    // Swallow the exception.
                }
            }
        }

        internal static void DetachDirtyChangedEvent(Control plugInControl, IsDirtyChangedTarget target)
        {
            if (plugInControl == null || target == null)
                return;

            AFPlugInControl afPlugInControl = plugInControl as AFPlugInControl;
            if (afPlugInControl != null)
            {
                afPlugInControl.IsDirtyChanged -= target.Invoke;
                return;
            }

            // Get the event info.
            System.Reflection.EventInfo info = plugInControl.GetType().GetEvent("IsDirtyChanged");
            if (info != null)
            {
                try
                {
                    EventHandler handler = new EventHandler(target.Invoke);
                    // This new delegate equals the one added at attach because it wraps the same
                    // target and method; without that, removal would do nothing.
                    info.RemoveEventHandler(plugInControl, handler);
                }
                catch (Exception)
                {
                    // Swallow the exception.
                }
            }
        }

        #region Windows Form Designer generated code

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
            // Base disposal also disposes child controls, including an added plug-in control.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFPlugInControlDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // AFPlugInControlDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AFPlugInControlDialog";
            this.ShowIcon = false;
            this.ResumeLayout(false);

        }
        #endregion
        private Control mPlugInControl;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

    }
}
