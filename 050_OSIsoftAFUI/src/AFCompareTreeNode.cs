/*
 * A tree node for a version-compare view that carries an AF identity and a compare state. Setting
 * Identity picks the icon, using the property icon for Unknown. Setting NodeType picks a state
 * image and, for Changed, New or Deleted, a font taken from the owning AFVersionCompare. CompareTo
 * orders nodes by their text, with SpecialSort for the identities that UseNumericSort lists.
 */
using System;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	class AFCompareTreeNode : TreeNode, IComparable
	{
		public enum CompareType { Unknown, Identical, Changed, New, Deleted };

		public AFCompareTreeNode(AFVersionCompare versionCompare, AFIdentity identity)
		{
			mVersionCompare = versionCompare;
			Identity = identity;
		}

		public AFCompareTreeNode(AFVersionCompare versionCompare, AFIdentity identity, string text, object tag) : 
			base(text)
		{
			mVersionCompare = versionCompare;
			Identity = identity;
			Tag = tag;
		}

		/// <summary>
		/// Gets or sets the node identity
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibility
		 (System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.Bindable(false)]
		[System.ComponentModel.Browsable(false)]
		public AFIdentity Identity 
		{
			get
			{
				return mIdentity;
			}
			set
			{
				mIdentity = value;
				if (mIdentity != AFIdentity.Unknown)
				{
					// Get the node icon for the current identity
					ImageIndex = AFImageList.ImageIndex(mIdentity);
				}
				else
				{
					ImageIndex = AFImageList.PropertyIndex;
				}
				// Keeping the selected icon equal to the normal icon stops the image from changing
				// when the node is selected.
				SelectedImageIndex = ImageIndex;
			}
		}

		public void SetNoStateImage()
		{
			// An index of -1 clears the state image.
			StateImageIndex = -1;
		}

		protected void SetNewFont()
		{
			// With a null compare control the node keeps its current font.
			if (mVersionCompare != null)
			{
				NodeFont = mVersionCompare.NewFont;
			}
		}

		protected void SetChangedFont()
		{
			if (mVersionCompare != null)
			{
				NodeFont = mVersionCompare.ChangedFont;
			}
		}

		protected void SetDeletedFont()
		{
			if (mVersionCompare != null)
			{
				NodeFont = mVersionCompare.DeletedFont;
			}
		}

		protected void SetImage(CompareType nodeType)
		{
			// Identical maps to 0, Changed to 1, Deleted to 2 and New to 3 in the state image
			// list. Identical and any other value leave the font unchanged.
			switch (nodeType)
			{
				case CompareType.Identical:
					StateImageIndex = 0;
					break;

				case CompareType.Changed:
					StateImageIndex = 1;
					SetChangedFont();
					break;

				case CompareType.New:
					StateImageIndex = 3;
					SetNewFont();
					break;

				case CompareType.Deleted:
					StateImageIndex = 2;
					SetDeletedFont();
					break;

				default:
					StateImageIndex = -1;
					break;
			}
		}

		public static bool UseNumericSort(AFIdentity identity)
		{
			bool useNum = false;
			switch (identity)
			{
				case AFIdentity.Unknown:
				case AFIdentity.UOM:
				case AFIdentity.Attribute:
				case AFIdentity.AttributeTemplate:
				case AFIdentity.Element:
				case AFIdentity.ElementTemplate:
				case AFIdentity.EnumerationValue:
					// Use numerical sorting
					useNum = true;
					break;
				default:
					// Use text sorting
					useNum = false;
					break;
			}
			return useNum;
		}

		public int CompareTo(object obj)
		{
			// A null argument or one of another type returns 0, so it sorts as equal.
			AFCompareTreeNode other = obj as AFCompareTreeNode;
			int response = 0;

			if (other != null)
			{
				// Only this node's identity picks the compare mode, not the other node's.
				if (!UseNumericSort(Identity))
				{
					response = String.Compare(Text, other.Text, StringComparison.CurrentCulture);
				}
				else
				{
					response = ListViewColumnSorter.SpecialSort(Text, other.Text);
				}
			}

			return response;
		}
                
		/// <summary>
		/// Gets or sets the node type
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibility (System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.Bindable(false)]
		[System.ComponentModel.Browsable(false)]
		public CompareType NodeType {
			get { return mCompareType; }
			set 
			{ 
				mCompareType = value; 
				SetImage(mCompareType);
			}
		}

		#region Members
		protected AFIdentity mIdentity;
		protected AFVersionCompare mVersionCompare;
		/// <summary>
		/// Defaults to Identical, but SetImage runs only when NodeType is assigned, so a new node
		/// gets no state image until then.
		/// </summary>
		protected CompareType mCompareType = CompareType.Identical;
		#endregion

	}
}
