using System;
using System.Linq;
using OSIsoft.AF.Time;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Event frame fields handed to content handlers; fields not requested by name may be unset.
    /// </summary>
    class ContentEventFrame
    {
        ///<summary>
        /// Name of the event frame
        /// </summary>
        public string Name { get; set; }
        
        ///<summary>
        /// GUID ID of the event frame
        /// </summary>
        public Guid Id { get; set; }
        
        ///<summary>
        /// Description of the event frame
        /// </summary>
        public string Description { get; set; }
        
        ///<summary>
        /// Path of the event frame
        /// </summary>
        public string Path { get; set; }
        
        ///<summary>
        /// Start time of the event frame
        /// </summary>
        public AFTime StartTime { get; set; }

        /// <summary>
        /// End time of the event frame
        /// </summary>
        public AFTime EndTime { get; set; }

        ///<summary>
        /// Severity of the event frame
        /// </summary>
        public string Severity { get; set; }
    }

    class ContentNotificationRule
    {
        ///<summary>
        /// Name of the notification rule
        /// </summary>
        public string Name { get; set; }

        ///<summary>
        /// Id of the notification rule
        /// </summary>
        public Guid Id { get; set; }

        ///<summary>
        /// Description of the notification rule
        /// </summary>
        public string Description { get; set; }

        ///<summary>
        /// Path of the notification rule
        /// </summary>
        public string Path { get; set; }

        ///<summary>
        /// True if the notification rule is created from a template, else false
        /// </summary>
        public bool IsFromTemplate { get; set; }
    }

    class ContentSystem
    {
        ///<summary>
        /// Name of the system
        /// </summary>
        public string Name { get; set; }

        ///<summary>
        /// Id of the system
        /// </summary>
        public Guid Id { get; set; }

        ///<summary>
        /// Description of the system
        /// </summary>
        public string Description { get; set; }
    }

    class ContentDatabase
    {
        ///<summary>
        /// Name of the database
        /// </summary>
        public string Name { get; set; }

        ///<summary>
        /// Id of the database
        /// </summary>
        public Guid Id { get; set; }

        ///<summary>
        /// Description of the database
        /// </summary>
        public string Description { get; set; }
    }

    class ContenTargetElement
    {
        ///<summary>
        /// Name of the target element
        /// </summary>
        public string Name { get; set; }

        ///<summary>
        /// Id of the target element
        /// </summary>
        public Guid Id { get; set; }

        ///<summary>
        /// Description of the target element
        /// </summary>
        public string Description { get; set; }

        ///<summary>
        /// Path of the target element
        /// </summary>
        public string Path { get; set; }

        ///<summary>
        /// Full path of the target element
        /// </summary>
        public string FullPath { get; set; }
    }

    class ContentAttribute
    {
        ///<summary>
        /// Name of the attribute
        /// </summary>
        public string Name { get; set; }

        ///<summary>
        /// Description of the attribute
        /// </summary>
        public string Description { get; set; }

        ///<summary>
        /// Display digits of the attribute. This is the maximum number of digits to the right of the decimal point to which
        /// the value is to be rounded.
        /// </summary>
        public int? DisplayDigits { get; set; }

        ///<summary>
        /// UOM abbreviation of the attribute
        /// </summary>
        public string UomAbbrevation { get; set; }

        ///<summary>
        /// Id of the attribute
        /// </summary>
        public Guid Id { get; set; }

        ///<summary>
        /// Path of the attribute
        /// </summary>
        public string Path { get; set; }

        ///<summary>
        /// Full path of the attribute
        /// </summary>
        public string FullPath { get; set; }
    }

    /// <summary>
    /// An attribute value with its timestamp and quality flags at one point in time.
    /// </summary>
    class ContentValue
    {
        ///<summary>
        /// Display digits of the value. This is the maximum number of digits to the right of the decimal point to which
        /// the value is to be rounded.
        /// </summary>
        public int? DisplayDigits { get; set; }

        ///<summary>
        /// The value of the attribute
        /// </summary>
        public object Value { get; set; }

        ///<summary>
        /// Timestamp of the value
        /// </summary>
        public AFTime Timestamp { get; set; }

        ///<summary>
        /// Whether the value is bad
        /// </summary>
        public bool IsBad { get; set; }

        ///<summary>
        /// Whether the value is questionable
        /// </summary>
        public bool IsQuestionable { get; set; }
    }

    /// <summary>
    /// A file attachment whose bytes are read only when Content.Value is first used.
    /// </summary>
    internal class ContentFile
    {
        /// <summary>
        /// Name of the file attachment. This should include the full file name including the extension.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Author of the file attachment
        /// </summary>
        public string FileAuthor { get; set; }

        /// <summary>
        /// Whether the content is a picture
        /// </summary>
        public bool IsImageType { get; set; }

        /// <summary>
        /// Content of the file, loaded on first use.
        /// </summary>
        public Lazy<byte[]> Content { get; set; }
    }

    /// <summary>
    /// A hyperlink given to the formatter as a target plus the text to show.
    /// </summary>
    internal class ContentLink
    {
        /// <summary>
        /// The string representation of the Link
        /// </summary>
        public string Link { get; set; }
        
        /// <summary>
        /// The display value of the link.
        /// </summary>
        public string DisplayName { get; set; }
    }
}
