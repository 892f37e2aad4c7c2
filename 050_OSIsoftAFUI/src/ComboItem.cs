using System;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Class used to store a tag object added to the list of items in a ComboBox
	/// </summary>
	internal class ComboItem
	{
		/// <summary>
		/// Set but never read in the members shown here.
		/// </summary>
		protected bool mShowTagPath = false;
		protected object mTag = null;
		protected string mToString = null;

		/// <summary>
		/// NOT a Public class so no Public constructor
		/// </summary>
		/// <param name="tag"></param>
		public ComboItem(object tag)
		{
			// Goes through the setter, so the cached display text starts out empty.
			Tag = tag;
		}

		/// <summary>
		/// Forces the next ToString to look the name up again while keeping the same Tag.
		/// </summary>
		public void ClearToString()
		{
			mToString = null;
		}

		/// <summary>
		/// The basic data object behind this item
		/// </summary>
		public object Tag
		{
			get { return (mTag); }
			set
			{
				// Clears the cache before the swap so text from the old tag is never shown for the
				// new one.
				mToString = null;
				mTag = value;
			}
		}

		/// <summary>
		/// Override base class function to return our name
		/// </summary>
		/// <returns> string </returns>
		public override string ToString()
		{
			// Looks the name up once and reuses it until Tag changes or ClearToString is called.
			if (mToString == null)
				mToString = GetText();

			return (mToString);
		}

		/// <summary>
		/// Static version that can be called to lookup the text for a tag
		/// </summary>
		/// <param name="tag"></param>
		/// <returns></returns>
		public static string GetText(object tag)
		{
			string
				strGetText = null;

			strGetText = GetText(tag, null);
			return strGetText;
		}

		/// <summary>
		/// Static version that can be called to lookup the text to display for
		/// the input AF tag object
		/// </summary>
		/// <param name="tag"></param>
		/// <param name="savedString"></param>
		/// <returns></returns>
		static string GetText(object tag, string savedString)
		{
			// A null tag shows the "none" label, never an empty entry.
			if (tag == null)
				return (Resources.LABEL_NoneEntry);
			else
			{
				// Any exception thrown during the lookup is swallowed. The result is then whatever
				// savedString held before the throw, which may be null.
				try
				{
					// A non-null savedString is returned unchanged, which is how the cache skips
					// the lookup.
					if (savedString == null)
					{
						if (AFHelper.IsDeleted(tag))
							savedString = Resources.COMBO_Deleted;

						if (!(tag is AFCase))											// AFCase also supports IIdentifiable, BUT casues an exception on this call so won't bother to get a name
							savedString = AFHelper.GetName(tag);

						// If Name was empty just try a language independant ToString
						if (String.IsNullOrEmpty(savedString))
							savedString = tag.ToString();
					}
				}
				catch (Exception)
				{
				}

				return (savedString);
			}
		}

		/// <summary>
		/// My version <
		/// </summary>
		protected string GetText()
		{
			return (GetText(Tag, mToString));
		}

		/// <summary>
		/// Override base class Equals function to do compare both objects
		/// </summary>
		/// <param name="obj"> object </param>
		/// <returns> bool </returns>
		public override bool Equals(object obj)
		{
			// If the input object is a ComboItem, do normal equals compare
			if (obj is ComboItem)
				return (base.Equals(obj));
			else
			{
				// Else, let AFHelper do the hard work
				return (AFHelper.AFObjectsEqual(Tag, obj));
			}
		}

		/// <summary>
		/// Override base class GetHashCode function
		/// </summary>
		public override int GetHashCode()
		{
			// Uses the tag's hash so that items built on the same tag hash alike.
			if (Tag != null)
				return (Tag.GetHashCode());
			else
				return (base.GetHashCode());
		}
	}
}
