using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using System.Xml.Serialization;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Base class for a UserControl that edits a plug-in object.
    /// </summary>
    public class PlugInEditor : UserControl
    {
        private object _plugin;
        private bool _isInitializing;
        private bool _isDirty;
        private bool _getTestString;
        private bool _readOnly;

        /// <summary>
        /// Event is fired when the value of the IsDirty property changes.
        /// </summary>
        public event EventHandler IsDirtyChanged;

        public PlugInEditor(object plugin) : base() { _plugin = plugin; }
        public PlugInEditor() : base() { }

        /// <summary>
        /// If IsDirty is true, then this editor has uncommitted changes.
        /// </summary>
        public bool IsDirty
        {
            // Same rule as ANUserControl: changes made while IsInitializing is true are discarded
            // and raise no event.
            get { return _isDirty; }
            set
            {
                if (!_isInitializing && value != _isDirty)
                {
                    _isDirty = value;
                    OnIsDirtyChanged();
                }
            }
        }

        /// <summary>
        /// If GetTestString is true, then this editor will return a user-friendly version
        /// of its configString in its OnApply event.
        /// </summary>
        public bool GetTestString
        {
            get { return _getTestString; }
            set { if (value != _getTestString) { _getTestString = value; } }
        }

        /// <summary>
        /// The object that is being edited.
        /// </summary>
        [DefaultValue((string)null)]
        public virtual object Target
        {
            get
            {
                if (DesignMode)
                {
                    return null;
                }
                throw new NotSupportedException(Resources.E_MustOverride);
            }
            set
            {
                if (!DesignMode)
                {
                    throw new NotSupportedException(Resources.E_MustOverride);
                }
            }
        }

        protected object Plugin
        {
            get { return _plugin; }
            set { _plugin = value; }
        }

        /// <summary>
        /// Initializes the control, such as setting the initial state for checkboxes and other controls with
        /// different states, or loading a list.
        /// </summary>
        /// <param name="plugin">The object to edit.</param>
        protected internal virtual void LoadSettings(object plugin)
        {
            throw new NotSupportedException(Resources.E_MustOverride);
        }

        protected bool IsInitializing
        {
            get { return _isInitializing; }
            set { _isInitializing = value; }
        }

        [DefaultValue(false)]
        public virtual bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                _readOnly = value;
                // Read-only disables the whole control, so its child controls also stop taking
                // input.
                Enabled = !value;
            }
        }

        /// <summary>
        /// Returns the most recently applied configString.
        /// </summary>
        /// <returns>The configString.</returns>
        public virtual string GetConfigString()
        {
            throw new NotSupportedException(Resources.E_MustOverride);
        }

        private void OnIsDirtyChanged()
        {
            if (IsDirtyChanged != null)
            {
                IsDirtyChanged(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Wraps an AFAnalysisRule and its target object.
    /// </summary>
    public class AnalysisRuleAndTarget
    {
        private AFAnalysisRule _analysisRule;
        private object _target;
        public AFAnalysisRule AnalysisRule {
            get { return _analysisRule; }
            set { _analysisRule = value; }
        }
        public object Target {
            get { return _target; }
            set { _target = value; }
        }
    }
}
