/*
 * Turns an exception and its chain of inner exceptions into text, one "TypeName: message" line per
 * exception, outermost first, with no trailing newline.
 */
using System;
using System.Text;

namespace OSIsoft.PINotifications.Internal
{
  internal static class ExceptionHelper
  {
    public static string FlattenException(Exception e)
    {
      var builder = new StringBuilder();
      do
      {
        builder.Append(e.GetType().FullName + ": " + e.Message);

        e = e.InnerException;

        if (e != null)
        {
          builder.AppendLine();
        }
      }
      while (e != null);

      return builder.ToString();
    }
  }
}
