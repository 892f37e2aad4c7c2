/*
 * Builds the next context for an attribute by choosing its event frame. It uses the attribute's
 * own element when that element is a frame, and otherwise the frame inherited from the existing
 * context.
 */
using System;

namespace OSIsoft.AF.Data
{
    internal sealed class AttributeForEventFrameContextCreator : IAttributeContextCreator<AttributeForEventFrame>
    {
        AttributeForEventFrameContextCreator()
        {
        }

        AttributeForEventFrame IAttributeContextCreator<AttributeForEventFrame>.CreateContext(AttributeForEventFrame existingContext, Asset.AFAttribute attribute)
        {
          var newLocation = (attribute?.Element as EventFrame.AFEventFrame);
            if (newLocation != null)
            {
                return new AttributeForEventFrame(attribute, newLocation);
            }

            var eventFrame = existingContext.EventFrame;

            if (eventFrame != null)
            {
                Asset.AFAttribute checkedAttribute = null;
                // With an inherited frame, the attribute is rechecked at the frame's end time. A
                // true result must supply a replacement attribute, or the method throws; a null
                // attribute skips the check.
                if (attribute?.CheckQueryDate(eventFrame.EndTime, out checkedAttribute) == true)
                {
                    if (checkedAttribute == null)
                    {
                        throw new ArgumentOutOfRangeException("EndTime");
                    }

                    return new AttributeForEventFrame(checkedAttribute, eventFrame);
                }
            }

            // Also reached when there is no frame at all, which gives a context holding only the
            // attribute.
            return new AttributeForEventFrame(attribute, eventFrame);
        }

        public static AttributeForEventFrameContextCreator Instance { get; } = new AttributeForEventFrameContextCreator();
    }
}
