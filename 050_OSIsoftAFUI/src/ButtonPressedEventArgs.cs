namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Passed to the owner control when the Value of the ComboBox has been changed
	/// </summary>
	public class ButtonPressedEventArgs : SelectionChangeEventArgs
	{
		/// <summary>
		/// Stays false unless a handler sets it. The raiser reads it after the event to decide
		/// whether to skip its default viewer.
		/// </summary>
		protected bool mbOverride = false;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="selectedText"></param>
		/// <param name="selectedObject"></param>
		public ButtonPressedEventArgs(string selectedText, object selectedObject) : base (selectedText, selectedObject)
		{
			mSelectedText = selectedText;
			mSelectedObject = selectedObject;
		}

		/// <summary>
		/// Set to True to cancel the default conent viewer
		/// </summary>
		public bool Override
		{
			get { return (this.mbOverride); }
			set { this.mbOverride = value; }
		}
	} //end class
}
