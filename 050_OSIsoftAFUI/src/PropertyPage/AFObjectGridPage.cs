using System;
using System.ComponentModel;
using System.Windows.Forms;
using OSIsoft.AF;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// A page that shows something belonging to one AF object (its annotations, its extended
    /// properties) in a grid page filling the page. The page's object is handed to the grid page on
    /// every set and <see cref="Refresh"/>; the menu calls of the host go to the grid page.
    /// </summary>
    public abstract class AFObjectGridPage : AFPropertyPage
    {
        private readonly AFGridPage afGridPage;

        protected AFObjectGridPage()
        {
            afGridPage = new AFGridPage();
            afGridPage.Name = "afGridPage";
            afGridPage.Dock = DockStyle.Fill;
            Controls.Add(afGridPage);
        }

        /// <summary>The grid page showing the object's items.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFGridPage AFGridpage
        {
            get { return afGridPage; }
        }

        /// <summary>Shows the object's items in the grid page.</summary>
        protected abstract void ShowItems(AFGridPage gridPage, AFObject afobject);

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object AFObject
        {
            get { return mAFObject; }
            set
            {
                mAFObject = value;
                ShowItems(afGridPage, value as AFObject);
            }
        }

        public override void Refresh()
        {
            base.Refresh();
            ShowItems(afGridPage, mAFObject as AFObject);
        }

        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            base.ReadOnlyUpdated(bReadOnly);
            afGridPage.ReadOnly = bReadOnly;
        }

        public override bool IsDirty
        {
            get { return afGridPage.IsDirty; }
        }

        public override bool Save()
        {
            return afGridPage.Save();
        }

        public override void OnMenuBeforeOpening(object sender, CancelEventArgs e)
        {
            afGridPage.OnMenuBeforeOpening(sender, e);
        }

        public override void OnMenuOpening(object sender, CancelEventArgs e)
        {
            afGridPage.OnMenuOpening(sender, e);
        }

        public override void OnMenuItemClicked(object sender, MenuItemClickedEventArgs e)
        {
            afGridPage.OnMenuItemClicked(sender, e);
        }
    }
}
