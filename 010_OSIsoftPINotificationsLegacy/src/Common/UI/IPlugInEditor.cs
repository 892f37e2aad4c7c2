/*
 * Describes an internal editor control for a delivery channel plug-in. It mirrors Control layout
 * properties and loads its settings from an AFDeliveryChannel. It reports edits through IsDirty
 * and IsDirtyChanged and produces its configuration as a string.
 */
using System;
using System.Windows.Forms;


namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    using OSIsoft.AF.Notification;
    internal interface IPlugInEditor
    {
        event EventHandler IsDirtyChanged;

        AnchorStyles Anchor { get; set; }

        Int32 Height { get; set; }

        Int32 Width { get; set; }

        Boolean Enabled { get; set; }

        Boolean ReadOnly { get; set; }

        Boolean IsDirty { get; }

        Control Parent { get; set; }

        Boolean GetTestString { get; set; }

        String GetConfigString();

        void LoadSettings(AFDeliveryChannel dc);
    }

}
