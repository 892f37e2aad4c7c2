namespace OSIsoft.AN.UI
{
    using OSIsoft.AF;
    using OSIsoft.AF.Asset;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// This is  view model class to support element template targets in the UI.
    /// </summary>
    internal class ANElementTemplateTargetViewModel : AFNamedTransactableWrapper<AFElementTemplate>, IANTargetViewModel, IWeakEventListener
    {
      /// <summary>
        /// Initializes a new instance of the <see cref="ANElementTemplateTargetViewModel" /> class.
       /// </summary>
        /// <param name="elementTemplate">ElementTemplate</param>
        public ANElementTemplateTargetViewModel(AFElementTemplate elementTemplate): base(elementTemplate)
        {
            // Unlike the element view model, no null check is made before subscribing.
            WeakEventManagerForAFChanges.AddListener(elementTemplate, this);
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
                    // Get the child elements
                    _childElements = new ANObservableCollection<IAFNamedObject>(false, false);
                    // Templates have no child elements here, so the list only ever holds the
                    // placeholder.
                    _childElements.Add(ANNamedObject.NotAvailable);
                    return _childElements;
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
                    // Wraps attribute templates rather than attributes; cached after the first
                    // read.
                    _attributes = ANAttributeHelper.FilterAndSort<AFAttributeTemplate, IANAttributeViewModel>(AFObject, AFObject.AttributeTemplates, ANAttributeTemplateViewModel.WrapAttributeTemplate, true);
                }
                return _attributes;
            }
        }

        /// <summary>
        /// Any change event raises Name and DisplayPath notifications so bindings re-read them.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Force UI to rebind in case the name has changed
            this.OnPropertyChanged("Name");
            this.OnPropertyChanged("DisplayPath");
            return true;
        }

        /// <summary>
        /// Filters a child element's attribute list, based on the supplied xpath string 
        /// and updates the UI
        /// </summary>
        /// <param name="inputElement">Element template to search from.</param>
        /// <param name="xpath">Xpath query string</param> 
        internal static ICollection<IANAttributeViewModel> GetFilteredChildAttributes(AFObject inputElement, string xpath)
        {
            ANObservableCollection<IANAttributeViewModel> filteredChildAttributes;

            // Input that is not an element template gives an empty observable collection rather
            // than null.
            if ((inputElement as AFElementTemplate) != null)
            {
                // Get the filtered dataset that matches the Xpath
                IList<AFObject> masterAttributes = OSIsoft.AF.AFObject.FindObjects(xpath, inputElement);

                // We  have got the filtered dataset 
                // Out of them find  attributes alone. 
                filteredChildAttributes = new ANObservableCollection<IANAttributeViewModel>(
                    ANAttributeHelper.FilterAndSort(masterAttributes == null ? Enumerable.Empty<AFAttributeTemplate>() : masterAttributes.OfType<AFAttributeTemplate>(), 
                                                         ANAttributeHelper.SortInputOption.NewDotNetList, true)
                                        .Select((att) => new ANAttributeTemplateViewModel(att)),
                                        true, true);
            }
            else
            {
                // This case will satisfy the empty attribute list collection
                // Typically if the AFObject is created but its not resolved in AFObject.FindObject()
                filteredChildAttributes = new ANObservableCollection<IANAttributeViewModel>(Enumerable.Empty<IANAttributeViewModel>(), true, true);
            }

            return filteredChildAttributes;
        }

        private ANObservableCollection<IAFNamedObject> _childElements;

        private FilteredPassThroughAFNamedCollection<AFAttributeTemplate, IANAttributeViewModel> _attributes;
    }
}
