/*
 * Builds the WinForms context-menu entries that help a user type data reference configuration
 * text: literal samples, substitution parameters, attribute paths and related-attribute examples.
 * Each builder adds a labelled submenu to a parent menu and fills it through AddSubMenuItem, so
 * every leaf item's text is formatted through textFormat and its Click is wired to a
 * caller-supplied handler. Which entries appear depends on the data reference's context: whether
 * it sits on an attribute or a template, whether that owner is an event frame or a transfer, the
 * server's version and the installed SDK's version. DoAttributeSearch is the separate path for
 * picking one attribute through a modal search dialog.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Linq;

namespace OSIsoft.AF.Asset.DataReference
{
    internal static class CompletionAidHelper
    {
        /// <summary>
        /// Computed once in the static constructor and left false when the assembly carries no file
        /// version attribute, which hides the %Template% entry.
        /// </summary>
        internal static readonly bool IsAF24SDKOrGreater;
        internal const string ChildAttributeDelimiter = "|";

        static CompletionAidHelper()
        {
            // PI System 2.4 and above have new substitution parameters that we should support outside of the EventFrame
            var attr = System.Reflection.Assembly.GetAssembly(typeof(AFDataReference)).GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), false);

            if (attr.Length > 0)
            {
                IsAF24SDKOrGreater = new Version((attr[0] as System.Reflection.AssemblyFileVersionAttribute).Version) >= new Version(2, 4);
            }
        }

        /// <summary>
        /// The default format wraps the sample literal in double quotes, so it is inserted as a
        /// quoted string.
        /// </summary>
        public static void CreateLiteralsSubMenu(Menu parentMenu, System.EventHandler menuLiterals_Click, string textFormat = "\"{0}\"")
        {
            AddSubMenuItem(parentMenu.MenuItems.Add(Properties.Resources.MENU_Literals), String.Format(CultureInfo.InvariantCulture, textFormat, Properties.Resources.LABEL_SampleLiteral), menuLiterals_Click);
        }

        public static void CreateSubstitutionParametersSubMenu(Menu parentMenu, System.EventHandler menuLiterals_Click, AFDataReference dataReference, string textFormat = "\"{0}\"", bool includeNonNumeric = true)
        {
            MenuItem subParentMenu = parentMenu.MenuItems.Add(Properties.Resources.MENU_SubstitutionParameters);
            // A null data reference or a server version that cannot be parsed gives null here,
            // which later hides %Duration%.
            Version piVersion = GetServerVersion(dataReference?.PISystem);

            // Decided once and used both for the time parameters and the event frame names below.
            bool isPartOfEventFrame = dataReference != null && IsPartOfEventFrame(dataReference);

            AddSubMenuItem(subParentMenu, String.Format(textFormat, "%Time%"), menuLiterals_Click);

            if (isPartOfEventFrame)
            {
                AddSubMenuItem(subParentMenu, String.Format(textFormat, "%StartTime%"), menuLiterals_Click);
                AddSubMenuItem(subParentMenu, String.Format(textFormat, "%EndTime%"), menuLiterals_Click);
                AddSubMenuItem(subParentMenu, String.Format(textFormat, "%UtcTime%"), menuLiterals_Click);
                AddSubMenuItem(subParentMenu, String.Format(textFormat, "%UtcStartTime%"), menuLiterals_Click);
                AddSubMenuItem(subParentMenu, String.Format(textFormat, "%UtcEndTime%"), menuLiterals_Click);
                // Version comparison is numeric per component, so a server reporting 2.10 passes
                // the 2.9 test.
                if (piVersion != null && piVersion >= new Version(2, 9))
                    AddSubMenuItem(subParentMenu, String.Format(textFormat, "%Duration%"), menuLiterals_Click);
            }

            // With includeNonNumeric false only the time parameters are listed, which suits
            // contexts that accept numbers only.
            if (includeNonNumeric)
            {
                AddSubMenuItem(subParentMenu, String.Format(textFormat, "%System%"), menuLiterals_Click);
                AddSubMenuItem(subParentMenu, String.Format(textFormat, "%Database%"), menuLiterals_Click);
                // Transfers get %Source% and %Destination% in place of the event frame names;
                // IsPartOfEventFrame rejects transfers, so the two branches never both apply.
                if (dataReference != null && IsPartOfTransfer(dataReference))
                {
                    AddSubMenuItem(subParentMenu, String.Format(textFormat, "%Source%"), menuLiterals_Click);
                    AddSubMenuItem(subParentMenu, String.Format(textFormat, "%Destination%"), menuLiterals_Click);
                }
                else
                {
                    if (isPartOfEventFrame)
                    {
                        AddSubMenuItem(subParentMenu, String.Format(textFormat, "%EventFrame%"), menuLiterals_Click);
                        AddSubMenuItem(subParentMenu, String.Format(textFormat, "%EventFrameID%"), menuLiterals_Click);
                        AddSubMenuItem(subParentMenu, String.Format(textFormat, "%..\\EventFrame%"), menuLiterals_Click);
                        AddSubMenuItem(subParentMenu, String.Format(textFormat, "%\\EventFrame%"), menuLiterals_Click);
                        AddSubMenuItem(subParentMenu, String.Format(textFormat, "%EventFrameDescription%"), menuLiterals_Click);
                        AddSubMenuItem(subParentMenu, String.Format(textFormat, "%EventFramePath%"), menuLiterals_Click);
                        AddSubMenuItem(subParentMenu, String.Format(textFormat, "%..\\EventFramePath%"), menuLiterals_Click);
                    }
                }
            }

            if (includeNonNumeric)
            {
                AddSubMenuItem(subParentMenu, String.Format(textFormat, "%Element%"), menuLiterals_Click);
                AddSubMenuItem(subParentMenu, String.Format(textFormat, "%ElementID%"), menuLiterals_Click);
                AddSubMenuItem(subParentMenu, String.Format(textFormat, "%..\\Element%"), menuLiterals_Click);
                AddSubMenuItem(subParentMenu, String.Format(textFormat, "%\\Element%"), menuLiterals_Click);
                AddSubMenuItem(subParentMenu, String.Format(textFormat, "%ElementDescription%"), menuLiterals_Click);
                AddSubMenuItem(subParentMenu, String.Format(textFormat, "%ElementPath%"), menuLiterals_Click);
                AddSubMenuItem(subParentMenu, String.Format(textFormat, "%..\\ElementPath%"), menuLiterals_Click);

                AddSubMenuItem(subParentMenu, String.Format(textFormat, "%Attribute%"), menuLiterals_Click);
                AddSubMenuItem(subParentMenu, String.Format(textFormat, "%AttributeID%"), menuLiterals_Click);
                AddSubMenuItem(subParentMenu, String.Format(textFormat, "%..|Attribute%"), menuLiterals_Click);
                AddSubMenuItem(subParentMenu, String.Format(textFormat, "%Description%"), menuLiterals_Click);
            }

            if (includeNonNumeric && IsAF24SDKOrGreater && dataReference != null)
            {
                // %Template% is offered when either the data reference itself or its attribute is
                // based on a template.
                if (dataReference.Template != null || (dataReference.Attribute != null && dataReference.Attribute.Template != null))
                {
                    // AF 2.4 and above only
                    AddSubMenuItem(subParentMenu, String.Format(textFormat, "%Template%"), menuLiterals_Click);
                }
            }
        }

        public static void CreateAttributesSubMenu(Menu parentMenu, System.EventHandler menuAttributes_Click, AFDataReference dataReference, string textFormat = "{0}")
        {
            string[] attributes = null;

            // The attribute's own paths are preferred; the template is used only when the data
            // reference has no attribute.
            if (dataReference.Attribute != null)
            {
                attributes = AFPath.GetAttributePaths(dataReference.Attribute);
            }
            else if (dataReference.Template != null)
            {
                attributes = AFPath.GetAttributePaths(dataReference.Template);
            }

            // The submenu is created only when at least one path exists, so an empty result adds
            // nothing to the parent.
            if (attributes != null && attributes.Any())
            {
                MenuItem subParentMenu = parentMenu.MenuItems.Add(Properties.Resources.MENU_AttributeValues);

                foreach (string s in attributes)
                {
                    AddSubMenuItem(subParentMenu, String.Format(CultureInfo.InvariantCulture, textFormat, s), menuAttributes_Click);
                }
            }
        }

        /// <summary>
        /// Items appear in a fixed order: four example entries, the primary parent entries, a sixth
        /// example, the primary element entries, and finally the search item, which uses its own
        /// handler.
        /// </summary>
        public static void CreateRelatedAttributesSubMenu(Menu parentMenu, System.EventHandler menuAttributes_Click, System.EventHandler menuSearch_Click, AFDataReference dataReference, string textFormat = "{0}")
        {
            MenuItem subParentMenu = parentMenu.MenuItems.Add(Properties.Resources.MENU_RelatedAttributeValues);

            AddSubMenuItem(subParentMenu, String.Format(CultureInfo.InvariantCulture, textFormat, Properties.Resources.MENU_RelatedAttributeExample1), menuAttributes_Click);
            AddSubMenuItem(subParentMenu, String.Format(CultureInfo.InvariantCulture, textFormat, Properties.Resources.MENU_RelatedAttributeExample2), menuAttributes_Click);
            AddSubMenuItem(subParentMenu, String.Format(CultureInfo.InvariantCulture, textFormat, Properties.Resources.MENU_RelatedAttributeExample3), menuAttributes_Click);
            AddSubMenuItem(subParentMenu, String.Format(CultureInfo.InvariantCulture, textFormat, Properties.Resources.MENU_RelatedAttributeExample4), menuAttributes_Click);

            CreatePrimaryParentAttributesSubMenu(subParentMenu, menuAttributes_Click, dataReference, textFormat);

            AddSubMenuItem(subParentMenu, String.Format(CultureInfo.InvariantCulture, textFormat, Properties.Resources.MENU_RelatedAttributeExample6), menuAttributes_Click);

            CreatePrimaryElementAttributesSubMenu(subParentMenu, menuAttributes_Click, dataReference, textFormat);

            AddSubMenuItem(subParentMenu, Properties.Resources.MENU_Search, menuSearch_Click);
        }

        /// <summary>
        /// Returns the new item so callers can hang further items beneath it; the handler's Invoke
        /// is attached as the Click handler.
        /// </summary>
        public static MenuItem AddSubMenuItem(MenuItem menu, string text, System.EventHandler menu_Click)
        {
            MenuItem subMenu = menu.MenuItems.Add(text);
            subMenu.Click += menu_Click.Invoke;
            return subMenu;
        }

        /// <summary>
        /// Returns the first attribute chosen in the dialog, or null when the data reference is
        /// null, the dialog is not confirmed, nothing was selected, or an exception occurs, in
        /// which case its message is shown over owner.
        /// </summary>
        public static AFAttribute DoAttributeSearch(IWin32Window owner, AFDataReference dataReference)
        {
            OSIsoft.AF.UI.AttributeSearchDialog attributeSearchDialog = null;

            try
            {
                attributeSearchDialog = new OSIsoft.AF.UI.AttributeSearchDialog();

                // The dialog is only shown with a data reference, because its system and database
                // scope the search.
                if (dataReference != null)
                {
                    attributeSearchDialog.PISystem = dataReference.PISystem;
                    attributeSearchDialog.Database = dataReference.Database;

                    if (attributeSearchDialog.ShowDialog() == DialogResult.OK)
                    {
                        AFAttributeList attributes = attributeSearchDialog.Attributes;
                        AFAttribute attribute = null;

                        if (attributes != null && attributes.Count > 0)
                        {
                            attribute = attributes[0];
                        }

                        return attribute;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(owner, ex.Message, Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            }
            finally
            {
                // The dialog is disposed on every path, including early returns and errors.
                if (attributeSearchDialog != null)
                {
                    attributeSearchDialog.Dispose();
                }
            }

            return null;
        }

        #region PrivateMethods

        private static void CreatePrimaryElementAttributesSubMenu(MenuItem parentMenu, System.EventHandler menuAttributes_Click, AFDataReference dataReference, string textFormat)
        {
            string[] attributes = null;

            if (dataReference.Attribute != null)
            {
                // An owning element that is not an event frame reaches
                // GetEventFramePrimaryElementAttributes as null through the as cast.
                attributes = AFPath.GetEventFramePrimaryElementAttributes(dataReference.Attribute.Element as OSIsoft.AF.EventFrame.AFEventFrame);
            }

            if (attributes != null && attributes.Length > 0)
            {
                MenuItem subParentMenu = parentMenu.MenuItems.Add(Properties.Resources.MENU_PrimaryElementAttributeValues);

                foreach (string s in attributes)
                {
                    AddSubMenuItem(subParentMenu, String.Format(CultureInfo.InvariantCulture, textFormat, s), menuAttributes_Click);
                }
            }
            else if (dataReference.Template != null && dataReference.Template.ElementTemplate != null && dataReference.Template.ElementTemplate.InstanceType == typeof(OSIsoft.AF.EventFrame.AFEventFrame))
            {
                AddSubMenuItem(parentMenu, String.Format(CultureInfo.InvariantCulture, textFormat, Properties.Resources.MENU_PrimaryElementAttributeExample), menuAttributes_Click);
            }
        }

        private static void CreatePrimaryParentAttributesSubMenu(MenuItem parentMenu, System.EventHandler menuAttributes_Click, AFDataReference dataReference, string textFormat)
        {
            string[] attributes = null;

            // With an attribute but no parent paths nothing is added; the single example entry is
            // only for data references without an attribute.
            if (dataReference.Attribute != null)
            {
                attributes = AFPath.GetPrimaryParentAttributes(dataReference.Attribute.Element);

                if (attributes != null && attributes.Length > 0)
                {
                    MenuItem subParentMenu = parentMenu.MenuItems.Add(Properties.Resources.MENU_PrimaryParentAttributeValues);

                    foreach (string s in attributes)
                    {
                        AddSubMenuItem(subParentMenu, String.Format(CultureInfo.InvariantCulture, textFormat, s), menuAttributes_Click);
                    }
                }
            }
            else if (dataReference.Template != null)
            {
                AddSubMenuItem(parentMenu, String.Format(CultureInfo.InvariantCulture, textFormat, Properties.Resources.MENU_RelatedAttributeExample5), menuAttributes_Click);
            }
        }

        /// <summary>
        /// Returns null when there is no system or when ServerVersion is null or cannot be parsed
        /// as a Version, since the catch turns any failure into null.
        /// </summary>
        internal static Version GetServerVersion(PISystem piSystem)
        {
            if (piSystem == null)
                return null; // None available

            try
            {
                // Extract the Version from the ServerVersion property
                // ServerVersion includes the build number after a space separator, like: "2.4.0.4070 (Apr 28 2011 06:45:57)"
                if (piSystem.ServerVersion.IndexOf(' ') > 0)
                {
                    return new Version(piSystem.ServerVersion.Substring(0, piSystem.ServerVersion.IndexOf(' ')));
                }
                return new Version(piSystem.ServerVersion);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the actual owning element when there is an attribute, otherwise the template's
        /// element template instance type.
        /// </summary>
        private static bool IsPartOfTransfer(AFDataReference dataReference)
        {
            if (dataReference.Attribute != null)
            {
                return dataReference.Attribute.Element is OSIsoft.AF.EventFrame.AFTransfer;
            }
            else
            {
                return dataReference.Template != null && dataReference.Template.ElementTemplate != null &&
                    dataReference.Template.ElementTemplate.InstanceType == typeof(OSIsoft.AF.EventFrame.AFTransfer);
            }
        }

        private static bool IsPartOfEventFrame(AFDataReference dataReference)
        {
            if (dataReference.Attribute != null)
            {
                // The element must be an event frame that is neither a transfer nor a case, so
                // those kinds do not get the event frame parameters.
                return (dataReference.Attribute.Element is OSIsoft.AF.EventFrame.AFEventFrame)
                    && !(dataReference.Attribute.Element is OSIsoft.AF.EventFrame.AFTransfer)
                    && !(dataReference.Attribute.Element is OSIsoft.AF.Analysis.AFCase);
            }
            else
            {
                return dataReference.Template != null && dataReference.Template.ElementTemplate != null &&
                    dataReference.Template.ElementTemplate.InstanceType == typeof(OSIsoft.AF.EventFrame.AFEventFrame);
            }
        }

        #endregion
    }
}
