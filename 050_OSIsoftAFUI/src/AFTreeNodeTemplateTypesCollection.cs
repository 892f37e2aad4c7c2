/*
 * Defines the node that groups template types. It is captioned with the TemplateTypes identity
 * string and starts with a placeholder child so it can be expanded. On load it asks the view to
 * create one child per non-null template type, in collection order. Its AFPath adds no segment of
 * its own.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using System.ComponentModel;
using OSIsoft.AF.Modeling;

namespace OSIsoft.AF.UI
{
    internal class AFTreeNodeTemplateTypesCollection : AFTreeNode
    {
        internal AFTreeNodeTemplateTypesCollection(AFTreeView treeview, TreeNode parentNode, AFTemplateTypesCollection afobject)
            : base(treeview, parentNode, afobject, null, null)
        {
            String name = AFHelper.GetIdentityString(AFIdentity.TemplateTypes);
            this.Text = name;

            // Add dummy node
            this.Nodes.Add(new DummyNode());

            TreeNodeCollection nodes = AFTreeNode.GetNodes(treeview, parentNode);
            if (nodes != null)
                nodes.Add(this);
        }

        internal AFTemplateTypesCollection TemplateTypesCollection
        {
            get { return mAFObject as AFTemplateTypesCollection; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override System.String AFPath
        {
            get
            {
                // The path is inherited. An AFTreeNode parent supplies its AFPath, any other
                // parent its FullPath, and a root node the view's AFRootPath. With no parent and
                // no view the path stays empty. For example, under an AFTreeNode parent whose
                // AFPath is \Db1, this node's AFPath is also \Db1.
                String path = String.Empty;
                if (this.Parent != null)
                {
                    if (this.Parent is AFTreeNode)
                        path = ((AFTreeNode)this.Parent).AFPath;
                    else
                        path = this.Parent.FullPath;
                }
                else if (this.AFTreeView != null)
                    path = this.AFTreeView.AFRootPath;

                return path; 
            }
        }

        protected override void InternalLoad()
        {
            AFTemplateTypesCollection collection = TemplateTypesCollection;
            if (collection != null)
            {
                for (Int32 i = 0; i<collection.Count; i++)
                {
                    AFTemplateType item = collection[i];
                    if (item != null)
                    {
                        this.AFTreeView.CreateTemplateType(this, item);
                    }
                }
            }
        }
    }
}
