/*
 * Represents one annotation attached to an AF object. It tracks local edits by registering the
 * annotation in the owner database's set of modified annotations. Batched Save and Delete calls
 * group annotations by PISystem and check each one separately, collecting per-item failures in an
 * AFErrors instead of throwing. They then make one server call per system and raise that system's
 * queued change events. LoadAnnotations reads server copies for saved owners and overlays any
 * locally modified annotations. ExportXml and ImportXml map the same fields to and from XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Service;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// The AFAnnotation class represents an annotation that is attached to <see cref="AFObject" /> objects.
    /// </summary>
    /// <seealso cref="AFObject.Annotations" />
    [DebuggerDisplay("AFAnnotation '{ToString()}'='{Value}'")]
    public class AFAnnotation : IAFNamedObject, IAFObjectDescription, IEquatable<AFAnnotation>
    {
        #region Static Methods

        /// <summary>
        /// Saves one system's batch with a single proxy call, and applies the one modify time the
        /// server returns to every annotation in it. If the call throws, each annotation in the
        /// batch gets the same exception in errors and no flags change, so they stay dirty and stay
        /// in the modified set. errors is passed by ref because it is created lazily on the first
        /// failure.
        /// </summary>
        private static void RemoteSaveAnnotations(PISystem system, List<AFAnnotation> sysAnnotations, ref AFErrors<AFAnnotation> errors)
        {
            // Stays at MinValue unless the proxy call succeeds; it is only read on the success
            // path.
            AFTime modifyDate = AFTime.MinValue;
            bool hasError = false;
            try
            {
                using (AFSerialProxy proxy = system.GetProxy(false))
                    modifyDate = proxy.SaveAnnotations(sysAnnotations.ToArray());
            }
            catch (Exception ex)
            {
                hasError = true;
                if (errors == null)
                    errors = new AFErrors<AFAnnotation>();

                foreach (AFAnnotation aa in sysAnnotations)
                {
                    errors.AddError(aa, ex);
                }
            }

            if (!hasError)
            {
                // update flags
                foreach (AFAnnotation aa in sysAnnotations)
                {
                    // Saved annotations, new or changed, leave the database's modified set here.
                    if (aa.IsNew)
                    {
                        // Clearing IsNew sends later saves down the change path, and from then on
                        // Save checks admin rights for any user other than the creator.
                        aa.IsNew = false;
                        aa.Owner.MyDatabase.RemoveModifiedAnnotation(aa);
                        aa.Owner.AddSubObjectChangedEvent(AFChangeAction.SubObjectAdd, AFIdentity.Annotation, aa.ID, aa.Owner.ID, false);
                    }
                    else
                    {
                        aa.Owner.MyDatabase.RemoveModifiedAnnotation(aa);
                        // The modifier is set locally to the current user, because the server call
                        // only returns a time.
                        aa._modifier = aa.Owner.PISystem.CurrentUserName;
                        aa.Owner.AddSubObjectChangedEvent(AFChangeAction.SubObjectChange, AFIdentity.Annotation, aa.ID, aa.Owner.ID, false);
                    }

                    // The server time fills the creation date only while it is still empty, so an
                    // existing creation time is kept.
                    if (aa._creationDate.IsEmpty)
                        aa._creationDate = modifyDate;

                    aa._modifyDate = modifyDate;
                    // Clearing the dirty flag lets the static Save skip this annotation until a
                    // setter marks it dirty again.
                    aa._isDirty = false;

                    (aa.Owner as AFBaseElement).IsAnnotated = true;
                }
            }
        }

        /// <summary>
        /// Deletes one system's batch with a single proxy call. The server returns the IDs of
        /// owners whose annotated state may have changed. On failure, each annotation in the batch
        /// gets the exception and none is marked deleted. owners maps owner IDs to elements so that
        /// those IDs can be resolved without another lookup.
        /// </summary>
        private static void RemoteDeleteAnnotations(PISystem system, List<AFAnnotation> sysAnnotations, Dictionary<Guid, AFBaseElement> owners, ref AFErrors<AFAnnotation> errors)
        {
            Guid[] checkAnnotations = null;
            bool hasError = false;

            AFAnnotation[] annotationsToDelete;
            // Servers at or above this compatibility number receive the full list; older servers
            // receive only annotations that have been saved before.
            if (system.ServerCompatibilityNumber >= 2900050)
            {
                annotationsToDelete = sysAnnotations.ToArray();
            }
            else
            {
                // skip unsaved annotations
                annotationsToDelete = sysAnnotations.Where(a => !a.IsNew).ToArray();
            }

            try
            {
                using (AFSerialProxy proxy = system.GetProxy(false))
                    checkAnnotations = proxy.DeleteAnnotations(annotationsToDelete);
            }
            catch (Exception ex)
            {
                hasError = true;
                if (errors == null)
                    errors = new AFErrors<AFAnnotation>();

                foreach (AFAnnotation aa in sysAnnotations)
                {
                    errors.AddError(aa, ex);
                }
            }

            if (!hasError)
            {
                // update flags
                foreach (AFAnnotation aa in sysAnnotations)
                {
                    // Every annotation in the batch is marked deleted, including any that were
                    // filtered out of the server call above.
                    aa._isDeleted = true;
                }

                if (checkAnnotations != null && checkAnnotations.Length > 0)
                {
                    foreach (Guid ownerID in checkAnnotations)
                    {
                        AFBaseElement owner;

                        // An owner loses its annotated flag only if the server listed it and its
                        // database holds no locally modified annotations for it.
                        if (owners.TryGetValue(ownerID, out owner) && owner.MyDatabase.HasModifiedAnnotations(ownerID) == false)
                            owner.IsAnnotated = false;
                    }
                }
            }
        }

        /// <summary>
        /// Loads server annotations for one system's owners with a single proxy call and appends
        /// them to annotations. Each returned contract is matched back to its owner by
        /// OwnerIdentity.ID, so every owner ID the server returns must be a key of sysObjects.
        /// Unlike save and delete, proxy exceptions here are not caught and reach the caller.
        /// </summary>
        private static void RemoteLoadAnnotations(PISystem system, Dictionary<Guid, AFObject> sysObjects, List<AFAnnotation> annotations)
        {
            AFObject[] rootObjects = new AFObject[sysObjects.Count];

            int i = 0;
            foreach (AFObject target in sysObjects.Values)
            {
                rootObjects[i++] = target;
            }

            dcAnnotation[] remoteAnnotations = null;
            using (AFSerialProxy proxy = system.GetProxy(false))
                remoteAnnotations = proxy.GetAnnotations(rootObjects);

            if (remoteAnnotations != null)
            {
                foreach (dcAnnotation remoteAnnotation in remoteAnnotations)
                {
                    annotations.Add(new AFAnnotation(sysObjects[remoteAnnotation.OwnerIdentity.ID], remoteAnnotation));
                }
            }
        }
        #endregion

        #region Properties (9)

        /// <summary>
        /// Starts true for annotations created on the client. It is cleared by the server-data
        /// constructor, by a successful remote save, and by Save when the owner is itself new.
        /// </summary>
        private bool IsNew { get; set; } = true;

        #endregion

        #region Constructors (3)

        /// <summary>
        /// Builds an annotation from a server data contract. Fields are written directly, bypassing
        /// the setters, so the result is neither dirty nor registered as modified. The contract's
        /// owner ID must match owner, or InvalidOperationException is thrown. A contained file
        /// becomes the attachment without marking the annotation dirty.
        /// </summary>
        internal AFAnnotation(AFObject owner, dcAnnotation annotation)
        {
            if (owner.ID != annotation.OwnerIdentity.ID)
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ANNOTATIONS_MISMATCHED_OWNERS, owner.FriendlyName(true, false)));

            _owner = owner;
            _id = annotation.ID;
            _name = annotation.Name;
            _description = annotation.Description;
            _modifier = annotation.Modifier;
            _modifyDate = (AFTime)annotation.ModifyDate;
            _creator = annotation.Creator;
            _creationDate = (AFTime)annotation.CreationDate;
            _value = annotation.Value;

            IsNew = false;

            if (annotation.File != null)
                SetAttachment(new AFFile(owner, annotation.File), false);
        }

        /// <summary>
        /// Does nothing when the value is unchanged. A file with no owner is adopted by this
        /// annotation's owner. It uses the annotate function type when creator and modifier match
        /// case-insensitively, and adminAnnotate otherwise. A file already owned by a different
        /// object is rejected. Null clears the attachment. Dirty marking happens before the field
        /// is assigned.
        /// </summary>
        private void SetAttachment(AFFile value, bool setDirty)
        {
            if (_attachment != value)
            {
                if (value != null)
                {
                    if (value.Owner == null)
                    {
                        if (string.Equals(_creator, _modifier, StringComparison.OrdinalIgnoreCase))
                            AFFile.UpdateOwner(this.Owner, value, dcServerCommon.dcFunctionType.annotate);
                        else
                            AFFile.UpdateOwner(this.Owner, value, dcServerCommon.dcFunctionType.adminAnnotate);
                    }
                    else if (value.Owner != this.Owner)
                        throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_FILEOWNER_SET, this.Owner.FriendlyName(true, false), value.Owner.FriendlyName(true, false)));
                }
                if (setDirty)
                    SetDirty(true);

                _attachment = value;
            }
        }

        /// <summary>
        /// Returns null when either argument is null. Otherwise it returns one annotation per
        /// contract, and the constructor throws if any contract belongs to a different owner.
        /// </summary>
        internal static AFAnnotation[] ConvertToAFAnnotations(AFObject owner, dcAnnotation[] remoteAnnotations)
        {
            if (remoteAnnotations != null && owner != null)
            {
                AFAnnotation[] at = new AFAnnotation[remoteAnnotations.Length];
                for (int i = 0; i < at.Length; i++)
                {
                    at[i] = new AFAnnotation(owner, remoteAnnotations[i]);
                }

                return at;
            }

            return null;
        }

        /// <summary>
        /// Returns null for a null or empty list. For deletes, each contract carries only the owner
        /// identity and ID. For saves, it also carries the name, description, value text, creator,
        /// creation date and any attachment changes. Modifier and modify date are not sent.
        /// </summary>
        internal static dcAnnotation[] ConvertToDataContracts(IList<AFAnnotation> annotations, bool isDelete = false)
        {
            dcAnnotation[] rmas = null;
            if (annotations != null && annotations.Count > 0)
            {
                rmas = new dcAnnotation[annotations.Count];
                for (int i = 0; i < annotations.Count; i++)
                {
                    AFAnnotation aa = annotations[i];
                    dcAnnotation rma = new dcAnnotation();

                    rma.OwnerIdentity = new dcObjectIdentity(aa.Owner);
                    rma.ID = aa.ID;

                    if (!isDelete)
                    {
                        rma.Name = aa.Name;
                        rma.Description = aa.Description;
                        rma.Value = aa.Value.ToString();
                        rma.Creator = aa.Creator;
                        rma.CreationDate = (DateTime)aa.CreationDate;

                        if (aa.Attachment != null)
                        {
                            rma.File = new dcFile();
                            aa.Attachment.GetChanges(rma.File);
                        }
                    }

                    rmas[i] = rma;
                }
            }

            return rmas;
        }

        /// <summary>
        /// Base constructor, used by all the others. It gives the annotation a fresh GUID, sets
        /// creation and modify times to now, and sets creator and modifier to the current user. The
        /// new annotation has no owner.
        /// </summary>
        internal AFAnnotation()
        {
            _id = Guid.NewGuid();
            _creationDate = AFTime.Now;
            _modifyDate = this.CreationDate;
            _creator = AFSupport.CurrentUserName;
            _modifier = this.Creator;
        }

        /// <summary>
        /// Creates an unowned annotation. The Name setter only sets the dirty flag here because
        /// there is no owner to register with, and the value is not checked against the string
        /// rule.
        /// </summary>
        internal AFAnnotation(string name, object value)
            : this()
        {
            this.Name = name;
            _value = value;
        }

        /// <summary>
        /// Validates the owner before anything is assigned. An element that cannot annotate first
        /// gets the chance to throw its locked error; otherwise the invalid-owner error is thrown.
        /// The feature and annotate-permission checks also throw on failure. Guid.Empty keeps the
        /// GUID generated by the base constructor.
        /// </summary>
        internal AFAnnotation(AFObject owner, Guid id) : this()
        {
            AFObject.CheckNullOrDeleted("owner", owner);

            AFBaseElement baseElementOwner = owner as AFBaseElement;
            if (baseElementOwner == null || baseElementOwner.CanAnnotate == false)
            {
                if (baseElementOwner != null)
                    baseElementOwner.CheckIsLocked();

                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ANNOTATIONS_INVALID_OWNER, owner.FriendlyName(true, false)));
            }

            PISystem.CheckFeatureSupported(owner, PISystemFeatures.EventFrameAcknowledgement, true);
            owner.CheckAnnotatePermission(true);

            if (owner.PISystem != null)
            {
                _creator = owner.PISystem.CurrentUserName;
                _modifier = owner.PISystem.CurrentUserName;
            }

            if (id != Guid.Empty)
            {
                _id = id;
            }

            _owner = owner;
            // An owned annotation starts with an empty string, which passes ValidateValue.
            _value = String.Empty;

            // Registers the new annotation in the owner database's modified set, which is how
            // LoadAnnotations later finds it before it is saved.
            SetDirty(true);

            // new owners cause new annotations to use empty dates to initialize typical dates
            if (Owner.AFTransactable?.IsNew ?? false)
            {
                // Under a new owner both dates start at MinValue. The CreationDate and Creator
                // setters stay open while the owner is new.
                _creationDate = AFTime.MinValue;
                _modifyDate = AFTime.MinValue;
            }
        }

        /// <summary>
        /// Create new AFAnnotation object.
        /// </summary>
        /// <param name="owner">The <see cref="AFObject" /> that contains the AFAnnotation.</param>
        /// <seealso cref="AFObject.Annotations" />
        public AFAnnotation(AFObject owner)
            : this(owner, Guid.Empty)
        {
        }

        #endregion

        #region system methods

        /// <summary>
        /// Gets or sets the GUID of the AFAnnotation.
        /// </summary>
        /// <remarks>The ID cannot be changed once the AFAnnotation has an owner.</remarks>
        public Guid ID
        {
            get
            {
                return _id;
            }
            set
            {
                // The ID is the equality and hash key, so it can only change while the annotation
                // has no owner.
                if (this.Owner != null)
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ANNOTATIONS_CANNOT_SET_PROPERTY, "ID", this.Owner.FriendlyName(true, false)));

                _id = value;
            }
        }

        /// <summary>
        /// Get or set the name of the AFAnnotation.
        /// </summary>
        public string Name //implements IAFNamedObject
        {
            get
            {
                return _name;
            }
            set
            {
                // With no owner, SetDirty only sets the flag; with an owner it also registers the
                // annotation as modified. Unchanged values mark nothing.
                if (_name != value)
                {
                    this.SetDirty(true);
                    _name = value;
                }
            }
        }

        /// <summary>
        /// Get or set the description of the AFAnnotation.
        /// </summary>
        /// <remarks>The description is used to display more details intended for the user, and has no impact on the value.</remarks>
        public string Description //implements IAFObjectDescription
        {
            get
            {
                CheckDeleted();
                return _description;
            }
            set
            {
                // Same dirty rule as Name. Note that the getter throws once the annotation is
                // deleted.
                if (_description != value)
                {
                    this.SetDirty(true);
                    _description = value;
                }
            }
        }

        /// <summary>
        /// Get or set the value of the AFAnnotation.
        /// </summary>
        /// <remarks>The value must be a string.</remarks>
        /// <exception cref="InvalidOperationException">When an invalid value type is being set. Value must be a <see cref="string" />.</exception>
        public object Value
        {
            get
            {
                CheckDeleted();
                return _value;
            }
            set
            {
                // Only owned annotations are validated. The owner must be an AFBaseElement and the
                // value a non-null string. Null raises ArgumentNullException named "Value", and
                // any other failure raises InvalidOperationException naming the value's type.
                // Unowned annotations accept any value and are not marked dirty.
                if (this.Owner != null)
                {
                    if (!ValidateValue(this.Owner, value))
                    {
                        if (value == null)
                            throw new ArgumentNullException(XML_VALUE_COL);
                        else
                            throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ANNOTATIONS_INVALID_VALUE, value.GetType().Name));
                    }

                    SetDirty(true);
                }

                _value = value;
            }
        }

        /// <summary>
        /// Get or set the creation time of the AFAnnotation.
        /// </summary>
        /// <remarks>It cannot be set once the annotation has been saved, unless its owner is new.</remarks>
        public AFTime CreationDate
        {
            get
            {
                return _creationDate;
            }
            set
            {
                // Setting is allowed while unowned, while the annotation is new, or while its
                // owner is new. For example, an annotation loaded from the server on a saved owner
                // has IsNew false, so this throws. This setter does not mark the annotation dirty.
                if (this.Owner != null && !this.IsNew && !this.Owner.AFTransactable.IsNew)
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ANNOTATIONS_CANNOT_SET_PROPERTY, XML_CREATIONDATE_COL, this.Owner.FriendlyName(true, false)));

                _creationDate = value;
            }
        }

        /// <summary>
        /// Get or set the creator of the AFAnnotation.
        /// </summary>
        /// <remarks>It cannot be set once the annotation has been saved, unless its owner is new.</remarks>
        public string Creator
        {
            get
            {
                return _creator;
            }
            set
            {
                // Same rule as CreationDate: allowed while unowned, new, or under a new owner. It
                // does not mark the annotation dirty either.
                if (this.Owner != null && !this.IsNew && !this.Owner.AFTransactable.IsNew)
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ANNOTATIONS_CANNOT_SET_PROPERTY, XML_CREATOR_COL, this.Owner.FriendlyName(true, false)));

                _creator = value;
            }
        }

        /// <summary>
        /// Get the last modified time of the AFAnnotation.
        /// </summary>
        /// <remarks>Can only be set while the annotation has no owner.</remarks>
        public AFTime ModifyDate
        {
            get
            {
                return _modifyDate;
            }
            set
            {
                // Once an annotation has an owner, its modify time comes from the server in
                // RemoteSaveAnnotations.
                if (this.Owner != null)
                {
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ANNOTATIONS_CANNOT_SET_PROPERTY, XML_MODIFYDATE_COL, this.Owner.FriendlyName(true, false)));
                }

                _modifyDate = value;
            }
        }

        /// <summary>
        /// Get the name of the AFAnnotation modifier.
        /// </summary>
        /// <remarks>Can only be set while the annotation has no owner. The LogOn identity of the last modifier of the annotation.</remarks>
        public string Modifier
        {
            get
            {
                return _modifier;
            }
            set
            {
                // Once owned, the modifier is set by the save paths to the current user.
                if (this.Owner != null)
                {
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ANNOTATIONS_CANNOT_SET_PROPERTY, XML_MODIFIER_COL, this.Owner.FriendlyName(true, false)));
                }

                _modifier = value;
            }
        }

        /// <summary>
        /// Gets or sets any attachment file for the annotation.
        /// </summary>
        public AFFile Attachment
        {
            get
            {
                CheckDeleted();
                return _attachment;
            }
            set
            {
                // An unowned annotation cannot hold a file, because SetAttachment needs an owner
                // to adopt it.
                if (this.Owner == null)
                {
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ANNOTATIONS_CANNOT_SET_PROPERTY_PIPOINT, XML_ATTACHMENT_COL, this.FriendlyName()));
                }

                SetAttachment(value, true);
            }
        }

        /// <summary>
        /// Get the parent object of the AFAnnotation.
        /// </summary>
        public AFObject Owner
        {
            get
            {
                return _owner;
            }
        }

        /// <summary>
        /// Returns whether the AFAnnotation has been deleted.
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                return _isDeleted;
            }
        }
        #endregion

        #region instance methods
        /// <summary>
        /// Saves changes on the <see cref="AFAnnotation" /> object.
        /// </summary>
        public void Save()
        {
            // Runs the batched Save with this single annotation and rethrows only the exception
            // recorded for it.
            if (this.Owner == null)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ANNOTATIONS_CANNOT_CALL_METHOD_PIPOINT, "Save", this.FriendlyName()));
            }
            AFErrors<AFAnnotation> errors = AFAnnotation.Save(new AFAnnotation[] { this });
            if (errors != null && errors.Errors.ContainsKey(this))
                throw errors.Errors[this];
        }

        /// <summary>
        /// Saves changes on the <see cref="AFAnnotation" /> object.
        /// </summary>
        /// <param name="annotations">List of AFAnnotations to be saved.</param>
        /// <returns>
        /// Any errors encountered.
        /// </returns>
        public static AFErrors<AFAnnotation> Save(IList<AFAnnotation> annotations)
        {
            // A null or empty list raises ArgumentNullException. After that, problems with
            // individual annotations are recorded in the returned AFErrors and do not stop the
            // batch. The return value is null when nothing failed.
            if (annotations == null || annotations.Count == 0)
                throw new ArgumentNullException("annotations");

            PISystem previousSystem = null;
            AFErrors<AFAnnotation> errors = null;

            //break the upserts into buckets by system
            Dictionary<PISystem, List<AFAnnotation>> annotationsBySystem = new Dictionary<PISystem, List<AFAnnotation>>();
            // Holds the InitEventItems result for each system ID, so the matching RaiseEventItems
            // call below gets the same value back.
            Dictionary<Guid, bool> sysEventsInit = new Dictionary<Guid, bool>();

            foreach (AFAnnotation annotation in annotations)
            {
                try
                {
                    CheckNullOrDeleted("annotations", annotation);
                    if (annotation.Owner == null)
                    {
                        throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ANNOTATIONS_CANNOT_CALL_METHOD_PIPOINT, "Save", annotation.FriendlyName()));
                    }
                    AFObject.CheckNullOrDeleted(XML_OWNER_COL, annotation.Owner);
                    if (annotation.Owner.PISystem != null)
                    {
                        // Caching the last system avoids a dictionary lookup while consecutive
                        // annotations share a system. The first time a system appears, its feature
                        // support is checked, a bucket is created and event collection starts.
                        if (previousSystem != annotation.Owner.PISystem)
                        {
                            previousSystem = annotation.Owner.PISystem;
                            if (!annotationsBySystem.ContainsKey(previousSystem))
                            {
                                previousSystem.CheckFeatureSupported(PISystemFeatures.EventFrameAcknowledgement, true);
                                annotationsBySystem.Add(previousSystem, new List<AFAnnotation>());
                                sysEventsInit.Add(previousSystem.ID, previousSystem.EventQueue.InitEventItems());
                            }
                        }

                        // Annotations that were saved before can only be changed by their creator
                        // (compared case-insensitively) or by a user with admin rights on the
                        // owner.
                        if (!annotation.IsNew && !AFSupport.StringCompare(annotation.Creator, annotation.Owner.PISystem.CurrentUserName, true))
                        {
                            //check admin permissions if not creator
                            if (!annotation.Owner.AFSecurity.HasAdmin)
                            {
                                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_NO_ADMIN_PERMISSION, annotation.FriendlyName()));
                            }
                        }

                        // Under a new owner, no server call is made here. Only the change event
                        // and local flags are updated.
                        if (annotation.Owner.AFTransactable?.IsNew ?? false)
                        {
                            if (annotation.IsNew)
                            {
                                annotation.Owner.AddSubObjectChangedEvent(AFChangeAction.SubObjectAdd, AFIdentity.Annotation, annotation.ID, annotation.Owner.ID, false);
                                annotation.IsNew = false;
                            }
                            else
                            {
                                annotation.Owner.AddSubObjectChangedEvent(AFChangeAction.SubObjectChange, AFIdentity.Annotation, annotation.ID, annotation.Owner.ID, false);
                                annotation._modifier = previousSystem.CurrentUserName;
                            }
                        }
                        // optimize and only add if it needs a change
                        else if (annotation._isDirty)
                        {
                            // Annotations with no pending change are not sent to the server.
                            annotationsBySystem[previousSystem].Add(annotation);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (errors == null)
                        errors = new AFErrors<AFAnnotation>();

                    errors.AddError(annotation, ex);
                }
            }

            //call save on each system with the respective upserts, updating errors as necessary
            foreach (KeyValuePair<PISystem, List<AFAnnotation>> sysPair in annotationsBySystem)
            {
                // Buckets left empty by errors or by new owners skip the server call, but their
                // events are still raised.
                if (sysPair.Value.Count > 0)
                {
                    AFAnnotation.RemoteSaveAnnotations(sysPair.Key, sysPair.Value, ref errors);
                    sysPair.Value.Clear();
                }

                // always raise event items after upserts have been made
                sysPair.Key.EventQueue.RaiseEventItems(sysEventsInit[sysPair.Key.ID]);
            }

            return errors;
        }

        /// <summary>
        /// Deletes the annotation.
        /// </summary>
        public void Delete()
        {
            // Runs the batched Delete with this single annotation and rethrows only the exception
            // recorded for it.
            if (this.Owner == null)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ANNOTATIONS_CANNOT_CALL_METHOD_PIPOINT, "Delete", this.FriendlyName()));
            }
            AFErrors<AFAnnotation> errors = AFAnnotation.Delete(new AFAnnotation[] { this });
            if (errors != null && errors.Errors.ContainsKey(this))
                throw errors.Errors[this];
        }
        #endregion

        #region static methods
        /// <summary>
        /// Loads the annotations for the specified owners.
        /// </summary>
        /// <param name="owners">The owners.</param>
        /// <returns>List of annotations.</returns>
        public static IList<AFAnnotation> LoadAnnotations(IList<AFObject> owners)
        {
            // Returns an empty list for null or empty input without contacting any server.
            List<AFAnnotation> loaded = new List<AFAnnotation>();

            // no need to call remote server if no owners are provided
            if (owners == null || owners.Count == 0)
                return loaded;

            PISystem previousSystem = null;

            Dictionary<PISystem, Dictionary<Guid, AFObject>> objectsBySystem = new Dictionary<PISystem, Dictionary<Guid, AFObject>>();
            Dictionary<Guid, AFObject> localOwners = new Dictionary<Guid, AFObject>(); // also keep track of owners with local modifications
            foreach (AFObject target in owners)
            {
                AFObject.CheckNullOrDeleted("owners", target);

                AFBaseElement element = target as AFBaseElement;
                // Owners that are not AFBaseElement, or that have no PISystem, are skipped without
                // error.
                if (element?.PISystem != null)
                {
                    if (previousSystem != target.PISystem)
                    {
                        previousSystem = target.PISystem;
                        if (!objectsBySystem.ContainsKey(previousSystem))
                        {
                            previousSystem.CheckFeatureSupported(PISystemFeatures.EventFrameAcknowledgement, true);
                            objectsBySystem.Add(previousSystem, new Dictionary<Guid, AFObject>());
                        }
                    }

                    // Owners with local unsaved annotation changes are remembered so their local
                    // copies can replace the server results later.
                    if (!localOwners.ContainsKey(target.ID) && target.MyDatabase.HasModifiedAnnotations(target.ID))
                    {
                        localOwners.Add(target.ID, target);
                    }

                    // only owners already saved on the server have remote annotations
                    if (!element.AFTransactable.IsNew && !objectsBySystem[previousSystem].ContainsKey(target.ID))
                    {
                        objectsBySystem[previousSystem].Add(target.ID, target);
                    }
                }
            }

            foreach (KeyValuePair<PISystem, Dictionary<Guid, AFObject>> sysPair in objectsBySystem)
            {
                // load the remote annotations
                if (sysPair.Value.Count > 0)
                {
                    AFAnnotation.RemoteLoadAnnotations(sysPair.Key, sysPair.Value, loaded);
                }
            }

            // now overrite any remote annotations with any local modifications if needed
            Dictionary<Guid, int> lookup = new Dictionary<Guid, int>();
            // Maps each loaded annotation's ID to its position, so local copies can replace server
            // copies in place.
            for (int i = 0; i < loaded.Count; i++)
            {
                lookup.Add(loaded[i].ID, i);
            }

            foreach (AFObject localOwner in localOwners.Values)
            {
                // Local copies are applied in creation order. For example, suppose the server
                // returns A and B, and locally A was edited and C was added. The result is the
                // local A, then B, then C.
                foreach (AFAnnotation localAnnotation in localOwner.MyDatabase.FindModifiedAnnotations(localOwner.ID).OrderBy(a => a.CreationDate))
                {
                    int index;
                    if (lookup.TryGetValue(localAnnotation.ID, out index))
                        loaded[index] = localAnnotation;
                    else
                        loaded.Add(localAnnotation);
                }
            }

            return loaded;
        }

        #endregion
        #region System.Object methods
        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Formats as the creation time in local time, the creator, then the value.
            return AFSupport.FormatString("{0} {1}: {2}", this.CreationDate.LocalTime, this.Creator, this.Value);

        }

        /// <summary>
        /// Determines whether the specified <see cref="object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Equality is by ID only, so two instances with the same ID are equal even if their
            // owners or values differ.
            return Equals(obj as AFAnnotation);
        }

        #endregion
        #region IEquatable<AFAnnotation> Members

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="obj">An object to compare with this object.</param>
        /// <returns>
        /// true if the current object is equal to the <paramref name="obj" /> parameter; otherwise, false.
        /// </returns>
        public bool Equals(AFAnnotation obj)
        {
            if ((object)obj == null)
                return false;

            // GetHashCode also uses only the ID, which keeps dictionary keys such as those in
            // AFErrors consistent with this.
            return this.ID == obj.ID;
        }

        #endregion
        #region Operators

        /// <summary>
        /// Determines whether the left AFAnnotation is equivalent to the right AFAnnotation.
        /// </summary>
        /// <remarks>This operator is primarily overridden so null object references can be compared without throwing an exception.</remarks>
        /// <param name="lhs">The left-hand AFAnnotation.</param>
        /// <param name="rhs">The right-hand AFAnnotation.</param>
        public static bool operator ==(AFAnnotation lhs, AFAnnotation rhs)
        {
            // The object casts avoid calling this operator recursively, and make two null
            // references equal.
            if ((object)lhs == null)
                return (object)rhs == null;

            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Determines whether the left AFAnnotation is not equivalent to the right AFAnnotation.
        /// </summary>
        /// <remarks>This operator is primarily overridden so null object references can be compared without throwing an exception.</remarks>
        /// <param name="lhs">The left-hand AFAnnotation.</param>
        /// <param name="rhs">The right-hand AFAnnotation.</param>
        public static bool operator !=(AFAnnotation lhs, AFAnnotation rhs)
        {
            // A null left side is unequal to anything that is not null. Otherwise the result is
            // the negation of Equals.
            if ((object)lhs == null)
                return (object)rhs != null;

            return !lhs.Equals(rhs);
        }

        #endregion

        #region Methods (8)

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object" />.
        /// </returns>
        [DebuggerStepThrough()]
        public override int GetHashCode()
        {
            return this.ID.GetHashCode();
        }

        // Private Methods (8) 

        private string FriendlyName()
        {
            // Falls back to the ID when the annotation has no name.
            return AFSupport.FormatString(OSIsoft.AF.Properties.Resources.FMT_ANNOTATION_FRIENDLY_NAME, string.IsNullOrEmpty(this.Name) ? this.ID.ToString() : this.Name);
        }

        /// <summary>
        /// Marking dirty with an owner adds the annotation to the database's modified set. Clearing
        /// the flag does not remove it; the save and delete paths remove it explicitly.
        /// </summary>
        private void SetDirty(bool isDirty)
        {
            _isDirty = isDirty;

            if (isDirty && this.Owner != null)
            {
                this.Owner.MyDatabase.AddModifiedAnnotation(this);
            }
        }

        private static bool ValidateValue(object owner, object value)
        {
            // All three conditions must hold. A string value on an owner that is not an
            // AFBaseElement still fails.
            return owner is AFBaseElement && value != null && value is string;
        }

        private void CheckDeleted()
        {
            if (IsDeleted)
            {
                // The deleted-object message uses the annotation's Name, which may be empty.
                throw new InvalidOperationException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_OBJECT_DELETED, Name));
            }
        }

        private static void CheckNullOrDeleted(string paramName, AFAnnotation item)
        {
            // The object cast keeps the overloaded == operator out of the null test.
            if ((object)item == null)
            {
                throw new ArgumentNullException(paramName);
            }
            else
                item.CheckDeleted();
        }

        /// <summary>
        /// Mirrors the static Save. Each annotation is checked separately and failures go into the
        /// returned AFErrors, while a null or empty list throws. Annotations are bucketed by
        /// system, and each system's events are raised after its server call.
        /// </summary>
        private static AFErrors<AFAnnotation> Delete(IList<AFAnnotation> annotations)
        {
            if (annotations == null || annotations.Count == 0)
            {
                throw new ArgumentNullException("annotations");
            }

            PISystem previousSystem = null;
            AFErrors<AFAnnotation> errors = null;

            //break the deletes into buckets by system
            Dictionary<PISystem, List<AFAnnotation>> annotationsBySystem = new Dictionary<PISystem, List<AFAnnotation>>();
            Dictionary<Guid, bool> sysEventsInit = new Dictionary<Guid, bool>();
            Dictionary<Guid, AFBaseElement> owners = new Dictionary<Guid, AFBaseElement>();

            Dictionary<Guid, AFObject> transactables = new Dictionary<Guid, AFObject>();

            foreach (AFAnnotation annotation in annotations)
            {
                try
                {
                    CheckNullOrDeleted("annotations", annotation);
                    if (annotation.Owner == null)
                    {
                        throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ANNOTATIONS_CANNOT_CALL_METHOD_PIPOINT, "Delete", annotation.FriendlyName()));
                    }
                    AFObject.CheckNullOrDeleted("annotations", annotation.Owner);
                    if (annotation.Owner.PISystem != null)
                    {
                        if (previousSystem != annotation.Owner.PISystem)
                        {
                            previousSystem = annotation.Owner.PISystem;
                            if (!annotationsBySystem.ContainsKey(previousSystem))
                            {
                                previousSystem.CheckFeatureSupported(PISystemFeatures.EventFrameAcknowledgement, true);
                                annotationsBySystem.Add(previousSystem, new List<AFAnnotation>());
                                sysEventsInit.Add(previousSystem.ID, previousSystem.EventQueue.InitEventItems());
                            }
                        }
                        // Only annotations that were saved before need the creator-or-admin check
                        // and a remove event.
                        if (!annotation.IsNew) //new annotations wont need to be checked since no creator exists
                        {
                            //check permissions if not from creator
                            if (!AFSupport.StringCompare(annotation.Creator, previousSystem.CurrentUserName, true))
                            {
                                //check admin permissions
                                if (!annotation.Owner.AFSecurity.HasAdmin)
                                {
                                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_NO_ADMIN_PERMISSION, annotation.FriendlyName()));
                                }
                            }

                            annotation.Owner.AddSubObjectChangedEvent(AFChangeAction.SubObjectRemove, AFIdentity.Annotation, annotation.ID, annotation.Owner.ID, false);
                        }

                        // The annotation leaves the modified set before any server call, so a
                        // later remote failure does not put it back.
                        annotation.Owner.MyDatabase.RemoveModifiedAnnotation(annotation);

                        // Under a new owner, the delete stays local and the annotation is marked
                        // deleted at once.
                        if (annotation.Owner.AFTransactable.IsNew)
                        {
                            if (!transactables.ContainsKey(annotation.Owner.ID))
                                transactables.Add(annotation.Owner.ID, annotation.Owner);
                            annotation._isDeleted = true;
                        }
                        else
                        {
                            // An annotation never saved on a saved owner is marked deleted
                            // locally; only saved ones are sent to the server.
                            if (annotation.IsNew)
                            {
                                //mark as deleted because it was never saved
                                annotation._isDeleted = true;
                            }
                            else annotationsBySystem[previousSystem].Add(annotation);

                            // Records the owner so RemoteDeleteAnnotations can resolve owner IDs
                            // returned by the server and clear their annotated flag.
                            if (!owners.ContainsKey(annotation.Owner.ID))
                            {
                                owners.Add(annotation.Owner.ID, annotation.Owner as AFBaseElement);
                            }  
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (errors == null)
                        errors = new AFErrors<AFAnnotation>();

                    errors.AddError(annotation, ex);
                }
            }

            // now delete everything remote
            foreach (KeyValuePair<PISystem, List<AFAnnotation>> sysPair in annotationsBySystem)
            {
                if (sysPair.Value.Count > 0)
                {
                    // Failures in the remote call are added to the same errors collection used by
                    // the per-item checks.
                    AFAnnotation.RemoteDeleteAnnotations(sysPair.Key, sysPair.Value, owners, ref errors);
                    sysPair.Value.Clear();
                }

                // always raise event items after deletes have been made
                sysPair.Key.EventQueue.RaiseEventItems(sysEventsInit[sysPair.Key.ID]);
            }

            return errors;
        }

        /// <summary>
        /// Writes one AFAnnotation element. The ID is always written; text fields are written only
        /// when non-empty, and dates only when not empty. Dates use the owner system's server time
        /// zone when one is reachable, and null otherwise. The attachment is nested inside its own
        /// element.
        /// </summary>
        internal void ExportXml(AFExportInfo exportInfo)
        {
            exportInfo.ExportStartElement(XML_AFANNOTATION);
            exportInfo.ExportStringValue("id", XmlConvert.ToString(this.ID));

            if (String.IsNullOrEmpty(this.Name) == false)
                exportInfo.ExportStringValue(XML_NAME_COL, this.Name);

            if (String.IsNullOrEmpty((string)this.Value) == false)
                exportInfo.ExportStringValue(XML_VALUE_COL, (string)this.Value);

            if (String.IsNullOrEmpty(this.Description) == false)
                exportInfo.ExportStringValue(XML_DESCRIPTION_COL, this.Description);

            if (String.IsNullOrEmpty(this.Creator) == false)
                exportInfo.ExportStringValue(XML_CREATOR_COL, this.Creator);

            if (this.CreationDate.IsEmpty == false)
                exportInfo.WriteElementDateTime(XML_CREATIONDATE_COL, (DateTime)this.CreationDate, this.Owner?.PISystem?.ServerTimeZone);

            if (String.IsNullOrEmpty(this.Modifier) == false)
                exportInfo.ExportStringValue(XML_MODIFIER_COL, this.Modifier);

            if (this.ModifyDate.IsEmpty == false)
                exportInfo.WriteElementDateTime(XML_MODIFYDATE_COL, (DateTime)this.ModifyDate, this.Owner?.PISystem?.ServerTimeZone);

            if (this.Attachment != null)
            {
                exportInfo.ExportStartElement(XML_ATTACHMENT_COL);
                this.Attachment.ExportXml(exportInfo);
                exportInfo.ExportEndElement();
            }
            exportInfo.ExportEndElement();
        }

        internal void ImportXml(AFImportInfo importInfo, IDictionary nodeValues)
        {
            // nodeValues is keyed by the XML column names defined below. Missing or empty entries
            // leave the current values unchanged.
            string nodeValue = nodeValues[XML_NAME_COL] as string;
            // Name and Description go through their setters, which mark the annotation dirty.
            // Value, creator, modifier and dates are written to the fields directly, bypassing the
            // owner guards on their setters.
            if (String.IsNullOrEmpty(nodeValue) == false)
                this.Name = nodeValue;

            nodeValue = nodeValues[XML_VALUE_COL] as string;
            if (String.IsNullOrEmpty(nodeValue) == false)
                _value = nodeValue;

            nodeValue = nodeValues[XML_DESCRIPTION_COL] as string;
            if (String.IsNullOrEmpty(nodeValue) == false)
                this.Description = nodeValue;

            nodeValue = nodeValues[XML_CREATOR_COL] as string;
            if (String.IsNullOrEmpty(nodeValue) == false)
                _creator = nodeValue;

            nodeValue = nodeValues[XML_CREATIONDATE_COL] as string;
            if (String.IsNullOrEmpty(nodeValue) == false)
                _creationDate = importInfo.ReadDateTime(nodeValue);

            nodeValue = nodeValues[XML_MODIFIER_COL] as string;
            if (String.IsNullOrEmpty(nodeValue) == false)
                _modifier = nodeValue;

            nodeValue = nodeValues[XML_MODIFYDATE_COL] as string;
            if (String.IsNullOrEmpty(nodeValue) == false)
                _modifyDate = importInfo.ReadDateTime(nodeValue);

            // The attachment text is handed to a new AFFile created for the owner. If that import
            // fails, the error is reported as a progress event rather than thrown, and the
            // previous attachment is kept.
            nodeValue = nodeValues[XML_ATTACHMENT_COL] as string;
            if (String.IsNullOrEmpty(nodeValue) == false)
            {
                try
                {
                    AFFile file = new AFFile(this.Owner);
                    file.ImportXml(nodeValue);
                    _attachment = file;
                }
                catch (Exception e)
                {
                    Exception ex = new ArgumentException(AFSupport.FormatString("Unable to import attached annotation file. {0}", e.Message));
                    importInfo.RaiseProgressEvent(this.Owner, ex, true);
                }
            }
        }

        #endregion

        /// <summary>
        /// These column names are the XML element names and the keys of the import dictionary. Some
        /// are also used as the parameter name or property label in exception messages.
        /// </summary>
        internal const string XML_AFANNOTATION = "AFAnnotation";
        private const string XML_NAME_COL = "Name";
        private const string XML_DESCRIPTION_COL = "Description";
        private const string XML_VALUE_COL = "Value";
        private const string XML_OWNER_COL = "Owner";
        private const string XML_CREATOR_COL = "Creator";
        private const string XML_CREATIONDATE_COL = "CreationDate";
        private const string XML_MODIFIER_COL = "Modifier";
        private const string XML_MODIFYDATE_COL = "ModifyDate";
        internal const string XML_ATTACHMENT_COL = "Attachment";

        /// <summary>
        /// Any object can be stored while unowned; once the annotation is owned, the Value setter
        /// only accepts strings.
        /// </summary>
        private object _value;
        private string _creator;
        private string _modifier;
        private string _name;
        private string _description;
        /// <summary>
        /// The owner is set only by constructors; there is no setter.
        /// </summary>
        private AFObject _owner;
        private AFTime _creationDate;
        private AFTime _modifyDate;
        private AFFile _attachment;
        private Guid _id;
        private bool _isDeleted;
        /// <summary>
        /// True when this annotation has changes that the static Save should send to the server.
        /// </summary>
        private bool _isDirty;
    }
}
