/*
 * Identifies one content item by Guid, integer property and optional persisted name. ToString
 * leaves the name out when it is null or empty.
 */
using System;

namespace OSIsoft.PINotifications.Formatting
{
    public class ContentEvaluationInfo
    {
        public Guid Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public int PropertyId { get; set; }

        public override string ToString()
        {
            if (string.IsNullOrEmpty(Name))
                return string.Format("Id:{0}, Property:{1}", Id, PropertyId);
            return string.Format("Id:{0}, Name:'{1}', Property:{2}", Id, Name, PropertyId);
        }
    }
}
