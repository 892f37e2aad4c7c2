using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace OSIsoft.AN.UI
{
	/// <summary>
	/// TimeUnitArgs EventHandler.
	/// </summary>
	[ComVisible(false)]
	public class TimeUnitEventArgsChangingEventArgs : RoutedEventArgs
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="routedEvent">The routed event.</param>
		/// <param name="sender">The sender.</param>
		/// <param name="newValue">The new value.</param>
		public TimeUnitEventArgsChangingEventArgs(RoutedEvent routedEvent, object sender, double newValue) : base(routedEvent,sender)
		{
			// Carries the value in seconds, already converted from the chosen unit.
			TimeValue = newValue; 
		}

		/// <summary>
		/// Time value.
		/// </summary>
		public double TimeValue { get; private set; }   
	}
}
