/*
 * Plain data for an event frame or a template together with its attributes. Its identity is the
 * pair of Id and IsTemplate, which the context's change check and the selectors' list lookups rely
 * on.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.PINotifications.UI
{
    public class EventFrameViewModel
    {
        public EventFrameViewModel()
        {
            Attributes = new List<AttributeViewModel>();
        }

        public string Name { get; set; }
        public Guid Id { get; set; }
        public bool IsTemplate { get; set; }
        public List<AttributeViewModel> Attributes { get; set; }

        /// <summary>
        /// XOR of the two parts compared in Equals, so equal objects hash alike. Name and
        /// Attributes play no part.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode() ^ IsTemplate.GetHashCode();
        }

        /// <summary>
        /// Only Equals is overridden, not ==, so == between two instances still compares
        /// references.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as EventFrameViewModel;
            if (other == null)
            {
                return false;
            }

            return (IsTemplate == other.IsTemplate) &&
                Id == other.Id;
        }
    }
}
