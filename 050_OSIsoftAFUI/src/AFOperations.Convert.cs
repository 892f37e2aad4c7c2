using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The menu commands that change what an object is: another template or reference type, an
    /// element turned into a model (or back), an object turned into a template, a table imported
    /// again from its source.
    /// </summary>
    public static partial class AFOperations
    {
        #region template and reference type

        /// <summary>Lets the user choose another template for the element; the chosen template, or null.</summary>
        public static object ChangeElementTemplate(IWin32Window window, AFBaseElement element)
        {
            if (element == null)
                return null;
            return ChangeElementTemplate(window, new ArrayList { element });
        }

        /// <summary>Lets the user choose another template for the elements of the list; the chosen template, or null.</summary>
        public static object ChangeElementTemplate(IWin32Window window, IList elements)
        {
            List<AFBaseElement> list = new List<AFBaseElement>();
            if (elements != null)
                foreach (object item in elements)
                    if (item is AFBaseElement && AFHelper.AFValid(item))
                        list.Add((AFBaseElement)item);
            if (list.Count == 0)
                return null;

            AFBaseElement first = list[0];
            AFElementTemplate template;
            using (ChooseElementTemplateDialog dialog = new ChooseElementTemplateDialog(first.Database, first.Template, first.GetType(), null, null, first.Name))
            {
                dialog.ChangeElementTemplate = true;
                if (dialog.ShowDialog(window) != DialogResult.OK)
                    return null;
                template = dialog.ElementTemplate;
            }

            try
            {
                foreach (AFBaseElement element in list)
                {
                    if (object.Equals(element.Template, template))
                        continue;
                    AFHelper.CheckOut(element);
                    element.Template = template;
                }
                LastOperation = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, Properties.Resources.LABEL_Error, first.Name, ex);
                return null;
            }
            return template;
        }

        /// <summary>Lets the user choose the reference type between the parent element and its child; the chosen type, or null.</summary>
        public static object ChangeReferenceTypeToChangeToDialog(IWin32Window window, AFElement child, AFElement parent)
        {
            if (!AFHelper.AFValid(child) || !AFHelper.AFValid(parent))
                return null;
            AFReferenceType referenceType = parent.GetReferenceTypes(child).Count > 0 ? parent.GetReferenceTypes(child)[0] : null;
            using (ChooseReferenceTypeDialog dialog = new ChooseReferenceTypeDialog(parent.Database, referenceType, parent))
            {
                dialog.Children = new List<AFBaseElement> { child };
                dialog.Template = child.Template;
                if (dialog.ShowDialog(window) != DialogResult.OK || dialog.AFReferenceType == null)
                    return null;
                referenceType = dialog.AFReferenceType;
            }
            try
            {
                AFHelper.CheckOut(parent);
                parent.ChangeReferenceType(referenceType, child);
                LastOperation = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, Properties.Resources.LABEL_Error, child.Name, ex);
                return null;
            }
            return referenceType;
        }

        /// <summary>Lets the user choose the reference type between the parent event frame and its child; the chosen type, or null.</summary>
        public static object ChangeReferenceTypeToChangeToDialog(IWin32Window window, AFEventFrame child, AFEventFrame parent)
        {
            if (!AFHelper.AFValid(child) || !AFHelper.AFValid(parent))
                return null;
            AFReferenceType referenceType;
            using (ChooseReferenceTypeDialog dialog = new ChooseReferenceTypeDialog(parent.Database, null, null))
            {
                dialog.AFParentEventFrame = parent;
                dialog.EventFrameChildren = new List<AFEventFrame> { child };
                if (dialog.ShowDialog(window) != DialogResult.OK || dialog.AFReferenceType == null)
                    return null;
                referenceType = dialog.AFReferenceType;
            }
            try
            {
                AFHelper.CheckOut(parent);
                parent.ChangeReferenceType(referenceType, child);
                LastOperation = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, Properties.Resources.LABEL_Error, child.Name, ex);
                return null;
            }
            return referenceType;
        }

        #endregion

        #region element and model

        /// <summary>Turns the model into an element; the element, or null.</summary>
        public static object ConvertToElement(IWin32Window window, AFModel model)
        {
            return ConvertElement(window, model, typeof(AFElement));
        }

        /// <summary>Turns the models of the list into elements.</summary>
        public static void ConvertToElement(IWin32Window window, IList models)
        {
            if (models != null)
                foreach (object item in models)
                    if (item is AFModel)
                        ConvertToElement(window, (AFModel)item);
        }

        /// <summary>Turns the element into a model; the model, or null.</summary>
        public static object ConvertToModel(IWin32Window window, AFElement element)
        {
            return ConvertElement(window, element, typeof(AFModel));
        }

        /// <summary>Turns the elements of the list into models.</summary>
        public static void ConvertToModel(IWin32Window window, IList elements)
        {
            if (elements != null)
                foreach (object item in elements)
                    if (item is AFElement && !(item is AFModel))
                        ConvertToModel(window, (AFElement)item);
        }

        private static object ConvertElement(IWin32Window window, AFElement element, Type destinationType)
        {
            if (!AFHelper.AFValid(element))
                return null;
            try
            {
                AFElement converted = element.ConvertTo(destinationType);
                LastOperation = DateTime.UtcNow;
                return converted;
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, Properties.Resources.LABEL_Error, element.Name, ex);
                return null;
            }
        }

        #endregion

        #region templates made of objects

        /// <summary>Makes a template of the element (its attributes, categories and ports move to the template); the template, or null.</summary>
        public static object ConvertToElementTemplate(IWin32Window window, AFBaseElement element)
        {
            if (!AFHelper.AFValid(element))
                return null;
            string name = element.Name;
            if (GetNewName(window, element, ref name) != DialogResult.OK || string.IsNullOrEmpty(name))
                return null;
            try
            {
                AFElementTemplate template = element.CreateElementTemplate(name);
                LastOperation = DateTime.UtcNow;
                return template;
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, Properties.Resources.LABEL_Error, element.Name, ex);
                return null;
            }
        }

        /// <summary>Makes an analysis template of the analysis; the template, or null.</summary>
        public static object ConvertToAnalysisTemplate(IWin32Window window, AFAnalysis analysis)
        {
            if (!AFHelper.AFValid(analysis))
                return null;
            string name = analysis.Name;
            if (GetNewName(window, analysis, ref name) != DialogResult.OK || string.IsNullOrEmpty(name))
                return null;
            try
            {
                AFAnalysisTemplate template = analysis.CreateAnalysisTemplate(name);
                LastOperation = DateTime.UtcNow;
                return template;
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, Properties.Resources.LABEL_Error, analysis.Name, ex);
                return null;
            }
        }

        /// <summary>Makes a notification rule template of the rule, named after it; the template, or null.</summary>
        public static object ConvertToNotificationRuleTemplate(AFNotificationRule rule)
        {
            if (!AFHelper.AFValid(rule))
                return null;
            try
            {
                AFNotificationRuleTemplate template = rule.CreateNotificationRuleTemplate(rule.Name);
                LastOperation = DateTime.UtcNow;
                return template;
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(null, Properties.Resources.LABEL_Error, rule.Name, ex);
                return null;
            }
        }

        #endregion

        #region attributes moved into templates

        /// <summary>
        /// Writes the point type the user chose into the data reference of the attribute templates
        /// the attributes were moved to: Change puts the typed point type in, Remove takes it out,
        /// Leave keeps the template as it is (the attribute gets its own setting back afterwards).
        /// </summary>
        static void ConvertAttributeTemplates(List<AttributeConversionChoice> conversionChoices, AFElementTemplate template)
        {
            if (conversionChoices == null)
                return;
            foreach (AttributeConversionChoice choice in conversionChoices)
            {
                if (choice == null || choice.ConversionChoice == ConvertToTemplateChoice.Leave || choice.ConversionChoice == ConvertToTemplateChoice.Unknown)
                    continue;
                AFAttributeTemplate attributeTemplate = FindAttributeTemplate(template ?? choice.ElementTemplate, choice.AttributePath);
                if (attributeTemplate == null)
                    continue;
                string pointType = choice.ConversionChoice == ConvertToTemplateChoice.Change ? choice.ChangeString : string.Empty;
                attributeTemplate.ConfigString = JoinConfigString(choice.PathProceedingPointType, pointType, choice.AttributesPortion);
            }
        }

        /// <summary>Gives the attributes left as they were their own data reference setting back, now that they come from the template.</summary>
        static void RestoreAttributeSettings(List<AttributeConversionChoice> conversionChoices)
        {
            if (conversionChoices == null)
                return;
            foreach (AttributeConversionChoice choice in conversionChoices)
            {
                if (choice == null || choice.ConversionChoice != ConvertToTemplateChoice.Leave || choice.Element == null)
                    continue;
                try
                {
                    AFAttribute attribute = AFAttribute.FindAttribute(choice.AttributePath, choice.Element);
                    if (attribute != null && !string.Equals(attribute.ConfigString, choice.OriginalConfigString, StringComparison.Ordinal))
                    {
                        AFHelper.CheckOut(choice.Element);
                        attribute.ConfigString = choice.OriginalConfigString;
                        IAFTransactable transactable = AFHelper.GetTransactableObject(attribute);
                        if (transactable != null)
                            transactable.ApplyChanges();
                    }
                }
                catch (Exception ex)
                {
                    DrawingHelper.DisplayErrorMessage(null, Properties.Resources.LABEL_Error, choice.AttributePath, ex);
                }
            }
        }

        /// <summary>The attribute template at the attribute's path ("|parent|child") in the element template.</summary>
        private static AFAttributeTemplate FindAttributeTemplate(AFElementTemplate template, string attributePath)
        {
            if (template == null || string.IsNullOrEmpty(attributePath))
                return null;
            AFAttributeTemplates templates = template.AttributeTemplates;
            AFAttributeTemplate found = null;
            foreach (string name in attributePath.Split(new[] { AFHelper.AttributePathDelimiter }, StringSplitOptions.RemoveEmptyEntries))
            {
                found = templates == null ? null : templates[name];
                if (found == null)
                    return null;
                templates = found.AttributeTemplates;
            }
            return found;
        }

        private static string JoinConfigString(params string[] parts)
        {
            List<string> used = new List<string>();
            foreach (string part in parts)
                if (!string.IsNullOrEmpty(part))
                    used.Add(part);
            return string.Join(";", used.ToArray());
        }

        #endregion

        #region tables

        /// <summary>Imports the table again from the source its import was kept with (the import dialog shows it).</summary>
        public static void ReImportTable(IWin32Window window, AFTable table)
        {
            if (!AFHelper.AFValid(table))
                return;
            try
            {
                using (TableImportDialog dialog = new TableImportDialog())
                {
                    string connection = table.TableConnection != null ? table.TableConnection.ExternalConnection : table.ExternalConnection;
                    dialog.PersistedConnectionString = connection;
                    dialog.ConnectionString = connection;
                    dialog.SourceString = table.ExternalCommand;
                    dialog.AFTable = table;
                    dialog.RetainQueryInformation = true;
                    if (dialog.ShowDialog(window) != DialogResult.OK)
                        return;
                    AFHelper.CheckOut(table);
                    table.Table = dialog.DataTable;
                }
                LastOperation = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, Properties.Resources.LABEL_Error, table.Name, ex);
            }
        }

        /// <summary>Imports the tables of the list again.</summary>
        public static void ReImportTable(IWin32Window window, IList tables)
        {
            if (tables != null)
                foreach (object item in tables)
                    if (item is AFTable)
                        ReImportTable(window, (AFTable)item);
        }

        #endregion
    }
}
