namespace OSIsoft.PINotifications.UI
{
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Automation.Peers;
	using System.Windows.Controls;
	using System.Windows.Media;

	/// <summary>
	/// This is an AutomationPeer for the TreeListView so that we can return a TreeListView name for accessibility
	/// </summary>
	public class TreeListViewAutomationPeer : TreeViewAutomationPeer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TreeListViewAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		public TreeListViewAutomationPeer(TreeView owner) : base(owner)
		{
		}

		/// <summary>
		/// Depth-first traversal of the visual tree, returning all descendents of the given visual, as an enumerator
		/// </summary>
		/// <param name="root">The visual to use as the root of the recursion</param>
		/// <returns>An enumerator with all descendents of the given visual object</returns>
		public IEnumerable<DependencyObject> DepthFirstVisualTreeGetNodes(DependencyObject root)
		{
			// The root itself is yielded first, so a search over the result can match the starting
			// element.
			yield return root;
			// The child count is re-read on each pass, and traversal is lazy, so changes to the
			// visual tree during enumeration affect what is returned.
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); ++i)
			{
				DependencyObject child = VisualTreeHelper.GetChild(root, i);
				foreach (DependencyObject d in this.DepthFirstVisualTreeGetNodes(child))
				{
					yield return d;
				}
			}
		}

		/// <summary>
		/// Provides an automation peer with a human-readable string that describes what this control does, in the current
		/// user's language, so that assistive technologies (such as screen readers like Narrator) can notify the user.
		/// </summary>
		/// <returns>The human readable string describind the control's function</returns>
		protected override string GetLocalizedControlTypeCore()
		{
			return "TreeListView";
		}

		/// <summary>
		/// Returns the collection of automation peers that are associated with this automation peer. The source of the
		/// automation peer identifies which child elements will have automation peers. This method is protected, but, by
		/// implementing it, we allow Narrator to discover our word treating the tree-list-view as only a
		/// <see cref="TextBlock"/> with the text of the single column in the view.
		/// </summary>
		/// <returns>A collection of child automation peers</returns>
		protected override List<AutomationPeer> GetChildrenCore()
		{
			List<AutomationPeer> peers = base.GetChildrenCore();
			// The fallback runs only when the base peer reports no children; a non-null base list,
			// even an empty one, is returned as is.
			if (peers == null)
			{
				TextBlock textBlock = null;
				foreach (DependencyObject descendant in this.DepthFirstVisualTreeGetNodes(this.Owner))
				{
					// Only the first TextBlock in depth-first order is exposed, which is expected
					// to be the text of the single column.
					if(descendant as FrameworkElement is TextBlock)
					{
						textBlock = descendant as TextBlock;
						break;
					}
				}

				// An empty list rather than null is returned when no TextBlock exists in the
				// visual tree.
				peers = new List<AutomationPeer>();
				if (textBlock != null)
				{
					ControlTemplateTextBlockAutomationPeer headerPeer = new ControlTemplateTextBlockAutomationPeer(textBlock);
					peers.Add(headerPeer);
				}
			}

			return peers;
		}
	}
}
