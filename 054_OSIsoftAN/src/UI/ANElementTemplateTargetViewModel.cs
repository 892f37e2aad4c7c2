using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Wraps an element template so that it can be used as an analysis target in UI bindings.
    /// </summary>
    internal class ANElementTemplateTargetViewModel : AFNamedTransactableWrapper<AFElementTemplate>, IANTargetViewModel, IWeakEventListener
    {
        /// <summary>
        /// The dummy element collection.
        /// </summary>
        private ANObservableCollection<IAFNamedObject> _childElements;

        /// <summary>
        /// Cached attribute templates
        /// </summary>
        private FilteredPassThroughAFNamedCollection<AFAttributeTemplate, IANAttributeViewModel> _attributes;

        /// <summary>
        /// Initializes a new instance of the <see cref="ANElementTemplateTargetViewModel"/> class.
        /// </summary>
        /// <param name="elementTemplate">The element template being wrapped.</param>
        public ANElementTemplateTargetViewModel(AFElementTemplate elementTemplate) : base(elementTemplate)
        {
            // Bind to change events
            WeakEventManagerForAFChanges.AddListener(elementTemplate, this);
        }

        /// <summary>
        /// Gets the database that contains the wrapped Element.
        /// </summary>
        public AFDatabase Database
        {
            // Reads the database from the wrapped template; no null check is made, so a template
            // with no database yields whatever the AF SDK returns.
            get { return AFObject.Database; }
        }

        /// <summary>
        /// Gets or sets the description of the wrapped object.
        /// </summary>
        public string Description
        {
            get { return AFObject.Description; }

            // Writes straight through to the template; the change is not checked in here and no
            // property-changed notification is raised for it.
            set { AFObject.Description = value; }
        }

        /// <summary>
        /// Gets the PI path of the wrapped object.
        /// </summary>
        public override string DisplayPath => AFObject.IsDeleted ? AFObject.Name : AFObject.GetPath(AFEncodeType.NameThenID, AFObject.Database);

        /// <summary>
        /// Gets a value to the dummy value element.
        /// </summary>
        public ICollection<IAFNamedObject> ChildElements
        {
            get
            {
                // Created lazily and then reused, so every binding sees the same single-item
                // collection.
                if (_childElements == null)
                {
                    _childElements = new ANObservableCollection<IAFNamedObject>(false, false);
                    // The element template has no real child elements, so the list only ever holds
                    // the shared "not available" placeholder.
                    _childElements.Add(ANNamedObject.NotAvailable);
                }

                return _childElements;
            }
        }

        /// <summary>
        /// Gets the child attributes.
        /// </summary>
        public ICollection<IANAttributeViewModel> Attributes
        {
            get
            {
                // Filtered, sorted and wrapped once on first access; later changes to the
                // template's attribute templates are not picked up by this cached collection.
                if (_attributes == null)
                {
                    _attributes = ANAttributeHelper.FilterAndSort<AFAttributeTemplate, IANAttributeViewModel>(AFObject, AFObject.AttributeTemplates, ANAttributeTemplateViewModel.WrapAttributeTemplate, true);
                }

                return _attributes;
            }
        }

        /// <summary>
        /// This method evaluates xpath and returns the attributes of the matching child element templates.
        /// </summary>
        /// <param name="inputElement">The input element template (typically "." or "$this" in xpath.</param>
        /// <param name="xpath">The xpath.</param>
        /// <returns>An observable collection of attributes</returns>
        internal static ICollection<IANAttributeViewModel> GetFilteredChildAttributes(AFObject inputElement, string xpath)
        {
            ANObservableCollection<IANAttributeViewModel> filteredChildAttributes;

            // Only element templates are searched; any other input, including null, gives an empty
            // collection rather than an exception.
            if (inputElement as AFElementTemplate != null)
            {
                // A null result from FindObjects is treated as no matches, so the filter and sort
                // always receive a sequence.
                filteredChildAttributes = new ANObservableCollection<IANAttributeViewModel>(
                ANAttributeHelper.FilterAndSort(OSIsoft.AF.AFObject.FindObjects(xpath, inputElement)?.OfType<AFAttributeTemplate>() ?? Enumerable.Empty<AFAttributeTemplate>(), ANAttributeHelper.SortInputOption.NewDotNetList, true).Select(att => new ANAttributeTemplateViewModel(att))
                                                            , notifyOnCreatingThread: false
                                                            , isReadOnly: true);

            }
            else
            {
                filteredChildAttributes = new ANObservableCollection<IANAttributeViewModel>(
                                    Enumerable.Empty<IANAttributeViewModel>()
                                                                , notifyOnCreatingThread: false
                                                                , isReadOnly: true);
            }


            return filteredChildAttributes;
        }

        #region IWeakEventListener Members

        /// <summary>
        /// Receives the weak event.
        /// </summary>
        /// <param name="managerType">Type of the manager.</param>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">
        /// The AF change event data.
        /// </param>
        /// <returns>
        /// True.
        /// </returns>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Any AF change on the template re-reads only Name and DisplayPath; DisplayPath also
            // switches to the bare name once the template is deleted.
            OnPropertyChanged("Name");
            OnPropertyChanged("DisplayPath");
            // Returning true tells the weak event manager that the event was handled.
            return true;
        }
        #endregion IWeakEventListener Members
    }
}
