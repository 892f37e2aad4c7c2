/*
 * Enumerates the content properties available for a target element. Name, ID and Description take
 * 0–2 and the two path forms take 1000 and 1001, the same numbers used for these properties in the
 * attribute and template enums. Each member's ContentEditorProperty supplies its editor
 * placeholder and description.
 */
using System.IO;

namespace OSIsoft.AN.Notification.Content
{
    public enum ElementProperties
    {
        [ContentEditorProperty(Name = "$(Content Name)", Description = "Name of the target element")]
        Name,
        [ContentEditorProperty(Name = "$(Content ID)", Description = "Unique GUID of the target element")]
        ID,
        [ContentEditorProperty(Name = "$(Content Description)", Description = "Description of the target element")]
        Description,
        [ContentEditorProperty(Name = "$(Content Path)", Description = "Target element path, displayed relative to unit ($path)", LocalizeName = false,StringDisplayFormat ="%{0}%")]
        Path = 1000,
        [ContentEditorProperty(Name = "$(Content FullPath)", Description = "Target element path, displayed without leading slashes ($fullpath)", LocalizeName = false)]
        FullPath = 1001,
    }

}
