/*
 * Enumerates the content properties available for a target template. Name, ID and Description take
 * 0–2, and Path and FullPath take 1000 and 1001, matching the numbering in ElementProperties and
 * AttributeProperties. Each member's ContentEditorProperty supplies its editor placeholder and
 * description.
 */
using System.ComponentModel;

namespace OSIsoft.AN.Notification.Content
{
    public enum ElementTemplateProperties
    {
        [ContentEditorProperty(Name = "$(Content Name)", Description = "Name of the target template")]
        Name,
        [ContentEditorProperty(Name = "$(Content ID)", Description = "Unique GUID of the target template")]
        ID,
        [ContentEditorProperty(Name = "$(Content Description)", Description = "Description of the target template")]
        Description,
        [ContentEditorProperty(Name = "$(Content Path)", Description = "Target template path, displayed relative to unit ($path)", LocalizeName = false,StringDisplayFormat ="%{0}%")]
        Path = 1000,
        [ContentEditorProperty(Name = "$(Content FullPath)", Description = "Target template path, displayed without leading slashes ($fullpath)", LocalizeName = false)]
        FullPath = 1001,
    }
}
