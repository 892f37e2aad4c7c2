using System;
using System.Collections.Generic;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AN.Notification
{
    /// <summary>
    /// Resolves one content item for an evaluation, either as formatted text or as the raw object.
    /// </summary>
    public interface IANContentResolver
    {
        /// <summary>
        /// Dictionary of additional context property available through <see cref="GetFormattedResult"/> and <see cref="GetRawResult"/> 
        /// </summary>
        IReadOnlyDictionary<String, object> ContextProperties { get; }

        /// <summary>
        /// Format settings apply only to the text result; the raw result ignores them.
        /// </summary>
        string GetFormattedResult(ContentEvaluationInfo evaluationInfo, ANFormatSettings formatSettings);
        object GetRawResult(ContentEvaluationInfo evaluationInfo);

    }
}
