/*
 * Treats two ContentEvaluationInfo values as equal when Id, PropertyId and Name all match,
 * counting a null Name the same as an empty one. The hash is built from the same three values, so
 * equal values always hash alike.
 */
using System.Collections.Generic;
using OSIsoft.PINotifications.Internal;

namespace OSIsoft.PINotifications.Formatting.Content
{
    internal class ContentEvaluationInfoComparer : IEqualityComparer<ContentEvaluationInfo>
    {
        private ContentEvaluationInfoComparer()
        {
        }

        public static ContentEvaluationInfoComparer Instance { get; } = new ContentEvaluationInfoComparer();

        public bool Equals(ContentEvaluationInfo x, ContentEvaluationInfo y)
        {
            if (x == y)
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            return x.Id == y.Id &&
                x.PropertyId == y.PropertyId &&
                (x.Name ?? string.Empty) == (y.Name ?? string.Empty);
        }

        public int GetHashCode(ContentEvaluationInfo obj)
        {
            if (obj == null)
            {
                return 0;
            }

            // Name is normalized exactly as in Equals, so a null Name and an empty Name give the
            // same hash.
            return HashHelper.GetHashCode(obj.Id, obj.PropertyId, obj.Name ?? string.Empty);
        }
    }
}
