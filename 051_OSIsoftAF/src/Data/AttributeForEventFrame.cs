/*
 * Pairs an attribute with an optional event frame inside a single object field. It stores a bare
 * attribute when there is no frame, and a nested pair object when there is. The properties unpack
 * whichever form is stored, and equality compares the stored forms, so a bare attribute never
 * equals a pair, even for the same attribute.
 */
using System;

namespace OSIsoft.AF.Data
{
    internal struct AttributeForEventFrame : IAttributeContext, IEquatable<AttributeForEventFrame>
    {
        /// <summary>
        /// The constructor stores only an AFAttribute or an AttributeAndEventFrame here; the field
        /// is null in a default instance or when a null attribute is passed without a frame.
        /// </summary>
        readonly object _attributeOrEFandAttribute;

        public AttributeForEventFrame(Asset.AFAttribute attribute, EventFrame.AFEventFrame eventFrame)
        {
            // Without a frame only the attribute is stored, so no pair object is allocated.
            if (eventFrame == null)
            {
                _attributeOrEFandAttribute = attribute;
            }
            else
            {
                _attributeOrEFandAttribute = new AttributeAndEventFrame(attribute, eventFrame);
            }
        }

        public Asset.AFAttribute Attribute
        {
            get
            {
                Asset.AFAttribute attribute = _attributeOrEFandAttribute as Asset.AFAttribute;
                // If the field is not a bare attribute, it is either the pair or null, and casting
                // null yields null.
                if (attribute == null)
                {
                    AttributeAndEventFrame attributeAndEventFrame = (AttributeAndEventFrame)_attributeOrEFandAttribute;
                    if (attributeAndEventFrame == null)
                    {
                        return null;
                    }
                    attribute = attributeAndEventFrame.Attribute;
                }
                return attribute;
            }
        }

        public EventFrame.AFEventFrame EventFrame
        {
            get
            {
                AttributeAndEventFrame attributeAndEventFrame = _attributeOrEFandAttribute as AttributeAndEventFrame;
                return (attributeAndEventFrame == null ? null : attributeAndEventFrame.EventFrame);
            }
        }

        public bool Equals(AttributeForEventFrame other)
        {
            // A bare attribute is compared against the other instance's raw field, so it matches
            // only another bare attribute; a pair matches only another pair, by the rule in
            // AttributeAndEventFrame.Equals.
            Asset.AFAttribute attribute = _attributeOrEFandAttribute as Asset.AFAttribute;
            if (attribute != null)
            {
                return attribute.Equals(other._attributeOrEFandAttribute);
            }

            AttributeAndEventFrame attributeAndEventFrame = (AttributeAndEventFrame)_attributeOrEFandAttribute;
            if (attributeAndEventFrame == null)
            {
                return other._attributeOrEFandAttribute == null;
            }
            return attributeAndEventFrame.Equals(other._attributeOrEFandAttribute as AttributeAndEventFrame);
        }

        public override int GetHashCode()
        {
            return Attribute.GetHashCode();
        }

        sealed class AttributeAndEventFrame : IEquatable<AttributeAndEventFrame>
        {
            public readonly Asset.AFAttribute Attribute;
            public readonly EventFrame.AFEventFrame EventFrame;

            public AttributeAndEventFrame(Asset.AFAttribute attribute, EventFrame.AFEventFrame eventFrame)
            {
                Attribute = attribute;
                EventFrame = eventFrame;
            }

            /// <summary>
            /// Two pairs are equal when their attributes are equal and their frames share both
            /// start and end times, so distinct frames covering the same span compare equal.
            /// </summary>
            public bool Equals(AttributeAndEventFrame other)
            {
                if (other == null)
                {
                    return false;
                }
                return Attribute.Equals(other.Attribute)
                    && EventFrame.StartTime.Equals(other.EventFrame.StartTime)
                    && EventFrame.EndTime.Equals(other.EventFrame.EndTime);
            }
        }
    }
}
