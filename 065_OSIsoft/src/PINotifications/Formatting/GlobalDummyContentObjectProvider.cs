/*
 * Supplies placeholder content objects for items that are missing, so formatting can still produce
 * output. GetSystem copies name, description and ID from the PISystem given to the constructor.
 * Every other object is built from Resources strings with an empty Guid and, for times,
 * AFTime.MinValue. The overloads taking additionalProperties start from the basic placeholder and
 * fill in Path or Description only when those names are requested. Attribute value methods echo
 * their input back as the value, marked neither bad nor questionable, and file methods return an
 * empty ContentFile.
 */
using OSIsoft.AF;
using OSIsoft.AF.PI;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AN;
using OSIsoft.AN.Notification;
using System;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Creates result dummy content for items that are missing.
    /// </summary>
    public class GlobalDummyContentObjectProvider : IContentObjectProvider
    {
        /// <summary>
        /// May be null; only GetSystem depends on it.
        /// </summary>
        private PISystem _system;

        public GlobalDummyContentObjectProvider(PISystem system)
        {
            _system = system;
        }

        #region Structure

        public ContentSystem GetSystem()
        {
            // Without a system there is nothing to copy, so the caller gets
            // ContentObjectNotFoundException with type name System rather than a placeholder.
            if (_system == null) { throw new ContentObjectNotFoundException("System"); }

            return new ContentSystem
            {
                Name = _system.Name,
                Description = _system.Description,
                Id = _system.ID
            };
        }

        public ContentDatabase GetDatabase()
        {
            return new ContentDatabase
            {
                Name = Resources.N_DatabaseName,
                Description = Resources.N_DatabaseDescription,
                Id = default(Guid)
            };
        }

        public ContentEventFrame GetEventFrame()
        {
            return new ContentEventFrame
            {
                Name = Resources.N_EventFrameName,
                StartTime = AFTime.MinValue,
                EndTime = AFTime.MinValue,
                Id = default(Guid),
                Severity = Resources.N_None
            };
        }

        public ContentNotificationRule GetNotificationRule()
        {
            return new ContentNotificationRule
            {
                Name = Resources.N_NotificationRuleName,
                Id = default(Guid),
                IsFromTemplate = false
            };
        }

        public ContenTargetElement GetTarget()
        {
            return new ContenTargetElement
            {
                Name = Resources.N_ElementName,
                Id = default(Guid)
            };
        }

        public ContentEventFrame GetEventFrame(string[] additionalProperties)
        {
            var ef = GetEventFrame();
            // Matching is exact and case-sensitive. Names other than Path and Description are
            // skipped, and each match only sets a field, so duplicates are harmless. A null array
            // throws when enumerated.
            foreach (var ap in additionalProperties)
            {
                switch (ap)
                {
                    case "Path":
                        ef.Path = Resources.N_EventFramePath;
                        break;
                    case "Description":
                        ef.Description = Resources.N_EventFrameDescription;
                        break;
                }
            }
            return ef;
        }

        public ContentNotificationRule GetNotificationRule(string[] additionalProperties)
        {
            // Same selection rule as the event frame overload, but using the notification rule's
            // Path and Description resources.
            var ef = GetNotificationRule();
            foreach (var ap in additionalProperties)
            {
                switch (ap)
                {
                    case "Path":
                        ef.Path = Resources.N_NotificationRulePath;
                        break;
                    case "Description":
                        ef.Description = Resources.N_NotificationRuleDescription;
                        break;
                }
            }
            return ef;
        }
        public ContenTargetElement GetTarget(string[] additionalProperties)
        {
            // Same selection rule again, filling in the target's Path and Description resources.
            var ele = GetTarget();
            foreach (var ap in additionalProperties)
            {
                switch (ap)
                {
                    case "Path":
                        ele.Path = Resources.N_TargetPath;
                        break;
                    case "Description":
                        ele.Description = Resources.N_TargetDescription;
                        break;
                }
            }
            return ele;
        }
        #endregion

        #region Attribute generation

        /// <summary>
        /// The path is ignored: every attribute request gets the same placeholder attribute, and
        /// GetTargetElementAttribute below returns an identical one.
        /// </summary>
        public ContentAttribute GetEventFrameAttribute(string path)
        {
            return new ContentAttribute()
            {
                Name = Resources.N_AttributeName,
                Id = default(Guid),
                Description = Resources.N_AttributeDescription,
                UomAbbrevation = Resources.N_UOM,
                Path = Resources.N_AttributePath
            };
        }

        public ContentValue GetEventFrameAttributeValue(string path)
        {
            // The requested path itself becomes the value, so formatted output shows the requested
            // path, such as |Temperature, in place of data.
            return new ContentValue()
            {
                Value = path,
                Timestamp = AFTime.MinValue,
                IsBad = false,
                IsQuestionable = false
            };
        }

        public ContentValue GetEventFrameAttributeValueByTrait(AFAttributeTrait trait)
        {
            // No path is given here, so the trait's own string form stands in as the value.
            return new ContentValue()
            {
                Value = trait.ToString(),
                Timestamp = AFTime.MinValue,
                IsBad = false,
                IsQuestionable = false
            };
        }

        /// <summary>
        /// Gives the same result as GetEventFrameAttributeValue; no start time is looked up.
        /// </summary>
        public ContentValue GetEventFrameAttributeValueAtStartTime(string path)
        {
            return new ContentValue()
            {
                Value = path,
                Timestamp = AFTime.MinValue,
                IsBad = false,
                IsQuestionable = false
            };
        }

        public ContentFile GetEventFrameAttributeFile(string path)
        {
            // An empty ContentFile with no properties set; the target-element file method below
            // does the same.
            return new ContentFile();
        }

        public ContentAttribute GetTargetElementAttribute(string path)
        {
            return new ContentAttribute()
            {
                Name = Resources.N_AttributeName,
                Id = default(Guid),
                Description = Resources.N_AttributeDescription,
                UomAbbrevation = Resources.N_UOM,
                Path = Resources.N_AttributePath
            };
        }

        /// <summary>
        /// Target-element values follow the event frame rules: the path is echoed as the value,
        /// with AFTime.MinValue as the timestamp.
        /// </summary>
        public ContentValue GetTargetElementAttributeValue(string path)
        {
            return new ContentValue()
            {
                Value = path,
                Timestamp = AFTime.MinValue,
                IsBad = false,
                IsQuestionable = false
            };
        }


        public ContentValue GetTargetElementAttributeValueAtStartTime(string path)
        {
            return new ContentValue()
            {
                Value = path,
                Timestamp = AFTime.MinValue,
                IsBad = false,
                IsQuestionable = false
            };
        }


        public ContentFile GetTargetElementAttributeFile(string path)
        {
            return new ContentFile();
        }
        #endregion
    }
}
