/*
 * Duck-typed view that lets a legacy initializer receive its owning AF plug-in.
 */
using OSIsoft.AF;

namespace OSIsoft.PINotifications.Formatting.Compatibility
{
    internal interface IPlugInInitialization
    {
        AFPlugIn PlugIn { get; set; }
    }
}
