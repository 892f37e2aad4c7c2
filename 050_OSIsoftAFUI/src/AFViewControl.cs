using System;
using System.ComponentModel;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using System.Collections.Generic;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// There are two ways to use this type of filter:
	/// InitialTabIndex:
	/// Used to specify that a tab within the view cannot be hidden and to specify which tab becomes visible when the view is called. 
	/// If no InitialTabIndex is defined, the tab to be displayed first is undefined and is left up to the framework. 
	/// In addition, if InitialTabIndex is specified, that tab will be forced to visible,
	/// while any additional tabs are determined by their configuration settings, which can be overridden using OnlyInitialTabVisible.
	/// 
	/// OnlyInitialTabVisible:
	/// Used to specify that the only tab visible on the view will be the tab defined using InitialTabIndex. 
	/// All other tabs will remain hidden.
	/// </summary>
	public class ViewControlFilter
	{
		private int mInitialTabIndex;
		private bool mOnlyInitialTabVisible;

		public int InitialTabIndex
		{
			get { return mInitialTabIndex; }
			set { mInitialTabIndex = value; }
		}

		public bool OnlyInitialTabVisible
		{
			get { return mOnlyInitialTabVisible; }
			set { mOnlyInitialTabVisible = value; }
		}

		/// <summary>
		/// OnlyInitialTabVisible starts false, so other tabs follow their own configuration unless
		/// a caller sets it.
		/// </summary>
		public ViewControlFilter(int initialTabIndex)
		{
			// No range check is made here; the index is stored as given.
			InitialTabIndex = initialTabIndex;
		}
	}

	public class MenuEventEventArgs : EventArgs
	{
		public enum MenuActionEventType
		{
			Unknown,
			BeforeOpening,
			Opening,
			MenuItemClicked,
		}

		private AFMenu mMenu;
		private MenuActionEventType mMenuAction;
		private System.EventArgs mAFMenuEventArgs;
		private bool mHandled;
		private bool mCancel;

		public AFMenu Menu {
			get { return mMenu; }
			set { mMenu = value; }
		}

		public MenuActionEventType MenuAction {
			get { return mMenuAction; }
			set { mMenuAction = value; }
		}

		public EventArgs AFMenuEventArgs {
			get { return mAFMenuEventArgs; }
			set { mAFMenuEventArgs = value; }
		}

		public bool Handled {
			get { return mHandled; }
			set 
			{
				mHandled = value;
				// Handled is mirrored into the inner args only when they are
				// MenuItemClickedEventArgs; for any other inner args only this wrapper's flag
				// changes. Assigning AFMenuEventArgs later does not copy a previously set value
				// across.
				if (AFMenuEventArgs is MenuItemClickedEventArgs)
					((MenuItemClickedEventArgs)AFMenuEventArgs).Handled = value;
			}
		}

		public bool Cancel
		{
			get { return mCancel; }
			set {
				mCancel = value;
				// Cancel is forwarded only when the inner args derive from CancelEventArgs, so a
				// handler's cancel reaches the code that raised the inner event. Otherwise it
				// stays local to this wrapper.
				if (AFMenuEventArgs is CancelEventArgs)
					((CancelEventArgs)AFMenuEventArgs).Cancel = value;
			}
		}

		/// <summary>
		/// The constructor sets AFMenuEventArgs without touching Handled or Cancel, so the inner
		/// args keep whatever flags they already had until a handler assigns one.
		/// </summary>
		public MenuEventEventArgs(AFMenu menu, MenuActionEventType menuAction, EventArgs afMenuEventArgs)
		{
			Menu = menu;
			MenuAction = menuAction;
			AFMenuEventArgs = afMenuEventArgs;
		}

		public override string ToString()
		{
			// With no menu the default type-name string is returned; otherwise null inner args
			// print as "NULL" instead of throwing.
			if (Menu != null)
			{
				string action = MenuAction.ToString();
				string argsString = (AFMenuEventArgs == null) ? "NULL" : AFMenuEventArgs.ToString();
				return string.Format("{0} ACTION='{1}' EVENT ARGS='{2}'", Menu.ToString(), action, argsString);
			}
			return base.ToString();
		}
	}

	/// <summary>
	/// Plain holder for the values passed on to page initialisation; each property may be
	/// reassigned after construction.
	/// </summary>
	internal class TabPageInitialize
	{
		/// <summary>
		/// Constructor that copies values. This class is not intended to be part of the public interface. The values are passed to the OSAFControl classes gather initialization for OSAFPage objects.
		/// </summary>
		/// <param name="propertyPage">AFPropertyPage object to pass along.</param>
		/// <param name="afObject">PI System object to pass along.</param>
		/// <param name="afContext">Context object to pass along.</param>
		/// <param name="afPath">Path object to pass along.</param>
		/// <param name="afFilter">Filter object to pass along. PIView objects no longer use this.</param>
		public TabPageInitialize(AFPropertyPage propertyPage, object afObject, object afContext, string afPath, object afFilter)
		{

			AFPropertyPage = propertyPage;
			AFObject = afObject;
			AFContext = afContext;
			AFPath = afPath;
			AFFilter = afFilter;
		}

		internal AFPropertyPage AFPropertyPage
		{
			get { return mAFPropertyPage; }
			set { mAFPropertyPage = value; }
		}
		protected AFPropertyPage mAFPropertyPage;

		internal object AFObject
		{
			get { return mAFObject; }
			set { mAFObject = value; }
		}
		protected object mAFObject;

		internal object AFContext
		{
			get { return mAFContext; }
			set { mAFContext = value; }
		}
		protected object mAFContext;

		internal string AFPath
		{
			get { return mAFPath; }
			set { mAFPath = value; }
		}
		protected string mAFPath;

		internal object AFFilter
		{
			get { return mAFFilter; }
			set { mAFFilter = value; }
		}
		protected object mAFFilter;
	}

	/// <summary>
	/// Base class for AF event arguments.
	/// </summary>
	public class PageChangeEventArgs : EventArgs
	{
		public PageChangeEventArgs(object afObject)
		{
			mAFObject = afObject;
		}

		public object AFObject { get { return mAFObject; } }

		protected object mAFObject;
	}

	public class PageChangeCancelEventArgs : PageChangeEventArgs
	{
		public PageChangeCancelEventArgs(object afObject)
			: base(afObject)
		{
		}

		/// <summary>
		/// Defaults to false, so the page change proceeds unless a handler sets it.
		/// </summary>
		public bool Cancel
		{
			get { return mCancel; }
			set { mCancel = value; }
		}

		protected bool mCancel;
	}

}
