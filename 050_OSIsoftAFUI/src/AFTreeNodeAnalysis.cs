using System.Windows.Forms;

using OSIsoft.AF.Analysis;


namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Tree node to represent analysis
	/// </summary>
	internal class AFTreeNodeAnalysis : AFTreeNodeAFObject
	{
		#region Construction

		/// <summary>
		/// Create a tree node to represent the specified AF object
		/// </summary>
		internal AFTreeNodeAnalysis(AFTreeView treeview, TreeNode parentNode, AFAnalysis afobject, object afcontext)
		  : base(treeview, parentNode, afobject, afcontext, null, true)
		{
			Nodes.Add(new DummyNode());
		}

		#endregion

		#region Methods

		/// <summary>
		/// Referenced analysis
		/// </summary>
		internal OSIsoft.AF.Analysis.AFAnalysis Analysis
		{
			get
			{
				return mAFObject as OSIsoft.AF.Analysis.AFAnalysis;
			}
		}

		#endregion

		#region AFTreeNodeAFObject overrides
		/// <summary>
		/// Perform node load
		/// </summary>
		protected override void InternalLoad()
		{
			// Both rules are optional, and each node is created only when its rule is present.
			if (this.Analysis.AnalysisRule != null)
			{
				this.AFTreeView.CreateAnalysisRule(this, this.Analysis.AnalysisRule);
			}

			if (this.Analysis.TimeRule != null)
			{
				this.AFTreeView.CreateTimeRule(this, this.Analysis.TimeRule);
			}

			// add case search
			AFCaseSearch caseSearch = new AFCaseSearch(this.Analysis, false);
			caseSearch.Name = this.Analysis.Name;
			caseSearch.LoadPersistedCriteria();
			this.AFTreeView.CreateCaseSearch(this, caseSearch);
		}
		#endregion

	} // end: class

} // OSIsoft.AF.UI
