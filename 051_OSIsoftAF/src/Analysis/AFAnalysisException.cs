using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

namespace OSIsoft.AF.Analysis
{
	/// <summary>
	/// Exception for Analysis related errors
	/// </summary>
	[SerializableAttribute]
	public class AFAnalysisException : Exception
	{
		private const string ERROR_CODE = "ErrorCode";
		private const string SEVERITY = "Severity";
		private const string IS_SDK_ERROR = "IsSdkError";
		private const string ARGS = "Args";

		/// <summary>
		/// Initializes a new instance of the exception 
		/// </summary>
		public AFAnalysisException()
		{
			// Every constructor goes through Initialize, so ErrorStringArg is never null after
			// construction, and IsSdkError is always false from the public constructors.
			Initialize(0, AFAnalysisErrorSeverity.Error, false, null);
		}

		/// <summary>
		///  Initializes a new instance of the exception with a specified error code and error message.
		/// </summary>
		/// <param name="errorCode">The error code (HRESULT) value associated with this exception</param>
		/// <param name="message">error message</param>
		/// <param name="args">Optional list of strings that may be needed to represent the error, may be null</param>
		public AFAnalysisException(int errorCode, string message, params string[] args)
            : base(message)
        {
            Initialize(errorCode, AFAnalysisErrorSeverity.Error, false, args);
        }

        /// <summary>
		///  Initializes a new instance of the exception with a specified error code, severity and error message.
	    /// </summary>
		/// <param name="errorCode">The error code (HRESULT) value associated with this exception</param>
		/// <param name="message">error message</param>
		/// <param name="severity">exception severity</param>
		/// <param name="args">Optional list of strings that may be needed to represent the error, may be null</param>
        public AFAnalysisException(int errorCode, String message, AFAnalysisErrorSeverity severity, params string[] args)
            : base(message)
        {
            Initialize(errorCode, severity, false, args);
        }

		/// <summary>
		/// Initializes a new instance of the exception with a specified error code, its message
		/// taken from <paramref name="errorProvider"/> in the current UI culture.
		/// </summary>
		/// <param name="errorCode">The error code associated with this exception</param>
		/// <param name="errorProvider">The analysis rule (or other provider) that words its errors</param>
		/// <param name="args">Optional list of strings that may be needed to represent the error, may be null</param>
		public AFAnalysisException(int errorCode, IAFLocalizedErrorProvider errorProvider, params string[] args)
			: this(errorCode, errorProvider, AFAnalysisErrorSeverity.Error, args)
		{
		}

		/// <summary>
		/// Initializes a new instance of the exception with a specified error code and severity, its
		/// message taken from <paramref name="errorProvider"/> in the current UI culture.
		/// </summary>
		/// <param name="errorCode">The error code associated with this exception</param>
		/// <param name="errorProvider">The analysis rule (or other provider) that words its errors</param>
		/// <param name="severity">exception severity</param>
		/// <param name="args">Optional list of strings that may be needed to represent the error, may be null</param>
		public AFAnalysisException(int errorCode, IAFLocalizedErrorProvider errorProvider, AFAnalysisErrorSeverity severity, params string[] args)
			: base(errorProvider?.GetLocalizedError(System.Globalization.CultureInfo.CurrentUICulture, errorCode, false, args))
		{
			Initialize(errorCode, severity, false, args);
		}

		/// <summary>
		/// Initializes a new instance of the exception with a specified error code, its message
		/// taken from <paramref name="errorProvider"/> in the current UI culture, and the exception
		/// that caused it.
		/// </summary>
		/// <param name="errorCode">The error code associated with this exception</param>
		/// <param name="errorProvider">The analysis rule (or other provider) that words its errors</param>
		/// <param name="innerException">The exception that is the cause of this exception</param>
		public AFAnalysisException(int errorCode, IAFLocalizedErrorProvider errorProvider, Exception innerException)
			: base(errorProvider?.GetLocalizedError(System.Globalization.CultureInfo.CurrentUICulture, errorCode, false), innerException)
		{
			Initialize(errorCode, AFAnalysisErrorSeverity.Error, false, null);
		}

		/// <summary>
		/// Initializes a new instance of the exception with a specified error message.
		/// </summary>
		/// <param name="message">error message</param>
		public AFAnalysisException(string message)
            : base(message)
		{
			Initialize(0, AFAnalysisErrorSeverity.Error, false, null);
        }

		/// <summary>
		///  Initializes a new instance of the exception with a specified error message and severity.
		/// </summary>
		/// <param name="message">error message</param>
		/// <param name="severity">exception severity</param>
        public AFAnalysisException(string message, AFAnalysisErrorSeverity severity)
            : base(message)
        {
			Initialize(0, severity, false, null);
		}

		/// <summary>
		/// Initializes a new instance of the exception with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">error message</param>
		/// <param name="inner">inner exception</param>
		public AFAnalysisException(string message, Exception inner)
            : base(message, inner)
        {
			Initialize(0, AFAnalysisErrorSeverity.Error, false, null);
        }

		/// <summary>
		/// Initializes a new instance of the exception with a specified error message, severity and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">error message</param>
		/// <param name="inner">inner exception</param>
		/// <param name="severity">exception severity</param>
		public AFAnalysisException(string message, Exception inner, AFAnalysisErrorSeverity severity)
            : base(message, inner)
        {
            Initialize(0, severity, false, null);
        }

        /// <summary>
        /// Initializes a new instance for a configuration problem of <paramref name="analysisRule"/>:
        /// the error code is <paramref name="error"/>, the message is <paramref name="message"/>
        /// formatted with <paramref name="args"/>, and the source names the rule.
        /// </summary>
        internal AFAnalysisException(AFAnalysisError error, AFAnalysisRule analysisRule, bool isSdkError, string message, params string[] args)
            : base(AFSupport.FormatString(message, args))
        {
            Initialize((int)error, AFAnalysisErrorSeverity.Error, isSdkError, args);
            Source = analysisRule?.Name;
        }

        /// <summary>
        /// Initializes a new instance with <paramref name="severity"/> for a problem of
        /// <paramref name="analysisRule"/>: the message is <paramref name="message"/> formatted with
        /// <paramref name="args"/>, and the source names the rule.
        /// </summary>
        internal AFAnalysisException(AFAnalysisErrorSeverity severity, AFAnalysisRule analysisRule, bool isSdkError, string message, params string[] args)
            : base(AFSupport.FormatString(message, args))
        {
            Initialize(0, severity, isSdkError, args);
            Source = analysisRule?.Name;
        }

        private void Initialize(int errorCode, AFAnalysisErrorSeverity severity, bool isSDKError, string[] args)
        {
			ErrorCode = errorCode;

			if (args != null)
			{
				// The args are copied, so later changes to the caller's array do not reach the
				// exception.
				ErrorStringArg = args.ToList();
			}
			else
			{
				ErrorStringArg = new List<String>();
			}

			Severity = severity;
			IsSdkError = isSDKError;
		}

        /// <summary>
        /// AggregateException is flattened one level: each non-null inner exception gives one line,
        /// prefixed with its Source when set. Nested aggregates give only their own message.
        /// </summary>
        static private string GetInnerExceptionMessage(Exception ex)
        {
            const string SOURCE_MSG_FORMAT = "{0}: {1}";
            StringBuilder sb = new StringBuilder();

            AggregateException ae = ex as AggregateException;
            if (ae != null)
            {
                if (ae.InnerExceptions != null)
                {
                    foreach (Exception e in ae.InnerExceptions)
                    {
                        if (e == null)
                            continue;

                        if (String.IsNullOrEmpty(e.Source))
                        {
                            sb.AppendLine(e.Message);
                        }
                        else
                        {
                            sb.AppendLine(String.Format(SOURCE_MSG_FORMAT, e.Source, e.Message));
                        }
                    }
                }
            }
            else
            {
                sb.AppendLine(ex.Message);
            }

            // Trailing newlines are trimmed so the text can be joined after a colon without a
            // blank line.
            return sb.ToString().TrimEnd('\r', '\n');
        }

        #region Public Properties

		/// <summary>
		/// Gets error code
		/// </summary>
		public int ErrorCode { get; private set; }

		/// <summary>
		/// Shows if this is an SDK error
		/// </summary>
		public bool IsSdkError { get; private set; }

		/// <summary>
		/// Gets a collection of additional error strings that may be needed to describe the error. 
		/// </summary>
		public IList<string> ErrorStringArg { get; private set; }

		/// <summary>
		/// Gets severity of the error
		/// </summary>
		public AFAnalysisErrorSeverity Severity { get; private set; }

		/// <summary>
		/// Gets message
		/// </summary>
		public override string Message
        {
            // With both a message and an inner exception, the result is "message:" followed by the
            // inner text on new lines; with only one of them, that one is used, and with neither
            // the result is an empty string.
            get
            {
                StringBuilder sb = new StringBuilder();

                if (!String.IsNullOrEmpty(base.Message))
                {
                    if (this.InnerException != null)
                    {
                        sb.AppendLine(base.Message + ":" + Environment.NewLine + GetInnerExceptionMessage(this.InnerException));
                    }
                    else
                    {
                        return base.Message;
                    }
                }
                else if (this.InnerException != null)
                {
                    return GetInnerExceptionMessage(this.InnerException);
                }

                return sb.ToString().TrimEnd('\r', '\n');
            }
        }
        #endregion

        /// <summary>
        /// When overridden in a derived class, sets the System.Runtime.Serialization.SerializationInfo
        /// with information about the exception.
        /// 
        /// Derived classes should overwrite this method to preserve additional properties specific to the derived type
        /// </summary>
        /// <param name="info">Serialization info object to serialize properties into</param>
        /// <param name="context">Streaming Context in which serialization is taking place.</param>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            // These names must match what the serialization constructor reads back; renaming a key
            // breaks deserializing exceptions written earlier.
            if (info != null)
            {
                info.AddValue(ERROR_CODE, this.ErrorCode);

                info.AddValue(SEVERITY, this.Severity);

                info.AddValue(IS_SDK_ERROR, this.IsSdkError);

                if (this.ErrorStringArg != null)
                {
                    // Args are written as a string array rather than the list object, and the
                    // constructor reads them back with that type.
                    info.AddValue(ARGS, this.ErrorStringArg.ToArray());
                }
                else
                {
                    this.ErrorStringArg = new List<string>();
                    info.AddValue(ARGS, this.ErrorStringArg.ToArray());
                }

                base.GetObjectData(info, context);
            }
        }

        /// <summary>
        /// Initializes a new instance of the AFException
        /// 
        /// Derrived types must enforce this protected constructor
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The System.Runtime.Serialization.StreamingContext that contains contextual information about the source or destination.</param>
        protected AFAnalysisException(SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
            ErrorCode = info.GetInt32(ERROR_CODE);
            // Severity was written as an enum; reading it with GetInt32 relies on the formatter
            // converting it to its underlying int value.
            Severity = (AFAnalysisErrorSeverity)info.GetInt32(SEVERITY);
            // The args are held in _list until OnDeserialized builds the list.
            _list = (string[])info.GetValue(ARGS, typeof(string[]));
            IsSdkError = info.GetBoolean(IS_SDK_ERROR);
        }

        [NonSerialized]
        private string[] _list;

        [OnDeserialized]
        private void SetValuesOnDeserialized(StreamingContext context)
        {
            // _list is cleared afterwards, so it is not kept alive alongside the list built from
            // it.
            ErrorStringArg = new List<string>(_list);
            _list = null;
        }
    }
}
