/*
 * Custom formatter that replaces an Exception formatted with the "E" specifier by a fixed error
 * message. It logs the exception, together with the context properties, at trace level.
 */
using System;
using System.Collections.Generic;
using NLog;
using NLog.Fluent;

namespace OSIsoft.PINotifications.Formatting
{
	class LogAndInsertErrorTextFormatter : IFormatProvider, ICustomFormatter
	{
		internal string ErrorMessage { get; }

		public LogAndInsertErrorTextFormatter(string errorMessage, IReadOnlyDictionary<string, object> contextProperties)
		{
			ErrorMessage = errorMessage;
			this._contextProperties = contextProperties;
		}

		public object GetFormat(Type formatType)
		{
			if (formatType == typeof(ICustomFormatter))
				return this;
			else
				return null;
		}

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			// Returning null makes string formatting fall back to the argument's default text.
			// That fallback happens for other providers, other specifiers and arguments that are
			// not exceptions.
			if (!formatProvider.Equals(this))
				return null;

			if (!"E".Equals(format))
				return null;

			var exception = arg as Exception;

			if (exception != null)
			{
				var formattedError = ErrorMessage;

				// The log entry is built only when trace logging is on; the message is returned
				// either way.
				if (_Logger.IsTraceEnabled)
				{
					_Logger.Trace()
						.Exception(exception)
						.Message("Error retrieved during formatting, message: {0}", formattedError)
						.Properties(_contextProperties)
						.Write();
				}

				return formattedError;
			}

			return null;
		}

		private readonly IReadOnlyDictionary<string, object> _contextProperties;
		private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
	}
}
