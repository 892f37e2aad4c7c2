using System.Windows.Forms;

using OSIsoft.AF.Analysis;


namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Tree node to represent analysis rule
	/// </summary>
	internal class AFTreeNodeAnalysisRule : AFTreeNodeAFObject
	{
		#region Construction

		/// <summary>
		/// Create a tree node to represent the specified AF object
		/// </summary>
		internal AFTreeNodeAnalysisRule(AFTreeView treeview, TreeNode parentNode, AFAnalysisRule afobject)
		  : base(treeview, parentNode, afobject, null, null, true)
		{
			// add child node
			if (afobject.HasChildren)
			{
				Nodes.Add(new DummyNode());
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Referenced analysis rule
		/// </summary>
		internal AFAnalysisRule AnalysisRule
		{
			get
			{
				return mAFObject as AFAnalysisRule;
			}
		}

		#endregion

		#region AFTreeNodeAFObject overrides
		/// <summary>
		/// Perform node load
		/// </summary>
		protected override void InternalLoad()
		{
			// Only direct sub-rules are created; each of them loads its own children when
			// expanded.
			AFAnalysisRules rules = this.AnalysisRule.AnalysisRules;
			foreach (AFAnalysisRule rule in rules)
			{
				this.AFTreeView.CreateAnalysisRule(this, rule);
			}
		}
		#endregion

	} // end: class

} // OSIsoft.AF.UI
