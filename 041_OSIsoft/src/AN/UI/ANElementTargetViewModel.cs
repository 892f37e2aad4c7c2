using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// This is  view model class to support  element targets in the UI.
    /// </summary>
    internal class ANElementTargetViewModel : AFNamedTransactableWrapper<AFElement>, IANTargetViewModel, IWeakEventListener
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ANElementTargetViewModel" /> class.
        /// </summary>
        /// <param name="element">Element</param>
        public ANElementTargetViewModel(AFElement element): base(element)
        {
            // Subscribe to events
            if (element != null)
            {
                // The manager holds this listener weakly, so subscribing does not keep the view
                // model alive; a null element is skipped and then only name-change notifications
                // are lost.
                WeakEventManagerForAFChanges.AddListener(element, this);
            }
        }

        /// <summary>
        /// Gets the element's database.
        /// </summary>
        public AFDatabase Database => AFObject.Database;

        /// <summary>
        /// Gets or sets the element's description.
        /// </summary>
        public string Description
        {
            get { return AFObject.Description; }
            set { AFObject.Description = value; }
        }

        /// <summary>
        /// Gets the element's display path.
        /// </summary>
        public override string DisplayPath => AFObject.IsDeleted ? AFObject.Name : AFObject.GetPath(AFEncodeType.None, AFObject.Database);

        /// <summary>
        /// Gets the child elements of this asset.
        /// </summary>
        public ICollection<IAFNamedObject> ChildElements
        {
            get
            {
                if (_childElements == null)
                {
                    // Observable collection of the child elements of the wrapped element
                    _childElements = new ANObservableCollection<IAFNamedObject>(false, false);
                    // Built once on first read and cached; later changes to the element's children
                    // are not picked up until a new view model is made.
                    IAFList childElements = AFObject.Elements;

                    // Load all the child elements and sort it in numeric order
                    if (childElements != null && childElements.Count > 0)
                    {
                        // Paged collections are added in the order they are returned, because only
                        // non-paged lists are sorted by reference.
                        if (!OSIsoft.AF.UI.AFHelper.PagedCollection(childElements))
                        {
                            childElements.Sort(OSIsoft.AF.UI.AFHelper.GetNumericComparer(AFIdentity.Element));
                        }
                        // The AF list is cast to named objects; if the cast yields null, AddRange
                        // receives null.
                        _childElements.AddRange(childElements as IEnumerable<IAFNamedObject>);
                    }
                    else
                    {
                        // An empty or missing child list shows a single placeholder so views
                        // always have one named object to display.
                        _childElements.Add(ANNamedObject.NotAvailable);
                    }
                }
                return _childElements;
            }
        }

        /// <summary>
        /// Gets the attributes of this asset.
        /// </summary>
        public ICollection<IANAttributeViewModel> Attributes
        {
            get
            {
                if (_attributes == null)
                {
                    // Cached after the first read, like the child elements.
                    _attributes = ANAttributeHelper.FilterAndSort<AFAttribute, IANAttributeViewModel>(AFObject, AFObject.Attributes, ANAttributeViewModel.WrapAttribute, true);
                }
                return _attributes;
            }
        }

        /// <summary>
        /// Gets the attributes of the first child element of this asset.
        /// </summary>
        public ICollection<IANAttributeViewModel> AttributesOfFirstChildElement
        {
            get
            {
                // The collection is created even when no child is found, so bindings get an empty
                // observable list rather than null.
                if (_attributesOfSelectedChildElement == null)
                {
                    _attributesOfSelectedChildElement = new ANObservableCollection<IANAttributeViewModel>(true, true);

                    // We want the collection to be observable always and to react appropriately if the collection is empty
                    // Load the first element i.e depth is 1 and load all attributes starting from this element also i.e depth = 1
                    AFNamedCollection<AFElement> firstChildElementCollection = AFElement.LoadElementsToDepth(new AFElement[] { AFObject }, false, 1, 1);
                    // Only the first loaded element is used; an empty result leaves the collection
                    // empty.
                    if (firstChildElementCollection != null && firstChildElementCollection.Count > 0)
                    {
                        IEnumerable<AFAttribute> attributesOfChildElement = ANAttributeHelper.FilterAndSort<AFAttribute>(firstChildElementCollection[0].Attributes,
                                                                                                            ANAttributeHelper.SortInputOption.NewDotNetList, true);
                        // The cast assumes the NewDotNetList option returns an IList; another
                        // return type would make this a null dereference.
                        _attributesOfSelectedChildElement.AddRange((attributesOfChildElement as IList<AFAttribute>).Select((attr) => { return new ANAttributeViewModel(attr); }));
                    }
                }
                return _attributesOfSelectedChildElement;
            }
        }

        /// <summary>
        /// Gets the element template from which this asset is derived.
        /// </summary>
        public IANTargetViewModel Template => AFObject.Template != null ? new ANElementTemplateTargetViewModel(AFObject.Template) : null;

        /// <summary>
        /// Update the attributes of the selected child element. 
        /// </summary>
        /// <param name="inputChildElement">Child element of the input element.</param>
        public void UpdateAttributesOfChildElement(AFObject inputChildElement)
        {
            AFElement childElement;

            // Non-element input leaves the current collection unchanged.
            if ((childElement = inputChildElement as AFElement) != null)
            {
                IEnumerable<ANAttributeViewModel> attributes = ANAttributeHelper.FilterAndSort<AFAttribute>(childElement.Attributes, ANAttributeHelper.SortInputOption.NewDotNetList, true)
                                                                                .Select(attr => new ANAttributeViewModel(attr));

                // Create an observable collection out of the data collection for data binding.
                _attributesOfSelectedChildElement = new ANObservableCollection<IANAttributeViewModel>(attributes, true, true);
                OnPropertyChanged("AttributesOfFirstChildElement");
            }
        }

        /// <summary>
        /// Flattens a list of attributes, so that each attribute is followed by its nested child attributes.
        /// </summary>
        internal static IList<T> FlattenAttributes<T>(IList<T> masterAttributes)
        {
            // Null or empty input gives a new empty list, never null.
            if (masterAttributes != null && masterAttributes.Count() != 0)
            {
                return masterAttributes.SelectMany(attribute =>
                {
                    var current = new[] { attribute };
                    // Only items that are IAFAttribute recurse; if their children cannot be cast
                    // to IList<T>, the recursive call receives null and yields an empty list.
                    // Example: A with children B and C, where B has D, flattens to A, B, D, C.
                    IList<T> attributes = (attribute as IAFAttribute) != null ? FlattenAttributes<T>((attribute as IAFAttribute).Attributes as IList<T>) : new List<T>();
                    return current.Concat(attributes);
                }).ToList();
             }

            return new List<T>();            
        }

        /// <summary>
        /// Filters a child element's attribute list, based on the supplied xpath string 
        /// and updates the UI
        /// </summary>
        /// <param name="inputChildElement">Child element of the input element.</param>
        /// <param name="xpath">Xpath query string</param> 
        internal ICollection<IANAttributeViewModel> GetFilteredChildAttributesAndUpdate(AFObject inputChildElement, string xpath)
        {
            ANObservableCollection<IANAttributeViewModel> filteredChildAttributes;

            if ((inputChildElement as AFElement) != null)
            {
                // Get the filtered dataset that matches the Xpath
                IList<AFObject> masterAttributes = OSIsoft.AF.AFObject.FindObjects(xpath, inputChildElement);

                // We  have got the filtered dataset 
                // Out of them find  attributes alone. 
                filteredChildAttributes = new ANObservableCollection<IANAttributeViewModel>(
                    ANAttributeHelper.FilterAndSort(masterAttributes == null? Enumerable.Empty<AFAttribute>() : masterAttributes.OfType<AFAttribute>(), 
                                                    ANAttributeHelper.SortInputOption.NewDotNetList, true)
                                                        .Select((attr) => { return new ANAttributeViewModel(attr); }),
                                        true, true);
            }
            else
            {
                // This case will satisfy the empty attribute list collection
                // Typically if the AFObject is created but its not resolved in AFObject.FindObject()
                filteredChildAttributes = new ANObservableCollection<IANAttributeViewModel>(Enumerable.Empty<IANAttributeViewModel>(), true, true);
            }

            // The result also replaces the cached child-attribute collection that
            // AttributesOfFirstChildElement returns.
            _attributesOfSelectedChildElement = filteredChildAttributes;
            OnPropertyChanged("AttributesOfFirstChildElement");
            return filteredChildAttributes;
        }


        /// <summary>
        /// Any AF change event is treated as a possible rename; always returns true so the manager
        /// counts the event as handled.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Force UI to rebind in case the name has changed
            OnPropertyChanged("Name");
            OnPropertyChanged("DisplayPath");
            return true;
        }

        private ANObservableCollection<IAFNamedObject> _childElements;

        private FilteredPassThroughAFNamedCollection<AFAttribute, IANAttributeViewModel> _attributes;

        private ANObservableCollection<IANAttributeViewModel> _attributesOfSelectedChildElement;
    }


}
