// Stand-in for the ribbon classes of the Visual Studio Tools for Office runtime
// (Microsoft.Office.Tools.Ribbon): plain objects that hold what the add-in's designer code sets; the host
// (see AddInBase.CreateRibbonObjects and RibbonControl.PerformClick) raises their events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs
    {
        public RibbonControlEventArgs(RibbonControl control) { Control = control; }
        public RibbonControl Control { get; }
    }

    public class RibbonUIEventArgs : EventArgs
    {
    }

    /// <summary>Creates the ribbon controls and keeps the ribbons made with it.</summary>
    public class RibbonFactory
    {
        internal readonly List<RibbonBase> Ribbons = new List<RibbonBase>();

        public RibbonTab CreateRibbonTab() => new RibbonTab();
        public RibbonGroup CreateRibbonGroup() => new RibbonGroup();
        public RibbonButton CreateRibbonButton() => new RibbonButton();
        public RibbonSplitButton CreateRibbonSplitButton() => new RibbonSplitButton();
        public RibbonMenu CreateRibbonMenu() => new RibbonMenu();
        public RibbonLabel CreateRibbonLabel() => new RibbonLabel();
        public RibbonSeparator CreateRibbonSeparator() => new RibbonSeparator();
        public RibbonCheckBox CreateRibbonCheckBox() => new RibbonCheckBox();
        public RibbonComboBox CreateRibbonComboBox() => new RibbonComboBox();
        public RibbonDropDownItem CreateRibbonDropDownItem() => new RibbonDropDownItem();
        public RibbonDialogLauncher CreateRibbonDialogLauncher() => new RibbonDialogLauncher();
    }

    public abstract class RibbonComponent : Component
    {
        public string Name { get; set; }
        public object Tag { get; set; }
        /// <summary>
        /// The four layout methods have empty bodies in this stub, so calling them or leaving them
        /// out changes nothing here, unlike the Visual Studio Tools for Office runtime, where
        /// SuspendLayout suspends the ribbon component's layout logic until ResumeLayout resumes
        /// it, and PerformLayout forces that logic to run.
        /// </summary>
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
        public void ResumeLayout() { }
        public void PerformLayout() { }
    }

    public abstract class RibbonControl : RibbonComponent
    {
        public string Label { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public string ScreenTip { get; set; }
        public string SuperTip { get; set; }
        public string KeyTip { get; set; }
        public string OfficeImageId { get; set; }
        public Image Image { get; set; }
        public bool ShowImage { get; set; }
        public bool ShowLabel { get; set; } = true;
        public RibbonControlSize ControlSize { get; set; }
        public string Description { get; set; }

        public event RibbonControlEventHandler Click;

        /// <summary>What the host does when the user clicks the control.</summary>
        public void PerformClick()
        {
            if (Enabled)
                Click?.Invoke(this, new RibbonControlEventArgs(this));
        }
    }

    public class RibbonButton : RibbonControl { }

    public class RibbonLabel : RibbonControl { }

    public class RibbonSeparator : RibbonControl { }

    public class RibbonCheckBox : RibbonControl
    {
        public bool Checked { get; set; }
    }

    public class RibbonDialogLauncher : RibbonControl { }

    public class RibbonDropDownItem : RibbonComponent
    {
        public string Label { get; set; }
        public Image Image { get; set; }
        public string OfficeImageId { get; set; }
        public string ScreenTip { get; set; }
        public string SuperTip { get; set; }
    }

    public class RibbonMenu : RibbonControl
    {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
        public bool Dynamic { get; set; }
        public bool ShowItemImage { get; set; }
        public RibbonControlSize ItemSize { get; set; }

        public event RibbonControlEventHandler ItemsLoading;

        /// <summary>What the host does before it opens a dynamic menu.</summary>
        public void PerformItemsLoading() => ItemsLoading?.Invoke(this, new RibbonControlEventArgs(this));
    }

    public class RibbonSplitButton : RibbonMenu
    {
        public RibbonButtonType ButtonType { get; set; }
    }

    public enum RibbonButtonType { Button, ToggleButton }

    public class RibbonComboBox : RibbonControl
    {
        public IList<RibbonDropDownItem> Items { get; } = new List<RibbonDropDownItem>();
        public bool ShowItemImage { get; set; }
        private string text;

        public string Text
        {
            get => text;
            set
            {
                text = value;
                TextChanged?.Invoke(this, new RibbonControlEventArgs(this));
            }
        }

        public event RibbonControlEventHandler TextChanged;
    }

    public class RibbonGroup : RibbonControl
    {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
        private RibbonDialogLauncher dialogLauncher;

        public RibbonDialogLauncher DialogLauncher
        {
            get => dialogLauncher;
            set
            {
                dialogLauncher = value;
                if (value != null)
                    value.Click += (s, e) => DialogLauncherClick?.Invoke(this, new RibbonControlEventArgs(this));
            }
        }

        public event RibbonControlEventHandler DialogLauncherClick;
    }

    public class RibbonTab : RibbonControl
    {
        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public interface IRibbonExtension
    {
    }

    /// <summary>Base of a designer ribbon: registers itself with its factory.</summary>
    public class RibbonBase : RibbonComponent, IRibbonExtension
    {
        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            factory.Ribbons.Add(this);
        }

        public RibbonFactory Factory { get; }
        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();
        public string RibbonType { get; set; }

        public event RibbonUIEventHandler Load;

        /// <summary>What the host does when the ribbon is shown.</summary>
        public void PerformLoad() => Load?.Invoke(this, new RibbonUIEventArgs());
    }

    /// <summary>Base of the generated Globals.Ribbons collection.</summary>
    public abstract class RibbonCollectionBase
    {
        private readonly RibbonFactory factory;

        protected RibbonCollectionBase(RibbonFactory factory) { this.factory = factory; }

        protected T GetRibbon<T>() where T : RibbonBase
        {
            foreach (RibbonBase ribbon in factory.Ribbons)
                if (ribbon is T typed)
                    return typed;
            return null;
        }
    }
}

namespace Microsoft.Office.Core
{
    public enum RibbonControlSize { RibbonControlSizeRegular = 0, RibbonControlSizeLarge = 1 }
}
