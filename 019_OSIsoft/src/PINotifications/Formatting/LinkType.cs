using System;
using System.IO;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Variable Types for Link Types in Link Control
    /// </summary>
    public static class LinkType
    {
        /// <summary>
        /// Represents File Type Link
        /// </summary>
        public const string File = "File";
        /// <summary>
        /// Represents Web Link
        /// </summary>
        public const string Web = "Web";
        /// <summary>
        /// Represents PI Coresight Link
        /// </summary>
        public const string PICoresight = "PI Coresight";
    }
}
