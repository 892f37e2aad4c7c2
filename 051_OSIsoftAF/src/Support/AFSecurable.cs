using System.Collections.Generic;
using System.Diagnostics;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;
using OSIsoft.AF.Service;

namespace OSIsoft.AF.Support
{
	/// <summary>
	///  Encapsulates security-related properties and methods for an object.
	/// </summary>
	internal class AFSecurable: IAFSecurable
	{
		private AFSecurity _security;
		private Dictionary<AFSecurityItem, AFSecurity> _itemList;

		[DebuggerStepThrough]
		internal AFSecurable(AFObject owner)
		{
			_security = new AFSecurity(owner);
		}

		/// <summary>
		/// Updates the security information of the individual security items.
		/// </summary>
		internal void UpdateSecurityInfo(dcSecurityRightsListItem[] securityRightsList)
		{
			// A null list leaves the current items untouched. Items absent from the list are kept
			// as they are.
			if (securityRightsList != null)
			{
				if (_itemList == null)
					_itemList = new Dictionary<AFSecurityItem, AFSecurity>(securityRightsList.Length);

				foreach (dcSecurityRightsListItem item in securityRightsList)
				{
					AFSecurityItem securityItem = item.AFSecurityItem;

					AFSecurity security;
					// Existing entries are updated in place, so AFSecurity objects already handed
					// out by GetSecurity see the new rights.
					if (!_itemList.TryGetValue(securityItem, out security))
					{
						security = new AFSecurity(Security.Owner, 
							securityItem,
							item.AFSecurityRights,
							item.SecurityDescriptorID,
							Security.SecurityOwnerId);

						_itemList.Add(securityItem, security);
					}
					else
						security.UpdateSecurityInfo(item.AFSecurityRights, item.SecurityDescriptorID, null, false, -1);
				}
			}
		}

		/// <summary>
		/// Gets the Security Definition object for the entire object (e.g. AFElement)
		/// </summary>
		public AFSecurity Security
		{
			[DebuggerStepThrough]
			get
			{ 
				return _security;
			}
		}

		/// <summary>
		/// Gets the security information for a specific attribute item, such as child objects, child objects privileges, etc..
		/// </summary>
		[DebuggerStepThrough]
		public AFSecurity GetSecurity(AFSecurityItem securityItem)
		{
			// Loads the owner's security first so the item list is filled before it is read.
			// Untyped returns the object-level security; an item with no entry returns null.
			Security.Owner.LoadSecurity();

			if ((AFSecurityItem.Untyped == securityItem))
				return Security;

			AFSecurity memberSecurity;
			if (_itemList != null && _itemList.TryGetValue(securityItem, out memberSecurity))
				return memberSecurity;
			else
				return null;
		}
	}
}
