/*
 * Lets subscribers rewrite image source values during XAML conversion. OnWritingImageSource
 * returns the handler's NewValue, or the original value when there is no handler or NewValue is
 * null.
 */
using System;

namespace OSIsoft.PINotifications.Formatting
{
	class XamlConverterCallbacks
	{
		public event EventHandler<XamlConverterValueFixupEventArgs> WritingImageSource;

		internal string OnWritingImageSource(string originalValue)
		{
			var handler = WritingImageSource;

			if (handler != null)
			{
				var e = new XamlConverterValueFixupEventArgs(originalValue);

				handler(this, e);

				return e.NewValue ?? originalValue;
			}

			return originalValue;
		}
	}
}
