/*
 * Wraps an AF element as a target view model and exposes its database, description, path, child
 * elements, filtered attributes and template. Child elements and the element's own attributes are
 * built on first read and cached; the attributes go through ANAttributeHelper.FilterAndSort, which
 * sorts the AF collection in place and wraps it in a filtered pass-through collection that
 * monitors this element. A second list holds the attributes of one chosen child element. It starts
 * with the first loaded child, and UpdateAttributesOfChildElement or
 * GetFilteredChildAttributesAndUpdate replace it; each of these raises a change for
 * AttributesOfFirstChildElement so that bindings pick up the new instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;

namespace OSIsoft.AN.UI
{
    internal class ANElementTargetViewModel: AFNamedTransactableWrapper<AFElement>, IANTargetViewModel, IANTransactableObject, IWeakEventListener
    {
        /// <summary>
        /// Cached filtered wrapper of this element's own attributes, created on the first
        /// Attributes read.
        /// </summary>
        private FilteredPassThroughAFNamedCollection<AFAttribute, IANAttributeViewModel> _attributes;
        /// <summary>
        /// Holds the attributes of whichever child element was chosen last, not always the first
        /// child.
        /// </summary>
        private ANObservableCollection<IANAttributeViewModel> _attributesOfSelectedChildElement;

        #region Constructors

        public ANElementTargetViewModel(AFElement element):
            base(element)
        {
            // A null element is accepted; only the listener registration is skipped.
            if (element != null)
            {
                WeakEventManagerForAFChanges.AddListener(element, this);
            }
        }

        #endregion

        #region Public Properties

        #region IANTargetViewModel Members

        public AFDatabase Database
        {
            get
            {
                return AFObject.Database;
            }
        }

        public string Description
        {
            get
            {
                return AFObject.Description;
            }
            set
            {
                AFObject.Description = value;
            }
        }

        public override string DisplayPath
        {
            get
            {
                // A deleted element reports just its name instead of asking AF for a path.
                if (AFObject.IsDeleted)
                {
                    return AFObject.Name;
                }
                // Unencoded path, relative to the element's own database.
                return AFObject.GetPath(AFEncodeType.None, AFObject.Database);
            }
        }

        public ICollection<IAFNamedObject> ChildElements
        {
            get
            {
                // Filled only once; this property never rebuilds the list afterward.
                if (_childElements == null)
                {
                    _childElements = new ANObservableCollection<IAFNamedObject>(false, false);
                    IAFList renderableElements = AFObject.Elements; ;
                    if ((renderableElements != null) && (renderableElements.Count > 0))
                    {
                        // Paged collections are not sorted, since only the first page would get sorted.
                        if (!AFHelper.PagedCollection(renderableElements))
                        {
                            renderableElements.Sort(AFHelper.GetNumericComparer(AFIdentity.Element));
                        }

                        _childElements.AddRange((renderableElements as IEnumerable<IAFNamedObject>));
                    }
                    else
                    {
                        // With no children, a single NotAvailable placeholder is added, so the
                        // list is never empty.
                        _childElements.Add(ANNamedObject.NotAvailable);
                    }
                }

                return _childElements;
            }
        }

        private ANObservableCollection<IAFNamedObject> _childElements;

        public ICollection<IANAttributeViewModel> Attributes
        {
            get
            {
                if (_attributes == null)
                {
                    // Sorts AFObject.Attributes in place, then wraps it, passing the element as
                    // the object to monitor.
                    _attributes = ANAttributeHelper.FilterAndSort<AFAttribute, IANAttributeViewModel>(AFObject, AFObject.Attributes, ANAttributeViewModel.WrapAttribute);
                }
                return _attributes;
            }
        }

        public ICollection<IANAttributeViewModel> AttributesOfFirstChildElement
        {
            get
            {
                if (_attributesOfSelectedChildElement == null)
                {
                    _attributesOfSelectedChildElement = new ANObservableCollection<IANAttributeViewModel>(true, true);

                    // Only the first child in the returned collection is used.
                    AFNamedCollection<AFElement> children = AFElement.LoadElementsToDepth(new[] { AFObject }, false, 1, 1);
                    if ((children != null) && (children.Count > 0))
                    {
                        var attributes = ANAttributeHelper.FilterAndSort<AFAttribute>(children[0].Attributes);
                        // FilterAndSort with its default NewDotNetList option returns a List<T>,
                        // so the IList cast succeeds.
                        _attributesOfSelectedChildElement.AddRange((attributes as IList<AFAttribute>).Select(attr => new ANAttributeViewModel(attr)));
                    }
                }
                return _attributesOfSelectedChildElement;
            }
        }

        public IANTargetViewModel Template
        {
            get
            {
                if (AFObject.Template != null)
                {
                    // A new template wrapper is created on every read, so two reads return
                    // different objects.
                    var templateTarget = new ANElementTemplateTargetViewModel(AFObject.Template);
                    return templateTarget;
                }
                return null;
            }
        }

        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Replaces the collection instance and raises a property change, so bindings pick up the
        /// new contents; a non-element input changes nothing.
        /// </summary>
        public void UpdateAttributesOfChildElement(AFObject inputChildElement)
        {
            // Inputs that are not elements leave the current list untouched and raise no change.
            var selectedChildElement = inputChildElement as AFElement;

            if (selectedChildElement != null)
            {
                var output = ANAttributeHelper.FilterAndSort<AFAttribute>(selectedChildElement.Attributes)
                    .Select(attr => new ANAttributeViewModel(attr));

                // A new instance replaces the old one, and the notification below makes bindings
                // switch to it.
                _attributesOfSelectedChildElement = new ANObservableCollection<IANAttributeViewModel>(output, true, true);
                OnPropertyChanged(nameof(AttributesOfFirstChildElement));
            }
            return;
        }
        #endregion

        #region IWeakEventListener members

        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(Name));
            OnPropertyChanged(nameof(DisplayPath));
            return true;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Depth-first flattening places each item before its nested attributes, recursively.
        /// Example: for [A, B], where A has [A1, A2] and A1 has [A1a], the result is [A, A1, A1a,
        /// A2, B]. Items that are not IAFAttribute contribute only themselves; a nested list that
        /// is not an IList&lt;T&gt; becomes null and yields nothing. Null or empty input returns a
        /// new empty list.
        /// </summary>
        internal static IList<T> FlattenAttributes<T>(IList<T> masterAttributes)
        {
            if ((masterAttributes != null) && (masterAttributes.Count() > 0))
            {
                return masterAttributes.SelectMany(attribute => new[] { attribute }.Concat(attribute is IAFAttribute ? FlattenAttributes((attribute as IAFAttribute).Attributes as IList<T>) : new List<T>())).ToList();
            }
            return new List<T>();
        }

        internal ICollection<IANAttributeViewModel> GetFilteredChildAttributesAndUpdate(AFObject inputChildElement, string xpath)
        {
            if (inputChildElement as AFElement != null)
            {
                // The xpath is evaluated from the child element; only the AFAttribute results are
                // kept, and a null result counts as empty.
                IList<AFObject> foundChildAttributeObjects = OSIsoft.AF.AFObject.FindObjects(xpath, inputChildElement);
                var output = foundChildAttributeObjects == null ? Enumerable.Empty<AFAttribute>() : foundChildAttributeObjects.OfType<AFAttribute>();
                _attributesOfSelectedChildElement = new ANObservableCollection<IANAttributeViewModel>(ANAttributeHelper.FilterAndSort(output).Select(attr => new ANAttributeViewModel(attr)), true, true);
            }
            else
            {
                // An input that is not an element empties the list, whereas
                // UpdateAttributesOfChildElement leaves it unchanged.
                _attributesOfSelectedChildElement = new ANObservableCollection<IANAttributeViewModel>(Enumerable.Empty<IANAttributeViewModel>(), true, true);
            }
            // Raised in both branches; the returned collection is the instance now cached.
            OnPropertyChanged(nameof(AttributesOfFirstChildElement));
            return _attributesOfSelectedChildElement;
        }

        #endregion

    }
}
