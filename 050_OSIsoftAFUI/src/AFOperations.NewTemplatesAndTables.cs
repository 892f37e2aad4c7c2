using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.InteropServices;
using System.DirectoryServices.AccountManagement;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Provides PI AF Client operations.
    ///
    /// These operations are given in the context of an Object Type.
    /// For example, New Element Operation for Returning a New Element
    /// Use this class (AFOperations) to invoke with context of this
    /// object type.
    ///
    /// The following set of operations are available
    /// 1) New Element (NewElement)
    /// 2) New Element Template [Class] (NewElementTemplate)
    /// 3) New Event Frame (NewEventFrame)
    /// 4) New Element Search
    ///
    /// </summary>
    public static partial class AFOperations
    {
        #region AFAttributeTemplates

        #region NewAttributeTemplate

        /// <summary>
        /// Create a new attribute template
        /// </summary>
        ///
        /// <param name="window">
        /// Handle used to set the modal parent window
        /// </param>
        ///
        /// <param name="attributeTemplates">
        /// New attribute template collection
        /// </param>
        ///
        /// <param name="name">
        /// Attribute template name
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display properties dialog
        /// </param>
        ///
        /// <returns>
        /// Local AFAttributeTemplate object. This object is not saved
        /// </returns>
        public static AFAttributeTemplate NewAttributeTemplate(IWin32Window window, AFAttributeTemplates attributeTemplates, string name, bool displayProperties, AFCategory category = null)
        {
            if (attributeTemplates == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(name))
            {
                name = GetWildCardName(Resources.FMT_DefaultAttributeName);
            }

            // The template is added before any defaults are set. Without a collection or a result
            // from Add, no defaults are applied and no dialog is shown.
            AFAttributeTemplate attribute = attributeTemplates.Add(name);

            if (attribute == null)
            {
                return null;
            }

            try
            {
                AFType dataType = new AFType(DefaultAttributeType);

                // Variant is the default data type, so a variant default needs no type, qualifier
                // or initial value.
                if (!dataType.IsVariant)
                {
                    // A type qualifier that does not fit this database clears the stored defaults
                    // first. The attribute then gets the cleared type and qualifier, not the
                    // rejected ones.
                    if (!ValidTypeQualifier(attribute.Database, DefaultAttributeTypeQualifier))
                    {
                        ClearDefaultAttributeType();
                    }

                    attribute.Type = DefaultAttributeType;
                    attribute.TypeQualifier = DefaultAttributeTypeQualifier;

                    //Set Current time as default time if 1) it is a normal attribute and 2) it is data time type
                    if (dataType.IsDate && attribute.DataReference == null)
                    {
                        attribute.SetValue(AFType.GetToday(false), null);
                    }
                }

                #region Setting Category

                // A category is only added when it is an attribute category. Element or other
                // categories passed in are ignored, and a null category is never added.
                if (AFHelper.GetIdentity(category) == AFIdentity.CategoryAttribute)
                {
                    attribute.Categories.Add(category);
                }

                #endregion
            }
            catch (Exception)
            {
                //Ignore errors
            }

            // Both branches show the same dialog and delete on cancel, whether the collection has
            // a parent or not. The split only records the two cases.
            if ((displayProperties == true) && (attributeTemplates.Parent != null))
            {
                // Ensure UI's can properly create new AttributeTemplates for AFElementTemplate and AFEnumerationSet
                if (ShowProperties(window, attribute, null, null, null, false, AFIdentity.EmptyObject) == System.Windows.Forms.DialogResult.Cancel)
                {
                    // Delete is given the owning collection so the cancelled template is removed
                    // from it, not just dropped.
                    Delete(window, attribute, attributeTemplates, false);
                    attribute = null;
                }
            }
            else if ((displayProperties == true) && (attributeTemplates.Parent == null))
            {
                // Ensure non-parented AttributeTemplates are correctly cleaned up
                if (ShowProperties(window, attribute, null, null, null, false, AFIdentity.EmptyObject) == System.Windows.Forms.DialogResult.Cancel)
                {
                    Delete(window, attribute, attributeTemplates, false);
                    attribute = null;
                }
            }

            // LastOperation is stamped even when the dialog was cancelled and null is returned.
            LastOperation = DateTime.UtcNow;
            return attribute;
        }

        #endregion

        #endregion

        #region AFDatabases

        #region NewCategory

        /// <summary>
        /// This overload always builds a default name, so a null name is never passed on to the
        /// four-argument NewCategory.
        /// </summary>
        public static AFCategory NewCategory(IWin32Window window, AFCategories categories, bool displayProperties)
        {
            string name = GetWildCardName(Resources.FMT_DefaultCategoryName);
            return NewCategory(window, categories, name, displayProperties);
        }

        /// <summary>
        /// Create a new database category.
        /// </summary>
        ///
        /// <param name="window">
        /// Handle used to set the modal parent window
        /// </param>
        ///
        /// <param name="categories">
        /// New category collection
        /// </param>
        ///
        /// <param name="name">
        /// Category name
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display properties dialog
        /// </param>
        ///
        /// <returns>
        /// Local AFCategory object. This object is not saved
        /// </returns>
        public static AFCategory NewCategory(IWin32Window window, AFCategories categories, string name, bool displayProperties)
        {
            if (categories == null)
            {
                return null;
            }

            // Unlike the other New methods, this one substitutes no default for a null or empty
            // name. The name is passed to Add exactly as given.
            AFCategory category = categories.Add(name);

            if (displayProperties == true &&
                ShowProperties(window, category, null, null, null, false, AFIdentity.EmptyObject) == System.Windows.Forms.DialogResult.Cancel)
            {
                Delete(window, category, categories, false);
                category = null;
            }

            LastOperation = DateTime.UtcNow;
            return category;
        }

        #endregion

        #region NewDatabase

        /// <summary>
        /// Create a new database
        /// </summary>
        ///
        /// <param name="window">
        /// Handle used to set the modal parent window
        /// </param>
        ///
        /// <param name="databases">
        /// New database collection
        /// </param>
        ///
        /// <param name="name">
        /// Database name
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display properties dialog
        /// </param>
        ///
        /// <returns>
        /// Local AFDatabase object. This object is not saved
        /// </returns>
        public static AFDatabase NewDatabase(IWin32Window window, AFDatabases databases, string name, bool displayProperties)
        {
            if (databases == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(name))
            {
                name = GetWildCardName(Resources.FMT_DefaultDatabaseName);
            }

            // The dialog edits a database that is already in the collection, so cancel has to
            // remove it with Delete.
            AFDatabase database = databases.Add(name);

            if (displayProperties == true &&
                ShowProperties(window, database, null, null, null, false, AFIdentity.EmptyObject) == System.Windows.Forms.DialogResult.Cancel)
            {
                Delete(window, database, databases, false);
                database = null;
            }

            LastOperation = DateTime.UtcNow;
            return database;
        }

        #endregion

        #endregion

        #region AFElementTemplates

        #region NewElementTemplate

        /// <summary>
        /// Create a new element template of the specified type.
        /// </summary>
        ///
        /// <param name="window">
        /// Handle used to set the modal parent window
        /// </param>
        ///
        /// <param name="templates">
        /// Create template for the specified element template collection
        /// </param>
        ///
        /// <param name="name">
        /// Template name
        /// </param>
        ///
        /// <param name="baseTemplate">
        /// Optional base element template
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display the element template properties dialog
        /// </param>
        ///
        /// <returns>
        /// Local AFElementTemplate object. This new template will NOT be saved until ApplyChanges() is called
        /// </returns>
        public static AFElementTemplate NewElementTemplate(IWin32Window window, AFElementTemplates templates, string name, AFElementTemplate baseTemplate, bool displayProperties)
        {
            // A base template but no filter means the instance type is copied from the base.
            return InternalNewElementTemplate(window, templates, name, baseTemplate, null, null, displayProperties, null);
        }

        /// <summary>
        /// Create a new element template of the specified type.
        ///
        /// </summary>
        ///
        /// <param name="window">
        /// Handle used to set the modal parent window
        /// </param>
        ///
        /// <param name="templates">
        /// Create template for the specified element template collection
        /// </param>
        ///
        /// <param name="name">
        /// Template name
        /// </param>
        ///
        /// <param name="affilter">
        /// Element template filter
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display the element template properties dialog
        /// </param>
        ///
        /// <returns>
        /// Local AFElementTemplate object. This new template will NOT be saved until ApplyChanges() is called
        /// </returns>
        public static AFElementTemplate NewElementTemplate(IWin32Window window, AFElementTemplates templates, string name, object affilter, bool displayProperties)
        {
            // The filter may be a Type or an AFElementTemplateFilterCriteria. Both decide the
            // instance type, and the criteria can also add a category.
            return InternalNewElementTemplate(window, templates, name, null, null, affilter, displayProperties, null);
        }

        /// <summary>
        /// Create a new element template
        /// </summary>
        ///
        /// <param name="window">
        /// Handle used to set the modal parent window
        /// </param>
        ///
        /// <param name="templates">
        /// Create template for the specified element template collection
        /// </param>
        ///
        /// <param name="name">
        /// New element template name
        /// </param>
        ///
        /// <param name="baseTemplate">
        /// Optional base element template
        /// </param>
        ///
        /// <param name="afcontext">
        /// Context object used to find the database
        /// </param>
        ///
        /// <param name="affilter">
        /// Element template filter
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display the element template properties dialog
        /// </param>
        ///
        /// <param name="afowner">
        /// Owning element template collection
        /// </param>
        ///
        /// <returns>
        /// Local AFElementTemplate object. This new template will NOT be saved until ApplyChanges() is called
        /// </returns>
        private static AFElementTemplate InternalNewElementTemplate(IWin32Window window, IAFList templates, string name, AFElementTemplate baseTemplate, object afcontext, object affilter, bool displayProperties, object afowner)
        {
            //Return null if list is incorrect
            if (templates == null || templates.ItemIdentity != AFIdentity.ElementTemplate)
            {
                return null;
            }

            // The database is found in a set order. A typed element template collection comes
            // first, then the owner, then the list, then the filter, then the context. The first
            // one that yields a database wins.
            AFElementTemplates templatesCollection = templates as AFElementTemplates;

            //Get the database and element template container from the list
            if (templatesCollection == null)
            {
                templatesCollection = afowner as AFElementTemplates;
            }

            AFDatabase database = null;

            // Without a typed collection, the database's own ElementTemplates becomes the
            // collection. The new template is then added there, not to the list that was passed
            // in.
            if (templatesCollection == null)
            {
                //Check list object
                database = AFHelper.GetDatabase(templates);

                //Check filter object
                if (database == null)
                {
                    database = AFHelper.GetDatabase(affilter);
                }

                //Check context object
                if (database == null)
                {
                    database = AFHelper.GetDatabase(afcontext);
                }

                if (database != null)
                {
                    templatesCollection = database.ElementTemplates;
                }
            }
            else
            {
                database = templatesCollection.Database;
            }

            // Both a database and a collection are required. Without either, nothing is created
            // and null is returned.
            if (database == null)
            {
                return null;
            }

            if (templatesCollection == null)
            {
                return null;
            }

            //Default name
            if (string.IsNullOrEmpty(name))
            {
                // The default name is built from the base template when there is one, so derived
                // templates get names based on their base.
                name = GetDefaultName(baseTemplate, Resources.FMT_DefaultTemplateName, true);
            }

            AFElementTemplate template = null;

            Type instanceType = affilter as Type;

            if (instanceType == null && affilter is AFElementTemplateFilterCriteria)
            {
                AFElementTemplateFilterCriteria criteria = affilter as AFElementTemplateFilterCriteria;

                if (criteria != null && criteria.InstanceType == typeof(AFNotification))
                {
                    instanceType = typeof(AFNotification);
                }
            }

            // Notification templates are only built when the filter asks for an AFNotification
            // instance type. This comes either as a Type or as filter criteria whose InstanceType
            // is AFNotification. Every other case falls through to the standard Add(name) below.
            if (instanceType != null && instanceType == typeof(AFNotification))
            {
                template = new AFNotificationTemplate(name);

                AFNotificationTemplate notificationTemplate = template as AFNotificationTemplate;

                // The template is added to the collection before its analysis template is built.
                // The analysis template name below is formed from notificationTemplate.Name.
                templatesCollection.Add(template);

                //Create an analysis template as well -- the default analysis template
                //for notification templates has some special configurations

                string analysisTemplateName = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}::AnalysisTemplate", notificationTemplate.Name);

                // The analysis template is created without a dialog, because it belongs to the
                // notification template rather than being edited on its own.
                AFAnalysisTemplate analysisTemplate = NewAnalysisTemplate(window, database.AnalysisTemplates, analysisTemplateName, false);

                //Unless we've set abirtrary analysis and time rule plug-ins, these plug-ins will always be set.
                AFPlugIn analysisRulePlugIn = database.PISystem.AnalysisRulePlugIns[new Guid("737DAFE3-788F-401f-9E2A-67E03932B521")];

                if (analysisRulePlugIn != null)
                {
                    analysisTemplate.AnalysisRulePlugIn = analysisRulePlugIn;

                    AFPlugIn timeRulePlugIn = database.PISystem.TimeRulePlugIns[new Guid("D655F414-9655-4ad6-A615-182FA38200C1")];

                    if (timeRulePlugIn != null)
                    {
                        analysisTemplate.TimeRulePlugIn = timeRulePlugIn;
                    }
                }

                // The link is set after the plug-ins, so the notification template always refers
                // to an analysis template that is fully configured.
                notificationTemplate.AnalysisTemplate = analysisTemplate;
            }

            //Create a standard element template
            if (template == null)
            {
                template = templatesCollection.Add(name);
            }

            // When the template is not valid, nothing is configured and no dialog is shown. The
            // invalid object is returned as it is.
            if (AFValid(template) == true)
            {
                // A base template takes priority over any filter. The new template copies the
                // base's instance type, element type and categories, and any filter type or
                // category is ignored.
                if (baseTemplate != null)
                {
                    template.InstanceType = baseTemplate.InstanceType;
                    template.Type = baseTemplate.Type;
                    template.BaseTemplate = baseTemplate;

                    foreach (AFCategory category in baseTemplate.Categories)
                    {
                        template.Categories.Add(category);
                    }
                }
                else if (affilter != null &&
                         affilter is AFElementTemplateFilterCriteria)
                {
                    AFElementTemplateFilterCriteria criteria = affilter as AFElementTemplateFilterCriteria;

                    if (criteria != null)
                    {
                        template.InstanceType = criteria.InstanceType;

                        //Set Model specific properties
                        if (template.InstanceType == typeof(AFModel))
                        {
                            template.Type = AFElementType.Model;
                        }

                        // A category taken from the filter is only applied when the tree is
                        // organised by category and the organising object really is an AFCategory.
                        if (criteria.Organization == AFTreeOrganization.ByCategory &&
                            criteria.OrganizeObject is AFCategory)
                        {
                            template.Categories.Add(criteria.OrganizeObject as AFCategory);
                        }
                    }
                }
                else if (affilter is Type)
                {
                    template.InstanceType = affilter as Type;

                    //Set Model specific properties
                    if (template.InstanceType == typeof(AFModel))
                    {
                        template.Type = AFElementType.Model;
                    }
                }

                // Changes are applied before the dialog opens. A cancel therefore goes through
                // Delete rather than simply dropping an unsaved object.
                template.ApplyChanges();

                if (displayProperties == true &&
                    ShowProperties(window, template, null, null, null, false, AFIdentity.EmptyObject) == System.Windows.Forms.DialogResult.Cancel)
                {
                    Delete(window, template, templatesCollection, false);
                    template = null;
                }
            }

            LastOperation = DateTime.UtcNow;
            return template;
        }

        #endregion

        #endregion

        #region AFEnumerationSets

        #region NewEnumerationSet

        /// <summary>
        /// Create a new enumeration set
        /// </summary>
        ///
        /// <param name="window">
        /// Handle used to set the modal parent window
        /// </param>
        ///
        /// <param name="enumerationSets">
        /// New enumeration set collection
        /// </param>
        ///
        /// <param name="name">
        /// Enumeration set name
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display properties dialog
        /// </param>
        ///
        /// <returns>
        /// Local AFEnumerationSet object. This object is not saved
        /// </returns>
        public static AFEnumerationSet NewEnumerationSet(IWin32Window window, AFEnumerationSets enumerationSets, string name, bool displayProperties)
        {
            if (enumerationSets == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(name))
            {
                name = GetWildCardName(Resources.FMT_DefaultEnumName);
            }

            // The set is already in the collection when the dialog opens, so a cancel must delete
            // it.
            AFEnumerationSet enumerationSet = enumerationSets.Add(name);

            if (displayProperties == true &&
                ShowProperties(window, enumerationSet, null, null, null, false, AFIdentity.EmptyObject) == System.Windows.Forms.DialogResult.Cancel)
            {
                Delete(window, enumerationSet, enumerationSets, false);
                enumerationSet = null;
            }

            LastOperation = DateTime.UtcNow;

            return enumerationSet;
        }

        /// <summary>
        /// Calculate next enumeration value based on the values contained in the enumeration set
        /// </summary>
        /// <remarks>
        /// Often the user will add value to either the top or bottom of the set, this
        /// is why we can't assume the last entry is always the highest value.
        /// </remarks>
        /// <param name="enumerationSet">
        /// Target enumeration set
        /// </param>
        ///
        /// <param name="name">
        /// Display name
        /// </param>
        ///
        /// <returns>
        /// Next calculated value
        /// </returns>
        public static int GetNextEnumuerationValue(AFEnumerationSet enumerationSet, out string name)
        {
            // -1 is the result only when the set is null. For a non-null set the value is
            // recomputed below, and the out name is always the default enumeration value label
            // whatever the set holds.
            int value = -1;

            name = Resources.LABEL_DefaultEnumerationValueName;

            if (enumerationSet == null)
            {
                return value;
            }

            //The enumeration values are ordered by their value (from lowest to highest value),
            //but we cannot rely on that so check for both the highest negative and positive value.
            int maxPositiveValue = int.MinValue;
            // This holds the negative value closest to zero, for example -1 in {-5, -1, 4}. It
            // stays int.MinValue when the set has no negatives.
            int maxNegativeValue = int.MinValue;

            for (int ii = 0; ii < enumerationSet.Count; ii++)
            {
                AFEnumerationValue enumerationValue = enumerationSet[ii];

                if (enumerationValue == null)
                {
                    continue;
                }

                if (enumerationValue.Value > maxPositiveValue)
                {
                    maxPositiveValue = enumerationValue.Value;
                }

                if (enumerationValue.Value < 0)
                {
                    if (enumerationValue.Value > maxNegativeValue)
                    {
                        maxNegativeValue = enumerationValue.Value;
                    }
                }
            }

            //Apply next value in sequence to this value since zero isn't used.
            value = Convert.ToInt32(maxPositiveValue + 1);

            //Make sure that the value that we're trying to use doesn't already exist.
            if (enumerationSet.Contains(value) == false)
            {
                return value;
            }

            //If we have values in both the positive and negative realm, then pick the lowest highest (starting from zero).
            if (value < 0)
            {
                //Continue on to the first non-existing value that satisfies these requirements.
                value = Convert.ToInt32(maxNegativeValue + 1);

                // A set of Count entries cannot fill Count + 1 consecutive values. For {-2, -1,
                // 0}, starting from -1 the loop tries -1 and then 0, both taken, and stops at 1.
                for (int ii = 0, count = enumerationSet.Count + 1; ii < count; ii++)
                {
                    if (enumerationSet.Contains(value) == false)
                    {
                        break;
                    }

                    value++;
                }
            }

            return value;
        }

        #endregion

        #region NewEnumerationValue

        /// <summary>
        /// Create new enumeration value. Calculates next value in sequence
        /// </summary>
        ///
        /// <param name="window">
        /// NativeWindow of parent
        /// </param>
        ///
        /// <param name="enumerationSet">
        /// Collection to add new enumeration value to
        /// </param>
        ///
        /// <param name="name">
        /// Name displayed in name text field on properties dialog
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display the properties dialog
        /// </param>
        ///
        /// <returns>
        /// Local AFEnumerationValue object. This new value will NOT be saved until ApplyChanges() is called
        /// </returns>
        public static AFEnumerationValue NewEnumerationValue(IWin32Window window, AFEnumerationSet enumerationSet, string name, bool displayProperties)
        {
            return NewEnumerationValue(window, enumerationSet, null, name, displayProperties);
        }

        /// <summary>
        /// Create new enumeration value. Calculates next value in sequence
        /// </summary>
        ///
        /// <param name="window">
        /// NativeWindow of parent
        /// </param>
        ///
        /// <param name="enumerationSet">
        /// Collection to add new enumeration value to
        /// </param>
        ///
        /// <param name="parent">
        /// Parent enumeration value
        /// </param>
        ///
        /// <param name="name">
        /// Name displayed in name text field on properties dialog
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display the properties dialog
        /// </param>
        ///
        /// <returns>
        /// Local AFEnumerationValue object. This new value will NOT be saved until ApplyChanges() is called
        /// </returns>
        public static AFEnumerationValue NewEnumerationValue(IWin32Window window, AFEnumerationSet enumerationSet, AFEnumerationValue parent, string name, bool displayProperties)
        {
            if (enumerationSet == null)
            {
                return null;
            }

            //Default name
            if (string.IsNullOrEmpty(name))
            {
                name = Resources.LABEL_DefaultEnumerationValueName;
            }

            int value = 0;

            // An empty set starts at 0 instead of calling GetNextEnumuerationValue. With no
            // entries that helper would leave the maximum at int.MinValue and return int.MinValue
            // + 1, which is -2147483647.
            if (enumerationSet.Count > 0)
            {
                string copyofname;
                // Only the number is used here. The name that comes back through the out parameter
                // is always the default label, and the caller already chose its own name above.
                value = GetNextEnumuerationValue(enumerationSet, out copyofname);
            }

            AFEnumerationValue enumerationValue;

            if (parent == null)
            {
                enumerationValue = enumerationSet.Add(name, value);
            }
            else
            {
                enumerationValue = parent.Values.Add(name, value);
            }

            if (displayProperties == true &&
                ShowProperties(window, enumerationValue, null, null, parent, false, AFIdentity.EmptyObject) == System.Windows.Forms.DialogResult.Cancel)
            {
                Delete(window, enumerationValue, enumerationSet, false);
                enumerationValue = null;
            }

            LastOperation = DateTime.UtcNow;

            return enumerationValue;
        }

        #endregion

        #endregion

        #region AFReferenceTypes

        #region NewElementTemplateReference

        /// <summary>
        /// NewElementTemplateReference
        /// </summary>
        ///
        /// <param name="window">
        /// Parent Windows Form
        /// </param>
        ///
        /// <param name="parentTemplate">
        /// Parent element
        /// </param>
        ///
        /// <param name="displayRefTypeProperties">
        /// When set to true the user is presented with the reference type properties dialog
        /// </param>
        ///
        /// <param name="displayTemplateProperties">
        /// When set to true the user is presented with the element template properties dialog
        /// </param>
        ///
        /// <returns>
        /// AFElementTemplate object given dialog result equals Ok. Null indicates user cancel operation.
        /// </returns>
        public static AFElementTemplate NewReferencedElementTemplate(IWin32Window window,
            AFElementTemplate parentTemplate,
            bool displayRefTypeProperties,
            bool displayTemplateProperties)
        {
            AFElementTemplate refTemplate = null;

            if (AFValid(parentTemplate) == true)
            {
                try
                {
                    SetRefElemTemplateNameDialog dialog = new SetRefElemTemplateNameDialog(true);
                    dialog.InstanceType = parentTemplate.InstanceType;   //Select Reference Type
                    DialogResult result = dialog.ShowDialog(window);

                    if (result == DialogResult.OK)
                    {
                        // Passing the parent's instance type as the filter makes the child
                        // template the same kind as the parent.
                        refTemplate = NewElementTemplate(window,
                                                         parentTemplate.Database.ElementTemplates,
                                                         dialog.ElementTemplateName,
                                                         parentTemplate.InstanceType,
                                                         false);

                        if (AFValid(refTemplate) == true)
                        {
                            // Event frame templates set the instance type again after creation, so
                            // the child is an event frame template whichever path
                            // NewElementTemplate took.
                            if (parentTemplate.InstanceType == typeof(AFEventFrame))
                            {
                                refTemplate.InstanceType = typeof(AFEventFrame);
                            }

                            // The reference type name is the parent name, a dash and the child
                            // name. This name is what decides whether such a reference already
                            // exists.
                            string refTypeName = parentTemplate.Name + NonTranslatable.FMT_DefaultDash + refTemplate.Name;

                            // When a reference type with this name already exists, an error is
                            // shown and no reference type is created. The child template created
                            // above is still returned.
                            if (parentTemplate.Database.ReferenceTypes.Contains(refTypeName))
                            {
                                string message = string.Format(Resources.FMT_RefTypeExists, refTypeName);
                                DrawingHelper.DisplayErrorMessage(window, Resources.TITLE_RefTypeExists, null, message);
                            }
                            else
                            {
                                AFReferenceType referenceType = NewReferenceType(window, parentTemplate.Database.ReferenceTypes, refTypeName, null, null, false);

                                if (AFValid(referenceType) == true)
                                {
                                    // The reference is tied to the actual parent and child
                                    // templates, not only to their names. The names are set as
                                    // well so they match the templates.
                                    referenceType.AllowedChildElementTemplate = refTemplate;
                                    referenceType.ChildName = refTemplate.Name;
                                    referenceType.AllowedParentElementTemplate = parentTemplate;
                                    referenceType.ParentName = parentTemplate.Name;

                                    // OK is assumed, so skipping a dialog counts as accepting it.
                                    DialogResult showPropResult = DialogResult.OK;

                                    //Display referenceType Properties Dialog
                                    if (displayRefTypeProperties == true &&
                                        dialog.EditReferenceType == true)
                                    {
                                        showPropResult = ShowProperties(window, referenceType, parentTemplate.Database.ReferenceTypes, null, null, false, AFIdentity.EmptyObject);
                                    }

                                    //Display the new template if we didn't cancel out on the types properties display
                                    if (showPropResult == DialogResult.OK && displayTemplateProperties == true)
                                    {
                                        showPropResult = ShowProperties(window, refTemplate, refTemplate.Database.ElementTemplates, null, null, false, AFIdentity.EmptyObject);
                                    }

                                    //Cancel out of process - if user made this referenced element template dialog cancel
                                    //out of the entire process.  It's more work to make this process smaller by not
                                    //having all of these dialogs nested in each other
                                    if (showPropResult == DialogResult.Cancel)
                                    {
                                        //Delete the Element Template and the Reference Type
                                        Delete(window, refTemplate, parentTemplate.Database.ElementTemplates, false);
                                        refTemplate = null;
                                        Delete(window, referenceType, parentTemplate.Database.ReferenceTypes, false);
                                        referenceType = null;
                                    }
                                }
                                else
                                {
                                    //Delete the Element Template
                                    Delete(window, refTemplate, parentTemplate.Database.ElementTemplates, false);
                                    refTemplate = null;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are shown to the user, not thrown. The template is returned in
                    // whatever state it had reached, possibly null.
                    DrawingHelper.DisplayErrorMessage(window, Resources.TITLE_SetReferenceTemplate, null, ex);
                }
            }

            return refTemplate;
        }

        #endregion

        #region AddElementTemplateReference

        /// <summary>
        /// Add ElementTemplate Reference
        /// </summary>
        ///
        /// <param name="window">
        /// Parent Windows Form
        /// </param>
        ///
        /// <param name="parentTemplate">
        /// Parent element template
        /// </param>
        ///
        /// <param name="displayRefTypeProperties">
        /// When set to true the user is presented with the reference type properties dialog
        /// </param>
        ///
        /// <param name="displayTemplateProperties">
        /// When set to true the user is presented with the element template properties dialog
        /// </param>
        ///
        /// <returns>
        /// AFElementTemplate object given dialog result equals Ok.  Null indicates user cancel operation.
        /// </returns>
        public static AFElementTemplate AddElementTemplateReference(IWin32Window window,
            AFElementTemplate parentTemplate,
            bool displayRefTypeProperties,
            bool displayTemplateProperties)
        {
            AFElementTemplate selectedChildTemplate = null;

            if (AFValid(parentTemplate) == true)
            {
                try
                {
                    //Allow only adding uni-directional relationships
                    AddElementTemplateReferenceDialog dialog = new AddElementTemplateReferenceDialog(true, false, parentTemplate);
                    DialogResult result = dialog.ShowDialog(window);

                    if (result == DialogResult.OK)
                    {
                        selectedChildTemplate = dialog.SelectedChildTemplate;

                        if (AFValid(selectedChildTemplate) == true)
                        {
                            // The reference name uses the same parent, dash, child pattern as
                            // NewReferencedElementTemplate, so both methods detect the same
                            // duplicates.
                            string refTypeName = parentTemplate.Name + NonTranslatable.FMT_DefaultDash + selectedChildTemplate.Name;

                            // On a duplicate name the selected child template is still returned,
                            // even though no new reference type was made.
                            if (parentTemplate.Database.ReferenceTypes.Contains(refTypeName) == true)
                            {
                                string message = string.Format(Resources.FMT_RefTypeExists, refTypeName);
                                DrawingHelper.DisplayErrorMessage(window, Resources.TITLE_RefTypeExists, null, message);
                            }
                            else
                            {
                                AFReferenceType referenceTypeForUniDirectional = NewReferenceType(window, parentTemplate.Database.ReferenceTypes, refTypeName, null, null, false);

                                if (AFValid(referenceTypeForUniDirectional) == true)
                                {
                                    referenceTypeForUniDirectional.AllowedChildElementTemplate = selectedChildTemplate;
                                    referenceTypeForUniDirectional.ChildName = selectedChildTemplate.Name;
                                    referenceTypeForUniDirectional.AllowedParentElementTemplate = parentTemplate;
                                    referenceTypeForUniDirectional.ParentName = parentTemplate.Name;

                                    DialogResult showPropResult = DialogResult.OK;

                                    //Display referenceType Properties Dialog
                                    if (displayRefTypeProperties == true && dialog.EditReferenceType == true)
                                    {
                                        showPropResult = ShowProperties(window, referenceTypeForUniDirectional, parentTemplate.Database.ReferenceTypes, null, null, false, AFIdentity.EmptyObject);
                                    }

                                    //Display the new template if we didn't cancel out on the types properties display
                                    if (showPropResult == DialogResult.OK && displayTemplateProperties == true)
                                    {
                                        showPropResult = ShowProperties(window, selectedChildTemplate, selectedChildTemplate.Database.ElementTemplates, null, null, false, AFIdentity.EmptyObject);
                                    }

                                    //Cancel out of process - if user made this referenced element template dialog cancel
                                    //out of the entire process.  It's more work to make this process smaller by not
                                    //having all of these dialogs nested in each other
                                    if (showPropResult == DialogResult.Cancel)
                                    {
                                        //Delete the Reference Type
                                        Delete(window, referenceTypeForUniDirectional, parentTemplate.Database.ReferenceTypes, false);
                                        selectedChildTemplate = null;
                                        referenceTypeForUniDirectional = null;
                                    }
                                }
                                else
                                {
                                    //Set the selected child template to null because this has failed to make the proper
                                    //ReferenceType.
                                    selectedChildTemplate = null;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DrawingHelper.DisplayErrorMessage(window, Resources.TITLE_SetReferenceTemplate, null, ex);
                }
            }

            return selectedChildTemplate;
        }

        #endregion

        #region NewReferenceType

        /// <summary>
        /// Create a new reference type
        /// </summary>
        ///
        /// <param name="window">
        /// NativeWindow of parent
        /// </param>
        ///
        /// <param name="referenceTypes">
        /// Collection to add reference type to
        /// </param>
        ///
        /// <param name="name">
        /// Reference type name
        /// </param>
        ///
        /// <param name="childName">
        /// Child name
        /// </param>
        ///
        /// <param name="parentName">
        /// Parent name
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display the properties dialog
        /// </param>
        ///
        /// <returns>
        /// Local AFReferenceType object. This object is not saved
        /// </returns>
        public static AFReferenceType NewReferenceType(IWin32Window window,
                                                       AFReferenceTypes referenceTypes,
                                                       string name,
                                                       string childName,
                                                       string parentName,
                                                       bool displayProperties)
        {
            // With no context or filter, no category is assigned to the new reference type.
            return InternalNewReferenceType(window, referenceTypes, name, childName, parentName, null, null, displayProperties);
        }

        /// <summary>
        /// Create a new reference type
        /// </summary>
        ///
        /// <param name="window">
        /// Parent window
        /// </param>
        ///
        /// <param name="referenceTypes">
        /// New reference type collection
        /// </param>
        ///
        /// <param name="name">
        /// Reference type name
        /// </param>
        ///
        /// <param name="childName">
        /// Child name
        /// </param>
        ///
        /// <param name="parentName">
        /// Parent name
        /// </param>
        ///
        /// <param name="afcontext">
        /// Context identity
        /// </param>
        ///
        /// <param name="affilter">
        /// Filter object, such as the category to assign
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Display properties dialog
        /// </param>
        ///
        /// <returns>
        /// Local AFReferenceType object. This object is not saved
        /// </returns>
        public static AFReferenceType NewReferenceType(IWin32Window window,
                                                       AFReferenceTypes referenceTypes,
                                                       string name,
                                                       string childName,
                                                       string parentName,
                                                       object afcontext,
                                                       object affilter,
                                                       bool displayProperties)
        {
            return InternalNewReferenceType(window, referenceTypes, name, childName, parentName, afcontext, affilter, displayProperties);
        }

        /// <summary>
        /// Create a new reference type
        /// </summary>
        ///
        /// <param name="window">
        /// NativeWindow of parent
        /// </param>
        ///
        /// <param name="list">
        /// New reference type collection
        /// </param>
        ///
        /// <param name="name">
        /// Reference type name
        /// </param>
        ///
        /// <param name="childName">
        /// Child name
        /// </param>
        ///
        /// <param name="parentName">
        /// Parent name
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display the properties dialog
        /// </param>
        ///
        /// <returns>
        /// AFReferenceType object
        /// </returns>
        internal static AFReferenceType InternalNewReferenceType(IWin32Window window, IAFList list, string name, string childName, string parentName, object afcontext, object affilter, bool displayProperties)
        {
            //Return null if list is incorrect
            if (list == null || list.ItemIdentity != AFIdentity.ReferenceType)
            {
                return null;
            }

            //Get the referenceTypes and database from the list
            AFReferenceTypes referenceTypes = list as AFReferenceTypes;

            // The database is looked up from the list, then from the filter. The context is never
            // used for this, only for choosing a category.
            AFReferenceType referenceType;

            if (referenceTypes == null)
            {
                AFDatabase database;

                //Check list object
                database = AFHelper.GetDatabase(list);

                //Check filter object
                if (database == null)
                {
                    database = AFHelper.GetDatabase(affilter);
                }

                if (database == null)
                {
                    return null;
                }

                referenceTypes = database.ReferenceTypes;
            }

            if (referenceTypes == null)
            {
                return null;
            }

            //Default Name
            if (string.IsNullOrEmpty(name))
            {
                name = GetWildCardName(Resources.FMT_DefaultReferenceTypeName);
            }

            //Default ChildName
            if (string.IsNullOrEmpty(childName))
            {
                childName = Resources.FMT_DefaultChildName;
            }

            //Default ParentName
            if (string.IsNullOrEmpty(parentName))
            {
                parentName = Resources.FMT_DefaultParentName;
            }

            //Create
            referenceType = referenceTypes.Add(name, childName, parentName);

            //Update
            if (referenceType != null)
            {
                // A category is only added when the context is exactly the reference type category
                // identity and the filter is an AFCategory. Any other pair is ignored.
                if (afcontext != null && afcontext is AFIdentity && (AFIdentity)afcontext == AFIdentity.CategoryReferenceType)
                {
                    if (affilter != null && affilter is AFCategory)
                    {
                        referenceType.Categories.Add(affilter as AFCategory);
                    }
                }

                // Changes are applied before the dialog, so a cancel has to delete the reference
                // type rather than just drop it.
                referenceType.ApplyChanges();

                //Edit
                if (displayProperties == true &&
                    ShowProperties(window, referenceType, null, null, null, false, AFIdentity.EmptyObject) == System.Windows.Forms.DialogResult.Cancel)
                {
                    Delete(window, referenceType, referenceTypes, false);
                    referenceType = null;
                }

                // LastOperation is only stamped when Add returned an object.
                LastOperation = DateTime.UtcNow;
            }

            return referenceType;
        }

        #endregion

        #endregion

        #region AFSecurityIdentities

        #region NewSecurityIdentity

        /// <summary>
        /// Create a new security identity
        /// </summary>
        ///
        /// <param name="window">
        /// NativeWindow of parent
        /// </param>
        ///
        /// <param name="securityIdentities">
        /// New security identity collection
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display the properties dialog
        /// </param>
        ///
        /// <returns>
        /// Local AFSecurityIdentity object. This object is not saved
        /// </returns>
        public static AFSecurityIdentity NewSecurityIdentity(IWin32Window window,
                                                             AFSecurityIdentities securityIdentities,
                                                             bool displayProperties)
        {
            // The default name is made here, so the four-argument overload always gets one. That
            // overload substitutes no default for a null name itself.
            string name = GetWildCardName(Resources.FMT_DefaultSecurityIdentityName);

            return NewSecurityIdentity(window, securityIdentities, name, displayProperties);
        }

        /// <summary>
        /// Create a new security identity
        /// </summary>
        ///
        /// <param name="window">
        /// NativeWindow of parent
        /// </param>
        ///
        /// <param name="securityIdentities">
        /// New security identity collection
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display the properties dialog
        /// </param>
        ///
        /// <returns>
        /// Local AFSecurityIdentity object. This object is not saved
        /// </returns>
        public static AFSecurityIdentity NewSecurityIdentity(IWin32Window window,
                                                             AFSecurityIdentities securityIdentities,
                                                             string name,
                                                             bool displayProperties)
        {
            //Return null if list is incorrect
            if (securityIdentities == null)
            {
                return null;
            }

            //Create
            AFSecurityIdentity securityIdentity = securityIdentities.Add(name);

            //Update
            if (securityIdentity != null)
            {
                //Edit
                if (displayProperties == true &&
                    ShowProperties(window, securityIdentity, null, null, null, false, AFIdentity.EmptyObject) == System.Windows.Forms.DialogResult.Cancel)
                {
                    Delete(window, securityIdentity, securityIdentities, false);
                    securityIdentity = null;
                }

                LastOperation = DateTime.UtcNow;
            }

            return securityIdentity;
        }

        #endregion

        #region AFSecurityMappings

        #region NewSecurityMapping

        /// <summary>
        /// Create a new security mapping launching UI where user picks identity.
        /// </summary>
        ///
        /// <param name="window">
        /// NativeWindow of parent
        /// </param>
        ///
        /// <param name="securityMappings">
        /// New security Mapping collection
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display the properties dialog
        /// </param>
        ///
        /// <returns>
        /// Local AFSecurityMapping object. This object is not saved
        /// </returns>
        public static AFSecurityMapping NewSecurityMapping(IWin32Window window,
                                                           AFSecurityMappings securityMappings,
                                                           bool displayProperties)
        {
            string name = GetWildCardName(Resources.FMT_DefaultSecurityMappingName);

            return NewSecurityMapping(window, securityMappings, null, name, displayProperties);
        }

        /// <summary>
        /// Create a new security mapping
        /// </summary>
        ///
        /// <param name="window">
        /// NativeWindow of parent
        /// </param>
        ///
        /// <param name="securityMappings">
        /// New security mapping collection
        /// </param>
        ///
        /// <param name="securityIdentity">
        /// Security identity
        /// </param>
        ///
        /// <param name="name">
        /// Display name of security mapping. This name is display in the 'Name' textbox
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display the properties dialog
        /// </param>
        ///
        /// <returns>
        /// Local AFSecurityMapping object. This object is not saved
        /// </returns>
        public static AFSecurityMapping NewSecurityMapping(IWin32Window window,
                                                           AFSecurityMappings securityMappings,
                                                           AFSecurityIdentity securityIdentity,
                                                           string name,
                                                           bool displayProperties)
        {
            //Return null if list is incorrect
            if (securityMappings == null)
            {
                return null;
            }

            //Create  - need to create a wrapper object
            AFSecurityMapping securityMapping = null;

            // The wrapper uses the identity's PI System when an identity is given, otherwise the
            // collection's. Either way the mapping is made against a server it can reach.
            AFSecurityMappingWrapper wrap = new AFSecurityMappingWrapper(securityIdentity != null ? securityIdentity.PISystem : securityMappings.PISystem);
            
            if (wrap != null)
            {
                wrap.SecurityIdentity = securityIdentity;
                // The identity is fixed in the dialog, so a mapping made for a given identity
                // cannot be moved to another one.
                wrap.AllowIdentityChange = false;

                //Edit
                if (displayProperties == true)
                {
                    DialogResult result = ShowProperties(window, wrap, null, null, null, false, string.Empty, string.Empty, AFIdentity.EmptyObject);

                    //Retrieve the object from the wrapper object - either
                    //a) got ok and we retrieve the 'Mapping' object 
                    //or
                    //b) got cancel we retrieve the 'Mapping' out and delete it from the instance

                    securityMapping = wrap.Mapping;

                    if (result == DialogResult.Cancel)
                    {
                        //Delete here because it may already reside in the collection
                        if (securityMapping != null)
                        {
                            Delete(window, securityMapping, securityMappings, false);
                        }

                        securityMapping = null;
                    }

                    // LastOperation is only stamped when the dialog was shown.
                    LastOperation = DateTime.UtcNow;
                }
            }

            return securityMapping;
        }

        #endregion

        #endregion

        #endregion

        #region AFTables

        #region NewTable

        /// <summary>
        /// Create a new table
        /// </summary>
        ///
        /// <param name="window">
        /// NativeWindow of parent
        /// </param>
        ///
        /// <param name="tables">
        /// New table collection
        /// </param>
        ///
        /// <param name="name">
        /// Table name
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display the properties dialog
        /// </param>
        ///
        /// <returns>
        /// Local AFTable object. This object is not saved
        /// </returns>
        public static AFTable NewTable(IWin32Window window,
                                       AFTables tables,
                                       string name,
                                       bool displayProperties)
        {
            return InternalNewTable(window, tables, name, null, null, displayProperties);
        }

        /// <summary>
        /// Create a new table
        /// </summary>
        ///
        /// <param name="window">
        /// NativeWindow of parent
        /// </param>
        ///
        /// <param name="tables">
        /// New table collection
        /// </param>
        ///
        /// <param name="name">
        /// Table name
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display the properties dialog
        /// </param>
        ///
        /// <returns>
        /// Local AFTable object. This object is not saved
        /// </returns>
        public static AFTable NewTable(IWin32Window window,
                                       AFTables tables,
                                       string name,
                                       object afcontext,
                                       object affilter,
                                       bool displayProperties)
        {
            return InternalNewTable(window, tables, name, afcontext, affilter, displayProperties);
        }

        /// <summary>
        /// Create a new table
        /// </summary>
        ///
        /// <param name="window">
        /// NativeWindow of parent
        /// </param>
        ///
        /// <param name="list">
        /// New table collection
        /// </param>
        ///
        /// <param name="name">
        /// Table name
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display the properties dialog
        /// </param>
        ///
        /// <returns>
        /// AFTable object
        /// </returns>
        internal static AFTable InternalNewTable(IWin32Window window, IAFList list, string name, object afcontext, object affilter, bool displayProperties)
        {
            //Return null if list is incorrect
            if (list == null || list.ItemIdentity != AFIdentity.Table)
            {
                return null;
            }

            //Default name
            if (string.IsNullOrEmpty(name))
            {
                // The default name is chosen before the collection is resolved, so it is the same
                // whichever path finds the tables.
                name = GetWildCardName(Resources.FMT_DefaultTableName);
            }

            //Get the tables and database from the list
            AFTables tables = list as AFTables;

            if (tables == null)
            {
                AFDatabase database;

                //Check list object
                database = AFHelper.GetDatabase(list);

                //Check filter object
                if (database == null)
                {
                    // The database is found from the list first and then from the filter. Without
                    // either, null is returned and nothing is created.
                    database = AFHelper.GetDatabase(affilter);
                }

                if (database == null)
                {
                    return null;
                }

                tables = database.Tables;
            }

            if (tables == null)
            {
                return null;
            }

            //Create
            AFTable table = tables.Add(name);

            //Update
            if (table != null)
            {
                // A category is only added when the context is the table category identity and the
                // filter is an AFCategory.
                if (afcontext != null && afcontext is AFIdentity && (AFIdentity)afcontext == AFIdentity.CategoryTable)
                {
                    if (affilter != null && affilter is AFCategory)
                    {
                        table.Categories.Add(affilter as AFCategory);
                    }
                }

                // The table is saved before the dialog, so a cancel goes through Delete.
                table.ApplyChanges();

                //Edit
                if (displayProperties == true &&
                    ShowProperties(window, table, null, null, null, false, AFIdentity.EmptyObject) == System.Windows.Forms.DialogResult.Cancel)
                {
                    Delete(window, table, tables, false);
                    table = null;
                }

                LastOperation = DateTime.UtcNow;
            }

            return table;
        }

        #endregion

        #endregion

        #region TableConnections

        #region NewTableConnection

        /// <summary>
        /// Create a new table connection
        /// </summary>
        ///
        /// <param name="window">
        /// NativeWindow of parent
        /// </param>
        ///
        /// <param name="tableConnections">
        /// New table connection collection
        /// </param>
        ///
        /// <param name="name">
        /// TableConnection name
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display the properties dialog
        /// </param>
        ///
        /// <returns>
        /// AFTableConnection object
        /// </returns>
        public static AFTableConnection NewTableConnection(IWin32Window window,
                                                           AFTableConnections tableConnections,
                                                           string name,
                                                           bool displayProperties)
        {
            // Context and filter are passed as null, and InternalNewTableConnection never reads
            // them in any case.
            return InternalNewTableConnection(window, tableConnections, name, null, null, displayProperties);
        }

        /// <summary>
        /// Create a new table connection
        /// </summary>
        ///
        /// <param name="window">
        /// NativeWindow of parent
        /// </param>
        ///
        /// <param name="tableConnections">
        /// New table connection collection
        /// </param>
        ///
        /// <param name="name">
        /// TableConnection name
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display the properties dialog
        /// </param>
        ///
        /// <returns>
        /// AFTableConnection object
        /// </returns>
        public static AFTableConnection NewTableConnection(IWin32Window window,
                                                           AFTableConnections tableConnections,
                                                           string name,
                                                           object afcontext,
                                                           object affilter,
                                                           bool displayProperties)
        {
            return InternalNewTableConnection(window, tableConnections, name, afcontext, affilter, displayProperties);
        }

        /// <summary>
        /// Create a new table connection
        /// </summary>
        ///
        /// <param name="window">
        /// NativeWindow of parent
        /// </param>
        ///
        /// <param name="tableConnections">
        /// TableConnections Array
        /// </param>
        ///
        /// <param name="name">
        /// TableConnection name
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display the properties dialog
        /// </param>
        ///
        /// <returns>
        /// AFTableConnection object
        /// </returns>
        private static AFTableConnection InternalNewTableConnection(IWin32Window window, AFTableConnections tableConnections, string name, object afcontext, object affilter, bool displayProperties)
        {
            //Return null if list is incorrect
            if (tableConnections == null)
            {
                return null;
            }

            //Default name
            if (string.IsNullOrEmpty(name))
            {
                name = GetWildCardName(Resources.FMT_DefaultTableConnectionName);
            }

            //Create
            AFTableConnection tableConnection = tableConnections.Add(name);

            //Update
            if (tableConnection != null)
            {
                // The connection is saved before the dialog opens, so a cancel deletes a saved
                // object.
                tableConnection.ApplyChanges();

                //Edit
                if (displayProperties == true &&
                    ShowProperties(window, tableConnection, null, null, null, false, AFIdentity.EmptyObject) == System.Windows.Forms.DialogResult.Cancel)
                {
                    Delete(window, tableConnection, tableConnections, false);
                    tableConnection = null;
                }

                LastOperation = DateTime.UtcNow;
            }

            return tableConnection;
        }

        #endregion

        #endregion

        #region AFTransfers

        #region NewTransfer

        /// <summary>
        /// Create a new transfer
        /// </summary>
        ///
        /// <param name="window">
        /// NativeWindow of parent
        /// </param>
        ///
        /// <param name="database">
        /// Target database
        /// </param>
        ///
        /// <param name="name">
        /// Transfer name
        /// </param>
        ///
        /// <param name="template">
        /// Transfer template
        /// </param>
        ///
        /// <param name="category">
        /// Category
        /// </param>
        ///
        /// <param name="displayProperties">
        /// Set to true to display the properties dialog
        /// </param>
        ///
        /// <returns>
        /// AFTransfer object
        /// </returns>
        public static AFTransfer NewTransfer(IWin32Window window,
                                             AFDatabase database,
                                             string name,
                                             AFElementTemplate template,
                                             AFCategory category,
                                             bool displayProperties)
        {
            if (database == null)
            {
                return null;
            }

            //Show template dialog
            if (template == null)
            {
                ChooseElementTemplateDialog dialog = null;

                try
                {
                    // The template is always null here. The stored default template is offered as
                    // the dialog's starting selection.
                    if (template == null)
                    {
                        template = DefaultTransferElementTemplate;
                    }

                    dialog = new ChooseElementTemplateDialog(database, template, typeof(AFTransfer), null, category, database);

                    //Template has cancel out
                    if (dialog.ShowDialog() == DialogResult.Cancel)
                    {
                        return null;
                    }

                    template = dialog.ElementTemplate;

                    // The chosen template is remembered, so the next new transfer offers the same
                    // template first.
                    DefaultTransferElementTemplate = template;
                }
                finally
                {
                    // The dialog is disposed even when it was cancelled or threw an exception.
                    if (dialog != null)
                    {
                        dialog.Dispose();
                        dialog = null;
                    }
                }
            }

            //Default name
            if (string.IsNullOrEmpty(name))
            {
                // The default name is made from the template and the current time, with a transfer
                // prefix used as a fallback.
                name = GetTimeName(template, Resources.FMT_DefaultTransferPrefix, Resources.FMT_DefaultTransferName);
            }

            // Unsaved template changes are applied first, so the transfer is created from the
            // template as it is now.
            if (template != null && template.IsDirty == true)
            {
                template.ApplyChanges();
            }

            AFTransfer transfer = database.AddTransfer(name, template);

            if (transfer != null)
            {
                // The start time is floored to a whole minute in UTC seconds, so 125.7 seconds
                // becomes floor(125.7 / 60) * 60 = 120. A new transfer therefore never starts
                // part-way through a minute.
                transfer.SetStartTime(Math.Floor(AFTime.Now.UtcSeconds / 60.0) * 60.0);
            }

            // A category is only added when no template was used, and only when it is a transfer
            // category.
            if (transfer != null && template == null)
            {
                //Check for element specific category
                if (category != null &&
                    AFHelper.GetIdentity(category) == AFIdentity.CategoryElement)
                {
                    transfer.Categories.Add(category);
                }
            }

            if (displayProperties == true &&
                ShowProperties(window, transfer, null, null, null, false, AFIdentity.EmptyObject) == System.Windows.Forms.DialogResult.Cancel)
            {
                // Delete is given no collection, because the transfer was added through the
                // database rather than through a collection passed in.
                Delete(window, transfer, null, false);
                transfer = null;
            }

            // LastOperation is stamped even when the transfer was cancelled or could not be
            // created.
            LastOperation = DateTime.UtcNow;

            return transfer;
        }

        #endregion

        #endregion

    }
}
