namespace OSIsoft.Context.Cog
{
    using System;
    using System.Xml.Serialization;
    using OSIsoft.Context.Cog.Resources;
    using System.Globalization;
    using OSIsoft.AF.Time;

    /// <summary>
    /// Object to hold the time range for dynamic COG ranges
    /// </summary>
    public class ActualRangeDetails
    {
        /// <summary>
        /// Cached and reused by ElementResolvedDefinition, so every read while the end is updating
        /// returns the same instance with new times.
        /// </summary>
        private Range _ResolvedDefinition;
        /// <summary>
        /// The definition is held weakly while the definition holds this object strongly through
        /// its ActualRangeDetails, so this object does not keep its definition alive.
        /// </summary>
        private WeakReference DefinitionRef;
        private AFTimeZoneFormatProvider FormatProvider;

        /// <summary>
        /// Range resolution default range
        /// </summary>
        public static Range DefaultRangeDef { get; set; }

        /// <summary>
        /// Gets or sets a fixed current time used when resolving ranges
        /// </summary>
        public static double CurrentTimeOverride { get; set; }

        static ActualRangeDetails()
        {
            // The fallback range is the eight hours ending now; DefaultTimeRange resolves it
            // whenever a definition cannot be resolved or refers to an element.
            DefaultRangeDef = new Range { StartTimeInvariant = "*-8h", EndTimeInvariant = "*" };
            // Zero is passed to every Resolve call as the current time; any other value pins what
            // "now" means for all instances, since the property is static.
            CurrentTimeOverride = 0;
        }

        /// <summary>
        /// Gets the definition
        /// </summary>
        protected Range Definition
        {
            get
            {
                // Once the definition has been collected the weak reference is dead, and callers
                // get null as though no definition had ever been attached.
                if (object.ReferenceEquals(null, DefinitionRef) == false && DefinitionRef.IsAlive)
                {
                    return (Range)DefinitionRef.Target;
                }

                return null;
            }

            private set
            {
                // Assigning a definition also points its ActualRangeDetails back here; assigning
                // null only drops the weak reference and leaves the old back link on the range.
                if (object.ReferenceEquals(null, value))
                {
                    DefinitionRef = null;
                }
                else
                {
                    DefinitionRef = new WeakReference(value);
                    value.ActualRangeDetails = this;
                }
            }
        }


        /// <summary>
        /// Initializes a new instance of the ActualRangeDetails class.
        /// </summary>
        protected ActualRangeDetails()
        {
            // Protected constructor for subclass
        }

        /// <summary>
        /// Initializes a new instance of the ActualRangeDetails class.
        /// </summary>
        /// <param name="definition">The range</param>
        /// <param name="formatProvider">The format provider</param>
        /// <returns>The exception, if aby</returns>
        [CLSCompliant(false)]
        public static Exception CreateActualRange(Range definition, AFTimeZoneFormatProvider formatProvider)
        {
            // Returns the exception instead of throwing it, so the caller gets no reference to the
            // new object; it is reachable only through the definition's ActualRangeDetails, set at
            // the end of InitActualRange.
            ActualRangeDetails newObj = new ActualRangeDetails();
            return InitActualRange(newObj, definition, formatProvider);
        }

        /// <summary>
        /// Initialize a new instance of the ActualRangeDetails class.
        /// </summary>
        /// <param name="newObj">The details</param>
        /// <param name="definition">The range definition</param>
        /// <param name="formatProvider">format provider</param>
        /// <returns>The exception, if any</returns>
        [CLSCompliant(false)]
        protected static Exception InitActualRange(ActualRangeDetails newObj, Range definition, AFTimeZoneFormatProvider formatProvider)
        {
            // Only a null definition throws; errors while resolving the times are returned
            // instead.
            if (object.ReferenceEquals(definition, null))
            {
                throw new ArgumentNullException("definition");
            }

            newObj.FormatProvider = formatProvider;

            // Works on a copy so that setting resolved times never rewrites the definition's own
            // strings.
            Range actualRange = definition.Copy() as Range;
            // The copy can carry the definition's ActualRangeDetails link, which is removed here
            // so it points at nothing.
            Detach(actualRange);
            // The actual range is always free of an element reference, even when the definition
            // has one.
            actualRange.Element = null;

            Exception exception = null;
            newObj.ActualRange = actualRange;

            // An element-relative range cannot be resolved here; it gets the default eight hours,
            // is marked as not updating, and stays unresolved until SetActualTimeRange supplies
            // real times.
            if (definition.HasElementRef)
            {
                newObj.DefaultTimeRange(actualRange, formatProvider);
                newObj.IsEndUpdating = false;
                newObj.IsStartUpdating = false;
                newObj.ActualRange.Element = null;
            }
            else
            {
                // Updating flags must be set before resolving so the resolved state and flags
                // agree; ResolveActualRange does not touch them.
                newObj.CheckUpdating(true, definition);
                exception = newObj.ResolveActualRange(definition);
            }
            // Attaching last means the definition only links to this object once it is fully set
            // up, whichever branch ran.
            newObj.Definition = definition;

            return exception;
        }

        /// <summary>
        /// Refresh the ActualRange based on the current time
        ///
        /// Caller should refresh both ActualRange(Details) and ActualRange, in that order.
        /// </summary>
        public virtual void Refresh()
        {
            // If the definition has been collected, Definition is null and the refresh just clears
            // the updating flags.
            Refresh(Definition);
        }

        /// <summary>
        /// Refresh the ActualRange based on the current time
        /// 
        /// Caller should refresh both ActualRange(Details) and ActualRange, in that order.
        /// </summary>
        protected void Refresh(Range definition)
        {            
            // Mark the old resolution as no longer valid
            IsResolved = false;

            if (!object.ReferenceEquals(definition, null))
            {
                CheckUpdating(true, definition);
                // The returned exception is dropped; on failure ActualRange falls back to the
                // default range and IsResolved stays false.
                ResolveActualRange(definition);
            }
            else
            {
                // NOTE: If no definition is provided, it's impossible to determine if the
                //  the range is updating
                IsEndUpdating = false;
                IsStartUpdating = false;
            }
        }

        /// <summary>
        /// Resolve the actual range given a current time
        /// </summary>
        /// <param name="definition">definition to resolve</param>
        /// <returns>The Exception</returns>
        private Exception ResolveActualRange(Range definition)
        {
            // NOTE: Resolution of variables is handled in the application layer
            //  and the contexts are resolved there prior to calling this method.
            if (!definition.HasElementRef)
            {
                Exception resolutionException = null;

                // A missing start or end time skips resolution and goes straight to the default
                // range, returning no exception.
                if (!String.IsNullOrEmpty(definition.StartTime)
                    && !String.IsNullOrEmpty(definition.EndTime))
                {
                    TimeQueryParameter queryParams = new TimeQueryParameter();
                    queryParams.UnresolvedRange = definition;
                    queryParams.QueryType = TimeQueryType.StartAndEnd;

                    DateTime startTime;
                    DateTime endTime;
                    if (queryParams.Resolve(FormatProvider, CurrentTimeOverride)
                        && queryParams.ResolvedRange.GetTimeRange(out startTime, out endTime))
                    {
                        IsResolved = true;

                        // A reversed range collapses to zero length at the end time, for example
                        // 10:00 to 09:00 becomes 09:00 to 09:00, and the error is returned while
                        // IsResolved stays true.
                        if (endTime < startTime)
                        {
                            this.ActualRange.SetTimeRange(endTime, endTime);

                            return new FormatException(string.Format(CultureInfo.CurrentCulture, Resource.EndBeforeStartTime, definition.StartTime, definition.EndTime));
                        }
                        else
                        {
                            this.ActualRange.SetTimeRange(startTime, endTime);
                        }
                        return null;
                    }
                    else
                    {
                        // Resolution failed, so the exception from the query is kept and the
                        // default range is applied below.
                        resolutionException = queryParams.Exception;
                    }
                }

                this.DefaultTimeRange(this.ActualRange, this.FormatProvider);
                return resolutionException;
            }

            // Mark the old resolution as no longer valid
            IsResolved = false;
            // Element-relative definitions are resolved by the caller through SetActualTimeRange,
            // so here the range is only marked unresolved.
            return null;
        }

        /// <summary>
        /// Resolve the actual range given a current time
        /// </summary>
        /// <param name="range">The range</param>
        /// <param name="formatProvider">The format provider</param>
        private void DefaultTimeRange(Range range, AFTimeZoneFormatProvider formatProvider)
        {
            if (object.ReferenceEquals(range, null))
            {
                throw new ArgumentNullException("range");
            }

            // Mark the old resolution as no longer valid
            IsResolved = false;

            TimeQueryParameter queryParams = new TimeQueryParameter();
            queryParams.UnresolvedRange = DefaultRangeDef;
            queryParams.QueryType = TimeQueryType.StartAndEnd;

            DateTime startTime;
            DateTime endTime;
            // If even the default range cannot be resolved, the range becomes the first minute of
            // DateTime.MinValue in UTC, so it is never left without times.
            if (queryParams.Resolve(formatProvider, CurrentTimeOverride))
            {
                queryParams.ResolvedRange.GetTimeRange(out startTime, out endTime);

                range.SetTimeRange(startTime, endTime);
            }
            else
            {
                DateTime utcMinValue = DateTime.MinValue;
                startTime = new DateTime(utcMinValue.Ticks, DateTimeKind.Utc);
                // One minute keeps the end strictly after the start.
                endTime = startTime.AddMinutes(1);

                range.SetTimeRange(startTime, endTime);
            }
        }

        /// <summary>
        /// Gets the actual range which is the resolved range
        /// </summary>
        public Range ActualRange { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the end of the range is updating
        /// </summary>
        protected bool IsEndUpdating { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the start of the range is updating
        /// </summary>
        protected bool IsStartUpdating { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the ActualRange has been resolved to real values
        /// </summary>
        public bool IsResolved { get; private set; }

        /// <summary>
        /// Gets a resolved definition for Attribute and Time objects.  
        /// The definition will contain original updating comonents of 
        /// the time range as resolved in relation to the Element.
        /// </summary>
        public Range ElementResolvedDefinition
        {
            get
            {
                // Throws if the definition has been collected, because Definition is then null.
                if (Definition.HasElementRef)
                {
                    Range actual = this.ActualRange;

                    if (IsResolved)
                    {
                        // An end that is not updating means the resolved range is fixed, so the
                        // actual range itself is returned.
                        if (IsEndUpdating == false)
                        {
                            return actual;
                        }
                        else
                        {
                            if (object.ReferenceEquals(_ResolvedDefinition, null))
                            {
                                _ResolvedDefinition = new Range();
                            }

                            // Keeps the resolved start but an open end of "*", so the range
                            // follows the current time from the element's start.
                            _ResolvedDefinition.StartTime = actual.StartTime;
                            _ResolvedDefinition.EndTime = "*";

                            return _ResolvedDefinition;
                        }
                    }
                    else
                    {
                        // Before SetActualTimeRange runs, this is the default eight-hour range,
                        // not element-derived times.
                        return actual;
                    }
                }

                return Definition;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the end is updating
        /// </summary>
        /// <returns>value indicating whether the end is updating</returns>
        public bool IsEndTimeUpdating()
        {
            // Once resolved the cached flag is used; before that the definition string is tested,
            // which needs the definition to still be alive.
            return (this.IsResolved) ? IsEndUpdating : Range.IsUpdating(Definition.EndTime);
        }

        /// <summary>
        /// Gets a value indicating whether the start is updating
        /// </summary>
        /// <returns>value indicating whether the start is updating</returns>
        public bool IsStartTimeUpdating()
        {
            return (this.IsResolved) ? IsStartUpdating: Range.IsUpdating(Definition.StartTime);
        }

        /// <summary>
        /// Set the definition and actual range times
        /// </summary>
        /// <param name="startTime">The start time</param>
        /// <param name="endTime">The end time</param>
        /// <param name="isUpdating">A value indicating whether the range is updating</param>
        public void SetDefinitionAndActualRange(DateTime startTime, DateTime endTime, bool isUpdating)
        {
            this.SetActualTimeRange(startTime, endTime, isUpdating);

            // A pinned definition keeps its own times and only the actual range changes.
            if (this.Definition.Pinned == false)
            {
                this.SetDefinitionTimeRange(startTime, endTime);
            }
        }

        /// <summary>
        /// Set the definition time range
        /// </summary>
        /// <param name="startTime">The start time</param>
        /// <param name="endTime">The end time</param>
        protected void SetDefinitionTimeRange(DateTime startTime, DateTime endTime)
        {
            Range definition = this.Definition;
            if (object.ReferenceEquals(null, definition) == false)
            {
                // Setting times on the range would otherwise call back into this object through
                // the link; the link is restored afterwards.
                definition.ActualRangeDetails = null; // Clear out ActualRangeDetails to prevent recursion
                definition.SetTimeRange(startTime, endTime);
                definition.ActualRangeDetails = this;
            }
        }

        /// <summary>
        /// Set the definition time range
        /// </summary>
        /// <param name="startTime">The start time</param>
        /// <param name="endTime">The end time</param>
        protected void SetDefinitionTimeRange(String startTime, String endTime)
        {
            Range definition = this.Definition;
            if (object.ReferenceEquals(null, definition) == false)
            {
                definition.ActualRangeDetails = null; // Clear out ActualRangeDetails to prevent recursion
                definition.SetTimeRange(startTime, endTime);
                definition.ActualRangeDetails = this;
            }
        }

        /// <summary>
        /// Sets the actual range and whether it is updating
        /// </summary>
        /// <param name="startTime">Start time</param>
        /// <param name="endTime">End time</param>
        /// <param name="isUpdating">Value indicating whether the range is updating</param>
        public virtual void SetActualTimeRange(DateTime startTime, DateTime endTime, bool isUpdating)
        {
            // Marked resolved before CheckUpdating, so the updating methods read the flags from
            // here on.
            this.IsResolved = true;
            this.ActualRange.SetTimeRange(startTime, endTime);
            // Throws if the definition has been collected, as CheckUpdating reads it without a
            // null check.
            this.CheckUpdating(isUpdating, Definition);
        }

        /// <summary>
        /// Check the current state of the object for updating
        /// </summary>
        /// <param name="isUpdating">A value indicating whether the details will be updating</param>
        /// <param name="definition">The range</param>
        protected void CheckUpdating(bool isUpdating, Range definition)
        {
            if (definition.HasElementRef)
            {
                // NOTE: Attribute range definitions must always update with respect to the element
                //  but the actual range should always be constant.
                IsStartUpdating = false;
                // The start of an element range is fixed; only the end may keep moving.
                IsEndUpdating = isUpdating;
            }
            else
            {
                // The end updates only when the caller allows it and the end time string is
                // updating.
                IsEndUpdating = (isUpdating && Range.IsUpdating(definition.EndTime));
                // The start moves only together with an updating end and when it is relative; a
                // fixed start with a moving end grows the range.
                IsStartUpdating = (IsEndUpdating && Range.IsRelative(definition.StartTime));
            }
        }

        /// <summary>
        /// Returns a deep copy of an instance
        /// </summary>
        /// <param name="range">Range to attach to the copy</param>
        /// <returns>A copy of ActualRangeDetails instance</returns>
        public virtual ActualRangeDetails AttachCopy(Range range)
        {
            ActualRangeDetails actualRange = new ActualRangeDetails();
            CopyTo(actualRange, range);
            return actualRange;
        }

        /// <summary>
        /// Copies the current object into the input object
        /// </summary>
        /// <param name="copy">Object to copy too</param>
        /// <param name="range">Range object to attach</param>
        protected virtual void CopyTo(ActualRangeDetails copy, Range range)
        {
            // The actual range is copied but the definition is the given range, and attaching it
            // points that range back at the copy.
            copy.ActualRange = (this.ActualRange.Copy() as Range);
            copy.IsEndUpdating = this.IsEndUpdating;
            copy.IsStartUpdating = this.IsStartUpdating;
            copy.IsResolved = this.IsResolved;
            copy.Definition = range;
            // The format provider is shared, not copied.
            copy.FormatProvider = this.FormatProvider;
        }

        /// <summary>
        /// Returns the object as a string.
        /// </summary>
        /// <returns>A non-null string representation of the object</returns>
        public override string ToString()
        {
            Range definition = Definition;
            if (object.ReferenceEquals(null, definition))
            {
                definition = new Range();
            }
            return String.Format(CultureInfo.InvariantCulture, "{0} ({1})", this.ActualRange.ToString(), definition);
        }

        /// <summary>
        /// Compares this instance and a specified object for value equality.
        /// </summary>
        /// <param name="obj">The object to compare to this instance.</param>
        /// <returns>True if obj equals this instance.</returns>
        public override bool Equals(Object obj)
        {
            ActualRangeDetails that = obj as ActualRangeDetails;
            if (object.ReferenceEquals(null, that))
            {
                return false;
            }

            // The definition is left out, so two details with equal resolved state compare equal
            // even with different definitions.
            return (this.ActualRange == that.ActualRange
                && this.IsResolved == that.IsResolved
                && this.IsEndUpdating == that.IsEndUpdating
                && this.IsStartUpdating == that.IsStartUpdating);
        }

        /// <summary>
        /// Gets the hash code of this instance
        /// </summary>
        /// <returns>The hashcode of the instance</returns>
        public override int GetHashCode()
        {
            // Uses the same fields as Equals, so equal instances hash alike.
            return ActualRange.GetHashCode()
                    ^ HashCodeUtility.GetHashCodeOrZero(IsResolved)
                    ^ HashCodeUtility.GetHashCodeOrZero(IsEndUpdating)
                    ^ HashCodeUtility.GetHashCodeOrZero(IsStartUpdating);
        }

        /// <summary>
        /// Determines value equality between the two instances
        /// </summary>
        /// <param name="left">The first instance</param>
        /// <param name="right">The second instance</param>
        /// <returns>True if the values are equivalent</returns>
        public static bool operator ==(ActualRangeDetails left, ActualRangeDetails right)
        {
            if (object.ReferenceEquals(null, left))
            {
                return object.ReferenceEquals(null, right);
            }
            return left.Equals(right);
        }

        /// <summary>
        /// Determines value inequality between the two instances
        /// </summary>
        /// <param name="left">The first instance</param>
        /// <param name="right">The second instance</param>
        /// <returns>True if the values are not equivalent</returns>
        public static bool operator !=(ActualRangeDetails left, ActualRangeDetails right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Detaches the ActualRangeDetails from the Range and sets the Range to null
        /// </summary>
        protected void Detach()
        {
            // Throws if the definition is null or already collected.
            Definition.ActualRangeDetails = null;
            Definition = null;
        }

        /// <summary>
        /// Detaches the ActualRangeDetails from the range
        /// </summary>
        /// <param name="range">Range object</param>
        protected static void Detach(Range range)
        {
            if (object.ReferenceEquals(null, range) == false)
            {
                ActualRangeDetails actualRangeDetails = range.ActualRangeDetails;
                if (object.ReferenceEquals(null, actualRangeDetails) == false)
                {
                    // Drops the old owner's link before the range is reused, so it has one owner
                    // at most.
                    actualRangeDetails.Detach();
                }
            }
        }
    }
}
