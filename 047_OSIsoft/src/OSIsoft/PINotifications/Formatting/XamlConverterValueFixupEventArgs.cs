/*
 * Event data holding an original value and its replacement. NewValue starts equal to the original,
 * so handlers that change nothing keep it.
 */
using System;

namespace OSIsoft.PINotifications.Formatting
{
	class XamlConverterValueFixupEventArgs : EventArgs
	{
		public XamlConverterValueFixupEventArgs(string originalvalue)
		{
			OriginalValue = originalvalue;
			NewValue = OriginalValue;
		}

		public string OriginalValue { get; }
		public string NewValue { get; set; }
	}
}
