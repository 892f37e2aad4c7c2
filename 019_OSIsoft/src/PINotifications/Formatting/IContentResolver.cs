using System.Collections.Generic;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// This interface will provides onvoking uniform calls on content handler and apply type cast so that the output your seeing is a formatted string instead of object
    /// </summary>
    public interface IContentResolver
    {
        /// <summary>
        /// Context properties that might help to resolve the notificaiton content
        /// </summary>
        IReadOnlyDictionary<string, object> ContextProperties { get; }
        /// <summary>
        /// Gets the contextualized output after cnovking the handler
        /// </summary>
        /// <param name="evaluationInfo"></param>
        /// <returns></returns>
        ContextualizedValue GetResult(ContentEvaluationInfo evaluationInfo);
    }
}
