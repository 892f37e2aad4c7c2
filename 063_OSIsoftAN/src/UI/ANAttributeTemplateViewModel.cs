/*
 * Wraps an AF attribute template as an attribute view model whose parent is a view model built
 * from the template's element template. Child attribute templates come from a pass-through
 * collection that is built on first read and then reused, and WrapAttributeTemplate wraps each
 * one, so every level of the template tree gets this same class. Description and DefaultUOM read
 * from and write to the wrapped template directly.
 */
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AN.UI
{
    internal class ANAttributeTemplateViewModel:
        AFNamedObjectWrapper<AFAttributeTemplate>,
        IANAttributeViewModel
    {
        #region private 

        // strongly typed reference to the parent (the element template)
        private readonly IANTargetViewModel _parent;

        #endregion

        private PassThroughToAFNamedCollection<AFAttributeTemplate, IANAttributeViewModel> _attributes;

        public ANAttributeTemplateViewModel(AFAttributeTemplate attributeTemplate) :
            base(attributeTemplate)
        {
            // Each construction builds a new parent wrapper, so two view models of the same
            // template hold different parent objects.
            _parent = new ANElementTemplateTargetViewModel(attributeTemplate.ElementTemplate);
        }

        #region Overrides from AFNamedObjectWrapper

        /// <summary>
        /// Computed on each read, relative to the parent element template view model.
        /// </summary>
        public string RelativePath => GetPath((IANObject)Parent);

        #endregion
        
        #region Public

        public string Description
        {
            get
            {
                // An empty description is reported as null rather than "", so callers see a single
                // value for "no description".
                return string.IsNullOrEmpty(AFObject.Description) ? null : AFObject.Description; 
            }
        }

        public UOM DefaultUOM
        {
            get
            {
                return AFObject.DefaultUOM;
            }
            set
            {
                AFObject.DefaultUOM = value;
            }
        }

        public ICollection<IANAttributeViewModel> Attributes
        {
            get
            {
                // The collection is created once and cached, so later reads return the same
                // instance; AFObject.ElementTemplate is passed as its third argument.
                return _attributes ?? (_attributes = new PassThroughToAFNamedCollection<AFAttributeTemplate, IANAttributeViewModel>(AFObject.AttributeTemplates,
                           WrapAttributeTemplate,
                           AFObject.ElementTemplate));
            }
        }

        public IANTargetViewModel Parent => _parent; 
        #endregion

        #region Internal

        /// <summary>
        /// Used as the wrapper delegate for child attribute templates in Attributes.
        /// </summary>
        internal static ANAttributeTemplateViewModel WrapAttributeTemplate(AFAttributeTemplate attributeTemplate)
        {
            return new ANAttributeTemplateViewModel(attributeTemplate);
        }

        #endregion
    }
}
