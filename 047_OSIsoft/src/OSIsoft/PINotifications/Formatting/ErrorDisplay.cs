/*
 * Editor factory for an editor that could not be loaded. GetEditor always throws a localized
 * error, with the stored exception as its inner exception.
 */
using System;
using OSIsoft.AN;
using OSIsoft.PINotifications.Formatting.Compatibility;

namespace OSIsoft.PINotifications.Formatting
{
	internal class ErrorDisplay : IEditorFactory
	{
		public ErrorDisplay(Exception exception)
		{
			_exception = exception;
		}

		public object GetEditor()
		{
			throw new Exception(LocalizedResources.E_CouldNotLoadEditor, _exception);
		}

		private Exception _exception;
	}
}
