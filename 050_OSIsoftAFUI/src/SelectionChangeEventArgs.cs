using System;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Passed to the owner control when the Value of the ComboBox has been changed
	/// </summary>
	public class SelectionChangeEventArgs : EventArgs
	{
		/// <summary>
		/// The object passed to every constructor; it may be null.
		/// </summary>
		protected object mSelectedObject;
		/// <summary>
		/// Internal so only this assembly can fill it; it stays null unless assigned after
		/// construction.
		/// </summary>
		internal object mDeselectedObject;
		/// <summary>
		/// Stays empty for the constructors without text. The text constructors store whatever they
		/// are given, null included.
		/// </summary>
		protected string mSelectedText = string.Empty;
		/// <summary>
		/// Defaults to true, so constructors without isSelected report a selection rather than a
		/// deselection.
		/// </summary>
		protected bool mIsSelected = true;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="selectedText"></param>
		/// <param name="selectedObject"></param>
		/// <param name="isSelected"></param>
		public SelectionChangeEventArgs(string selectedText, object selectedObject, bool isSelected)
		{
			mSelectedText = selectedText;
			mSelectedObject = selectedObject;
			mIsSelected = isSelected;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="selectedText"></param>
		/// <param name="selectedObject"></param>
		public SelectionChangeEventArgs(string selectedText, object selectedObject)
		{
			mSelectedText = selectedText;
			mSelectedObject = selectedObject;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="selectedObject"></param>
		public SelectionChangeEventArgs(object selectedObject)
		{
			mSelectedObject = selectedObject;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="selectedObject"></param>
		/// <param name="isSelected"></param>
		public SelectionChangeEventArgs(object selectedObject, bool isSelected)
		{
			mSelectedObject = selectedObject;
			mIsSelected = isSelected;
		}

		/// <summary>
		/// Selected text
		/// </summary>
		public string SelectedText
		{
			get { return (mSelectedText); }
		}

		/// <summary>
		/// The object that was Selected
		/// </summary>
		public object SelectedObject
		{
			get { return (mSelectedObject); }
		}

		/// <summary>
		/// Whether the selected object is selected or not
		/// </summary>
		public bool IsSelected
		{
			get { return (mIsSelected); }
		}

		/// <summary>
		/// The object that was Deselected
		/// </summary>
		public object DeselectedObject
		{
			get { return (mDeselectedObject); }
		}
	}
}
