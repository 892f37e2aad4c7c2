using System.Collections.Generic;
using System.ComponentModel;

namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// Describes the validation capabilities provided by an <see cref="IDictionaryAdapter"/>.
	/// </summary>
	internal interface IDictionaryValidate : IDataErrorInfo
	{
		/// <summary>
		/// Gets or sets an indication of whether the source
		/// candidate is a valid representation of itself.
		/// </summary>
		bool CanValidate { get; set; }

		/// <summary>
		/// Gets an indication of whether all validation rules are currently passing.
		/// </summary>
		bool IsValid { get; }

		/// <summary>
		/// Validates only the specified group(s).
		/// </summary>
		DictionaryValidateGroup ValidateGroups(params object[] groups);

		/// <summary>
		/// Gets the collection of validators used by the <see cref="IDictionaryAdapter"/>.
		/// </summary>
		IEnumerable<IDictionaryValidator> Validators { get; }

		/// <summary>
		/// Adds a new <see cref="IDictionaryValidator"/> to the dictionary.
		/// </summary>
		/// <param name="validator">The <see cref="IDictionaryValidator"/> to add.</param>
		void AddValidator(IDictionaryValidator validator);
	}
}
