using System;
using System.ComponentModel;

namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// Describes the object edit functionality provided by an <see cref="IDictionaryAdapter"/>.
	/// </summary>
	internal interface IDictionaryEdit :
		IEditableObject,
		IRevertibleChangeTracking
	{
		/// <summary>
		/// Gets an indication of whether the object is capable of entering edit mode.
		/// </summary>
		bool CanEdit { get; }

		/// <summary>
		/// Gets an indication of whether an edit operation is pending.
		/// </summary>
		bool IsEditing { get; }

		/// <summary>
		/// Gets or sets a value indicating whether nested dictionaries support edit operations.
		/// </summary>
		/// <remarks>
		/// By default, this property is <c>false</c>.
		/// Setting this property to <c>false</c> will cancel edits pending on any nested dictionaries.
		/// </remarks>
		bool SupportsMultiLevelEdit { get; set; }

		/// <summary>
		/// Suppresses edit operations without specifying the duration. The returned object should be disposed to restore normal behaviour.
		/// </summary>
		IDisposable SuppressEditingBlock();

		/// <summary>
		/// Suppress edit operations without specifying a duration.
		/// </summary>
		/// <remarks>The effect of calling this method multiple times in a row will be incremental.</remarks>
		void SuppressEditing();

		/// <summary>
		/// Allow edit operations to resume. 
		/// </summary>
		/// <remarks>
		/// If the object has been in edit mode since before the editing was suppressed,
		/// it will still be in that state and the values modified during the suppressed
		/// edit won't be undone.
		/// </remarks>
		void ResumeEditing();
	}
}
