using System.Collections.Generic;
using NLog.Fluent;

namespace OSIsoft.PINotifications.Formatting
{
	static class LogBuilderExtensions
	{
		/// <summary>
		/// logbuilder.Property extension method that takes a dictionary
		/// </summary>
		/// <param name="builder">logbuilder on which to log each property</param>
		/// <param name="properties">properties to log</param>
		/// <returns>the logbuilder</returns>
		public static LogBuilder Properties(this LogBuilder builder, IReadOnlyDictionary<string, object> properties)
		{
			// A null dictionary adds nothing and returns the builder unchanged.
			if (properties == null)
				return builder;

			var retVal = builder;

			foreach (var property in properties)
			{
				// Property adds to the same builder instance, so keeping only the last return
				// value still keeps every property.
				retVal = builder.Property(property.Key, property.Value);
			}

			return retVal;
		}
	}
}
