namespace OSIsoft.AF.Time
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using OSIsoft.AF;
    using OSIsoft.AF.Analysis;
    using OSIsoft.AF.Diagnostics;
    using OSIsoft.AF.Time;

    /// <summary>
    /// Strongly typed collection of <see cref="AFTimeRule"/> objects.
    /// </summary>
    [Obsolete("Child TimeRules are not supported.")]
    [Browsable(false)]
    public sealed class AFTimeRules : AFNamedCollection<AFTimeRule>, IAFTrace
    {
        /// <summary>
        /// Holds the owning analysis or, failing that, the template. Analysis and AnalysisTemplate
        /// recover it by type, so at most one of them is non-null.
        /// </summary>
        AFObject _analysisOrTemplate;

        internal AFTimeRules(AFCollectionType collectionType, AFTimeRule parent)
            : base(AFIdentity.TimeRules, collectionType, parent)
        {
            // The parent must not be null. Its analysis wins over its template when both are set.
            if (parent.Analysis != null)
            {
                _analysisOrTemplate = parent.Analysis;
            }
            else
            {
                _analysisOrTemplate = parent.AnalysisTemplate;
            }
        }

        #region Hidden bypasses
        /// <summary>
        /// Inserts the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted</param>
        /// <param name="item">The AFTimeRule to insert</param>
        public void Insert(int index, AFTimeRule item)
        {
            ((IList<AFTimeRule>)this).Insert(index, item);
        }
        #endregion

        #region IAFTrace Members

        ///<summary>
        /// Writes a specified message to the trace listeners in the  
        /// <see cref="ListenerCollection"/>.
        ///</summary>
        /// <remarks>
        /// The <see cref="AFTraceSwitchLevel"/> is automatically checked by this method to verify tracing is required.
        /// Alternatively, <see cref="IsTraced"/> can be used to first check if tracing is enabled for the specified level.
        /// </remarks>
        /// <param name="level">Information about the event.</param>
        /// <param name="message">Formatted message to be written.</param>
        public void TraceEvent(AFTraceSwitchLevel level, string message)
        {
            // The TraceEvent overloads pass no owner to AFTrace.
            AFTrace.TraceEvent(level, message);
        }

        ///<summary>
        /// Writes a specified message, with variable length parameters, to the 
        /// trace listeners in the <see cref="ListenerCollection"/>.
        ///</summary>
        /// <remarks>
        /// The <see cref="AFTraceSwitchLevel"/> is automatically checked by this method to verify tracing is required.
        /// Alternatively, <see cref="IsTraced"/> can be used to first check if tracing is enabled for the specified level.
        /// </remarks>
        /// <param name="level">Information about the event.</param>
        /// <param name="format">Format string.</param>
        /// <param name="args">Format string arguments.</param>
        public void TraceEvent(AFTraceSwitchLevel level, string format, params object[] args)
        {
            AFTrace.TraceEvent(level, format, args);
        }

        ///<summary>
        /// Writes a specified message and procedure timing to the 
        /// trace listeners in the <see cref="ListenerCollection"/>.
        /// </summary>
        /// <remarks>
        /// The <see cref="AFTraceSwitchLevel"/> is automatically checked by this method to verify tracing is required.
        /// Alternatively, <see cref="IsTraced"/> can be used to first check if tracing is enabled for the specified level.
        /// </remarks>
        /// <param name="level">Information about the event.</param>
        /// <param name="message">Message to be written.</param>
        /// <param name="durationInMilliseconds">Procedure duration in milliseconds.</param>
        public void TraceEvent(AFTraceSwitchLevel level, string message, int durationInMilliseconds)
        {
            AFTrace.TraceEvent(level, message, durationInMilliseconds);
        }

        ///<summary>
        /// Writes a AFTraceSwitchLevel.Error message to the  
        /// <see cref="ListenerCollection"/>.
        ///</summary>
        /// <param name="format">Format string.</param>
        /// <param name="args">Format string arguments.</param>
        public void TraceError(string format, params object[] args)
        {
            this.TraceEvent(AFTraceSwitchLevel.Error, format, args);
        }

        ///<summary>
        /// Writes a AFTraceSwitchLevel.Warning message to the  
        /// <see cref="ListenerCollection"/>.
        ///</summary>
        /// <param name="format">Format string.</param>
        /// <param name="args">Format string arguments.</param>
        public void TraceWarning(string format, params object[] args)
        {
            this.TraceEvent(AFTraceSwitchLevel.Warning, format, args);
        }

        ///<summary>
        /// Writes a <see cref="AFTraceSwitchLevel.Information"/> message to the  
        /// trace listeners in the <see cref="ListenerCollection"/>.
        ///</summary>
        /// <param name="format">Format string.</param>
        /// <param name="args">Format string arguments.</param>
        public void TraceInformation(string format, params object[] args)
        {
            this.TraceEvent(AFTraceSwitchLevel.Information, format, args);
        }

        ///<summary>
        /// Writes a <see cref="AFTraceSwitchLevel.Summary"/> message to the  
        /// trace listeners in the <see cref="ListenerCollection"/>.
        ///</summary>
        /// <param name="format">Format string.</param>
        /// <param name="args">Format string arguments.</param>
        public void TraceSummary(string format, params object[] args)
        {
            this.TraceEvent(AFTraceSwitchLevel.Summary, format, args);
        }

        ///<summary>
        /// Writes a <see cref="AFTraceSwitchLevel.Detail"/> message to the  
        /// trace listeners in the <see cref="ListenerCollection"/>.
        ///</summary>
        /// <param name="format">Format string.</param>
        /// <param name="args">Format string arguments.</param>
        public void TraceDetail(string format, params object[] args)
        {
            this.TraceEvent(AFTraceSwitchLevel.Detail, format, args);
        }

        ///<summary>
        /// Writes a <see cref="AFTraceSwitchLevel.Data"/> message to the  
        /// trace listeners in the <see cref="ListenerCollection"/>.
        ///</summary>
        /// <param name="format">Format string.</param>
        /// <param name="args">Format string arguments.</param>
        public void TraceData(string format, params object[] args)
        {
            this.TraceEvent(AFTraceSwitchLevel.Data, format, args);
        }

        ///<summary>
        /// Returns true if tracing is enabled for the level specified, otherwise false.
        ///</summary>
        ///<param name="level">Trace level to check</param>
        ///<returns>True if tracing is enabled for the level specified, otherwise false.</returns>
        /// <remarks>
        /// IsTraced is not required to be used in the context of tracing related method calls, since the 
        /// AFTraceSwitchLevel is checked within the respective TraceXXX methods.  It is useful for determining if
        /// a multi-trace operation is required to be performed.
        /// </remarks>
        public bool IsTraced(AFTraceSwitchLevel level)
        {
            // Unlike the TraceEvent overloads, this check is given the owning analysis or
            // template.
            return AFTrace.IsTraced(level, _analysisOrTemplate);
        }
        #endregion

        #region Properties

        /// <summary>
        /// The AFDatabase object of this AFTimeRule.
        /// </summary>
        public AFDatabase Database
        {
            [DebuggerStepThrough]
            get
            {
                // Without an analysis, the template must be set. With neither, reading
                // AnalysisTemplate.Database throws NullReferenceException.
                if (this.Analysis != null)
                {
                    return this.Analysis.Database;
                }
                else
                {
                    return this.AnalysisTemplate.Database;
                }
            }
        }

        /// <summary>
        /// The AFAnalysisTemplate object of this AFTimeRule.
        /// </summary>
        [Obsolete("Child TimeRules are not supported.")]
        [Browsable(false)]
        public AFAnalysisTemplate AnalysisTemplate
        {
            [DebuggerStepThrough]
            get
            {
                return _analysisOrTemplate as AFAnalysisTemplate;
            }
        }

        /// <summary>
        /// The AFAnalysis object of this AFTimeRule.
        /// </summary>
        [Obsolete("Child TimeRules are not supported.")]
        [Browsable(false)]
        public AFAnalysis Analysis
        {
            [DebuggerStepThrough]
            get
            {
                return _analysisOrTemplate as AFAnalysis;
            }
        }

        /// <summary>
        /// The parent AFTimeRule when item belongs to a parent 
        /// otherwise null.
        /// </summary>
        [Obsolete("Child TimeRules are not supported.")]
        [Browsable(false)]
        public AFTimeRule Parent
        {
            [DebuggerStepThrough]
            get
            {
                // Null when the parent object is not an AFTimeRule.
                return this.ParentObject as AFTimeRule;
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Adds an AFPlugIn.
        /// </summary>
        /// <param name="plugIn">The plug-in to be added as child to this collection.</param>
        /// <returns>The AFTimeRule added.</returns>
        [Obsolete("Child TimeRules are not supported.")]
        [Browsable(false)]
        public AFTimeRule Add(AFPlugIn plugIn)
        {
            // Null or deleted plug-ins are rejected before the identity check.
            AFObject.CheckNullOrDeleted("plugIn", plugIn);

            // Only time-rule plug-ins are accepted. The error message names the owning analysis,
            // else the template, else a fixed label.
            if (plugIn.Identity != AFIdentity.PlugInTimeRule)
            {
                string analysisStr = Analysis != null ? Analysis.FriendlyName(true, false) : AnalysisTemplate != null ? AnalysisTemplate.FriendlyName(true, false) : "AnalysisRules";
                throw new ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SETTING_ANALYSISRULEPLUGIN, analysisStr, plugIn));
            }

            // InitEventItems pairs with RaiseEventItems in the finally block, so collected change
            // events are raised even when checkout, creation or adding throws.
            bool anyRaised = InitEventItems();
            try
            {
                AFCollectionMode mode = AutoCheckOut(true, false);
                AFObject parent = (this.Analysis != null) ? (AFObject)this.Analysis : (AFObject)this.AnalysisTemplate;
                // The new rule is created under the same owner this collection holds, with the
                // analysis taking precedence.
                AFTimeRule newItem = plugIn.CreateTimeRuleInstance(parent, null);

                // A null result from the plug-in adds nothing and is returned to the caller as
                // null.
                if (newItem != null)
                {
                    AddItem(newItem, mode, null);
                }

                return newItem;
            }
            finally
            {
                RaiseEventItems(anyRaised);
            }
        }

        /// <summary>
        /// Swaps the two specified items, in memory only.
        /// </summary>
        /// <param name="firstIndex">The first index.</param>
        /// <param name="secondIndex">The second index.</param>
        [Obsolete("Child TimeRules are not supported.")]
        [Browsable(false)]
        public void Swap(int firstIndex, int secondIndex)
        {
            // Reorders the in-memory list only. Nothing here saves the new order.
            this.BaseSwap(firstIndex, secondIndex);
        }
        #endregion

        internal override AFTimeRule CreateLoadItem(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
        {
            // Loading children from service data is not supported, so any load path that reaches
            // here throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
