using System.Collections.Generic;
using OSIsoft.PI.Diagnostics;

namespace OSIsoft.PI.Net.BackupReport
{
	/// <summary>
	/// PI Server backup component
	/// </summary>
	public class IdentifyComponent
	{
		/// <summary>
		/// Constructor
		/// </summary>
		private IdentifyComponent()
		{
		}

		/// <summary>
		/// Name of the backup component
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Description of the backup component
		/// </summary>
		public string Description { get; private set; }

		/// <summary>
		/// Parse IdentifyComponent variant table
		/// </summary>
		/// <param name="variantTable">
		/// IdentifyComponent variant table with component name as the key and a table holding the description as the value
		/// </param>
		/// <returns>
		/// IdentifyComponent list
		/// </returns>
		internal static IReadOnlyList<IdentifyComponent> Parse(VariantTable variantTable)
		{
			var componentList = new List<IdentifyComponent>();
			foreach (var component in variantTable)
			{
				// The table key is the component name, and each value must be a nested table or
				// the cast throws.
				var data = new IdentifyComponent {Name = component.Key};

				var componentTable = (VariantTable) component.Value;
				foreach (var item in componentTable)
				{
					switch (item.Key)
					{
						// Only the description is recognised; other attributes are traced and
						// skipped, so Description stays null if it is missing.
						case "ComponentDescription":
							data.Description = item.Value.ToString();
							break;
						default:
							ExecutionTrace.TraceWarning($"{nameof(IdentifyComponent)} {nameof(Parse)}", $"Unknown {nameof(IdentifyComponent)} attribute found: {item.Key}");
							break;
					}
				}

				// Components are added in the order the table is enumerated, including those with
				// no known attributes.
				componentList.Add(data);
			}

			return componentList;
		}
	}
}
