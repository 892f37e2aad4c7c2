/*
 * Defines an inheriting attached WPF property that carries an IInlineViewManager down the element
 * tree. A manager set on an ancestor is seen by descendants unless they set their own.
 */
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.PINotifications.Formatting
{
	internal static class InlineViewManager
	{
		#region ViewManager

		public static readonly DependencyProperty ViewManagerProperty = DependencyProperty.RegisterAttached
			(
			"ViewManager",
			typeof(IInlineViewManager),
			typeof(InlineViewManager),
			new FrameworkPropertyMetadata
				(
				default(IInlineViewManager),
				FrameworkPropertyMetadataOptions.Inherits
				)
			);

		public static IInlineViewManager GetViewManager(DependencyObject d)
		{
			// Returns null when no manager is set anywhere up the tree.
			return d.GetValue(ViewManagerProperty) as IInlineViewManager;
		}

		public static void SetViewManager(DependencyObject d, IInlineViewManager viewManager)
		{
			d.SetValue(ViewManagerProperty, viewManager);
		}

		#endregion ViewManager
	}
}
