/*
 * Wraps an AF attribute as an attribute view model whose parent is an element view model built
 * from the attribute's owning element. Child attributes come from a pass-through collection that
 * is built on first read and cached, and WrapAttribute wraps each one, so nested attributes get
 * the same wrapper. Description and DefaultUOM pass straight through to the attribute.
 */
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AN.UI
{
    internal class ANAttributeViewModel : 
        AFNamedObjectWrapper<AFAttribute>,
        IANAttributeViewModel
    {
        #region private 

        // strongly typed reference to the parent (the element)
        private readonly IANTargetViewModel _parent;

        #endregion

        private PassThroughToAFNamedCollection<AFAttribute, IANAttributeViewModel> _attributes;

        public ANAttributeViewModel(AFAttribute attribute) :
            base(attribute)
        {
           // The owner is converted with "as", so an owner that is not an AFElement becomes null;
           // ANElementTargetViewModel then skips its listener registration.
           _parent = new ANElementTargetViewModel(attribute.Element as AFElement);
        }

        #region Overrides from AFNamedObjectWrapper

        public string RelativePath => GetPath((IANObject)Parent);

        #endregion

        #region Public
        
        public string Description
        {
            get
            {
                // An empty description becomes null, as it does for attribute templates.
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
                // Built once and cached; the owning element, as an AFElement or null, is passed as
                // the third argument.
                return _attributes ?? (_attributes = new PassThroughToAFNamedCollection<AFAttribute, IANAttributeViewModel>(AFObject.Attributes, 
                    WrapAttribute, 
                    AFObject.Element as AFElement));
            }
        }

        public IANTargetViewModel Parent => _parent; 
        #endregion

        #region Internal

        internal static ANAttributeViewModel WrapAttribute(AFAttribute attribute)
        {
            return new ANAttributeViewModel(attribute);
        }

        #endregion
    }
}
