/*
 * Duck-typed view of a legacy configuration manager that exposes its editor type.
 */
using System;

namespace OSIsoft.PINotifications.Formatting.Compatibility
{
    internal interface ILegacyMessageConfigurationManager
    {
        Type GetEditorType();
    }
}
