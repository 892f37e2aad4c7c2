/*
 * Wraps an AF element for display in a combo list, pairing it with a path built from the parent
 * path and the element's name. ToString returns that path, so the shown text and most CompareTo
 * overloads go through it, under current-culture rules. Items holding no element order before
 * items that hold one.
 */
using System;

namespace OSIsoft.AF.UI
{
	class ElementComboItem : IComparable
	{
		protected OSIsoft.AF.Asset.AFElement mAFElement;
		public ElementComboItem(OSIsoft.AF.Asset.AFElement element, string parentPath)
		{
			// If element is null, ElementPath stays empty, so ToString returns an empty string.
			this.AFElement = element;
			if (this.AFElement != null)
			{
				// Create an ElementPath to be shown when there are duplicates that needs to be discerned.
				string processPath = string.Empty;
				if (!string.IsNullOrEmpty(parentPath))
				{
					// Path of parent is provided.
					processPath = parentPath + @"\" + this.AFElement.Name;
				}
				else
				{
					// Path of parent not available, or the element is top level.
					processPath = this.AFElement.Name;
				}
				this.ElementPath = processPath;
			}
		}

		protected string mElementPath = string.Empty;

		public int CompareTo(object obj)
		{
			if (obj is ElementComboItem)
			{
				// Routes to the typed overload; any other object is compared by its ToString text.
				return this.CompareTo(obj as ElementComboItem);
			}
			else
			{
				if (this.AFElement == null && obj == null)
					return 0;
				else if (this.AFElement == null)
					return -1;
				else if (obj == null)
					return 1;
				else
					return String.Compare(this.ToString(), obj.ToString(), StringComparison.CurrentCulture);
			}
		}

		public int CompareTo(string str)
		{
			if (this.AFElement == null && str == null)
				return 0;
			else if (this.AFElement == null)
				return -1;
			else if (str == null)
				return 1;
			else
				return String.Compare(this.ToString(), str, StringComparison.CurrentCulture);
		}

		public int CompareTo(ElementComboItem elementComboItem)
		{
			// A null argument leaves 1, so this item sorts after null.
			int retVal = 1;
			if (elementComboItem != null)
			{
				if (this.AFElement == null && elementComboItem.AFElement == null)
					retVal = 0;
				else if (this.AFElement == null)
					retVal = -1;
				else if (elementComboItem.AFElement == null)
					retVal = 1;
				else
					retVal = String.Compare(this.ToString(), elementComboItem.ToString(), StringComparison.CurrentCulture);
			}
			return retVal;
		}

		public int CompareTo(OSIsoft.AF.Asset.AFElement element)
		{
			int retVal = 1;
			if (element != null)
			{
				if (this.AFElement == null && element == null)
					retVal = 0;
				else if (this.AFElement == null)
					retVal = -1;
				else if (element == null)
					retVal = 1;
				else
					retVal = String.Compare(this.AFElement.Name, element.Name, StringComparison.CurrentCulture);
			}
			return retVal;
		}

		public OSIsoft.AF.Asset.AFElement AFElement
		{
			get { return this.mAFElement; }
			set { this.mAFElement = value; }
		}

		public string ElementPath
		{
			get { return this.mElementPath; }
			set { this.mElementPath = value; }
		}

		public override string ToString()
		{
			return this.ElementPath;
		}
	}
}
