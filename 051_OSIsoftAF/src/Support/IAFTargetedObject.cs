using System;
using System.Collections;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// An object that targets an element (analysis, notification rule) and can be created from
    /// a template of the element's template.
    /// </summary>
    internal interface IAFTargetedObject
    {
        Guid ID { get; }
        AFIdentity Identity { get; }
        Guid TemplateID { get; }
        bool AutoCreated { get; }
        bool IsNew { get; }
        bool IsDeleted { get; set; }
        AFCheckOutInfo CheckOutInfo { get; }

        /// <summary>
        /// Checks the object out, implicitly the parent too, and returns the mode it was changed to.
        /// </summary>
        AFCollectionMode AutoCheckOut(bool setDirty);

        /// <summary>
        /// Marks the object and its parent collection dirty.
        /// </summary>
        bool SetDirty(bool raiseEvents);

        bool SupportsAutoCreated();

        /// <summary>
        /// Whether a linked object (such as the notification of an analysis) exists.
        /// </summary>
        bool GetHasLinkedObject(bool inLoad);
    }

    /// <summary>
    /// The collection of an element that holds its targeted objects.
    /// </summary>
    internal interface IAFTargetedCollection
    {
        IEnumerator GetEnumerator(bool loadFirstPageFromServer, bool inLoad);

        /// <summary>
        /// Takes the object out of the collection without deleting it.
        /// </summary>
        void RemoveOnlyInternal(IAFTargetedObject item);
    }
}
