using System;
using System.ComponentModel;

namespace Castle.Components.DictionaryAdapter
{
	/// <summary>
	/// Describes the guaranteed property change notification capabilities of an <see cref="IDictionaryAdapter"/>.
	/// </summary>
	internal interface IDictionaryNotify :
		INotifyPropertyChanging,
		INotifyPropertyChanged
	{
		/// <summary>
		/// Gets an indication of whether notifications are possible/configured.
		/// </summary>
		bool CanNotify { get; }

		/// <summary>
		/// Gets an indication of whether notifications are enabled.
		/// </summary>
		bool ShouldNotify { get; }

		/// <summary>
		/// Suppresses notifications without specifying the duration. 
		/// The returned object should be disposed to restore normal change notification behaviour.
		/// </summary>
		IDisposable SuppressNotificationsBlock();

		/// <summary>
		/// Suppress change notifications without specifying a duration.
		/// </summary>
		/// <remarks>The effect of calling this method multiple times in a row will be incremental.</remarks>
		void SuppressNotifications();

		/// <summary>
		/// Allow change notifications to resume. 
		/// </summary>
		void ResumeNotifications();
	}
}
