using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Support;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;

namespace OSIsoft.AF
{
    /// <summary>
    /// Provides information about a change to an <see cref="OSIsoft.AF.IAFChangedEvent">AFObject</see> in response to an 
    /// <seealso cref="OSIsoft.AF.IAFChangedEvent.Changed">AFObject.Changed</seealso> event.
    /// </summary>
    /// <remarks>
    /// AFChangedEventArgs is a container for items that determine the action(s) that have changed for a given object in response to 
    /// an Object.Changed event. Available information in this class is tailored to the change event that 
    /// it is a response to. Within the AF SDK, Applications can access the type and some properties of 
    /// the object (also known as the sender) that has changed and specific AFChangeAction segregated 
    /// as either Top level object actions vs. subObject actions.<br/> 
    /// <b>Note:</b> The AFObject.Changed event will be fired once for each AFChangeAction (not once per Event Args) that has occurred on a given object.
    /// </remarks>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2217:DoNotMarkEnumsWithFlags")]
    public sealed class AFChangedEventArgs : AFEventArgs, IEquatable<AFChangedEventArgs>
    {
        private Guid _id;

        /// <summary>
        /// Initializes a new instance of the AFChangedEventArgs class.
        /// </summary>
        /// <param name="action">Type of change action to identify in <see cref="AFChangedEventArgs">AFChangedEventArgs</see>.</param>
        public AFChangedEventArgs(AFChangeAction action)
        {
            this.Action = action;
            this.Identity = AFIdentity.Unknown;
        }

        /// <summary>
        /// Initializes a new instance of the AFChangedEventArgs class.
        /// </summary>
        /// <param name="action">Type of change action to identify in <see cref="AFChangedEventArgs">AFChangedEventArgs</see>.</param>
        /// <param name="identity"> The AFIdentity of the changed object. This will be either AFEnumerationSet or Unknown </param>
        /// <param name="id">System.Guid of the changed object.</param>
        /// <param name="parentID">System.Guid of the parent of the changed object.</param>
        public AFChangedEventArgs(AFChangeAction action, AFIdentity identity, Guid id, Guid parentID)
        {
            this.Action = action;
            this.Identity = identity;
            this._id = id;
            this.ParentID = parentID;
        }

        /// <summary>
        /// Indicates whether this object is equal to another <see cref="OSIsoft.AF.AFChangedEventArgs">AFChangedEventArgs</see>.
        /// </summary>
        /// <param name="obj">AFChangedEventArgs to be compared against this object.</param>
        /// <returns>true if the Action of this object and the other object are equal. In addition,
        /// if this object represents a subobject change event, the argument must also match the
        /// the identity, the id, and the parentid arguments of this object in order to be a match.</returns>
        public bool Equals(AFChangedEventArgs obj)
        {
            // Any exception while comparing is reported as not equal rather than thrown.
            try
            {
                if (obj == null)
                    return false;

                if (ReferenceEquals(this, obj))
                    return true;

                if (Action != obj.Action)
                    return false;

                // Non-subobject events are equal on Action alone; subobject events must also match
                // Identity, ID and ParentID.
                return !IsSubObjectEvent || (Identity == obj.Identity && ID == obj.ID && ParentID == obj.ParentID);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the specified AFChangedEventArgs is equal to the current 
        /// AFChangedEventArgs.
        /// </summary>
        /// <param name="obj">The AFChangedEventArgs to compare with the current AFChangedEventArgs. </param>
        /// <returns>true if the specified object is equal to the current System.Object; otherwise, false.</returns>
        [System.Diagnostics.DebuggerStepThrough()]
        public override bool Equals(object obj)
        {
            return Equals(obj as AFChangedEventArgs);
        }

        /// <summary>
        /// Provides a hash function, suitable for hashtable and other classical algorithms. 
        /// We utilize the Action, Identity, ID, and ParentID properties of the class to compute an int 
        /// value. A summary of the algorithm is as follows:
        /// Create the hashed value of the Action property as a starting point.
        /// Combine it using the specified formula with the hashed value of the Identity (if the object is a subobject), else 
        /// combine it with the hashed value of base (i.e. type of event).
        /// Combine the value with the hashed value of the id (if the object is a Subobject).
        /// Combine the above with the hashed value of the ParentID (if the object is a subobject).
        /// </summary>
        /// <returns>A hash code for this object.</returns>
        [System.Diagnostics.DebuggerStepThrough()]
        public override int GetHashCode()
        {
            // Must stay consistent with Equals: subobject events hash the same four fields Equals
            // compares. The non-subobject branch mixes in the type of event, so two equal
            // non-subobject instances share a hash code.
            if (IsSubObjectEvent)
                return AFSupport.CombineHashCodes(Action.GetHashCode(), Identity.GetHashCode(), ID.GetHashCode(), ParentID.GetHashCode());
            else
                return AFSupport.CombineHashCodes(GetType().GetHashCode(), Action.GetHashCode());
        }

        /// <summary>
        /// Indicates whether a specified <see cref="OSIsoft.AF.AFChangedEventArgs">AFChangedEventArgs</see> has the same value as another specified AFChangedEventArgs.
        /// </summary>
        /// <param name="lhs">First AFChangedEventArgs object.</param>
        /// <param name="rhs">Second AFChangedEventArgs object.</param>
        /// <returns>true if the value of lhs is the same as the value of rhs; otherwise, false.</returns>
        public static bool operator ==(AFChangedEventArgs lhs, AFChangedEventArgs rhs) 
        {
            // If lhs is not null then call Equals method underneath.
            // Otherwise check if rhs is null since lhs is null.
            if (lhs is object)
                return lhs.Equals(rhs);
            else
                return rhs is null;
        }

        /// <summary>
        /// Indicates whether a specified <see cref="OSIsoft.AF.AFChangedEventArgs">AFChangedEventArgs</see> has a different value than another specified AFChangedEventArgs.
        /// </summary>
        /// <param name="lhs">First AFChangedEventArgs object.</param>
        /// <param name="rhs">Second AFChangedEventArgs object.</param>
        /// <returns>true if the value of lhs is different from the value of rhs; otherwise, false.</returns>
        public static bool operator !=(AFChangedEventArgs lhs, AFChangedEventArgs rhs)
        {
            // If lhs is not null then call Equals method underneath.
            // Otherwise check if rhs is null since lhs is null.
            if (lhs is object)
                return !lhs.Equals(rhs);
            else
                return rhs is object;
        }

        /// <summary>
        /// Determines whether the value of the Action property argument that was used to
        /// construct this AFChangedEventArgs object is a SubObject action, such as SubObjectAdd,
        /// SubObjectRemove, and so forth.
        /// </summary>
        /// <value>
        /// true if the change is a subobject change valued change event
        /// <list>
        /// <item>SubObjectAdd</item>
        /// <item>SubObjectRemove</item>
        /// <item>SubObjectChange</item>
        /// <item>SubObjectValueChange</item>
        /// <item>SubObjectRefresh</item>
        /// </list>
        /// false if the value of Action property is any other AFChangeAction.
        /// </value>
        public bool IsSubObjectEvent
        {
            get
            {
                // This list must match the one documented on the property; Equals, GetHashCode,
                // ToString, FindObject and Compare all branch on it.
                switch (Action)
                {
                    case AFChangeAction.SubObjectAdd:
                    case AFChangeAction.SubObjectRemove:
                    case AFChangeAction.SubObjectChange:
                    case AFChangeAction.SubObjectValueChange:
                    case AFChangeAction.SubObjectRefresh:
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the AFChangeAction.
        /// </summary>
        public AFChangeAction Action {
            get;
            private set;
        }

        /// <summary>
        /// Gets the identity of the object being changed. 
        /// <para> Identity is the public identifier for a type for use by end users.  It's not a primary key
        /// in the repository. For some enumeration membership, adding the same item will throw an exception. </para>
        /// </summary>
        public AFIdentity Identity
        {
            get;
            private set;
        }

        /// <summary>
        /// The AFObject.ID of the object whose change is signaled.
        /// </summary>
        public override Guid ID
        {
            get { return _id; }
        }

        /// <summary>
        /// Gets the System.Guid of the parent of the changed object.
        /// </summary>
        public Guid ParentID
        {
            get;
            private set;
        }

        /// <summary>
        /// Finds the AFObject or sub object to which the event refers. The sender argument will usually be the sender argument of the event handler.
        /// </summary>
        /// <param name="sender">The object whose Changed event has fired.</param>
        /// <returns>The AFObject whose change is signaled. Returns null if the object has been deleted.</returns>
        /// <remarks>Will throw an exception if the object hasn't been loaded from the Data Reference.</remarks>
        public AFObject FindObject(Object sender)
        {
            if (sender == null)
                throw new ArgumentNullException("sender");
            // Only AFObject senders or the PISystems collection are handled; any other sender type
            // yields null.
            AFObject aso = sender as AFObject;
            if (aso == null && !(sender is PISystems))
                return null;
            PIServer piServer = sender as PIServer;
            // A PIServer is exempt from the PISystem check because its enumeration sets are
            // resolved directly below.
            if (aso != null && aso.PISystem == null && piServer == null)
                return null;
            // For a top-level action the sender itself is the changed object.
            if (!IsSubObjectEvent)
                return aso;
            if (piServer != null)
            {
                // On a PIServer only enumeration-set changes can be resolved; every other identity
                // returns null.
                if (Identity == AFIdentity.EnumerationSet)
                    return System.Linq.Enumerable.FirstOrDefault(piServer.StateSets, set => set.ID == ID);
                return null;
            }
            // The query date keeps lookups at the same version as the sender, so a historical view
            // finds the matching version of the child.
            AFTime queryDate = AFVersion.GetQueryDate(aso);
            switch (Identity)
            {
                // Unknown identity is treated as an extended property of the sender; unmatched
                // sender types fall through to the general lookup.
                case AFIdentity.Unknown:
                    if (sender is Asset.AFBaseElement afBaseElement)
                        return afBaseElement.FindExtendedPropertyByID(ID);
                    else if (sender is AFElementTemplate afElementTemplate)
                        return afElementTemplate.FindExtendedPropertyByID(ID);
                    else if (sender is AFTable afCFRelation)
                        return afCFRelation.FindExtendedPropertyByID(ID);
                    else if (sender is AFDatabase afDatabase)
                        return afDatabase.FindExtendedPropertyByID(ID);
                    else if (sender is PISystem piSystem)
                        return piSystem.FindExtendedPropertyByID(ID);
                    else if (sender is Analysis.AFAnalysisTemplate afAnalysisTemplate)
                        return afAnalysisTemplate.FindExtendedPropertyByID(ID);
                    else if (sender is Analysis.AFAnalysis afAnalysis)
                        return afAnalysis.FindExtendedPropertyByID(ID);
                    break;

                case AFIdentity.UOMBaseClass:
                    // Needs ParentID to find the owning UOM class first; a missing class yields
                    // null through the null-conditional.
                    if (sender is UOMDatabase uomDatabase)
                        return uomDatabase.UOMClasses[ParentID]?.BaseClasses[ID];
                    return null;

                case AFIdentity.Adjustment:
                    // Adjustments are reached through their result, keyed by ParentID; any other
                    // sender returns null.
                    if (sender is Analysis.AFCase afCase)
                    {
	                    Analysis.AFResult result = afCase.Results[ParentID];
                        if (result != null)
                            return result.Adjustments[ID];
                    }
                    return null;

                case AFIdentity.DeliveryFormat:
                    if (sender is Notification.AFNotificationRuleTemplate afNotificationRuleTemplate)
                        return afNotificationRuleTemplate.DeliveryFormats[ID];
                    else if (sender is Notification.AFNotificationRule afNotificationRule)
                        return afNotificationRule.DeliveryFormats[ID];
                    else if (sender is PISystem ownerSystem)
                        return ownerSystem.DeliveryFormats[ID];
                    return null;

                case AFIdentity.Element:
                case AFIdentity.Model:
                    // An element sender supplies its own QueryDate so the found element matches
                    // the sender's version.
                    if (sender is Asset.AFElement afElement)
                        return Asset.AFElement.FindElement(aso.PISystem, ID, afElement.QueryDate);
                    else
                        return Asset.AFElement.FindElement(aso.PISystem, ID, queryDate);
            }
            // The parent is passed as Guid.Empty, so this lookup relies on ID alone.
            return AFObject.FindObjectByID(aso, Identity, ID, Guid.Empty, queryDate, true);
        }

        /// <summary>
        /// Returns a <see cref="System.String">String</see> that represents the current <see cref="System.Object">System.Object</see>.
        /// </summary>
        /// <returns><see cref="System.String">String</see> that represents AFChangedEventArgs.</returns>
        [System.Diagnostics.DebuggerStepThrough()]
        public override string ToString()
        {
            if (IsSubObjectEvent)
                return AFSupport.FormatString(Properties.Resources.FMT_SubObjectChangeEvent, Action, Identity, ID, ParentID);
            else
                return AFSupport.FormatString(Properties.Resources.FMT_ChangeEvent, Action);
        }

        /// <summary>
        /// Compares the two candidate events to determine which action need to be taken.
        /// </summary>
        /// <param name="other">The other event to check it against.</param>
        /// <returns>
        /// An <see cref="AFEventItemCompareAction"/> value indicating the similarity conclusion between the two events. 
        /// <br/><br/>
        /// <list type="bullet">
        /// <item><description><see cref="AFEventItemCompareAction.Equal"/> indicates that this event object completely supersedes 
        /// the candidate event.</description></item>
        /// <item><description><see cref="AFEventItemCompareAction.Replace"/> indicates that the candidate event can be discarded in favor of this event.
        /// </description></item>
        /// <item><description><see cref="AFEventItemCompareAction.NotEqual"/> indicates that no information is available to reduce the number
        /// of events that need to be posted. Both events must be posted.
        /// </description></item>
        /// </list>
        /// </returns>
        internal override AFEventItemCompareAction Compare(AFEventArgs other)
        {
            var c = other as AFChangedEventArgs;
            if (c == null)
                return AFEventItemCompareAction.NotEqual;

            // Refresh of an object absorbs any subobject event whose parent is that object,
            // whatever its ID.
            if (Action == AFChangeAction.Refresh)
            {
                if (c.IsSubObjectEvent)
                {
                    if (ID.Equals(c.ParentID))
                        return AFEventItemCompareAction.Equal;
                }
            }
            else if (Action == AFChangeAction.SubObjectRefresh)
            {
                if (c.IsSubObjectEvent)
                {
                    if (ParentID.Equals(c.ParentID))
                    {
                        AFIdentity candidateType = c.Identity;
                        // Model is treated as Element here, so an Element subobject refresh also
                        // absorbs Model subobject events under the same parent.
                        if (candidateType == AFIdentity.Model && Identity == AFIdentity.Element)
                            candidateType = AFIdentity.Element;
                        if (Identity.Equals(candidateType))
                            return AFEventItemCompareAction.Equal;
                    }
                }
            }

            // Past the refresh shortcuts, events can only merge when ID, ParentID and Identity all
            // match.
            if (!ID.Equals(other.ID))
                return AFEventItemCompareAction.NotEqual;

            if (!ParentID.Equals(c.ParentID))
                return AFEventItemCompareAction.NotEqual;

            if (!Identity.Equals(c.Identity))
                return AFEventItemCompareAction.NotEqual;

            if (Action.Equals(c.Action))
                return AFEventItemCompareAction.Equal;

            switch (Action)
            {
                // Equal means this event covers the candidate; Replace means the candidate covers
                // this one. For example, a pending Change meets a later Delete: Replace, so only
                // the Delete is posted.
                case AFChangeAction.CheckOut:
                case AFChangeAction.DirtyCleared:
                case AFChangeAction.Change:
                    if (c.Action == AFChangeAction.Delete || c.Action == AFChangeAction.Refresh)
                        return AFEventItemCompareAction.Replace;
                    break;

                // Delete absorbs Change, CheckOut and DirtyCleared but is itself absorbed by
                // Refresh.
                case AFChangeAction.Delete:
                    if (c.Action == AFChangeAction.Refresh)
                        return AFEventItemCompareAction.Replace;
                    if (c.Action == AFChangeAction.Change || c.Action == AFChangeAction.CheckOut ||
                        c.Action == AFChangeAction.DirtyCleared)
                        return AFEventItemCompareAction.Equal;
                    break;

                case AFChangeAction.Refresh:
                    if (c.Action == AFChangeAction.Change || c.Action == AFChangeAction.CheckOut ||
                        c.Action == AFChangeAction.Delete || c.Action == AFChangeAction.DirtyCleared)
                        return AFEventItemCompareAction.Equal;
                    break;

                // Add and Change give way to Remove or Refresh of the same subobject.
                case AFChangeAction.SubObjectChange:
                case AFChangeAction.SubObjectAdd:
                    if (c.Action == AFChangeAction.SubObjectRemove || c.Action == AFChangeAction.SubObjectRefresh)
                        return AFEventItemCompareAction.Replace;
                    break;

                case AFChangeAction.SubObjectRemove:
                    if (c.Action == AFChangeAction.SubObjectRefresh)
                        return AFEventItemCompareAction.Replace;
                    if (c.Action == AFChangeAction.SubObjectAdd || c.Action == AFChangeAction.SubObjectChange)
                        return AFEventItemCompareAction.Equal;
                    break;

                case AFChangeAction.SubObjectRefresh:
                    if (c.Action == AFChangeAction.SubObjectAdd || c.Action == AFChangeAction.SubObjectRemove ||
                        c.Action == AFChangeAction.SubObjectChange)
                        return AFEventItemCompareAction.Equal;
                    break;
            }
            return AFEventItemCompareAction.NotEqual;
        }
    }
}
