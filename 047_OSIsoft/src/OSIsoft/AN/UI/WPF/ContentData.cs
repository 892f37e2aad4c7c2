/*
 * Describes one selectable piece of content by Id, Property and Name, which UpdateContents copies
 * into an inline element, plus display and link details. Equality compares Id, Property, Name and
 * DisplayName, and ignores IsLinkType and LinkData.
 */
using System;

namespace OSIsoft.AN.UI.WPF
{
    public class ContentData : IEquatable<ContentData>
    {
        public ContentData()
        {
            this.IsLinkType = false;
        }
        public bool IsLinkType { get; set; }

        public Guid Id { get; set; }

        public int Property { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public LinkContentData LinkData { get; set; }

        public bool Equals(ContentData other)
        {
            if (other == null)
            {
                return false;
            }
            return this.Id == other.Id && this.Property == other.Property && this.Name == other.Name && this.DisplayName == other.DisplayName;
        }
    }
}
