/*
 * Base for resolved PI point configurations. It holds the data reference, the resolved PI server
 * and the resolved extended unit settings that derived classes fill in while resolving. Subclasses
 * supply the unit, the configuration and the data type update, while UpdateDataTypeIfDirty decides
 * whether that update may run.
 */
using OSIsoft.AF.Analysis;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;
using System;

namespace OSIsoft.AF.Asset.DataReference
{
    internal abstract class PIPointResolvedConfiguration
    {
        protected readonly IDataReference _dataReference;

        public abstract UOM UOM { get; }

        public abstract PIPointConfiguration Configuration { get; }

        protected abstract void UpdateDataType(PIPoint piPoint);

        protected PIPointResolvedConfiguration(IDataReference dataReference)
        {
            _dataReference = dataReference;
        }

        public PIServer PIServer { get; protected set; }

        public bool UseRateConversion => ResolvedExtendedConfiguration.UseRateConversion;

        public UOM RateUOM => ResolvedExtendedConfiguration.RateUom;

        protected ExtendedDRResolvedConfiguration ResolvedExtendedConfiguration { get; set; }

        /// <summary>
        /// The update runs only for an attribute without its own attribute template whose element
        /// is dirty or not transactable. The data reference must also have no template, or one
        /// whose element template is dirty. Every other case returns without changes.
        /// </summary>
        public void UpdateDataTypeIfDirty(PIPoint piPoint)
        {
            AFAttribute attribute = _dataReference.Attribute;
            if (attribute == null)
            {
                // We cannot update the data type because we will not find hold of the Attribute.
                return;
            }

            AFAttributeTemplate templateAttribute = attribute.Template;
            if (templateAttribute != null)
            {
                return;
            }
            IAFTransactable attributeElement = attribute.Element as IAFTransactable;
            if (attributeElement != null && !attributeElement.IsDirty)
            {
                return;
            }

            AFAttributeTemplate tmpl = _dataReference.Template;
            if (tmpl != null && !tmpl.ElementTemplate.IsDirty)
            {
                return;
            }

            UpdateDataType(piPoint);
        }

        public string GetWorkingRelativeTime(AFCase caseContext, object timeContext)
        {
            return Configuration.GetWorkingRelativeTime(_dataReference, caseContext, timeContext);
        }

        /// <summary>
        /// Lets derived Resolve methods set the protected extended settings on the instance they
        /// are building; config comes back rewritten with the unit changes.
        /// </summary>
        protected static void Resolve(PIPointResolvedConfiguration instanceBeingCreated, IDataReference dataReference, bool isUomValid, ref ExtendedDRConfiguration config)
        {
            instanceBeingCreated.ResolvedExtendedConfiguration
                = ExtendedDRResolvedConfiguration.Resolve(dataReference, isUomValid, ref config);
        }
    }
}
