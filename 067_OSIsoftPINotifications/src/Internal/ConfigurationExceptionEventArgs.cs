/*
 * Carries a caught exception, together with a context message, to LogException handlers in
 * ConfigurationDatabaseHelper.
 */
using System;

namespace OSIsoft.PINotifications.Internal
{
  internal class ConfigurationExceptionEventArgs : EventArgs
  {
    public ConfigurationExceptionEventArgs(Exception ex, string additionalMessage)
    {
      Exception = ex;
      AdditionalMessage = additionalMessage;
    }
    public Exception Exception { get; }
    public string AdditionalMessage { get; }
  }
}
