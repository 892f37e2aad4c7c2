using System;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Picks the editors of the e-mail channel that fit the installed notifications SDK: the
    /// channel editor and the global settings form.
    /// </summary>
    public interface ICompatibilityShim
    {
        Type GetEditorType();

        Type GetGlobalEditorType();
    }
}
