using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using OSIsoft.PINotifications.Formatting;
using System;
using System.Collections.Generic;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Helper class to generate EventFrameViewModels from EventFrames and EventFrameTemplates.
    /// </summary>
    internal static class ViewModelFactory
    {
        /// <summary>
        /// Shared empty result so invalid input returns a non-null list without allocating.
        /// </summary>
        private static readonly AttributeViewModel[] EmptyAttributes = Array.Empty<AttributeViewModel>();

        public static EventFrameViewModel CreateEventFrame(OSIsoft.AF.EventFrame.AFEventFrame ef)
        {
            // Null or deleted event frames yield null, unlike the attribute getters, which return
            // an empty list.
            if (!Validate(ef))
                return null; //Failed validation
            var vm = new EventFrameViewModel
                     {
                         Name       = ef.Name,
                         IsTemplate = false,
                         Id         = ef.ID,
                     };
            // AddRange forces the lazy iterators below, so every attribute is converted and read
            // here.
            vm.Attributes.AddRange(GetAllAttributeContent(ef.Attributes));
            return vm;
        }

        /// <summary>
        /// Helper method to create a Viewmodel for an AFElementTemplate
        /// </summary>
        /// <param name="eft">AFElementTemplate to convert</param>
        /// <returns>The EFT converted to a Viewmodel</returns>
        public static EventFrameViewModel CreateEventFrameTemplate(OSIsoft.AF.Asset.AFElementTemplate eft)
        {
            if (!Validate(eft))
                return null; //Failed validation (Element invalid or deleted)

            //Generate base Viewmodel
            var vm = new EventFrameViewModel
                     {
                         Name       = eft.Name,
                         IsTemplate = true,
                         Id         = eft.ID,
                     };
            //Add content/attributes (which are templates)
            var attributeTemplates = eft.GetAllAttributeTemplates();
            vm.Attributes.AddRange(GetAllAttributeTemplateContent(attributeTemplates));
            return vm;
        }

        /// <summary>
        /// Gets all attributes belonging to this AFElement
        /// </summary>
        /// <param name="el">AFElement to retrieve attributes from</param>
        /// <returns>List of all attributes belonging to this AFElement</returns>
        public static IReadOnlyList<AttributeViewModel> GetAttributes(OSIsoft.AF.Asset.AFElement el)
        {
            if (!Validate(el))
                return EmptyAttributes; //Failed validation (Element invalid or deleted)
            var attributes = new List<AttributeViewModel>();
            attributes.AddRange(GetAllAttributeContent(el.Attributes));
            return attributes;
        }

        /// <summary>
        /// Gets all attributes belonging to this AFElementTemplate
        /// </summary>
        /// <param name="elt">AFElementTemplate to retrieve attributes from</param>
        /// <returns>List of all attributes belonging to this AFElementTemplate</returns>
        public static IReadOnlyList<AttributeViewModel> GetAttributeTemplates(OSIsoft.AF.Asset.AFElementTemplate elt)
        {
            if (!Validate(elt))
                return EmptyAttributes; //Failed validation (ElementTemplate invalid)
            var attributes = new List<AttributeViewModel>();
            var attributeTemplates = elt.GetAllAttributeTemplates();
            attributes.AddRange(GetAllAttributeTemplateContent(attributeTemplates));
            return attributes;
        }

        /// <summary>
        /// Converts each of the given attributes to a viewmodel.
        /// </summary>
        /// <param name="attributes">List of Attributes to grab the content from</param>
        /// <returns>List of Attributes converted to viewmodel.</returns>
        private static IEnumerable<AttributeViewModel> GetAllAttributeContent(IEnumerable<OSIsoft.AF.Asset.AFAttribute> attributes)
        {
            foreach (var attribute in attributes)
            {
                // Lazy; the per-attribute conversion reads current values, so work happens when
                // the caller enumerates.
                yield return CreateAttributeContent(attribute);
            }
        }

        private static IEnumerable<AttributeViewModel> GetAllAttributeTemplateContent(IEnumerable<OSIsoft.AF.Asset.AFAttributeTemplate> attributeTemplates)
        {
            foreach (var attributeTemplate in attributeTemplates)
            {
                yield return CreateAttributeContent(attributeTemplate);
            }
        }

        private static AttributeViewModel CreateAttributeContent(OSIsoft.AF.Asset.AFAttribute attribute)
        {
            var vm = new AttributeViewModel
            {
                Name = attribute.GetPath(attribute.Element),
                IsFile = (new AFType(attribute.Type)).IsAFFile,
                IsUri = attribute.DataReferencePlugIn == attribute.PISystem.DataReferencePlugIns["URI Builder"]
            };

            if (vm.IsFile)
            {
                // File attributes read their value now to show the file name; when the value is
                // not an AFFile DisplayName stays unset.
                var value = GetAFValueFromAttributeOrTemplate(attribute, OSIsoft.AF.Time.AFTime.Now);
                if (value != null && value.Value is OSIsoft.AF.Asset.AFFile)
                {
                    OSIsoft.AF.Asset.AFFile file = value.Value as OSIsoft.AF.Asset.AFFile;
                    vm.DisplayName = file.Name;
                    string imageType; string imageData;
                    // An image file is recognised by the name's extension alone; the returned
                    // image type and data are not used.
                    if (FileHelper.TryGetImageDataByExtension(file.Name, out imageType, out imageData))
                    {
                        vm.IsImageFile = true;  // Currently ignoring imageData for now. 
                    }
                }
            }
            else if (vm.IsUri)
            {
                // The value is read but not used; the display name is the attribute path, as in
                // the plain case.
                var value = GetAFValueFromAttributeOrTemplate(attribute, OSIsoft.AF.Time.AFTime.Now);
                // AFValue.Value represents a Uri string
                // The displayName remains the same
                vm.DisplayName = vm.Name;
            }
            else
            {
                vm.DisplayName = vm.Name;
            }
            return vm;
        }

        private static AttributeViewModel CreateAttributeContent(OSIsoft.AF.Asset.AFAttributeTemplate attributeTemplate)
        {
            var vm = new AttributeViewModel
            {
                Name = attributeTemplate.GetPath(attributeTemplate.ElementTemplate),
                IsFile = (new AFType(attributeTemplate.Type)).IsAFFile,
                IsUri = attributeTemplate.DataReferencePlugIn == attributeTemplate.PISystem.DataReferencePlugIns["URI Builder"]
            };

            if (vm.IsFile)
            {
                var value = GetAFValueFromAttributeOrTemplate(attributeTemplate, OSIsoft.AF.Time.AFTime.Now);
                if (value != null && value.Value is OSIsoft.AF.Asset.AFFile)
                {
                    OSIsoft.AF.Asset.AFFile file = value.Value as OSIsoft.AF.Asset.AFFile;
                    vm.DisplayName = file.Name;
                    string imageType; string imageData;
                    if (FileHelper.TryGetImageDataByExtension(file.Name, out imageType, out imageData))
                    {
                        vm.IsImageFile = true; // Currently ignoring imageData for now. 
                    }
                }
            }
            else if (vm.IsUri)
            {
                var value = GetAFValueFromAttributeOrTemplate(attributeTemplate, OSIsoft.AF.Time.AFTime.Now);
                // AFValue.Value represents a Uri string
                // The displayName remains the same
                vm.DisplayName = vm.Name;
            }
            else
            {
                vm.DisplayName = vm.Name;
            }
            return vm;
        }

        private static AFValue GetAFValueFromAttributeOrTemplate(object attributeOrTemplate, OSIsoft.AF.Time.AFTime time)
        {
            if (attributeOrTemplate is OSIsoft.AF.Asset.AFAttribute)
            {
                // Attributes are read at the given time; templates below ignore time and read
                // their default value.
                return (attributeOrTemplate as OSIsoft.AF.Asset.AFAttribute).GetValue(time);
            }
            else if (attributeOrTemplate is OSIsoft.AF.Asset.AFAttributeTemplate)
            {
                var value = (attributeOrTemplate as OSIsoft.AF.Asset.AFAttributeTemplate).GetValue(null);
                // A template's default value may be a raw object, so it is wrapped in an AFValue
                // to give callers one type.
                return value is OSIsoft.AF.Asset.AFValue ? value as OSIsoft.AF.Asset.AFValue : new AFValue(value);
            }

            return null;
        }

        private static bool Validate(OSIsoft.AF.AFObject rawObject)
        {
            // Deleted objects still exist in memory but must not be turned into view models.
            return (rawObject != null) && (!rawObject.IsDeleted);
        }
    }
}
