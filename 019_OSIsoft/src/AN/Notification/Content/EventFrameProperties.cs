/*
 * Enumerates the content properties available for the triggering event frame, each tagged with its
 * editor placeholder and description. It shares 0–2 and Path at 1000 with the other content enums
 * but has no FullPath. It adds explicitly numbered time, severity and trigger members from 2001 to
 * 2006.
 */
using System.IO;

namespace OSIsoft.AN.Notification.Content
{
    public enum EventFrameProperties
    {
        [ContentEditorProperty(Name = "$(Content Name)", Description = "Name of EventFrame")]
        Name,
        [ContentEditorProperty(Name = "$(Content ID)", Description = "Unique GUID of EventFrame")]
        ID,
        [ContentEditorProperty(Name = "$(Content Description)", Description = "Description of EventFrame")]
        Description,
        [ContentEditorProperty(Name = "$(Content Path)", Description = "EventFrame path", LocalizeName = false,StringDisplayFormat ="%{0}%")]
        Path = 1000,
        /// <summary>
        /// No member takes 2000; this block begins at 2001 and every member in it is numbered
        /// explicitly.
        /// </summary>
        [ContentEditorProperty(Name = "$(Content StartTime)", Description = "EventFrame start time")]
        StartTime = 2001,
        [ContentEditorProperty(Name = "$(Content EndTime)", Description = "EventFrame End timestamp")]
        EndTime = 2002,
        /// <summary>
        /// TriggerTime turns LocalizeName off but sets no StringDisplayFormat, unlike Path.
        /// </summary>
        [ContentEditorProperty(Name = "$(Content TriggerTime)", Description = " Time at which notification rule start condition is met", LocalizeName = false)]
        TriggerTime = 2003,
        [ContentEditorProperty(Name = "$(Content Severity)", Description = "EventFrame severity")]
        Severity = 2004,
        [ContentEditorProperty(Name = "$(Content TriggerName)", Description = "Name of the attribute, analysis, analysis template, extended property or event frame attribute template that triggered the notification rule")]
        TriggerName = 2005,
        [ContentEditorProperty(Name = "$(Content ExpressionFormula)", Description = "Expression that triggered notification rule. Only valid if the notification instance is created due to an expression trigger")]
        TriggerExpression = 2006,
    }
}
