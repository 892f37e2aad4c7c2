/*
 * Describes dropped content by ID, integer property, name and display name.
 */
using System;

namespace OSIsoft.PINotifications.Formatting
{
    public interface IDropContentData
    {
        Guid Id { get; set; }

        int Property { get; set; }

        string Name { get; set; }

        string DisplayName { get; set; }
    }
}
