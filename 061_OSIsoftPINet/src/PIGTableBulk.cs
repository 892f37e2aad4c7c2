using OSIsoft.PI.Resources;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// Operations useful with regards to PIGTables that support the C_Bulk* set of RIDL attributes.
	/// </summary>
	/// <typeparam name="TCollection">Collection type.  An implementation of ICollection&lt;TItem>.</typeparam>
	/// <typeparam name="TItem">Item stored in the collection.</typeparam>
	public partial class PIGTableBulk<TCollection, TItem> where TCollection : IPIGTableBulk<TCollection>, ICollection<TItem>
	{
		/// <summary>
		/// Minimum server supported with bulk features enabled.
		/// </summary>
		public static readonly System.Version MinimumSupportedVersion = new System.Version(3, 4, 395);

		public PIGTableBulk()
		{
		}

		#region Get
		/// <summary>
		/// Gets a collection of information
		/// </summary>
		public static TCollection Get(ClientChannel channel, ref long changeCounter, PITBLENUM table, ParseVariantTableDelegate<TItem> parseVariantTable)
		{
			bool result = false;
			TCollection collection = Activator.CreateInstance<TCollection>();
			result = Refresh(collection, channel, ref changeCounter, null, table, parseVariantTable);
			// changeCounter is passed on by ref, so the caller's counter reflects the refresh even
			// when null is returned.
			return result == true ? collection : default(TCollection);
		}

		/// <summary>
		/// Gets a collection of information
		/// </summary>
		public static TCollection Search(ClientChannel channel, ref long changeCounter, IEnumerable<BulkSearchFilter> filter, PITBLENUM table, ParseVariantTableDelegate<TItem> parseVariantTable)
		{
			bool result = false;
			TCollection collection = Activator.CreateInstance<TCollection>();
			result = Refresh(collection, channel, ref changeCounter, filter, table, parseVariantTable);
			return result == true ? collection : default(TCollection);
		}
		#endregion
	}
}
