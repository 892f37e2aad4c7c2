using System.Collections.Generic;

namespace OSIsoft.PINotifications.Formatting.UI
{
    /// <summary>
    /// One suggestion of an auto-complete list: the text shown, the text inserted, and the
    /// suggestions offered after it (null where there are none).
    /// </summary>
    public interface IAutoCompleteItem
    {
        string DisplayName { get; }

        string CompletionText { get; }

        IEnumerable<IAutoCompleteItem> ChildItems { get; }
    }

    /// <summary>
    /// A suggestion that knows the type of its value, and of the element its completion text
    /// names (such as "Values[]").
    /// </summary>
    public interface ITypedAutoCompleteItem : IAutoCompleteItem
    {
        string TypeName { get; }

        string CompletionTypeName { get; }
    }
}
