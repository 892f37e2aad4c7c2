/*
 * A tree node for an attribute template, with lazily built children. The DummyNode placeholder
 * gives it an expand mark up front. InternalLoad creates nodes for the child attribute templates
 * through AFTreeView.Create only when at least one exists, so a template without children gets no
 * nodes.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Tree node of an attribute template; its children are its child attribute templates.
    /// </summary>
    internal class AFTreeNodeAttributeTemplate : AFTreeNodeAFObject
    {
        internal AFTreeNodeAttributeTemplate(AFTreeView treeview, TreeNode parentNode, AFAttributeTemplate afobject, object afcontext, object affilter)
            : base(treeview, parentNode, afobject, afcontext, affilter, true)
        {
            Nodes.Add(new DummyNode());
        }

        internal AFAttributeTemplate AttributeTemplate
        {
            get { return mAFObject as AFAttributeTemplate; }
        }

        protected override void InternalLoad()
        {
            if (AttributeTemplate != null && AttributeTemplate.AttributeTemplates.Count > 0)
                AFTreeView.Create(this, AttributeTemplate.AttributeTemplates);
        }
    }
}
