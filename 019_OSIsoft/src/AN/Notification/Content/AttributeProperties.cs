/*
 * Enumerates the content properties that can be requested for a target element attribute. Each
 * member carries a ContentEditorProperty with its editor placeholder name and description. Values
 * fall in numbered blocks: 0–2 for identity fields, 1000–1001 for paths, and a 3000 block for
 * values, timestamps, quality flags, files and links. A member is identified by its integer value,
 * and content properties elsewhere are passed around as int (for example
 * IContentHandler.GetResult).
 */
using System.IO;

namespace OSIsoft.AN.Notification.Content
{
    public enum AttributeProperties
    {
        /// <summary>
        /// Name, ID and Description take 0, 1 and 2, the same order as ObjectProperties.
        /// </summary>
        [ContentEditorProperty(Name = "$(Content Name)", Description = "Name of the target element attribute.")]
        Name,
        [ContentEditorProperty(Name = "$(Content ID)", Description = "Unique GUID of the target element attribute.")]
        ID,
        [ContentEditorProperty(Name = "$(Content Description)", Description = "Description of the target element attribute.")]
        Description,// only description of the attribute
        /// <summary>
        /// Path and FullPath turn LocalizeName off, and only Path sets a StringDisplayFormat.
        /// </summary>
        [ContentEditorProperty(Name = "$(Content Path)", Description = "Target attribute path, displayed relative to target element ($path)", LocalizeName = false,StringDisplayFormat ="%{0}%")]
        Path = 1000,
        [ContentEditorProperty(Name = "$(Content FullPath)", Description = "Target attribute path, displayed without leading slashes ($fullpath)", LocalizeName = false)]
        FullPath = 1001,
        [ContentEditorProperty(Name = "$(Content EvaluationValue)", Description = "Content value of target attribute at the start of the triggered eventframe")]
        ValueAtStartTime = 3000,
        [ContentEditorProperty(Name = "$(Content UnitOfMeasure)", Description = "Content value of target attribute's UOM")]
        UOM,
        [ContentEditorProperty(Name = "$(Content EvaluationTimestamp)", Description = "Timestamp of value displayed for target attribute at the start of the triggered eventframe")]
        TimeStampAtStartTime,
        [ContentEditorProperty(Name = "$(Content IsBadValue)", Description = "IsBadValue, boolean value for the target attribute at the start of the triggered eventframe")]
        IsBadValueAtStartTime,
        [ContentEditorProperty(Name = "$(Content IsQuestionableValue)", Description = "IsQuestionableValue, boolean value for the target attribute at the start of the triggered eventframe.")]
        IsQuestionableValueAtStartTime,
        [ContentEditorProperty(Name = "$(Content ValueAtEvaluationTime)", Description = "Value of target attribute at the time of evaluation")]
        ValueAtEvaluationTime,
        [ContentEditorProperty(Name = "$(Content TimestampAtEvaluationTime)", Description = "Timestamp of the evaluated target attribute at the time of evaluation")]
        TimeStampAtEvaluationTime,
        [ContentEditorProperty(Name = "$(Content IsBadValueAtEvaluationTime)", Description = "IsBadValue, boolean value for the target attribute at the time of evaluation")]
        IsBadValueAtEvaluationTime,
        [ContentEditorProperty(Name = "$(Content IsQuestionableValueAtEvaluationTime)", Description = "IsQuestionableValue, boolean value for the target attribute at the time of evaluation.")]
        IsQuestionableValueAtEvaluationTime,
        [ContentEditorProperty(Name = "$(Content File)", Description = "Content of the target attribute")]
        File,
        [ContentEditorProperty(Name = "$(Content FileName)", Description = "File name of the target attribute")]
        FileName,
        [ContentEditorProperty(Name = "$(Content Author)", Description = "Author of the target attribute content")]
        FileAuthor,
        [ContentEditorProperty(Name = "$(Content EmbeddedImage)", Description = "Content of the target attribute as an inline image")]
        EmbeddedImage,
        [ContentEditorProperty(Name = "$(Content DisplayName)", Description = "Template for Coresight link display name to open symbol of target attribute")]
        DisplayName,
        [ContentEditorProperty(Name = "$(Content Hyperlink)", Description = "Template for Coresight link that opens symbol of target attribute")]
        Hyperlink,
        /// <summary>
        /// URL is pinned to 3015, which equals its implicit position. Inserting a member anywhere
        /// before it in the 3000 block would push Hyperlink to 3015 as well, and C# accepts the
        /// duplicate value silently.
        /// </summary>
        [ContentEditorProperty(Name = "$(Content URL)", Description = "Template for Coresight URL to open symbol of target attribute")]
        URL = 3015

    }
}
