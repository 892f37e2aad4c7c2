/*
 * Copies the content type id, name, display name and property from an IAddContent when it is
 * built. The private setters mean later changes to the source object are not reflected in these
 * event arguments.
 */
using System;

namespace OSIsoft.PINotifications.UI
{
    public class InsertContentEventArgs : EventArgs
    {
        public InsertContentEventArgs(IAddContent contentPropertyViewModel)
        {
            Id = contentPropertyViewModel.ContentTypeId;
            Name = contentPropertyViewModel.ContentName;
            DisplayName = contentPropertyViewModel.ContentDisplayName;
            Property = contentPropertyViewModel.Property;
        }

        public Guid Id { get; private set; }
        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public int Property { get; private set; }
    }
}
