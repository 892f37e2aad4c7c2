using System;
using System.Globalization;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AN
{
    /// <summary>
    /// Represents the original exception and the AN Service that was the source
    /// </summary>
    public class ANExceptionWrapper
    {
        /// <summary>
        /// An AF analysis exception
        /// </summary>
        /// <param name="exception"></param>
        public ANExceptionWrapper(AFAnalysisException exception) : this(exception, ANErrorSource.AnalysisService)
        {
        }

        /// <summary>
        /// An AF analysis exception
        /// </summary>
        /// <param name="code">Exception error code</param>
        /// <param name="message">Exception message</param>
        /// <param name="args">message arguments</param>
        public ANExceptionWrapper(int code, string message, params string[] args) : this(new AFAnalysisException(code, message, AFAnalysisErrorSeverity.Error, args),
            ANErrorSource.AnalysisService)
        {
        }

        /// <summary>
        /// An AF analysis exception
        /// </summary>
        /// <param name="code">Exception error code</param>
        /// <param name="message">Exception message</param>
        /// <param name="severity">Exception severity</param>
        /// <param name="args">message arguments</param>
        public ANExceptionWrapper(int code, string message, AFAnalysisErrorSeverity severity, params string[] args) : this(new AFAnalysisException(code, message, severity, args),
            ANErrorSource.AnalysisService)
        {
        }

        /// <summary>
        /// An AF analysis exception
        /// </summary>
        /// <param name="code">Exception error code</param>
        /// <param name="message">Exception message</param>
        /// <param name="severity">Exception severity</param>
        /// <param name="source">The source of the message</param>
        /// <param name="args">message arguments</param>
        public ANExceptionWrapper(int code, string message, AFAnalysisErrorSeverity severity, ANErrorSource source, params string[] args) : this(new AFAnalysisException(code, message, severity, args),
            source)
        {
        }

        /// <summary>
        /// An AF analysis exception
        /// </summary>
        /// <param name="code">Exception error code</param>
        /// <param name="args">message arguments</param>
        public ANExceptionWrapper(CalculationError code, params string[] args) : this(new AFAnalysisException((int)code, CalculationErrorSupport.ErrorToLocalizedString((int)code, CultureInfo.InvariantCulture, args),
            AFAnalysisErrorSeverity.Error, args),
            ANErrorSource.AnalysisService)
        {
        }

        /// <summary>
        /// An AF analysis exception
        /// </summary>
        /// <param name="code">Exception error code</param>
        /// <param name="severity">Exception severity</param>
        /// <param name="args">message arguments</param>
        public ANExceptionWrapper(CalculationError code, AFAnalysisErrorSeverity severity, params string[] args) : this(new AFAnalysisException((int)code, CalculationErrorSupport.ErrorToLocalizedString((int)code, CultureInfo.InvariantCulture, args),
            severity, args),
            ANErrorSource.AnalysisService)
        {
        }

        /// <summary>
        /// Constructor for ANExceptionWrapper
        /// </summary>
        /// <param name="exception">The exception to wrap</param>
        /// <param name="source">The source that created the exceptions</param>
        public ANExceptionWrapper(AFAnalysisException exception, ANErrorSource source)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            ExceptionObject = exception;
            Source = source;
        }

        /// <summary>
        /// The AFAnalysisException being wrapped
        /// </summary>
        public AFAnalysisException ExceptionObject { get; private set; }

        /// <summary>
        /// The source for the exception
        /// </summary>
        public ANErrorSource Source { get; private set; }

        /// <summary>
        /// Converts the exception wrapper into a string in the invariant format.
        /// </summary>
        /// <param name="analysis">A reference point to the analysis to aid in naming context error messages.</param>
        /// <returns>The error string.</returns>
        public string GetErrorString(AFAnalysis analysis)
        {
            return CalculationErrorSupport.AFAnalysExceptionToCulturalInvariantString(ExceptionObject, Source, analysis);
        }

        /// <summary>
        /// Converts the exception wrapper into a string localized for the given culture.
        /// </summary>
        /// <param name="analysis">A reference point to the analysis to aid in naming context error messages.</param>
        /// <param name="info">The culture used to localize the message.</param>
        /// <returns>The error string.</returns>
        public string GetErrorString(AFAnalysis analysis, CultureInfo info)
        {
            return CalculationErrorSupport.AFAnalysisExceptionToLocalizedString(ExceptionObject, Source, info, analysis);
        }

        /// <summary>
        /// Converts the exception wrapper into a string in the invariant format.
        /// </summary>
        /// <returns>The error string.</returns>
        public override string ToString()
        {
            return CalculationErrorSupport.AFAnalysExceptionToCulturalInvariantString(ExceptionObject, Source, null);
        }
    }
}
