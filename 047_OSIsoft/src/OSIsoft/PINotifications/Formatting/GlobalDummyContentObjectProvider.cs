/*
 * Builds placeholder content objects for formatting, filled from localized resource strings with
 * Guid.Empty IDs and AFTime.MinValue times, so callers get the usual shape of content data without
 * reading a real database, event frame, rule or element. Only GetSystem reads stored state, the PI
 * system given to the constructor. The overloads that take extra property names start from the
 * matching base getter and fill in only the names they recognise. The value getters echo the
 * requested path or trait back as the value, and the file getters return empty content.
 */
using System;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using AN = OSIsoft.AN;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// The global content object provider only provides a syntetic data model.
    /// It is meant to be used to provide fields in the content data model that can be used
    /// for all PI systems, etc.
    /// </summary>
    internal class GlobalDummyContentObjectProvider : IContentObjectProvider
    {
        /// <summary>
        /// May be null; only GetSystem depends on it.
        /// </summary>
        private PISystem _system;

        public GlobalDummyContentObjectProvider(PISystem system)
        {
            _system = system;
        }

        /// <summary>
        /// Throws ContentObjectNotFoundException when no PI system was given, instead of returning
        /// placeholder text; this is the only getter that can fail.
        /// </summary>
        public ContentSystem GetSystem()
        {
            if (_system == null)
            {
                throw new ContentObjectNotFoundException("System");
            }
            return new ContentSystem
                           {
                               Name = _system.Name,
                               Description = _system.Description,
                               Id = _system.ID
                           };
        }

        /// <summary>
        /// A new object is built on each call, so callers may change what they get without
        /// affecting later calls.
        /// </summary>
        public ContentDatabase GetDatabase()
        {
            return new ContentDatabase
                           {
                               Name = AN.Resources.N_DatabaseName,
                               Description = AN.Resources.N_DatabaseDescription,
                               Id = Guid.Empty
                           };
        }

        /// <summary>
        /// Start and end are both AFTime.MinValue, so any duration derived from them is zero.
        /// </summary>
        public ContentEventFrame GetEventFrame()
        {
            return new ContentEventFrame
                           {
                               Name = AN.Resources.N_EventFrameName,
                               StartTime = AFTime.MinValue,
                               EndTime = AFTime.MinValue,
                               Id = Guid.Empty,
                               Severity = AN.Resources.N_None
                           };
        }

        public ContentNotificationRule GetNotificationRule()
        {
            return new ContentNotificationRule
                           {
                               Name = AN.Resources.N_NotificationRuleName,
                               Id = Guid.Empty,
                               IsFromTemplate = false
                           };
        }

        public ContenTargetElement GetTarget()
        {
            return new ContenTargetElement
                           {
                               Name = AN.Resources.N_ElementName,
                               Id = Guid.Empty
                           };
        }

        /// <summary>
        /// Recognises only "Path" and "Description"; other names are ignored, and repeats just set
        /// the same value again. The array must not be null, as it is enumerated directly.
        /// </summary>
        public ContentEventFrame GetEventFrame(string[] additionalProperties)
        {
            ContentEventFrame cof = GetEventFrame();
            foreach (var prop in additionalProperties)
            {
                switch (prop)
                {
                    case "Path":
                        cof.Path = AN.Resources.N_EventFramePath;
                        break;
                    case "Description":
                        cof.Description = AN.Resources.N_EventFrameDescription;
                        break;
                }
            }
            return cof;
        }

        /// <summary>
        /// Same rules as the event frame overload: only "Path" and "Description" are filled in, and
        /// other names are ignored.
        /// </summary>
        public ContentNotificationRule GetNotificationRule(string[] additionalProperties)
        {
            ContentNotificationRule cof = GetNotificationRule();
            foreach (var prop in additionalProperties)
            {
                switch (prop)
                {
                    case "Path":
                        cof.Path = AN.Resources.N_NotificationRulePath;
                        break;
                    case "Description":
                        cof.Description = AN.Resources.N_NotificationRuleDescription;
                        break;
                }
            }
            return cof;
        }

        /// <summary>
        /// Unlike the event frame and rule overloads, this one also accepts "FullPath".
        /// </summary>
        public ContenTargetElement GetTarget(string[] additionalProperties)
        {
            ContenTargetElement cof = GetTarget();
            foreach (var prop in additionalProperties)
            {
                switch (prop)
                {
                    case "Path":
                        cof.Path = AN.Resources.N_TargetPath;
                        break;
                    case "FullPath":
                        cof.FullPath = AN.Resources.N_TargetFullPath;
                        break;
                    case "Description":
                        cof.Description = AN.Resources.N_TargetDescription;
                        break;
                }
            }
            return cof;
        }

        /// <summary>
        /// The path argument is ignored; every attribute gets the same placeholder name, units and
        /// path.
        /// </summary>
        public ContentAttribute GetEventFrameAttribute(string path)
        {
            return new ContentAttribute
                           {
                               Name = AN.Resources.N_AttributeName,
                               Id = Guid.Empty,
                               Description = AN.Resources.N_AttributeDescription,
                               UomAbbrevation = AN.Resources.N_UOM,
                               Path = AN.Resources.N_AttributePath
                           };
        }

        /// <summary>
        /// Returns the requested path itself as the value, flagged neither bad nor questionable, so
        /// a preview shows which attribute a field refers to.
        /// </summary>
        public ContentValue GetEventFrameAttributeValue(string path)
        {
            return new ContentValue { Value = path, Timestamp = AFTime.MinValue, IsBad = false, IsQuestionable = false };
        }

        /// <summary>
        /// The trait is shown through its ToString text in place of a value.
        /// </summary>
        public ContentValue GetEventFrameAttributeValueByTrait(AFAttributeTrait trait)
        {
            return new ContentValue { Value = trait.ToString(), Timestamp = AFTime.MinValue, IsBad = false, IsQuestionable = false };
        }

        public ContentValue GetEventFrameAttributeValueAtStartTime(string path)
        {
            return new ContentValue { Value = path, Timestamp = AFTime.MinValue, IsBad = false, IsQuestionable = false };
        }

        /// <summary>
        /// Every file request yields AFFileHelper.Empty, whatever the path.
        /// </summary>
        public ContentFile GetEventFrameAttributeFile(string path)
        {
            return new ContentFile
            {
               Content = AFFileHelper.Empty
            };
        }

        /// <summary>
        /// Same placeholder as GetEventFrameAttribute, plus FullPath, which that method leaves
        /// unset.
        /// </summary>
        public ContentAttribute GetTargetElementAttribute(string path)
        {
            return new ContentAttribute
                {
                    Name = AN.Resources.N_AttributeName,
                    Id = Guid.Empty,
                    Description = AN.Resources.N_AttributeDescription,
                    UomAbbrevation = AN.Resources.N_UOM,
                    Path = AN.Resources.N_AttributePath,
                    FullPath = AN.Resources.N_AttributeFullPath
                };
        }

        public ContentValue GetTargetElementAttributeValue(string path)
        {
            return new ContentValue { Value = path, Timestamp = AFTime.MinValue, IsBad = false, IsQuestionable = false }; 
        }

        public ContentValue GetTargetElementAttributeValueAtStartTime(string path)
        {
            return new ContentValue { Value = path, Timestamp = AFTime.MinValue, IsBad = false, IsQuestionable = false };
        }

        public ContentFile GetTargetElementAttributeFile(string path)
        {
            return new ContentFile
            {
                Content = AFFileHelper.Empty
            };
        }
    }

    /// <summary>
    /// Plain holder of runtime values for one notification message; its setters accept any value,
    /// so EscalationLevel has no enforced range.
    /// </summary>
    public class NotificationRuntimeInfo
    {
        public int EscalationLevel { get; set; }
        public AFTime TriggerTime { get; set; }
        public AFTime EvaluationTime { get; set; }
        public bool IsCloseMessage { get; set; }
    }
}
