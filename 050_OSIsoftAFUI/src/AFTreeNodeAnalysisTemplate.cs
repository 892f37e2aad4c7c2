using System.Windows.Forms;

using OSIsoft.AF.Analysis;


namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Tree node to represent analysis template
	/// </summary>
	internal class AFTreeNodeAnalysisTemplate : AFTreeNodeAFObject
	{
		#region Construction

		/// <summary>
		/// Create a tree node to represent the specified AF object
		/// </summary>
		internal AFTreeNodeAnalysisTemplate(AFTreeView treeview, TreeNode parentNode, AFAnalysisTemplate afobject, object afcontext)
		  : base(treeview, parentNode, afobject, afcontext, null, true)
		{
			Nodes.Add(new DummyNode());
		}

		#endregion

		#region Methods

		/// <summary>
		/// Referenced analysis template
		/// </summary>
		internal AFAnalysisTemplate AnalysisTemplate
		{
			get
			{
				return mAFObject as AFAnalysisTemplate;
			}
		}

		#endregion

		#region AFTreeNodeAFObject overrides
		/// <summary>
		/// Perform node load
		/// </summary>
		protected override void InternalLoad()
		{
			// Either rule may be missing, so each one is checked on its own. A template never gets
			// a case search node.
			if (this.AnalysisTemplate.AnalysisRule != null)
			{
				this.AFTreeView.CreateAnalysisRule(this, this.AnalysisTemplate.AnalysisRule);
			}

			if (this.AnalysisTemplate.TimeRule != null)
			{
				this.AFTreeView.CreateTimeRule(this, this.AnalysisTemplate.TimeRule);
			}
		}
		#endregion

	} // end: class

} // OSIsoft.AF.UI
