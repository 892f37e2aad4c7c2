namespace OSIsoft.PI.Net
{
    using System;
    using System.Collections.Generic;

    using OSIsoft.PI.Diagnostics;
    using OSIsoft.PI.Net.ServiceOperations;
    using OSIsoft.PI.Resources;

    /// <summary>
    /// Specifies the detail status of an operation on a stream of points.
    /// </summary>
    public class StreamOperationStatus : PIStatus
    {
        #region Fields

        /// <summary>
        /// Stays null until a warning is merged in; then keyed by tag name, each value being an
        /// exception or, for attribute warnings, a dictionary of attribute name to exception.
        /// </summary>
        private IDictionary<string, object> _warnings;

        #endregion

        #region Constructors

        internal StreamOperationStatus()
            : base(0, PIObjectType.Unknown)
        {
            // no-op
        }

        /// <summary>
        /// The given dictionary is kept by reference, not copied, so later merges write into the
        /// caller's dictionary.
        /// </summary>
        internal StreamOperationStatus(IDictionary<string, object> details)
            : base(-30101, PIObjectType.Unknown)
        {
            _warnings = details;
        }

        internal StreamOperationStatus(
            int status,
            IVariantTable details)
            : base(status, PIObjectType.Unknown)
        {
            // AddOrMerge aggregates warnings from individual applicable tags
            if (this.Type == PIStatusType.Warning)
            {
                this.AddOrMerge(details);
            }
        }

        internal StreamOperationStatus(
            int status,
            IVariantTableTable details)
            : base(status, PIObjectType.Unknown)
        {
            // AddOrMerge aggregates warnings from individual applicable tags and their attributes
            if (this.Type == PIStatusType.Warning)
            {
                this.AddOrMerge(details);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the warnings collected by the operation if the <see cref="PIStatus.Type" /> is
        /// <see cref="PIStatusType.Warning" />.
        /// </summary>
        /// <value>The warning(s) collected by the operation.</value>
        public IDictionary<string, object> Warnings => _warnings;

        #endregion

        #region Methods

        internal void AddOrMerge(
            IDictionary<string, object> details)
        {
            if (details == null ||
                details.Count == 0)
            {
                return;
            }

            // Merging warnings into a status that is not a warning forces the code to
            // PointOperationFailed, so the warnings stay visible through Type.
            if (this.Type != PIStatusType.Warning)
            {
                // fake it
                this.Code = PointOperationFailed;
            }

            if (_warnings == null)
            {
                // The first non-empty dictionary is adopted as the store itself, so its comparer
                // (case-sensitive or not) governs every later merge.
                _warnings = details;
            }
            else
            {
                // loop through proper warnings to merge the DictionaryWarnings
                foreach (KeyValuePair<string, object> kvp in details)
                {
                    if (!_warnings.TryGetValue(kvp.Key, out object mergedWarning))
                    {
                        // add new warning
                        _warnings.Add(kvp.Key, kvp.Value);
                    }
                    else
                    {
                        // found a matching key, merge the dictionaries
                        Dictionary<string, object> mergedDict = mergedWarning as Dictionary<string, object>;
                        Dictionary<string, object> dict = kvp.Value as Dictionary<string, object>;

                        // Only dictionary-valued entries can be merged; any other pair sharing a
                        // key is traced and the existing entry kept.
                        if (mergedDict == null || dict == null)
                        {
                            ExecutionTrace.TraceAssert(TracingResource.StreamOperationStatusAddOrMerge, TracingResource.PIStatusAddorMergeTagAttAssert);
                            continue;
                        }

                        foreach (KeyValuePair<string, object> mergingKvp in dict)
                        {
                            try
                            {
                                // Dictionary.Add throws on a duplicate attribute key; the first
                                // value wins and the duplicate is only traced.
                                mergedDict.Add(mergingKvp.Key, mergingKvp.Value);
                            }
                            catch (ArgumentException e)
                            {
                                // There is a not a good way to avoid this. Nothing we can do.
                                ExecutionTrace.TraceAssert(TracingResource.StreamOperationStatusAddOrMerge, e.Message);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each warning must be a PIStatus; the cast throws InvalidCastException otherwise. It is
        /// tagged as a stream status and stored as an exception, and a later warning for the same
        /// key replaces an earlier one.
        /// </summary>
        private static void AddWarning(
            IDictionary<string, object> warnings,
            string key,
            object warning)
        {
            // Setting ObjectType changes the passed status object itself, not a copy.
            PIStatus status = (PIStatus)warning;
            status.ObjectType = PIObjectType.Stream;
            PIException ex = status.ToException();
            if (warnings.ContainsKey(key))
            {
                warnings[key] = ex;
            }
            else
            {
                warnings.Add(key, ex);
            }
        }

        internal void AddOrMerge(
            IVariantTable details)
        {
            if (details == null ||
                details.Count == 0)
            {
                return;
            }

            if (this.Type != PIStatusType.Warning)
            {
                // fake it
                this.Code = PointOperationFailed;
            }

            // Tag names are compared ignoring case, so "Tag1" and "TAG1" land in one entry.
            if (_warnings == null)
            {
                // add/prepare for the applicable tags' warnings
                _warnings = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            }

            // Add the tag warnings
            details.ForEach((tagName, warning) => AddWarning(_warnings, tagName, warning));
        }

        internal void AddOrMerge(
            IVariantTableTable details)
        {
            if (details == null ||
                details.Count == 0)
            {
                return;
            }

            if (this.Type != PIStatusType.Warning)
            {
                // fake it
                this.Code = PointOperationFailed;
            }

            if (_warnings == null)
            {
                // add/prepare for the applicable tags' warnings
                _warnings = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            }

            // Add the tag attribute warnings
            details.ForEach(
                (tagName, tagWarning) =>
                {
                    // Attribute warnings for this tag are built apart first, so they can be added
                    // whole or merged into an existing entry for the same tag.
                    Dictionary<string, object> attrWarnings = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    tagWarning.ForEach((attr, warning) => AddWarning(attrWarnings, attr, warning));
                    if (!_warnings.TryGetValue(tagName, out object mergedWarning))
                    {
                        _warnings.Add(tagName, attrWarnings);
                    }
                    else
                    {
                        // found a matching key, merge the dictionaries
                        IDictionary<string, object> mergedAttrWarnings = (IDictionary<string, object>)mergedWarning;
                        foreach (KeyValuePair<string, object> mergingKvp in attrWarnings)
                        {
                            if (mergedAttrWarnings.ContainsKey(mergingKvp.Key))
                            {
                                // This should not happen since it is supposed to return at most 1 per seen tag attribute.
                                // Just reset the exception and accept the 2nd one found.
                                mergedAttrWarnings[mergingKvp.Key] = mergingKvp.Value;
                            }
                            else
                            {
                                mergedAttrWarnings.Add(mergingKvp.Key, mergingKvp.Value);
                            }
                        }
                    }
                });
        }

        internal void CopyTo(
            StreamOperationStatus status)
        {
            base.CopyTo(status);

            // The warnings dictionary is shared, not copied, so merges on either status show on
            // both.
            status._warnings = this._warnings;
        }
        #endregion
    }
}
