using System;
using System.Collections;
using System.Text;

namespace OSIsoft.AF.Asset.DataReference
{
	/// <summary>
	/// This class is used to break up the string into substrings with 
	/// reserved delimiters
	/// </summary>
	static class StringParser
	{
		/// <summary>
		/// Returns an ArrayList of strings that are broken up by
		/// an array of special delimiters.
		/// </summary>
		/// <remarks>
		/// Strings marked between the special delimiters are not analyzed.
		/// </remarks>
		public static ArrayList BreakApart (
			string					path, 
			char					delimiter, 
			char[]					specialDelimiters)
		{
			ArrayList strings = new ArrayList ();
			if (path != null)
			{
				// Whitespace is trimmed before splitting. A null path gives an empty list.
				path = path.Trim ();
				StringBuilder buffer = new StringBuilder (path.Length);
				bool register = false;
				ArrayList delem = new ArrayList ();

				for (int k = 0; k < path.Length; k += 1)
				{
					//If the delimiter is found and we are not in a
					//special delimiter mark add the item to the list.
					if ((delimiter == path[k]) && (!register))
					{
						strings.Add (buffer.ToString ());
						buffer.Length = 0;
					}
					else 
					{
						//If this is a special quote add it to the list
						//Test to see if it exists in an array prior to it
						//in the array
						if (ContainedInCharacterArray(
							path[k],specialDelimiters))
						{
							// delem is a stack with the most recent opener at index 0. A character
							// equal to that opener closes it.
							if ((delem.Count > 0) && ((char) delem [0] == path [k]))
							{
								delem.RemoveAt (0);
							}
							else if ((delem.Count <= 0) || 
								(LocationInCharacterArray (path[k], specialDelimiters) <
									LocationInCharacterArray ((char) delem [0], 
									specialDelimiters)))
							{
								delem.Insert (0, path [k]);
							}

							// Splitting is turned off while any special level is open. The special
							// characters themselves stay in the output.
							register = 0 < delem.Count;
							buffer.Append (path [k]);
						}
						else
						{
							//Add the character if the first condition failed.
							buffer.Append (path[k]);
						}
					}
				}

				// A trailing empty piece is dropped, but empty pieces between delimiters are kept.
				// For example, "a,,b," gives "a", "", "b".
				if (buffer.Length > 0)
				{
					strings.Add (buffer.ToString ());
				}
			}
			return strings;
		}

		private static bool ContainedInCharacterArray(char character, char[] characterArray)
		{
			bool contained = false;

			for (int k = 0; k < characterArray.Length ; k++ )
			{
				if (character == characterArray[k])
				{
					contained = true;
					break;
				}
			}
			return contained;
		}

		private static int LocationInCharacterArray(char character, char[] characterArray)
		{
			int index = -1;

			for (int k = 0; k < characterArray.Length; k++)
			{
				if (character == characterArray[k])
				{
					index = k;
					break;
				}
			}

			return index;
		}
	}
}
