/*
 * Extension helpers for AF event frames produced by an analysis: they select child frames that
 * belong to the same analysis, prepare frames for publishing or closing (end time, annotation,
 * name, captured values), tag frames with extended properties, and delete frames in batches. Most
 * walks recurse through the frame hierarchy, and only children whose Analysis has the same ID as
 * the parent's are followed. For publishing, frames are made permanent first, then any pending
 * rule work is finalized, then names are resolved, and values are captured last, since capture
 * only happens on closed frames that have not captured yet. Closing yields every frame it changed
 * so the caller can check them in together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using NLog;

namespace OSIsoft.AN
{
    internal static class ANEventFrameHelper
    {
        /// <summary>
        /// %Analysis% %STARTTIME:yyyy-MM-dd HH:mm:ss.fff%
        /// </summary>
        internal const string DefaultNamingPattern = "%ANALYSIS% %STARTTIME:yyyy-MM-dd HH:mm:ss.fff%";
        /// <summary>
        /// Name given to every annotation created by AddAFAnnotation.
        /// </summary>
        internal const string AnalysisServiceAnnotation = "Analysis Service";
        /// <summary>
        /// Index of the child rule that GetResolvedScalarOutputs reads as the scalar rule.
        /// </summary>
        private const int PERuleIndex = 0;

        /// <summary>
        /// Holds string values for the StatusInAnalysisService extended property.
        /// </summary>
        public struct StatusInAnalysisValues
        {
            public static readonly string Reconciling = "Reconciling";
        }

        /// <summary>
        /// The enum member's name, through ToString(), is the key used in ExtendedProperties.
        /// </summary>
        public enum ExtendedPropertyType
        {
            StatusInAnalysisService
        }

        public static IEnumerable<AFEventFrame> ChildEventFramesFromSameAnalysis(this AFEventFrame eventFrame)
        {
            // Returns every non-deleted child from the same analysis, because DefaultFilter
            // accepts all of them.
            return ChildEventFramesFromSameAnalysis(eventFrame, DefaultFilter);
        }

        public static AFEventFrame GetOldestChildExcludingRC(this AFEventFrame eventFrame)
        {
            // Returns null when no qualifying child exists; otherwise it returns the child with
            // the earliest start time.
            return ChildEventFramesFromSameAnalysisNoRC(eventFrame).OrderBy(ef => ef.StartTime).FirstOrDefault();
        }

        public static bool HasChildEventFramesExcludingRC(this AFEventFrame eventFrame)
        {
            return ChildEventFramesFromSameAnalysisNoRC(eventFrame).Any();
        }

        public static IEnumerable<AFEventFrame> ChildEventFramesFromSameAnalysisNoRC(this AFEventFrame eventFrame)
        {
            // Keeps open children and closed children that did not end exactly at this frame's
            // start; a child with start 09:00 and end 10:00 under a parent starting at 10:00 is
            // dropped, which is the condition IsRootCause tests from the child's side.
            Func<AFEventFrame, bool> filter = child => child.IsOpen() || child.EndTime != eventFrame.StartTime;
            return ChildEventFramesFromSameAnalysis(eventFrame, filter);
        }

        /// <summary>
        /// Lazy iterator: nothing is read until the result is enumerated. A parent with no Analysis
        /// yields nothing, even if it has children.
        /// </summary>
        private static IEnumerable<AFEventFrame> ChildEventFramesFromSameAnalysis(AFEventFrame eventFrame, Func<AFEventFrame, bool> filter)
        {
            var analysis = eventFrame.Analysis;
            if (analysis != null && eventFrame.HasChildEventFrames)
            {
                foreach (AFEventFrame childEF in eventFrame.EventFrames.Where(ef => !ef.IsDeleted))
                {
                    if (childEF.Analysis != null
                        && childEF.Analysis.ID == analysis.ID
                        && filter(childEF))
                    {
                        yield return childEF;
                    }
                }
            }
        }

        /// <summary>
        /// Severity is left unchanged when no qualifying child exists; the guard also keeps First()
        /// from throwing on an empty sequence.
        /// </summary>
        public static void AdjustSeverityToMaxOfChildEventFrames(this AFEventFrame eventFrame)
        {
            if (eventFrame.HasChildEventFramesExcludingRC())
            {
                // Picks the child severity with the highest enum value and copies it to the
                // parent.
                eventFrame.Severity = eventFrame.ChildEventFramesFromSameAnalysisNoRC()
                    .Where(ef => !ef.IsDeleted)
                    .OrderByDescending(ef => ef.Severity)
                    .First()
                    .Severity;
            }
        }


        /// <summary>
        /// Two frames match only if they share template and severity, have the same analysis when
        /// both have one, and agree on the start trigger name and expression attributes.
        /// </summary>
        public static bool IsFromTheSameTrigger(this AFEventFrame eventFrame1, AFEventFrame eventFrame2)
        {
            // Check template.
            if (eventFrame1.Template != eventFrame2.Template)
            {
                return false;
            }

            // Check analysis.
            if (eventFrame1.Analysis != null && eventFrame2.Analysis != null && eventFrame1.Analysis != eventFrame2.Analysis)
            {
                return false;
            }

            // Check severity.
            if (eventFrame1.Severity != eventFrame2.Severity)
            {
                return false;
            }

            // Returns null when eventFrame1 has no attribute for the trait or its value is null,
            // so that trait is not compared; otherwise compares the string forms, and a missing
            // attribute on eventFrame2 gives false.
            Func<AFAttributeTrait, bool?> isAttributeSame = (trait) =>
            {
                AFAttribute attribute1 = eventFrame1.GetAttributeByTrait(trait);
                if (attribute1 != null && attribute1.GetValue()?.Value != null)
                {
                    AFAttribute attribute2 = eventFrame2.GetAttributeByTrait(trait);
                    return attribute1.GetValue().Value.ToString().Equals(attribute2?.GetValue()?.Value?.ToString());
                }
                return null;
            };

            // Check start trigger name.
            var same = isAttributeSame(AFAttributeTrait.AnalysisStartTriggerName);
            if (same.HasValue && !same.Value)
            {
                return false;
            }

            // Check start trigger expression.
            same = isAttributeSame(AFAttributeTrait.AnalysisStartTriggerExpression);
            if (same.HasValue && !same.Value)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The frame and its children become permanent before the rule's pending work runs, and
        /// name resolution comes before value capture.
        /// </summary>
        public static void PrepareForPublishing(this AFEventFrame rawEventFrame, AFAnalysis analysis, IAFDataProvider dataProvider, IAFAnalysisRuleState state = null, Logger logger = null)
        {
            // Convert Event Frame into a permanent Event Frame.
            ConvertEventFrameToPermanent(rawEventFrame, analysis);

            // Get ANv2 rule.
            var analysisRule = analysis.GetAnalysisRuleFromTemplateOrInstance();

            // Handle pending operations.
            if (state != null && analysisRule != null)
            {
                var ruleType = analysisRule.GetType();
                var stateType = state.GetType();
                var eventFrameType = rawEventFrame.GetType();
                var args = new [] { stateType, eventFrameType };
                // Reflection finds FinalizePendingOperations only if the rule's runtime type
                // declares it with parameters matching the runtime types of state and the event
                // frame; otherwise method is null and nothing is invoked.
                var method = ruleType.GetMethod("FinalizePendingOperations", args);

                // Bail out if the method is not present.
                try
                {
                    if (method != null)
                    {
                        // Any exception from the invoked method is logged at debug level and
                        // swallowed, so publishing continues to name resolution and capture.
                        method.Invoke(analysisRule, new object[] { state, rawEventFrame });
                    }
                }
                catch (Exception ex)
                {
                    if (logger != null)
                    {
                        logger.Debug(ex, "FinalizePendingOperations threw an exception");
                    }
                }
            };

            // Resolve name
            ResolveName(rawEventFrame, dataProvider: dataProvider);

            // Capture values
            CaptureValues(rawEventFrame, dataProvider);
        }

        public static IList<AFEventFrame> PrepareForClose(
            this AFEventFrame eventFrame,
            AFTime endTime,
            IAFDataProvider dataProvider,
            string reasonForClosing = null,
            Logger logger = null)
        {
            // ToList forces the lazy recursion to run, so all end times, annotations, names and
            // captures are applied before this returns.
            return PrepareForCloseRecursive(eventFrame, endTime, dataProvider, reasonForClosing, logger).ToList();
        }

        public static void PrepareForCloseAndCheckIn(
            this AFEventFrame eventFrame,
            AFTime endTime,
            IAFDataProvider dataProvider,
            string reasonForClosing = null,
            Logger logger = null)
        {
            // Every changed frame, children included, is checked in with one CheckIn call on the
            // owning PISystem.
            List<IAFTransactable> transactables = PrepareForCloseRecursive(eventFrame, endTime, dataProvider, reasonForClosing, logger).Cast<IAFTransactable>().ToList();
            eventFrame.Database.PISystem.CheckIn(transactables);
        }

        /// <summary>
        /// An open frame never counts here, because its EndTime is AFTime.MaxValue and cannot equal
        /// the parent's start.
        /// </summary>
        public static bool IsRootCause(this AFEventFrame eventFrame)
        {
            // if End time is same as parent's start time, it is a root cause.
            if (eventFrame.Parent != null && eventFrame.Parent.StartTime == eventFrame.EndTime)
            {
                return true;
            }

            return false;
        }

        public static bool IsZeroDuration(this AFEventFrame eventFrame)
        {
            // if End time and start time are the same, it is a zero-duration Event Frame.
            if (eventFrame.EndTime != AFTime.MaxValue && eventFrame.StartTime == eventFrame.EndTime)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// When applyToChildren is true, all descendants are set depth-first before this frame,
        /// whatever analysis they belong to.
        /// </summary>
        public static void SetExtendedProperty(this AFEventFrame eventFrame,
            ExtendedPropertyType type,
            object value,
            Logger logger = null,
            bool applyToChildren = false)
        {
            if (applyToChildren)
            {
                foreach (var childEventFrame in eventFrame.EventFrames)
                {
                    // Recursively set all children as well.
                    childEventFrame.SetExtendedProperty(type, value, logger, applyToChildren);
                }
            }

            if (logger != null && logger.IsTraceEnabled)
            {
                logger.Trace($"Setting Extended Property: {type.ToString()} of Event Frame: {eventFrame.Name} to {value.ToString()}");
            }

            eventFrame.ExtendedProperties[type.ToString()] = value;
        }

        /// <summary>
        /// Mirrors SetExtendedProperty: descendants first when removeFromChildren is true, then
        /// this frame.
        /// </summary>
        public static void RemoveExtendedProperty(this AFEventFrame eventFrame, ExtendedPropertyType type, Logger logger = null, bool removeFromChildren = false)
        {
            if (removeFromChildren)
            {
                foreach (var childEventFrame in eventFrame.EventFrames)
                {
                    // Recursively remove from all children as well.
                    childEventFrame.RemoveExtendedProperty(type, logger, removeFromChildren);
                }
            }

            if (logger != null && logger.IsTraceEnabled)
            {
                logger.Trace($"Removing Extended Property: {type.ToString()} from Event Frame: {eventFrame.Name}.");
            }

            eventFrame.ExtendedProperties.Remove(type.ToString());
        }

        /// <summary>
        /// AFTime.MaxValue as EndTime marks a frame that has not been closed.
        /// </summary>
        public static bool IsOpen(this AFEventFrame eventFrame)
        {
            return eventFrame.EndTime == AFTime.MaxValue;
        }

        /// <summary>
        /// Values can be captured only once, and only after the frame has an end time.
        /// </summary>
        public static bool CanCaptureValues(this AFEventFrame eventFrame)
        {
            return !eventFrame.IsOpen() && !eventFrame.AreValuesCaptured;
        }

        /// <summary>
        /// With validateNameResolving false, the name is resolved without the CanResolveName check.
        /// After this frame, the walk descends into same-analysis children using the same options.
        /// </summary>
        public static void ResolveName(this AFEventFrame eventFrame, bool allowDefault = true, IAFDataProvider dataProvider = null, bool validateNameResolving = true, bool excludeTemporaryChildren = true)
        {
            string namingPattern = eventFrame.GetNamingPattern(allowDefault);

            // The pattern comes from the frame's template; when the template has none,
            // DefaultNamingPattern is used if allowDefault is true, and an empty pattern
            // otherwise.
            if (!validateNameResolving || CanResolveName(eventFrame, namingPattern))
            {
                try
                {
                    // Attempt to resolve Event Frame name.
                    AFNameSubstitution.ResolveName(eventFrame, eventFrame.StartTime, dataProvider, namingPattern, CultureInfo.CurrentCulture);
                }
                catch (ArgumentNullException)
                {
                    // If name is resolved to null or empty, add the backup name
                    eventFrame.AddAFAnnotation(LocalizedResources.P_EventFrameNameResolvedToEmpty);
                    // The retry uses DefaultNamingPattern, so the frame still gets the
                    // analysis-and-start-time name.
                    AFNameSubstitution.ResolveName(eventFrame, eventFrame.StartTime, dataProvider, DefaultNamingPattern, CultureInfo.CurrentCulture);
                }
            }

            if (!eventFrame.HasChildEventFrames)
            {
                return;
            }

            IEnumerable<AFEventFrame> childEFs;
            if (excludeTemporaryChildren)
            {
                // Exclude temporary Event Frames.
                childEFs = eventFrame.ChildEventFramesFromSameAnalysis().Where(ef => !ef.IsTemporary);
            }
            else
            {
                childEFs = eventFrame.ChildEventFramesFromSameAnalysis();
            }

            foreach (var childEF in childEFs)
            {
                // Skips children that lie entirely before this frame; a child from 09:00 to 10:00
                // under a parent starting at 10:00 is not renamed.
                if (childEF.StartTime < eventFrame.StartTime && childEF.EndTime <= eventFrame.StartTime)
                {
                    continue;
                }

                ResolveName(childEF, allowDefault, dataProvider, validateNameResolving, excludeTemporaryChildren);
            }
        }

        /// <summary>
        /// Null or empty messages are ignored; a failure while creating the annotation is logged as
        /// a warning, when a logger is given, rather than thrown.
        /// </summary>
        public static void AddAFAnnotation(this AFEventFrame eventFrame, string message, Logger logger = null)
        {
            if (!string.IsNullOrEmpty(message))
            {
                try
                {
                    // Create annotation
                    AFAnnotation annotation = new AFAnnotation(eventFrame)
                    {
                        Name = AnalysisServiceAnnotation,
                        Value = message
                    };
                }
                catch (Exception ex)
                {
                    if (logger != null)
                    {
                        logger.Warn($"Failed to add annotation to Event Frame: {eventFrame.Name} Exception: {ex.Message}");
                    }
                }
            }
        }

        /// <summary>
        /// Returns null unless the rule's plug-in ID is the event frame or SQC rule ID. The
        /// template is read through reflection from an EventFrameTemplate property of type
        /// AFElementTemplate.
        /// </summary>
        public static AFElementTemplate GetEventFrameTemplate(AFAnalysisRule analysisRule)
        {
            if (analysisRule == null
                    || analysisRule.PlugIn == null
                    || (analysisRule.PlugIn.ID != Constants.AnalysisRuleIDs.EventFrame
                        && analysisRule.PlugIn.ID != Constants.AnalysisRuleIDs.AnalysisSQC))
            {
                return null;
            }

            try
            {
                // If no such property exists, GetProperty returns null and the next line throws;
                // the empty catch turns that into a null result.
                PropertyInfo eventFrameTemplatePropertyInfo = analysisRule.GetType().GetProperty("EventFrameTemplate", typeof(AFElementTemplate));
                return eventFrameTemplatePropertyInfo.GetValue(analysisRule) as AFElementTemplate;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// True only when at least one resolved output is mapped to an attribute; a null list
        /// counts as none.
        /// </summary>
        public static bool HasMappedScalarOutputs(AFAnalysisRule analysisRule)
        {
            IList<AFAnalysisRuleResolvedOutput> resolvedOutputs = GetResolvedScalarOutputs(analysisRule);
            if (resolvedOutputs != null && resolvedOutputs.Where(o => o.Attribute != null).Any())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null when the rule has no child rules or no event frame template; otherwise it
        /// returns the resolved outputs of the first child rule, configured against that template.
        /// </summary>
        public static IList<AFAnalysisRuleResolvedOutput> GetResolvedScalarOutputs(AFAnalysisRule analysisRule)
        {
            if (!analysisRule.HasChildren)
            {
                return null;
            }

            AFElementTemplate eventFrameTemplate = GetEventFrameTemplate(analysisRule);
            AFAnalysisRule scalarAnalysisRule = analysisRule.AnalysisRules[PERuleIndex];
            if (eventFrameTemplate != null)
            {
                return scalarAnalysisRule?.GetConfiguration(eventFrameTemplate).ResolvedOutputs;
            }

            return null;
        }

        /// <summary>
        /// Delete Event Frames. Return a list of Event Frames that were not deleted, and causing the error.
        /// </summary>
        /// <param name="piSystem"></param>
        /// <param name="eventFramesToDelete"></param>
        /// <param name="chunkSize"></param>
        /// <returns></returns>
        public static (AFErrors<AFEventFrame> deletionError, int eventFrameDeleted) DeleteEventFrames(this PISystem piSystem, IEnumerable<AFEventFrame> eventFramesToDelete, int chunkSize = 1000)
        {
            // Stays null when no error occurs, so callers can test for null.
            AFErrors<AFEventFrame> deletionError = null;
            int deletedCount = 0;

            // We are deleting batch of Event Frames whose reference is passed to us which we must utilize for checking in and eventually deleting them.
            if (eventFramesToDelete.Any())
            {
                // batch event frames to delete in some chunk size.
                foreach (var eventFramesToDeleteBatch in eventFramesToDelete.ChunkBy(chunkSize))
                {
                    try
                    {
                        // IDs are copied to a list so the same count is added to deletedCount
                        // after success.
                        List<Guid> idsToDelete = eventFramesToDeleteBatch.Select(ef => ef.ID).ToList();
                        AFEventFrame.DeleteEventFrames(piSystem, idsToDelete);
                        deletedCount += idsToDelete.Count;
                    }
                    catch
                    {
                        // If one of the Event Frames is already removed by others etc., the batch operation fails  despite the fact that other Event Frames might be deleted successfully.
                        // we perform the Deletion of Event Frames by checking whether Event Frames are not already deleted and then batching/checking-in the remainder that is not  marked deleted.
                        List<IAFTransactable> deleteOperations = new List<IAFTransactable>();
                        foreach (var ef in eventFramesToDeleteBatch)
                        {
                            try
                            {
                                // Only delete Event Frames that are not already marked deleted.
                                if (!ef.IsDeleted)
                                {
                                    // Delete only marks the frame; it is removed from the server
                                    // by the CheckIn below, together with the rest of the batch.
                                    ef.Delete();
                                    deleteOperations.Add(ef);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Event Frames listed in AF Error object for failure to delete
                                if (deletionError == null)
                                {
                                    deletionError = new AFErrors<AFEventFrame>();
                                }

                                deletionError.AddError(ef, ex);

                                // We undo checkout on those Event Frames which are in error that we can not put them back in the queue.
                                if (ef.CheckOutInfo != null)
                                {
                                    // Undoing the checkout leaves the failed frame unchanged
                                    // locally, so the batch CheckIn does not carry it.
                                    ef.UndoCheckOut(false);
                                }
                            }
                        }

                        try
                        {
                            // Check-in Event Frames listed in deleteOperations. If we encounter error while check-in, none of the Event Frames are deleted.
                            piSystem.CheckIn(deleteOperations);
                            deletedCount += deleteOperations.Count;
                        }
                        catch (Exception ex)
                        {
                            // We undo check-out instead of throwing the Exception.
                            if (deletionError == null)
                            {
                                deletionError = new AFErrors<AFEventFrame>();
                            }

                            // Every batch member still checked out is rolled back and reported
                            // with the same check-in exception.
                            foreach (var failedCheckIn in eventFramesToDeleteBatch.Where(ef => ef.CheckOutInfo != null))
                            {
                                failedCheckIn.UndoCheckOut(false);
                                deletionError.AddError(failedCheckIn, ex);
                            }
                        }
                    }
                }
            }

            return (deletionError, deletedCount);
        }

        /// <summary>
        /// Accepts every child, so the public overload filters only on analysis and deletion.
        /// </summary>
        private static readonly Func<AFEventFrame, bool> DefaultFilter = (unused) =>
        {
            return true;
        };

        /// <summary>
        /// Iterator: frames are closed only as the caller enumerates, parent before its children. A
        /// frame that is already closed is not yielded or changed, but its same-analysis children
        /// are still visited.
        /// </summary>
        private static IEnumerable<AFEventFrame> PrepareForCloseRecursive(
            AFEventFrame eventFrame,
            AFTime endTime,
            IAFDataProvider dataProvider,
            string reasonForClosing = null,
            Logger logger = null)
        {
            if (eventFrame.IsOpen())
            {
                // Update end time.
                eventFrame.SetEndTime(endTime);

                // Add annotation
                if (eventFrame.PISystem.Supports(PISystemFeatures.AFAnnotations))
                {
                    // On servers with annotation support, the reason is stored as an annotation;
                    // otherwise it is appended to the description after a space.
                    eventFrame.AddAFAnnotation(reasonForClosing, logger);
                }
                else
                {
                    eventFrame.Description = string.IsNullOrEmpty(eventFrame.Description) ?
                                        reasonForClosing :
                                        $"{eventFrame.Description} {reasonForClosing}";
                }

                // Resolve name
                eventFrame.ResolveName(dataProvider: dataProvider);

                // Capture snapshot
                if (eventFrame.CanCaptureValues())
                {
                    // Without a provider, the parameterless capture is used.
                    if (dataProvider == null)
                    {
                        eventFrame.CaptureValues();
                    }
                    else
                    {
                        eventFrame.CaptureValues(dataProvider);
                    }
                }

                // Yields only frames whose end time this call set.
                yield return eventFrame;
            }

            // Close children (Event Frames created by the same Analysis only)
            if (eventFrame.HasChildEventFrames)
            {
                foreach (var childEF in eventFrame.ChildEventFramesFromSameAnalysis())
                {
                    foreach (var item in PrepareForCloseRecursive(childEF, endTime, dataProvider, reasonForClosing, logger))
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Only temporary frames get the analysis assigned, and every child is visited, not just
        /// those from the same analysis.
        /// </summary>
        private static void ConvertEventFrameToPermanent(AFEventFrame eventFrame, AFAnalysis analysis)
        {
            if (eventFrame.IsTemporary)
            {
                eventFrame.Analysis = analysis;
            }

            // Convert children, if applicable
            if (eventFrame.HasChildEventFrames)
            {
                foreach (var childEF in eventFrame.EventFrames)
                {
                    ConvertEventFrameToPermanent(childEF, analysis);
                }
            }
        }

        private static string GetNamingPattern(this AFEventFrame eventFrame, bool allowDefault)
        {
            string namingPattern = allowDefault ? DefaultNamingPattern : string.Empty;

            if (eventFrame.Template != null && !string.IsNullOrEmpty(eventFrame.Template.NamingPattern))
            {
                namingPattern = eventFrame.Template.NamingPattern;
            }

            return namingPattern;
        }

        /// <summary>
        /// Captures for this frame when allowed, then for its non-temporary same-analysis children,
        /// recursively.
        /// </summary>
        private static void CaptureValues(AFEventFrame eventFrame, IAFDataProvider dataProvider)
        {
            if (eventFrame.CanCaptureValues())
            {
                if (dataProvider == null)
                {
                    eventFrame.CaptureValues();
                }
                else
                {
                    eventFrame.CaptureValues(dataProvider);
                }
            }

            // Exclude temporary Event Frames.
            IEnumerable<AFEventFrame> childEFs = eventFrame.ChildEventFramesFromSameAnalysis().Where(ef => !ef.IsTemporary);
            foreach (var childEF in childEFs)
            {
                CaptureValues(childEF, dataProvider);
            }
        }

        private static bool CanResolveName(AFEventFrame eventFrame, string namingPattern)
        {
            if (!string.IsNullOrEmpty(namingPattern))
            {
                if (!eventFrame.IsOpen())
                {
                    // The token checks ignore case because the pattern is lower-cased first.
                    string namingPatternLowerCase = namingPattern.ToLower();

                    if (eventFrame.IsZeroDuration() ||
                        !(namingPatternLowerCase.Contains("%@") && !namingPatternLowerCase.Contains("%endtime") && !namingPatternLowerCase.Contains("%duration")))
                    {
                        return true;
                    }
                }
                else
                {
                    if (eventFrame.IsRoot && !eventFrame.ChildEventFramesFromSameAnalysisNoRC().Any())
                    {
                        return true;
                    }

                    if (!eventFrame.IsRoot)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
