using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Base of the editors a plug-in (an analysis rule, a data reference) shows in the plug-in
    /// dialog: the object the configuration is for (<see cref="Target"/>), the configuration the
    /// editor holds (<see cref="GetConfigString"/>) and whether it was changed (<see cref="IsDirty"/>,
    /// told through <see cref="IsDirtyChanged"/> so the dialog can enable its buttons).
    /// </summary>
    public class AFPlugInControl : AFBaseUserControl
    {
        private bool mIsDirty;

        public AFPlugInControl()
        {
        }

        /// <summary>An editor for the given plug-in (the derived editor keeps and checks it).</summary>
        public AFPlugInControl(object plugIn) : this()
        {
        }

        /// <summary>The editor is filling its controls from the plug-in: their change events are no user edits.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected bool IsInitializing { get; set; }

        /// <summary>The editor's configuration was changed or saved.</summary>
        public event EventHandler IsDirtyChanged;

        /// <summary>The object (element, template) the configuration is for.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object Target { get; set; }

        /// <summary>Whether the configuration was changed since it was shown or saved.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsDirty
        {
            get { return mIsDirty; }
            set
            {
                if (mIsDirty == value)
                    return;
                mIsDirty = value;
                OnIsDirtyChanged(EventArgs.Empty);
            }
        }

        protected virtual void OnIsDirtyChanged(EventArgs e)
        {
            EventHandler handler = IsDirtyChanged;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>The configuration string the editor holds (editors write it to their plug-in as they return it).</summary>
        public virtual string GetConfigString()
        {
            return string.Empty;
        }

        /// <summary>Writes the configuration to the plug-in; false when it could not be written.</summary>
        public virtual bool Save()
        {
            GetConfigString();
            IsDirty = false;
            return true;
        }
    }
}
