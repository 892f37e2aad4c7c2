/*
 * Gathers every TreeNode Tag of type T from a node collection and all of its descendants into a
 * new list. The two private methods call each other recursively, so tags come out in depth-first
 * pre-order.
 */
namespace OSIsoft.PINotifications.Legacy.Common.UI {
	using System.Collections.Generic;
	using System.Windows.Forms;
	internal static class TreeHelper
	{
		#region Internal Methods
		public static IList<T> GetObjectsFromTreeNodes<T>(TreeNodeCollection nodes)
		{
			IList<T> list = new List<T>();
			AddNodeCollectionObjectsToList(nodes, list);
			return list;
		}
		#endregion

		#region Private Methods
		private static void AddNodeObjectsToList<T>(TreeNode node, IList<T> list)
		{
			// A node whose Tag is null or of another type adds nothing, but its children are still
			// visited.
			if (node.Tag != null && node.Tag is T)
			{
				list.Add((T)node.Tag);
			}

			if (node.Nodes != null)
			{
				AddNodeCollectionObjectsToList(node.Nodes, list);
			}
		}

		private static void AddNodeCollectionObjectsToList<T>(TreeNodeCollection nodes, IList<T> list)
		{
			foreach (TreeNode node in nodes)
			{
				AddNodeObjectsToList(node, list);
			}
		}
		#endregion
	}
}
