using System;
using System.Collections.Generic;
using System.ComponentModel;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// What the view host (<see cref="AFViewControl"/>) asks of the pages it puts on its tabs: the kind
    /// of object a page stands for, the pages that plug-ins add to a view, the palette request and the
    /// dropping of edits the user cancelled.
    /// </summary>
    public partial class AFPropertyPage
    {
        public delegate void DisplayPaletteEventHandler(object sender, DisplayPaletteEventArgs e);

        private List<Type> mSupportedAdditionElementTemplateInstanceTypes = new List<Type>();

        /// <summary>Raised when the page asks the explorer to show one of its palettes.</summary>
        public event DisplayPaletteEventHandler DisplayPalette;

        protected virtual void OnDisplayPalette(DisplayPaletteEventArgs e)
        {
            DisplayPaletteEventHandler handler = DisplayPalette;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>The title of the page as the page itself sets it (the text of its tab).</summary>
        protected string msTitle
        {
            get { return Title; }
            set { Title = value; }
        }

        /// <summary>The kind of object whose view shows this page (its tab is selected for that identity).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFIdentity UIPageIdentity { get; set; } = AFIdentity.Unknown;

        /// <summary>
        /// For a page that a plug-in adds to the view of <see cref="UIPageIdentity"/> objects: the kind of
        /// object the page lists. Unknown for the library's own pages.
        /// </summary>
        [Browsable(false)]
        public virtual AFIdentity AdditionIdentity
        {
            get { return AFIdentity.Unknown; }
        }

        /// <summary>The text of the tool strip button that opens an added page.</summary>
        [Browsable(false)]
        public virtual string AdditionTitle
        {
            get { return Title; }
        }

        /// <summary>For an added element page: the instance types of element templates whose elements get the page (all when empty).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Type> SupportedAdditionElementTemplateInstanceTypes
        {
            get { return mSupportedAdditionElementTemplateInstanceTypes; }
            set { mSupportedAdditionElementTemplateInstanceTypes = value ?? new List<Type>(); }
        }

        /// <summary>Whether this added page goes on the view of the object.</summary>
        internal bool SupportsAdditionFor(object afobject)
        {
            if (mSupportedAdditionElementTemplateInstanceTypes.Count == 0)
                return true;
            AFElementTemplate template = afobject as AFElementTemplate;
            if (template == null && afobject is AFBaseElement)
                template = ((AFBaseElement)afobject).Template;
            Type instanceType = (template != null) ? template.InstanceType : (afobject != null ? afobject.GetType() : null);
            return instanceType != null && mSupportedAdditionElementTemplateInstanceTypes.Exists(t => t.IsAssignableFrom(instanceType));
        }

        /// <summary>The top-level window the control is shown in (the explorer's main window for its pages).</summary>
        protected System.Windows.Forms.Form FindTopLevelForm(System.Windows.Forms.Control control)
        {
            if (control == null)
                return null;
            System.Windows.Forms.Form form = control.TopLevelControl as System.Windows.Forms.Form ?? control.FindForm();
            while (form != null && form.Owner != null && !form.TopLevel)
                form = form.Owner;
            return form;
        }

        /// <summary>Forgets the edits the user cancelled: the page is no longer dirty and is shown again from its object.</summary>
        internal void DiscardPendingEdits()
        {
            PageDirtyFlag = false;
            ClearAllPendingEvents();
        }
    }
}
