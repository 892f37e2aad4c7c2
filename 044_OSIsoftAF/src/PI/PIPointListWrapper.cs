namespace OSIsoft.AF.PI
{
	using System;
	using OSIsoft.AF.Asset.DataReference.Properties;

	/// <summary>
	/// Wrapper for the backdoor interfaces exposed by PISDK
	/// </summary>
	internal static class PIPointListWrapper
	{
		#region Internal Functions
		/// <summary>
		/// AddItems to pointlist
		/// </summary>
		/// <param name="ptlist">IPointList2 has the method AddItems</param>
		/// <param name="item">parameter to AddItems</param>
		public static void AddItems(object ptlist, object item)
		{
			// The name is only used in the error message when the toolkit type cannot be bound.
			string typeName = "PISDK.IPointList2";
			if (ptlist != null)
			{
				try
				{
					// The method is looked up on the interface type rather than on the runtime
					// object, which binds AddItems through that interface.
					Type pointList2Type = PISDKTypes.GetPISDKType("IPointList2");
					pointList2Type.GetMethod("AddItems").Invoke(ptlist, new[] { item });
				}
				catch (Exception e)
				{
					// Any failure, including a failure raised inside AddItems itself, is reported
					// as the toolkit not being installed.
					throw new NotSupportedException(string.Format(Resources.Culture, Resources.ERR_PISDK_NOT_INSTALLED, typeName), e);
				}
			}
		}

		/// <summary>
		/// get the method of get_Item on IPointList2 and invoke it
		/// </summary>
		/// <param name="ptlist">IPointList2 has the method AddItems</param>
		/// <param name="path">point path to add from.</param>
		/// <returns>value of get_Item</returns>
		public static object GetItem(object ptlist, object path)
		{
			// A null list yields null instead of an exception.
			object x = null;
			string typeName = "PISDK.PointList";
			if (ptlist != null)
			{
				try
				{
					var type = ptlist.GetType();
					// get_Item is looked up on the runtime type of the list, unlike AddItems.
					x = type.GetMethod("get_Item").Invoke(ptlist, new[] { path });
				}
				catch (Exception e)
				{
					throw new NotSupportedException(string.Format(Resources.Culture, Resources.ERR_PISDK_NOT_INSTALLED, typeName), e);
				}
			}

			return x;
		}
		#endregion
	}
}
