/*
 * Carries one log message as event data: server, caption, message text and logging flags. The
 * constructor stores the four values, and each property reads or replaces its field, so a handler
 * can change them.
 */
using System;

namespace OSIsoft.SMT.Controls
{
   public class LogMessageEventArgs : EventArgs
   {
      private string _server;
      private string _caption;
      private string _message;
      private MessageLoggingFlags _flags;

      /// <summary>
      /// Arguments are stored exactly as given, with no null checks.
      /// </summary>
      public LogMessageEventArgs(string Server, string Caption, string Message, MessageLoggingFlags Flags)
      {
         _server = Server;
         _caption = Caption;
         _message = Message;
         _flags = Flags;
      }

      public string Server
      {
         get { return _server; }
         set { _server = value; }
      }

      public MessageLoggingFlags Flags
      {
         get { return _flags; }
         set { _flags = value; }
      }

      public string Message
      {
         get { return _message; }
         set { _message = value; }
      }

      public string Caption
      {
         get { return _caption; }
         set { _caption = value; }
      }
   }
}
