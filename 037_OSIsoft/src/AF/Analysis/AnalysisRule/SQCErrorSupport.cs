using System;
using System.Globalization;
using System.Linq;
using OSIsoft.AN;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
  /// <summary>
  /// Provides methods for generating localized error messages as well as AFAnalysisExceptions.
  /// <para>
  /// Specifically:
  /// <list type="unordered">
  /// <item><description><see cref="O:OSIsoft.AF.Analysis.AnalysisRule.SQCErrorSupport.ErrorToLocalizedString"/> provides a framework for converting SQCError codes and 
  /// exceptions to localized error messages.</description></item>
  /// <item><description><see cref="O:OSIsoft.AF.Analysis.AnalysisRule.SQCErrorSupport.CreateError"/>
  /// creates and returns <see cref="T:OSIsoft.AF.Analysis.AFAnalysisException"/> objects.</description></item>
  /// </list>
  /// </para>
  /// </summary>
  internal static class SQCErrorSupport
  {


    /// <summary>
    /// Returns a string corresponding to the SQCError code.
    /// If no corresponding error message is found, returns a string indicating so.
    /// </summary>
    public static string ErrorToLocalizedString(int errorCode, CultureInfo info, params object[] args)
    {
      // An empty message is returned for code 0 or when the resource text is empty.
      string message=string.Empty;
      try
      {
        Func<string> resourceLookup=null;
        // If given code matches an SQCError, specify that to be the lookup source.
        if (Enum.IsDefined(typeof(SQCError), errorCode))
        {
          // The resource key is the SQCError member name, looked up in the given culture.
          resourceLookup=()=>UIResources.ResourceManager.GetString(Enum.GetName(typeof(SQCError), errorCode), info);
        }
        // If given code does not match any existing error code.
        if (resourceLookup==null)
        {
          message=UIResources.ErrorCodeNotInSQCErrorEnumeration;
          ANTrace.TraceDetail(message);
          return message;
        }
        // Code 0 never produces a message, even when it is defined in SQCError.
        if (errorCode!=0)

        {
          string error=resourceLookup();
          if (!string.IsNullOrEmpty(error))
          {
            if (args!=null)
            {
              message=string.Format(info, error, args);
            }
            else
            {
              // Formatting with no arguments still runs string.Format, so escaped braces in the
              // resource are unescaped and a stray placeholder throws FormatException.
              message=string.Format(info, error, new object[] { });
            }
          }
        }
      }
      catch (ArgumentException e)
      {
        // ArgumentException and FormatException become the returned message instead of propagating
        // to the caller.
        ANTrace.TraceError(e);
        message=e.Message;
      }
      catch (FormatException e)
      {          //Exception occurs if the localized error message is not a valid format string
        ANTrace.TraceError(e);
        message=e.Message;
      }
      return message;
    }

    /// <summary>
    /// Returns a localized error message generated from calling ToLocalizedString on exception. If a localized exception is returned then the exception's message is not localized.
    /// </summary>
    public static string ErrorToLocalizedString(Exception ex)
    {
      return LocalizedErrorFormatter.ErrorToLocalizedString(ex);
    }

    /// <summary>
    /// Static so every exception created here shares one formatter that calls back into
    /// ErrorToLocalizedString(int, CultureInfo, ...).
    /// </summary>
    private static readonly ANErrorFormatProvider LocalizedErrorFormatter=new ANErrorFormatProvider(ErrorToLocalizedString);

    /// <summary>
    /// Creates and returns an AFAnalysisException using the information from the error code.
    /// </summary>
    public static AFAnalysisException CreateError(SQCError code)
    {
      // An empty argument array keeps placeholder-free messages formatting without error.
      return new AFAnalysisException((int)code, LocalizedErrorFormatter, new string[] { });
    }

    /// <summary>
    /// Creates and returns an AFAnalysisException using the information from the error code, the severity, and the string array of arguments.
    /// </summary>
    public static AFAnalysisException CreateError(SQCError code, AFAnalysisErrorSeverity severity, params string[] args)
    {
      return new AFAnalysisException((int)code, LocalizedErrorFormatter, severity, args);
    }

    /// <summary>
    /// Creates and returns an AFAnalysisException using the information from the error code, the severity, and the additional exception.
    /// </summary>
    public static AFAnalysisException CreateError(Exception exp, AFAnalysisErrorSeverity severity=AFAnalysisErrorSeverity.Error)
    {
      // The message is empty, so the text comes from the inner exception.
      return new AFAnalysisException(String.Empty, exp, severity);
    }

    /// <summary>
    /// Create and returns an AFAnalysisException with the given evaluation exception's message, inner exception, and severity.
    /// </summary>
    public static AFAnalysisException CreateEvaluationException(string msg, Exception exception, AFAnalysisErrorSeverity severity=AFAnalysisErrorSeverity.Error)
    {
      return new AFAnalysisException(msg, exception, severity);
    }

    /// <summary>
    /// Create and returns an AFAnalysisException with the given enumeration of evaluation exceptions, severity, and the provided message.  
    /// The given exceptions are bundled into an AggregateException.
    /// </summary>
    public static AFAnalysisException CreateEvaluationException(string msg, System.Collections.Generic.IEnumerable<Exception> exceptions, AFAnalysisErrorSeverity severity)
    {
      // Enumerates the exceptions once; the same message is used for the aggregate and for the
      // outer exception.
      var aggregateException=new AggregateException(msg, exceptions.ToArray());

      return new AFAnalysisException(msg, aggregateException, severity);
    }
  }
}
