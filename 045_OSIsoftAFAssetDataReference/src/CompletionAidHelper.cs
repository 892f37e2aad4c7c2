/*
 * Builds the substitution-parameter sub-menu that data reference editors offer, and runs the
 * attribute search dialog used to pick an attribute. Which entries appear depends on the data
 * reference's context: whether its attribute or template belongs to an event frame or a transfer,
 * and whether it has a template. It also depends on the PI System's server version from
 * GetServerVersion and on the SDK version flag that the static constructor computes once. Every
 * entry is added through AddSubMenuItem, so all items share one Click handler, which receives the
 * clicked MenuItem as sender.
 */
using System.Windows.Forms;
using System;
using OSIsoft.AF.UI;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.PI;
using OSIsoft.AF.Asset.DataReference.Properties;
using OSIsoft.AF.Data;

namespace OSIsoft.AF.Asset.DataReference
{
    static class CompletionAidHelper
    {
        /// <summary>Indicates whether the AF SDK is 2.4 or greater.</summary>
        internal static readonly bool IsAF24SDKOrGreater;

        /// <summary>Delimiter substitution parameter indicating a child attribute.</summary>
        internal const string ChildAttributeDelimiter = "|";

        /// <summary>Static constructor.</summary>
        static CompletionAidHelper()
        {
            // Reads the file version of the assembly that defines AFDataReference, which is the
            // loaded AF SDK, not this project's own assembly.
            var myAssembly = typeof(AFDataReference).Assembly;
            if (Attribute.GetCustomAttribute(myAssembly, typeof(System.Reflection.AssemblyFileVersionAttribute)) is System.Reflection.AssemblyFileVersionAttribute myVersionInfo)
            {
                IsAF24SDKOrGreater = new Version(myVersionInfo.Version) >= new Version(2, 4);
            }
        }

        /// <summary>Creates a formatted substitution parameter string.</summary>
        /// <param name="parentMenu"><see cref="Menu"/> on which to create the sub-menu with substitution parameters.</param>
        /// <param name="menuLiterals_Click">Method to handle the Click event.</param>
        /// <param name="dataReference"><see cref="AFDataReference"/> for which to get the parameters.</param>
        /// <param name="textFormat">Optional indicator of proper text format.</param>
        /// <param name="includeNonNumeric">Indicates whether verbose options for non-numeric parameters should be included.</param>
        public static void CreateSubstitutionParametersSubMenu(Menu parentMenu, EventHandler menuLiterals_Click, AFDataReference dataReference, string textFormat = "\"{0}\"", bool includeNonNumeric = true)
        {
            // This sub-menu item holds every parameter entry and is added even when %Time% is the
            // only entry that applies.
            MenuItem parentMenuItem = parentMenu.MenuItems.Add(Resources.MENU_SubstitutionParameters);
            var piServer = dataReference?.PISystem;
            // Null when there is no data reference, when it has no PI System, or when the version
            // string can't be parsed; a null version hides %Duration% below.
            var serverVersion = GetServerVersion(piSystem: piServer);
            // Without a data reference neither the event frame nor the transfer entries are offered.
            bool partiallyInEventFrame = dataReference != null && IsPartOfEventFrame(dataReference);

            // %Time% is added in every case. With the default textFormat, the item text is the
            // parameter wrapped in double quotes, e.g. "%Time%" including the quote marks.
            AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%Time%"), menuLiterals_Click);

            // Event Frame sub parameters
            if (partiallyInEventFrame)
            {
                AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%StartTime%"), menuLiterals_Click);
                AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%EndTime%"), menuLiterals_Click);
                AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%UtcTime%"), menuLiterals_Click);
                AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%UtcStartTime%"), menuLiterals_Click);
                AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%UtcEndTime%"), menuLiterals_Click);
                // Example: a server reporting 2.8.5 skips %Duration%, while a server reporting 2.9
                // or 2.10.1 shows it.
                if (serverVersion != null && serverVersion >= new Version(2, 9))
                    AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%Duration%"), menuLiterals_Click);
            }
            // Every entry from here on needs includeNonNumeric, so callers passing false get only
            // the time entries above.
            if (includeNonNumeric)
            {
                AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%System%"), menuLiterals_Click);
                AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%Database%"), menuLiterals_Click);
                // For an attribute whose element is an AFTransfer, IsPartOfEventFrame has already
                // returned false, so only %Source% and %Destination% are offered here, never the
                // event-frame names.
                if (dataReference != null && IsPartOfTransfer(dataReference))
                {
                    //Under transfer's context
                    AddSubMenuItem(menu: parentMenuItem, text: string.Format(textFormat, "%Source%"), menu_Click: menuLiterals_Click);
                    AddSubMenuItem(menu: parentMenuItem, text: string.Format(textFormat, "%Destination%"), menu_Click: menuLiterals_Click);
                }
                else if (partiallyInEventFrame)
                {
                    // Event Frame sub parameters
                    AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%EventFrame%"), menuLiterals_Click);
                    AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%EventFrameID%"), menuLiterals_Click);
                    AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%..\\EventFrame%"), menuLiterals_Click);
                    AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%\\EventFrame%"), menuLiterals_Click);
                    AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%EventFrameDescription%"), menuLiterals_Click);
                    AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%EventFramePath%"), menuLiterals_Click);
                    AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%..\\EventFramePath%"), menuLiterals_Click);
                }
            }

            // Element sub parameters
            if (includeNonNumeric)
            {
                // Element and attribute entries are listed for any data reference, and also when
                // dataReference is null.
                AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%Element%"), menuLiterals_Click);
                AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%ElementID%"), menuLiterals_Click);
                AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%..\\Element%"), menuLiterals_Click);
                AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%\\Element%"), menuLiterals_Click);
                AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%ElementDescription%"), menuLiterals_Click);
                AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%ElementPath%"), menuLiterals_Click);
                AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%..\\ElementPath%"), menuLiterals_Click);
                AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%Attribute%"), menuLiterals_Click);
                AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%AttributeID%"), menuLiterals_Click);
                AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%..|Attribute%"), menuLiterals_Click);
                AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%Description%"), menuLiterals_Click);
            }

            // Template substitution
            if (includeNonNumeric && IsAF24SDKOrGreater && dataReference != null)
            {
                // The template entry needs a template either on the data reference itself or on
                // its attribute; the enclosing check already guarantees that dataReference is not
                // null.
                if (dataReference.Template != null || (dataReference.Attribute != null && dataReference.Attribute.Template != null))
                {
                    AddSubMenuItem(parentMenuItem, string.Format(textFormat, "%Template%"), menuLiterals_Click);
                }
            }

        }

        /// <summary>Adds a sub menu item to the given parent menu.</summary>
        /// <param name="menu">Parent <see cref="MenuItem"/>.</param>
        /// <param name="text">Sub menu item text.</param>
        /// <param name="menu_Click">Sub menu item Click event handler.</param>
        /// <returns>Created sub menu item <see cref="MenuItem"/> object.</returns>
        public static MenuItem AddSubMenuItem(MenuItem menu, string text, EventHandler menu_Click)
        {
            // The item is appended to the end of the parent's list, so entries appear in the order
            // they were added.
            MenuItem menuItem = menu.MenuItems.Add(text);
            // Subscribes a new delegate bound to the handler's Invoke method; the handler receives
            // the new MenuItem as sender.
            menuItem.Click += menu_Click.Invoke;
            return menuItem;
        }

        /// <summary>Performs attribute search.</summary>
        /// <param name="owner"><see cref="IWin32Window"/> to use as the owner of the search dialog (if any).</param>
        /// <param name="dataReference"><see cref="AFDataReference"/> for which to get the parameters.</param>
        /// <returns>Selected <see cref="AFAttribute"/>.</returns>
        public static AFAttribute DoAttributeSearch(IWin32Window owner, AFDataReference dataReference)
        {
            // Declared outside the try so the finally block can dispose it even if construction or
            // ShowDialog throws.
            AttributeSearchDialog dlg = null;
            try
            {
                dlg = new AttributeSearchDialog();

                // Without a data reference the dialog is never shown and the method returns null.
                if (dataReference != null)
                {
                    dlg.PISystem = dataReference.PISystem;
                    dlg.Database = dataReference.Database;

                    // The dialog is shown modally without an owner; owner is used only for the
                    // error message box.
                    DialogResult dr = dlg.ShowDialog();
                    if (dr == DialogResult.OK)
                    {
                        var attribs = dlg.Attributes;
                        AFAttribute selectedAttrib = null;
                        // Only the first selected attribute is returned; any further selections
                        // are ignored, and an empty selection yields null.
                        if (attribs != null && attribs.Count > 0)
                        {
                            selectedAttrib = attribs[0];
                        }
                        return selectedAttrib;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while setting up or showing the dialog is reported to the user, and
                // the method then returns null, the same result a cancel gives.
                MessageBox.Show(owner, ex.Message, Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dlg?.Dispose();
            }

            return null;
        }

        /// <summary>Gets the version of a given PI System.</summary>
        /// <param name="piSystem"><see cref="PISystem"/> for which to get the server version.</param>
        /// <returns><see cref="Version"/> of the server.</returns>
        internal static Version GetServerVersion(PISystem piSystem)
        {
            if (piSystem == null)
            {
                return null;
            }

            try
            {
                // Keeps only the text before the first space: "2.7.7700.0 (Build 6480)" has its
                // space at index 10, which leaves "2.7.7700.0".
                var versionIndex = piSystem.ServerVersion.IndexOf(' '); // ex: 2.7.7700.0 (Build 6480)
                if (versionIndex > 0)
                    return new Version(piSystem.ServerVersion.Substring(0, versionIndex));
                else
                    return new Version(piSystem.ServerVersion);
            }
            catch
            {
                // Any failure, including a null ServerVersion or a string Version can't parse,
                // yields null instead of an exception.
                return null;
            }
        }

        private static bool IsPartOfTransfer(AFDataReference dataReference)
        {
            // An attribute-level data reference is judged by the runtime type of its owning
            // element; a template-level one is judged by the element template's InstanceType,
            // which must equal AFTransfer exactly.
            if (dataReference.Attribute != null)
                return dataReference.Attribute.Element is AFTransfer;
            else
                return dataReference.Template != null &&
                    dataReference.Template.ElementTemplate != null &&
                    dataReference.Template.ElementTemplate.InstanceType == typeof(AFTransfer);
        }

        private static bool IsPartOfEventFrame(AFDataReference dataReference)
        {
            // AFTransfer and AFCase elements are excluded explicitly, so they get neither the
            // event-frame time entries nor the event-frame name entries.
            if (dataReference.Attribute != null)
                return dataReference.Attribute.Element is AFEventFrame &&
                    !(dataReference.Attribute.Element is AFTransfer) && !(dataReference.Attribute.Element is AFCase);
            else
                return dataReference.Template != null &&
                    dataReference.Template.ElementTemplate != null &&
                    dataReference.Template.ElementTemplate.InstanceType == typeof(AFEventFrame);
        }
    }
}
