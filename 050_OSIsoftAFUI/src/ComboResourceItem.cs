using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Wraps a tag for display in a drop-down list, caching its computed text in mToString until
	/// the tag changes or ClearToString is called.
	/// </summary>
	public class ComboResourceItem
	{
		public ComboResourceItem(object tag)
		{
			Tag = tag;
		}

		public ComboResourceItem(object tag, string localizedString)
		{
			Tag = tag;
			LocalizedString = localizedString;
		}

		public ComboResourceItem(object tag, bool useShortName)
		{
			Tag = tag;
			UseShortName = useShortName;
		}

		protected bool mUseShortName;

		protected object mTag;

		protected string mToString;
		protected string mShortName;

		/// <summary>
		/// A string for display purpose, if present the value returned by ToString shall be this string.
		/// </summary>
		public string LocalizedString
		{
			get { return mLocalizedString; }
			set { mLocalizedString = value; }
		}
		private string mLocalizedString;

		/// <summary>
		/// A string constructed always with long form name and a long fully qualified path name. 
		/// It shall always ignore UseShortName property and return the long form name. 
		/// </summary>
		public string FullName
		{
			get
			{
				// Once text is cached it is returned as is, so FullName can still be the short
				// name only if the cache was filled while the short form applied; the cache itself
				// always holds the long text.
				if (mToString != null)
					return mToString;
				var s = string.Empty;

				// Save the old value
				var use = UseShortName;
				// UseShortName is switched off only for this one call and restored in finally, so
				// an exception in ToString cannot leave the item showing long names.
				try
				{
					UseShortName = false;
					s = this.ToString();
				}
				finally
				{
					UseShortName = use;
				}
				return s;
			}
		}

		public bool UseShortName
		{
			get
			{
				return mUseShortName;
			}
			set
			{
				mUseShortName = value;
			}
		}

		/// <summary>
		/// Clear the computed ToString value
		/// </summary>
		public void ClearToString()
		{
			mToString = null;
		}

		public object Tag
		{
			get
			{
				return mTag;
			}
			set
			{
				// A new tag makes the cached text stale, so it is dropped before the tag is
				// stored.
				mToString = null;
				mTag = value;
			}
		}

		public override string ToString()
		{
			// The long text is computed and cached before the short name is tried, so the fallback
			// below always has a value even when no short name exists.
			if (mToString == null)
				mToString = GetText();

			if (UseShortName)
			{
				string shortName = GetShortName();
				if (!string.IsNullOrEmpty(shortName))
					return shortName;
			}

			// GetText fills mToString in its finally block, so this is only reached if GetText
			// itself did not complete.
			if (mToString == null)
				return string.Empty;

			return mToString;
		}

		/// <summary>
		/// Returns a string that represents the tag used for localization
		/// </summary>
		/// <returns>null if not supported, else the localized string</returns>
		protected string GetTagString()
		{
			if (Tag == null)
			{
				return null;
			}
			if (!string.IsNullOrEmpty(LocalizedString))
			{
				return LocalizedString;
			}

			string tagStr = null;
			string simpleString;
			// Search operators skip the simple-string conversion so their enum name survives as
			// the key for the OPERATION_ and SHORT_OPERATOR_ resources.
			if (!(Tag is AFSearchOperator))
			{
				if (AFValueTypedCell.StringConvertibleType(Tag, out simpleString))
				{
					if (!string.IsNullOrEmpty(simpleString))
					{
						return simpleString;
					}
				}
			}
			var refType = Tag as AFReferenceType;
			// Standard reference types yield null here, leaving GetText to fall back to its
			// unknown-text entry; other tags use their own ToString.
			if ((AFObject)refType == (AFObject)null || !AFHelper.IsStandardReferenceType(refType))
			{
				tagStr = mTag.ToString();
				// Upper the first letter
				if (tagStr.Length > 0 && char.IsLower(tagStr[0]))
				{
					if (tagStr.Length > 2)
					{
						tagStr = char.ToUpperInvariant(tagStr[0]).ToString() + tagStr.Substring(1);
					}
					else
					{
						tagStr = char.ToUpperInvariant(tagStr[0]).ToString();
					}
				}
			}

			return tagStr;
		}

		internal string GetShortName()
		{
			if (Tag == null)
			{
				return null;
			}
			if (!string.IsNullOrEmpty(LocalizedString))
			{
				return LocalizedString;
			}

			// mShortName stays null when no SHORT_OPERATOR_ resource exists, so the lookup repeats
			// on every call for such items.
			if (mShortName == null)
			{
				string tagStr = GetTagString();
				if (!string.IsNullOrEmpty(tagStr) && Tag is AFSearchOperator)
				{
					string shortString = NonTranslatable.ResourceManager.GetString("SHORT_OPERATOR_" + tagStr);
					if (!string.IsNullOrEmpty(shortString))
					{
						mShortName = shortString;
					}
				}
			}
			return mShortName;
		}

		/// <summary>
		/// Converts the tag to show to user, The function returns LocalizedString if it has been set else it returns localized tag 
		/// </summary>
		/// <returns></returns>
		protected string GetText()
		{
			if (Tag == null)
			{
				return Properties.Resources.LABEL_NoneEntry;
			}
			if (!string.IsNullOrEmpty(LocalizedString))
			{
				return LocalizedString;
			}

			try
			{
				if (mToString == null)
				{
					string tagStr = GetTagString();
					string strVal = null;
					// Each tag kind uses its own resource key prefix; when no resource is found
					// the tag string itself is cached as the text.
					if (Tag is AFIdentity)
					{
						// PIServer uses a fixed resource instead of a key built from its tag text.
						if ((AFIdentity)Tag != AFIdentity.PIServer)
							strVal = Properties.Resources.ResourceManager.GetString("IDENTITY_" + tagStr);
						else
							strVal = Properties.Resources.IDENTITY_PIServer;

					}
					else if (Tag is AFElementType)
					{
						strVal = Properties.Resources.ResourceManager.GetString("LABEL_ElementType" + tagStr);
					}
					else if (Tag is AFSearchOperator)
					{
						strVal = Properties.Resources.ResourceManager.GetString("OPERATION_" + tagStr);
					}
					else if (Tag.GetType().IsEnum)
					{
						var key = "CRI_" + tagStr;
						strVal = Properties.Resources.ResourceManager.GetString(key);
						// Enum texts are looked up in the translated resources first, then in the
						// non-translatable set under the same CRI_ key.
						if (string.IsNullOrEmpty(strVal))
						{
							strVal = NonTranslatable.ResourceManager.GetString(key);
						}
					}
					else if (Tag is bool)
					{
						strVal = (bool)Tag ? Properties.Resources.CRI_True : Properties.Resources.CRI_False;
					}
					if (!string.IsNullOrEmpty(strVal))
					{
						mToString = strVal;
					}
					else
					{
						mToString = tagStr;
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// Guarantees a non-null cached text, so ToString never returns null once GetText
				// has run.
				if (mToString == null)
				{
					mToString = Properties.Resources.TT_Unknown;
				}
			}

			return mToString;
		}


		//This is REQUIRED in case a ComboItem is passed in to the Equals method. This can happen when the source list
		//is set up using a resource manager on a case insensitive string value that serves as the source of display
		//text for the combo box. For example, setting the list source with AFDatabasePermission.Create
		//also feeds AFDatabasePermission.create to the AFPermissionControl. If the user picks create, it won't show as
		//checked because create and Create are not equal.
		public override bool Equals(object obj)
		{
			if (obj is ComboItem)
			{
				return base.Equals(obj);
			}
			else
			{
				// Any non-ComboItem argument is compared with the tag, not with another
				// ComboResourceItem, so list lookups can pass a raw tag value.
				return AFHelper.AFObjectsEqual(Tag, obj);
			}
		}

		public override int GetHashCode()
		{
			// Hashing by tag keeps this consistent with Equals comparing tags.
			if (Tag != null)
			{
				return Tag.GetHashCode();
			}
			else
			{
				return base.GetHashCode();
			}
		}
	}

	/// <summary>
	/// List of display items that adds lookups by displayed text or by tag; every search skips null
	/// entries.
	/// </summary>
	public class ComboResourceCollection : List<ComboResourceItem>
	{
		public ComboResourceCollection()
			: base()
		{
		}

		public void Sort()
		{
			this.Sort(new SimpleComboResourceItemSorter(false));
		}

		public ComboResourceCollection(ComboResourceCollection inCollection)
			:
			base(inCollection)
		{
		}

		/// <summary>
		/// Find the ComboResourceItem matching <paramref name="name">name</paramref>
		/// </summary>
		/// <param name="name">The name to find</param>
		/// <returns>Reference to ComboResourceItem with a matching name, otherwise null.</returns>
		public ComboResourceItem FindResourceItem(string name)
		{
			int index = FindResourceItemIndex(name);
			ComboResourceItem item = null;
			if (index >= 0)
				item = this[index];
			return item;
		}

		/// <summary>
		/// Find the index of a ComboResourceItem matching <paramref name="name">name</paramref>
		/// </summary>
		/// <param name="name">The name to use to find the index</param>
		/// <returns>A ComboResourceItem with a matching name, otherwise -1.</returns>
		public int FindResourceItemIndex(string name)
		{
			return FindResourceItemIndex(name, 0);
		}

		/// <summary>
		/// Find the index of a ComboResourceItem matching <paramref name="name">name</paramref>
		/// starting at <paramref name="startingIndex">startingIndex</paramref>
		/// </summary>
		/// <param name="name">The name to use to find the index</param>
		/// <param name="startingIndex">Index to start the serch.</param>
		/// <returns>A ComboResourceItem with a matching name, otherwise -1.</returns>
		public int FindResourceItemIndex(string name, int startingIndex)
		{
			if (name != null)
				name = name.Trim();
			// Whitespace-only names count as empty and never match.
			if (string.IsNullOrEmpty(name))
				return -1;
			if (startingIndex < 0)
				startingIndex = 0;
			int indexFound = -1;
			for (int i = startingIndex; i < this.Count; i++)
			{
				ComboResourceItem item = this[i];
				// Compares against the current ToString, so the result depends on each item's
				// UseShortName setting.
				if (item != null && string.Equals(item.ToString(), name, StringComparison.OrdinalIgnoreCase))
				{
					indexFound = i;
					break;
				}
			}
			return indexFound;
		}

		/// <summary>The index of the first item with the tag (searching from the start); -1 when none.</summary>
		public int FindTagIndex(object tag)
		{
			return FindTagIndex(tag, 0);
		}

		/// <summary>The text of the first item with the tag (searching from the start); empty when none.</summary>
		public string FindText(object tag)
		{
			return FindText(tag, 0);
		}

		public int FindTagIndex(object tag, int startingIndex)
		{
			ComboResourceItem item = null;
			// String tags match by tag text ignoring case; all other tags match with
			// object.Equals.
			var strTag = tag as string;
			if (strTag != null)
			{
				return FindTagIndexByString(strTag, startingIndex, out item);
			}
			return FindTagIndex(tag, startingIndex, out item);
		}

		internal int FindTagIndexByString(string tag, int startingIndex, out ComboResourceItem item)
		{
			item = null;
			if (string.IsNullOrEmpty(tag))
				return -1;
			if (startingIndex < 0)
				startingIndex = 0;
			int indexFound = -1;
			for (int i = startingIndex; i < this.Count; i++)
			{
				ComboResourceItem r = this[i];
				if (r != null && r.Tag != null)
				{
					if (string.Equals(r.Tag.ToString(), tag, StringComparison.OrdinalIgnoreCase))
					{
						item = r;
						indexFound = i;
						break;
					}
				}
			}
			return indexFound;
		}

		private int FindTagIndex(object tag, int startingIndex, out ComboResourceItem item)
		{
			item = null;
			if (startingIndex < 0)
				startingIndex = 0;
			int indexFound = -1;
			for (int i = startingIndex; i < this.Count; i++)
			{
				ComboResourceItem r = this[i];
				if (r != null && object.Equals(tag, r.Tag))
				{
					item = r;
					indexFound = i;
					break;
				}
			}
			return indexFound;
		}

		/// <summary>
		/// Searches tags for the first instance of input tag, then returns associated resource string.
		/// </summary>
		/// <param name="tag">The tag to search tags for.</param>
		/// <param name="startingIndex">The index to start searching at.</param>
		/// <returns>The resource string.</returns>
		public string FindText(object tag, int startingIndex)
		{
			ComboResourceItem item = null;
			// Uses the object comparison even for string tags, unlike the public FindTagIndex.
			FindTagIndex(tag, startingIndex, out item);
			string s = string.Empty;
			if (item != null)
				s = item.ToString();
			return s;
		}

		public object FindTag(string text, bool useShortName)
		{
			if (string.IsNullOrEmpty(text))
				return null;
			foreach (ComboResourceItem item in this)
			{
				if (item != null)
				{
					bool found = false;
					if (useShortName)
					{
						// Current-culture comparison here, unlike the ordinal comparisons in the
						// index searches, because these are user-facing localized texts.
						found = string.Equals(text, item.GetShortName(), StringComparison.CurrentCultureIgnoreCase);
					}
					else
					{
						found = string.Equals(text, item.FullName, StringComparison.CurrentCultureIgnoreCase);
					}

					if (found)
					{
						return item.Tag;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Removes the first instance of the input tag.
		/// </summary>
		/// <param name="tag">The tag to search for and remove.</param>
		public void RemoveTag(object tag)
		{
			int index = FindTagIndex(tag, 0);
			if (index >= 0)
			{
				this.RemoveAt(index);
			}
		}

		/// <summary>
		/// Returns a reordered copy and leaves the input unchanged; null or empty input is returned
		/// as is. Null items and items without text count as length zero.
		/// </summary>
		public static ComboResourceCollection SortByStringLength(ComboResourceCollection resourceCollection, bool largestToSmallestOrder, bool useShortName)
		{
			if (resourceCollection == null || resourceCollection.Count <= 0)
				return resourceCollection;
			ComboResourceCollection copy = new ComboResourceCollection(resourceCollection);

			for (int i = 0; i < copy.Count; i++)
			{
				ComboResourceItem it1 = copy[i];
				if (it1 != null)
				{
					string s1 = useShortName ? it1.GetShortName() : it1.FullName;
					if (string.IsNullOrEmpty(s1))
						s1 = string.Empty;
					// Swaps whenever item i is longer (or shorter) than item k across the whole
					// list, an O(n squared) exchange sort.
					for (int k = 0; k < copy.Count; k++)
					{
						ComboResourceItem it2 = copy[k];
						string s2 = it2 == null ? null : (useShortName ? it2.GetShortName() : it2.FullName);
						if (string.IsNullOrEmpty(s2))
							s2 = string.Empty;
						if ((largestToSmallestOrder && s1.Length > s2.Length) ||
							(!largestToSmallestOrder && s1.Length < s2.Length))
						{
							ComboResourceItem temp = copy[i];
							copy[i] = copy[k];
							copy[k] = temp;
						}
					}
				}
			}
			return copy;
		}

	}
}
