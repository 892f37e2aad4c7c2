/*
 * Exposes a VariantArray as statuses or strings by handing AsEnumerable a per-element converter
 * that ignores the type argument.
 */
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
	internal static class VariantArrayExtensions
	{
		public static IEnumerable<PIStatus> AsStatuses(this VariantArray items)
		{
			return items.AsEnumerable((pointer, type) => PIVariant.AsStatus(pointer));
		}

		public static IEnumerable<string> AsStrings(this VariantArray items)
		{
			return items.AsEnumerable((pointer, type) => PIVariant.AsString(pointer));
		}
	}
}
