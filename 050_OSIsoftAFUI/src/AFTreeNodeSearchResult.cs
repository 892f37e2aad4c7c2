/*
 * Wraps one search result as a tree node whose caption mirrors the result's Text. The node gets an
 * expand placeholder only if the result already holds items. The constructor subscribes
 * SearchResult_Changed to the result: a property change refreshes the caption and requests a
 * redraw, a delete clears and removes the node, and a persist refreshes its image. InternalClear
 * and UpdateAFObject detach the handler before the result is dropped or swapped. InternalLoad
 * turns the result's items into child nodes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;

namespace OSIsoft.AF.UI
{
    internal class AFTreeNodeSearchResult : AFTreeNode
    {
        private AFSearchResult mAFSearchResult;

        internal AFTreeNodeSearchResult(AFTreeView treeview, TreeNode parentNode, AFSearchResult afobject)
            : base(treeview, parentNode, afobject, null, null)
        {
            this.Text = this.SearchResult.Text;

            // Add dummy node
            if (this.SearchResult.SearchResults != null && this.SearchResult.SearchResults.Count > 0)
                this.Nodes.Add(new DummyNode());

            TreeNodeCollection nodes = AFTreeNode.GetNodes(treeview, parentNode);
            if (nodes != null)
                nodes.Add(this);

			// Add event handler
			if (this.SearchResult != null)
                this.SearchResult.Changed += new AFSearchBase.ChangedEventHandler(SearchResult_Changed);
        }

        /// <summary>
        /// Only the three event kinds below are handled, and any other ChangedEventType is ignored.
        /// A property change hands this node to the view's AddRedrawNode, but only when the node
        /// has a view.
        /// </summary>
        private void SearchResult_Changed(object sender, AFSearchBase.ChangedEventArgs e)
        {
            if (e.ChangedEventType == AFSearchBase.ChangedEventType.PropertyChange)
            {
                if (this.SearchResult != null)
                {
                    this.Text = this.SearchResult.Text;
                    if (this.AFTreeView != null)
                        this.AFTreeView.AddRedrawNode(this);
                }
            }
            else if (e.ChangedEventType == AFSearchBase.ChangedEventType.Delete)
            {
                this.Clear();
                this.Remove();
            }
            else if (e.ChangedEventType == AFSearchBase.ChangedEventType.Persisted)
            {
                // Update image with whatever the server has returned.
                UpdateImage(this.AFTreeView, this.Parent);
            }
        }

        /// <summary>
        /// The caption is re-read from the result before the base redraw, so a redraw shows the
        /// result's current Text. With no result, the old caption stays.
        /// </summary>
        internal override void Redraw()
        {
            if (this.SearchResult != null)
            {
                this.Text = this.SearchResult.Text;
            }
            base.Redraw();
        }

        protected override void InternalClear()
        {
            // Removing a newly built delegate still detaches the one added earlier, because C#
            // delegates on the same method and target compare equal.
            if (this.SearchResult != null)
                this.SearchResult.Changed -= new AFSearchBase.ChangedEventHandler(SearchResult_Changed);

            base.InternalClear();
        }

		/// <summary>
		/// The cast result is cached on first use. The cache is reset when UpdateAFObject replaces
		/// mAFObject.
		/// </summary>
		internal AFSearchResult SearchResult
		{
			get
			{
                if (mAFSearchResult == null)
                    mAFSearchResult = mAFObject as AFSearchResult; 

                return mAFSearchResult;
            }
		}

		/// <summary>
		/// An AFSearchResult replaces the wrapped object: the handler moves from the old result to
		/// the new one, and the caption is refreshed. An IAFList is stored as the current result's
		/// SearchResults instead. Any other argument, including null, is ignored.
		/// </summary>
		internal override void UpdateAFObject(object afobject)
		{
			if (afobject is AFSearchResult)
			{
                // The unsubscribe has to come before mAFObject changes. Afterwards SearchResult
                // would return the new object, and the old result would keep raising events into
                // this node.
                if (this.SearchResult != null)
                    this.SearchResult.Changed -= new AFSearchBase.ChangedEventHandler(SearchResult_Changed);
				mAFObject = afobject;
                mAFSearchResult = null;
                if (this.SearchResult != null)
                {
                    this.Text = this.SearchResult.Text;
                    this.SearchResult.Changed += new AFSearchBase.ChangedEventHandler(SearchResult_Changed);
                }
                return;
			}
            else if (afobject is IAFList)
            {
                if (this.SearchResult != null)
                    this.SearchResult.SearchResults = afobject as IAFList;
            }
		}

        /// <summary>
        /// Creates one child per list item that passes IsValidAFObject, in list order. Nothing is
        /// loaded when there is no result or no list, or when AFHelper reports the list as deleted.
        /// </summary>
        protected override void InternalLoad()
        {
            if (this.SearchResult != null && this.SearchResult.SearchResults != null)
            {
                IAFList list = this.SearchResult.SearchResults;
                if (list != null && !AFHelper.IsAFListAndIsDeleted(list))
                {
                    for (Int32 i = 0; i < list.Count; i++)
                    {
                        Object item = list[i];
                        if (IsValidAFObject(item))
                        {
                            if (AFTreeView != null)
                                AFTreeView.Create(this, item);
                            else
                                AFTreeView.Create(null, item);
                        }
                    }
                }
            }
        }
    }
}
