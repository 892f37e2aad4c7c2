/*
 * Carries one text message to LogMessage handlers in ConfigurationDatabaseHelper.
 */
using System;

namespace OSIsoft.PINotifications.Internal
{
  internal class ConfigurationMessageEventArgs : EventArgs
  {
    public ConfigurationMessageEventArgs(string message)
    {
      Message = message;
    }
    public string Message { get; }
  }
}
