using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Net.ServiceOperations;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
	/// <summary>Represents a PI Data Archive tuning parameter.</summary>
	public class PITuningParameter
	{
		/// <summary>
		/// The constructor is private so that instances come only from the static methods, which
		/// fill Name and Value from the server response.
		/// </summary>
		private PITuningParameter() { }

		/// <summary>Gets or sets the name of the PI Data Archive parameter.</summary>
		/// <value>The name of the PI Data Archive parameter.</value>
		public string Name { get; private set; }

		/// <summary>Gets or sets the value of the PI Data Archive parameter.</summary>
		/// <value>The value of the PI Data Archive parameter.</value>
		public string Value { get; private set; }

		/// <summary>Gets all PI Data Archive tuning parameters.</summary>
		/// <param name="clientChannel">The ClientChannel instance to operate upon.</param>
		/// <returns>The PI Data Archive tuning parameters.</returns>
		public static IEnumerable<PITuningParameter> Get(ClientChannel clientChannel)
		{
			if (clientChannel == null) { throw new ArgumentNullException("clientChannel"); }

			// The rest of the method body is an iterator, so nothing here runs and no argument
			// except clientChannel is checked until the caller starts enumerating.
			using (var handle = new OperationHandle(clientChannel, PIObjectType.User, true))
			{
				using (var table = new VariantTableTable())
				{
					using (var parameters = new VariantTable())
					{
						// An empty parameter table under the "PITimeout" section asks for every
						// parameter in that section.
						table.Add("PITimeout", parameters);
						ServiceOperationFactory.Operations.AccessRegistryParameters(handle, PIAccessRegistryParametersMode.Read, table);
						if (handle.Error != null)
						{
							throw handle.Error;
						}

						// The response table is disposed in the finally block, so it is released
						// when enumeration ends early or when the enumerator is disposed.
						IVariantTable response = null;

						try
						{
							// A missing section gives an empty sequence instead of an exception.
							if (!table.TryGetValue("PITimeout", out response))
							{
								yield break;
							}

							foreach (var item in response)
							{
								yield return new PITuningParameter
								{
									Name = item.Key,
									Value = item.Value.ToString()
								};
							}
						}
						finally
						{
							response?.Dispose();
						}
					}
				}
			}
		}

		/// <summary>Gets the specified PI Data Archive tuning parameter.</summary>
		/// <param name="clientChannel">The ClientChannel instance to operate upon.</param>
		/// <param name="name">The name of the parameter to get.</param>
		/// <returns>The specified PI Data Archive tuning parameter.</returns>
		public static PITuningParameter Get(ClientChannel clientChannel, string name)
		{
			if (clientChannel == null) { throw new ArgumentNullException("clientChannel"); }
			if (name == null) { throw new ArgumentNullException("name"); }
			if (name == string.Empty) { throw new ArgumentException(Localizable.PITuningParameter_Get_name_cannot_be_empty, "name"); }

			using (var handle = new OperationHandle(clientChannel, PIObjectType.User, true))
			{
				using (var table = new VariantTableTable())
				{
					using (var parameters = new VariantTable())
					{
						// A null value marks the name as the only key to read.
						parameters.Add(name, null);
						table.Add("PITimeout", parameters);
						ServiceOperationFactory.Operations.AccessRegistryParameters(handle, PIAccessRegistryParametersMode.Read, table);
						if (handle.Error != null)
						{
							throw handle.Error;
						}

						IVariantTable response = null;

						try
						{
							if (!table.TryGetValue("PITimeout", out response))
							{
								return null;
							}

							foreach (var item in response)
							{
								// The server puts a status in place of the value when the named
								// parameter cannot be read, so that status becomes an exception.
								if (item.Value is PIStatus statusCode)
								{
									throw statusCode.ToException(handle);
								}

								// Only the first entry is returned, because the request names a
								// single parameter.
								return new PITuningParameter()
								{
									Name = item.Key,
									Value = item.Value.ToString()
								};
							}

							return null;
						}
						finally
						{
							response?.Dispose();
						}
					}
				}
			}
		}

		/// <summary>Deletes the specified PI Data Archive tuning parameter.</summary>
		/// <param name="clientChannel">The ClientChannel instance to operate upon.</param>
		/// <param name="name">The name of the parameter to delete.</param>
		public static void Delete(ClientChannel clientChannel, string name)
		{
			if (clientChannel == null) { throw new ArgumentNullException("clientChannel"); }
			if (name == null) { throw new ArgumentNullException("name"); }
			if (name == string.Empty) { throw new ArgumentException(Localizable.PITuningParameter_Get_name_cannot_be_empty, "name"); }

			using (var handle = new OperationHandle(clientChannel, PIObjectType.User, true))
			{
				using (var table = new VariantTableTable())
				{
					using (var parameters = new VariantTable())
					{
						// The value is null because a delete needs only the name.
						parameters.Add(name, null);
						table.Add("PITimeout", parameters);
						ServiceOperationFactory.Operations.AccessRegistryParameters(handle, PIAccessRegistryParametersMode.Delete, table);
						if (handle.Error != null)
						{
							throw handle.Error;
						}
					}
				}
			}
		}

		/// <summary>Adds or changes the specified PI Data Archive tuning parameter.</summary>
		/// <param name="clientChannel">The ClientChannel instance to operate upon.</param>
		/// <param name="name">The name of the parameter to add or change.</param>
		/// <param name="value">The value of the tuning parameter.</param>
		/// <returns>The tuning parameter as returned by the PI Data Archive, or null if none was returned.</returns>
		public static PITuningParameter AddOrEdit(ClientChannel clientChannel, string name, string value)
		{
			if (clientChannel == null) { throw new ArgumentNullException("clientChannel"); }
			if (name == null) { throw new ArgumentNullException("name"); }
			if (name == string.Empty) { throw new ArgumentException(Localizable.PITuningParameter_Get_name_cannot_be_empty, "name"); }

			using (var handle = new OperationHandle(clientChannel, PIObjectType.User, true))
			{
				using (var table = new VariantTableTable())
				{
					using (var parameters = new VariantTable())
					{
						// A null value is passed through as given, because only the name is
						// checked.
						parameters.Add(name, value);
						table.Add("PITimeout", parameters);
						ServiceOperationFactory.Operations.AccessRegistryParameters(handle, PIAccessRegistryParametersMode.Change, table);
						if (handle.Error != null)
						{
							throw handle.Error;
						}

						IVariantTable response = null;

						try
						{
							if (!table.TryGetValue("PITimeout", out response))
							{
								return null;
							}

							// The server puts a status in place of the value when the change is
							// rejected, so that status becomes an exception.
							foreach (var item in response)
							{
								if (item.Value is PIStatus statusCode)
								{
									throw statusCode.ToException(handle);
								}
							}

							// FirstOrDefault runs the query before the finally block disposes the
							// response, and gives null when the section is empty.
							return response.Select(item => new PITuningParameter
							{
								Name = item.Key, 
								Value = item.Value.ToString()
							}).FirstOrDefault();
						}
						finally
						{
							response?.Dispose();
						}
					}
				}
			}
		}
	}
}
