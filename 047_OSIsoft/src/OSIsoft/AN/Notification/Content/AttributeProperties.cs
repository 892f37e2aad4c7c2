/*
 * Numbers the attribute properties that content can refer to, in ranges: 0–2 for shared object
 * fields, 1000s for paths, and 3000s for value, file and link data.
 */
namespace OSIsoft.AN.Notification.Content
{
    internal enum AttributeProperties
    {
        Name = 0,
        ID = 1,
        Description = 2,
        Path = 1000,
        FullPath = 1001,
        ValueAtStartTime = 3000,
        UOM = 3001,
        TimeStampAtStartTime = 3002,
        IsBadValueAtStartTime = 3003,
        IsQuestionableValueAtStartTime = 3004,
        ValueAtEvaluationTime = 3005,
        TimeStampAtEvaluationTime = 3006,
        IsBadValueAtEvaluationTime = 3007,
        IsQuestionableValueAtEvaluationTime = 3008,
        File = 3009,
        FileName = 3010,
        FileAuthor = 3011,
        EmbeddedImage = 3012,
        /// <summary>
        /// DisplayName, Hyperlink and URL are 3013–3015 here, while LinkProperties numbers the same
        /// names 0–2.
        /// </summary>
        DisplayName = 3013,
        Hyperlink = 3014,
        URL = 3015
    }
}
