using System;
using System.ComponentModel;
using System.Diagnostics;

using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Time
{
    /// <summary>
    /// AFTimeRuleStub is a representation of AFTimeRule that throws an exception
    /// when the next event is requested.
    /// If a TimeRule plug-in is missing this class will be
    /// created to emit an error when the TimeRule is used.  
    /// The configuration string of the time rule is preserved.
    /// </summary>
    [Serializable]
    [DebuggerDisplay(@"AFTimeRuleStub {GetMyName()}: '{ToString()}'")]
    internal sealed class AFTimeRuleStub : AFTimeRule
    {
        /// <summary>
        /// The config string lives only in memory. Setting it still goes through SaveConfigChanges,
        /// so once initialization is over the owner's stored string follows it.
        /// </summary>
        private string _configString;
        private string _description;
        private Exception _ex;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The name of the unknown timerule.</param>
        /// <param name="description">The description of the unknown timerule.</param>
        public AFTimeRuleStub(string name, string description)
            : base(name, description)
        {
            _description = description;

            if (AFETWTrace.IsErrorEnabled)
                AFETWTrace.WriteError(NonTranslatable.ETW_CreatingTimeRuleStub_Description, name, description);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The name of the unknown timerule.</param>
        /// <param name="ex">The exception to be re-thrown when the next event is requested.</param>
        public AFTimeRuleStub(string name, Exception ex)
            : base(name, ex.Message)
        {
            // ex must not be null, because its Message is read in the base constructor call.
            _ex = ex;
            _description = ex.Message;

            if (AFETWTrace.IsErrorEnabled)
                AFETWTrace.WriteError(ex, false, NonTranslatable.ETW_CreatingTimeRuleStub, name);
        }

        /// <summary>
        /// Gets/Sets the configuration string that was provided when the unknown plug-in was last loaded
        /// </summary>
        public override string ConfigString
        {
            [DebuggerStepThrough]
            get { return _configString; }

            set {
                _configString = value;
                SaveConfigChanges();
            }
        }
        
        /// <summary>
        /// Gets the description that was provided when the unknown plug-in was last loaded
        /// </summary>
        public string ErrorDescription
        {
            [DebuggerStepThrough]
            get { return _description; }
        }

        /// <summary>
        /// Throws an exception when called.
        /// </summary>
        /// <returns>Never returns.</returns>
        public override AFTimeRuleEvent GetNextEvent()
        {
            // The exception given at construction is rethrown as is. Without one, the stub throws
            // an InvalidOperationException carrying its description. When the stub is started,
            // CheckForEvents swallows either exception, so the shared timer keeps running.
            if (_ex != null)
            {
                throw _ex;
            }
            else
            {
                throw new InvalidOperationException(this.Description);
            }
        }
    }
}
