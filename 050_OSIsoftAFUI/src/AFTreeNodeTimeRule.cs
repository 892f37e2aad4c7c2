using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Time;


namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Tree node to represent time rule
	/// </summary>
	internal class AFTreeNodeTimeRule : AFTreeNodeAFObject
	{
		#region Construction

		/// <summary>
		/// Create a tree node to represent the specified AF object
		/// </summary>
		internal AFTreeNodeTimeRule(AFTreeView treeview, TreeNode parentNode, AFTimeRule afobject)
		  : base(treeview, parentNode, afobject, null, null, true)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Referenced time rule
		/// </summary>
		internal AFTimeRule TimeRule
		{
			get
			{
				return mAFObject as AFTimeRule;
			}
		}

		#endregion

		#region AFTreeNodeAFObject overrides
		/// <summary>
		/// Perform node load
		/// </summary>
		protected override void InternalLoad()
		{
		}
		#endregion

	} // end: class

} // OSIsoft.AF.UI
