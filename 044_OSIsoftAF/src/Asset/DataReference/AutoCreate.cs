/*
 * Lets a user edit the point class, point type and per-attribute values that make up a PI point
 * auto-create string, and gives that string back through AutoCreateString. The constructor builds
 * a substitution context menu for the value editor, fitted to the owning object and the installed
 * SDK version. It then resolves a PI server and parses the incoming string, then fills a list view
 * with every point-class attribute. Rows whose value differs from the class default are drawn
 * bold, and the bold state decides which rows are written back into the string. Importing a tag
 * merges that point's non-default attributes into the current string, and the list is rebuilt from
 * the merged result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Modal dialog; the caller reads AutoCreateString after it closes, and that string only
    /// changes when GetValuesFromForm or an import rebuilds it.
    /// </summary>
    internal class AutoCreate : AFFormBase
    {
        /// <summary>
        /// Server whose point classes fill the combo and list; it can be replaced by CheckPIServer
        /// or by the default server during initialization.
        /// </summary>
        private PIServer piserver;
        /// <summary>
        /// Point class whose defaults the list rows are compared against; reassigned on every
        /// rebuild from the class combo's text.
        /// </summary>
        private PIPointClass pointClass;
        private PIBaseDR dataReference;
        /// <summary>
        /// Prefix for a path relative to the attribute's own element, used when a searched
        /// attribute sits on that same element.
        /// </summary>
        private const string ksAttributeDelimiter = "|";
        /// <summary>
        /// Current auto-create string: the value passed in at first, then the one rebuilt from the
        /// form or the merged import result.
        /// </summary>
        private string strAutoCreate = String.Empty;

        #region IsPartOfTransfer() and IsPartOfEventFrame()
        /// <summary>
        /// Attribute case: true when the attribute's element is a transfer. Template case: true
        /// when the element template's instance type is exactly AFTransfer. Otherwise false.
        /// </summary>
        private bool IsPartOfTransfer() // ACE-4795: IDRAutoCreateSupport added
        {
            if (dataReference.Attribute != null)
                return dataReference.Attribute.Element is AFTransfer;

            if (dataReference.Template != null && dataReference.Template.ElementTemplate != null)
                return dataReference.Template.ElementTemplate.InstanceType == typeof(AFTransfer);

            return false;
        }

        /// <summary>
        /// Returns false for a transfer or case element, so only plain event frames get the
        /// event-frame substitution menu. For templates, only an instance type of exactly
        /// AFEventFrame counts.
        /// </summary>
        private bool IsPartOfEventFrame()
        {
            if (dataReference.Attribute != null)
            {
                // Based on the current DR design, we just want to turn this off if an Event Frame
                // (but not a Transfer, which is also an Event Frame) is assigned to the attribute.
                // In this case, the property will be removed. 
                // If the attribute is part of a template, then this option would still be available.
                return (dataReference.Attribute.Element is AFEventFrame &&
                        !(dataReference.Attribute.Element is AFTransfer) &&
                        !(dataReference.Attribute.Element is AFCase));
            }

            if (dataReference.Template != null && dataReference.Template.ElementTemplate != null)
                return dataReference.Template.ElementTemplate.InstanceType == typeof(AFEventFrame);

            return false;
        }
        #endregion

        #region Constructors and Initialization
        public AutoCreate(PIBaseDR dataReference, PIServer piserver, string strAutoCreate, bool readOnly)
        {
            if (isAF24SDKOrGreater == -1 && dataReference != null) {
                // The version is read from the assembly that defines the data reference's runtime
                // type, not from this dialog's assembly.
                System.Reflection.Assembly assembly = dataReference.GetType().Assembly;
                System.Reflection.AssemblyFileVersionAttribute attribute =
                    System.Attribute.GetCustomAttribute(
                        assembly, typeof(System.Reflection.AssemblyFileVersionAttribute)) as System.Reflection.AssemblyFileVersionAttribute;
                if (attribute != null) {
                    isAF285SDKOrGreater = new Version(attribute.Version) >= new Version(2, 8, 5);
                    isAF26SDKOrGreater = new Version(attribute.Version) >= new Version(2, 6);
                    // Stored as an int so that -1 can mean "not checked yet"; 1 and 0 are the
                    // checked results.
                    isAF24SDKOrGreater = (new Version(attribute.Version) >= new Version(2, 4)) ? 1 : 0;
                    isAF23SDKOrGreater = new Version(attribute.Version) >= new Version(2, 3);
                    isAF22SDKOrGreater = new Version(attribute.Version) >= new Version(2, 2);
                }
            }

            // Controls must exist before the help menu below can be reached, and the font is
            // captured right after creation so SetTheDialogFont can tell whether a host changed
            // it.
            InitializeComponent();
            mOriginalFont = this.Font;
            this.piserver = piserver;
            this.dataReference = dataReference;
            this.strAutoCreate = strAutoCreate;

            // Set up the context menus for inserting attribute strings
            ContextMenu menu = this.editControlWithCompletionAid2.HelpMenu;
            MenuItem item;
            MenuItem subMenu;
            MenuItem searchMenu;

            // Add a Restore default value item
            item = menu.MenuItems.Add(Properties.Resources.MENU_RestoreDefaultValue);
            // Restore default copies the selected row's point-class default into the editor; see
            // menuItemDefault_Click.
            item.Click += new EventHandler(this.menuItemDefault_Click);

            subMenu = menu.MenuItems.Add(Properties.Resources.MENU_SubstituteValues);
            AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteServer, new EventHandler(this.menuItem_Click));
            AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteDatabase, new EventHandler(this.menuItem_Click));
            // The transfer check runs first because a transfer is also an event frame, and
            // IsPartOfEventFrame would otherwise decide the branch. Either special menu needs the
            // 2.2 flag; without it the plain element set is used.
            if (IsPartOfTransfer() && isAF22SDKOrGreater) // ACE-4795: IDRAutoCreateSupport added
            {
                AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteElement, new EventHandler(this.menuItem_Click));
                AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteElementID, new EventHandler(this.menuItem_Click));
                AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteElementDescription, new EventHandler(this.menuItem_Click));
                // Source and destination substitutions are offered only when the 2.3 flag is also
                // set.
                if (isAF23SDKOrGreater) {
                    // Substitution chage to %source% or %Destination% substitution string (ACE-4931)
                    AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteSource, new EventHandler(this.menuItem_Click));
                    AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteDestination, new EventHandler(this.menuItem_Click));
                }
            }
            else if (IsPartOfEventFrame() && isAF22SDKOrGreater) // ACE-4795: IDRAutoCreateSupport added
            {
                AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteEventFrame, new EventHandler(this.menuItem_Click));
                AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteEventFrameID, new EventHandler(this.menuItem_Click));
                AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteParentEventFrame, new EventHandler(this.menuItem_Click));
                AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteRootEventFrame, new EventHandler(this.menuItem_Click));
                AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteEventFrameDescription, new EventHandler(this.menuItem_Click));
                AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteElement, new EventHandler(this.menuItem_Click));
                AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteElementID, new EventHandler(this.menuItem_Click));
                AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteParentElement, new EventHandler(this.menuItem_Click));
                AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteRootElement, new EventHandler(this.menuItem_Click));
                AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteElementDescription, new EventHandler(this.menuItem_Click));
            }
            else
            {
                AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteElement, new EventHandler(this.menuItem_Click));
                AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteElementID, new EventHandler(this.menuItem_Click));
                AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteParentElement, new EventHandler(this.menuItem_Click));
                AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteRootElement, new EventHandler(this.menuItem_Click));
                AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteElementDescription, new EventHandler(this.menuItem_Click));
            }                                                                      
            // The attribute, attribute ID, parent attribute and description substitutions are
            // added in every branch.
            AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteAttribute, new EventHandler(this.menuItem_Click));
            AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteAttributeID, new EventHandler(this.menuItem_Click));
            AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteParentAttribute, new EventHandler(this.menuItem_Click));
            AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteDescription, new EventHandler(this.menuItem_Click));
            // The template substitution is offered only when the 2.4 check returned 1 and a
            // template is involved, either directly or through the attribute's template.
            if (isAF24SDKOrGreater == 1 && dataReference != null) {
                if (dataReference.Template != null ||
                    (dataReference.Attribute != null && dataReference.Attribute.Template != null)) {
                    AddSubMenuItem(subMenu, Properties.Resources.MENU_SubstituteTemplate, new EventHandler(this.menuItem_Click));
                }
            }
            if (dataReference.Template != null) {
                string[] attributes = null;
                if (dataReference != null && dataReference.Attribute != null) {
                    // Lists attribute paths around the attribute, keeping only names that pass
                    // ValidAttribute, so names containing '%' never reach the menu.
                    attributes = AFPath.GetAttributePaths(dataReference.Attribute, new AFPath.ValidAttributeDelegate(this.ValidAttribute));
                }
                else if (dataReference != null && dataReference.Template != null) {
                    attributes = AFPath.GetAttributePaths(dataReference.Template,
                        new AFPath.ValidAttributeTemplateDelegate(this.ValidAttributeTemplate));
                }

                // The attribute-values submenu appears only when at least one path was found. Each
                // entry is wrapped as %@path%, and a path equal to the template's own name is
                // skipped.
                if (attributes != null && attributes.Length > 0) {
                    MenuItem attribSubMenu = menu.MenuItems.Add(Properties.Resources.MENU_AttributeValues);
                    foreach (string attribute in attributes) {
                        if (attribute != dataReference.Template.Name)
                            AddSubMenuItem(attribSubMenu, "%@" + attribute + "%", new EventHandler(this.menuItem_Click));
                    }
                }
            }

            // The related-attribute submenu holds fixed example texts plus a Search entry that
            // opens the attribute search dialog.
            searchMenu = menu.MenuItems.Add(Properties.Resources.MENU_RelatedAttributeValues, new EventHandler(this.menuItem_Click));
            AddSubMenuItem(searchMenu, Properties.Resources.MENU_RelatedAttributeExample1, new EventHandler(this.menuItem_Click));
            AddSubMenuItem(searchMenu, Properties.Resources.MENU_RelatedAttributeExample2, new EventHandler(this.menuItem_Click));
            AddSubMenuItem(searchMenu, Properties.Resources.MENU_RelatedAttributeExample3, new EventHandler(this.menuItem_Click));
            AddSubMenuItem(searchMenu, Properties.Resources.MENU_RelatedAttributeExample4, new EventHandler(this.menuItem_Click));
            AddSubMenuItem(searchMenu, Properties.Resources.MENU_RelatedAttributeExample5, new EventHandler(this.menuItem_Click));
            AddSubMenuItem(searchMenu, Properties.Resources.MENU_RelatedAttributeExample6, new EventHandler(this.menuItem_Click));
            // The null-conditional chain makes a missing template or element template compare as
            // null, so the primary-element example is added only for event-frame templates.
            if (dataReference.Template?.ElementTemplate?.InstanceType == typeof(AFEventFrame))
            {
                AddSubMenuItem(searchMenu, Properties.Resources.MENU_PrimaryElementAttributeExample, new EventHandler(this.menuItem_Click));
            }
            AddSubMenuItem(searchMenu, Properties.Resources.MENU_Search, new EventHandler(this.menuSearch_Click));

            // Runs after the menus are built; it may show an error and return early when no server
            // can be found, leaving the combos and list empty.
            InitializeAutoCreate();
            // Read-only mode hides OK and turns Cancel into Close. Enter then closes the dialog,
            // and strAutoCreate is never rebuilt from the form.
            if (readOnly)
            {
                this.btnOK.Visible = false;
                this.btnOK.Enabled = false;
                // Moves Cancel halfway between its own position and OK's. Example: OK at 200 and
                // Cancel at 290 put Cancel at 245.
                this.btnCancel.Left = (this.btnOK.Left + this.btnCancel.Left) / 2; //bring Cancel button to where OK button is to keep the View Auto Create Button with the cancel button in View Auto Create dialog
                this.btnCancel.Text = OSIsoft.AF.Asset.DataReference.Properties.Resources.BTN_Close;
                this.AcceptButton = this.btnCancel; //making cancel button as accept button, an accept button can be clicked any time an Enter keystock is seen on the dialog
            }

            // The list view uses double buffering to prevent flickering.
            AutoCreate.SetDoubleBuffered(listView1, true);          
            this.SetDefaultRegistryKey();
        }

        /// <summary>
        /// DoubleBuffered is a protected Control property, so it is set by reflection. A missing or
        /// read-only property is ignored, and any reflection error is traced rather than thrown.
        /// </summary>
        internal static void SetDoubleBuffered(Control control, bool doubleBuffered)
        {
            if (control == null)
            {
                return;
            }
            try
            {
                System.Reflection.PropertyInfo propInfo = control.GetType().GetProperty("DoubleBuffered",
                    (System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance));

                if (propInfo != null && propInfo.CanWrite)
                {
                    propInfo.SetValue(control, doubleBuffered, null);
                }
            }

            catch (Exception ex)
            {
                AFTrace.TraceError(ex.Message);
            }
        }

        // Setting font wasn't working as expected, because AFFormBase only calls AfterSetFont in AfterResize.
        // The AutoCreate (or AutoCreateServer) forms initialize the ListView depending on the font in AfterResize.
        // Since the ... buttons aren't part of the ListView, they simply didn't get resized.
        // PerformAutoScale is called here instead.
        // The font is only changed if the dialog still has its original font.
        protected void SetTheDialogFont()
        {
            // Skipped in the designer, where the localization and scaling calls should not run.
            if (! base.DesignMode)
            {
                if (object.Equals(mOriginalFont, this.Font))   //not called from LMAS console
                {
                    AFLocalization.SetDialogFont(this);
                }

                base.PerformAutoScale();
            }
        }

        /// <summary>
        /// The font and scaling are applied before base.OnLoad, so the load logic in AFFormBase
        /// sees the final font.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            SetTheDialogFont();
            base.OnLoad(e);
        }


        /// <summary>
        /// Only allow attributes that can have %attrname% or %@attrname% substitution.
        /// </summary>
        /// <param name="attribute"></param>
        /// <returns></returns>
        private bool ValidAttribute(AFAttribute attribute)
        {
            // A '%' in the name would clash with the %name% and %@name% substitution markers, so
            // such attributes are left out. For example, "Level%" is rejected and "Level" is kept.
            return attribute.Name.IndexOf('%') < 0;
        }

        /// <summary>
        /// Only allow attributes that can have %attrname% or %@attrname% substitution.
        /// </summary>
        /// <param name="attribute"></param>
        /// <returns></returns>
        private bool ValidAttributeTemplate(AFAttributeTemplate attribute)
        {
            return attribute.Name.IndexOf('%') < 0;
        }

        /// <summary>
        /// Every submenu entry is built here. The same handler serves all text entries, because
        /// menuItem_Click inserts the clicked entry's own text.
        /// </summary>
        private MenuItem AddSubMenuItem(MenuItem menu, string text, EventHandler menu_Click)
        {
            MenuItem subMenu = menu.MenuItems.Add(text);
            subMenu.Click += new EventHandler(menu_Click);
            return subMenu;
        }

        /// <summary>
        /// Returns null for a null server, an empty class name, an unknown class or any exception.
        /// Callers treat null as "no defaults available".
        /// </summary>
        private static System.Collections.Generic.IDictionary<string, object> GetDefaultPointAttributes(PIServer piserver, string strPointClassName)
        {
            if (piserver == null || String.IsNullOrEmpty(strPointClassName)) 
            {
                return null;
            }

            System.Collections.Generic.IDictionary<string, object> dict = null;
            try 
            {
                PIPointClasses pipointclasses = piserver.PointClasses;
                PIPointClass pipointclass = pipointclasses[strPointClassName];
                if (pipointclass != null) 
                {
                    dict = pipointclass.GetAttributes();
                }
            }
            catch (Exception ex) 
            {
                AFTrace.TraceError(ex.Message);
            }
            return dict;
        }

        /// <summary>
        /// Builds the string "ptclassname=X;pointtype=T;" and then name=value; pairs for non-system
        /// attributes whose value differs from the class default. The pairs are separated by a
        /// space, and a trailing ';' is removed. A null checkedAttributes keeps all attributes;
        /// otherwise only the names in the set are kept.
        /// </summary>
        private static string GetPointAttributes(PIPoint pipoint, System.Collections.Generic.HashSet<string> checkedAttributes)
        {
            if (pipoint == null)
            {
                return String.Empty;
            }

            StringBuilder sb = new StringBuilder();
            try 
            {
                // The empty name array is passed so the load skips the system attributes;
                // GetAttributes below is called with an empty array too.
                pipoint.LoadAttributes(new string[0]); // We don't want the System Attributes.

                PIPointClass ptclass = pipoint.PointClass;
                PIServer pipoint_server = pipoint.Server;
                if (pipoint_server == null || ptclass == null) 
                {
                    return String.Empty;
                }
                // The class name is omitted for the class named "base" (any case), in the same way
                // GetValuesFromForm omits it.
                if (!String.Equals(ptclass.Name, "base", StringComparison.OrdinalIgnoreCase)) {
                    sb.Append(String.Format(System.Globalization.CultureInfo.InvariantCulture, 
                        ksPTClass, ptclass.Name));
                }
                sb.Append(String.Format(System.Globalization.CultureInfo.InvariantCulture, 
                    ksPTClassType, PIBaseDR.GetPointTypeString(pipoint.PointType)));

                // Get the point attributes.
                System.Collections.Generic.IDictionary<string, object> dictDefaultPointAttributes =
                    AutoCreate.GetDefaultPointAttributes(pipoint_server, ptclass.Name);
                // Without class defaults every value would count as changed, so the method returns
                // empty here, even though the class and type text were already built.
                if (dictDefaultPointAttributes == null) 
                {
                    return String.Empty;
                }
                
                foreach (System.Collections.Generic.KeyValuePair<string, object> kvp in pipoint.GetAttributes(new string[0])) 
                {
                    string attrName = kvp.Key as string;
                    if (IsSystemAssignedAttribute(attrName))
                    {
                        continue;
                    }
                    if (kvp.Value == null)
                    {
                        continue;
                    }

                    // An attribute missing from the defaults compares against null, so any
                    // non-null value of it is written.
                    if (checkedAttributes == null || checkedAttributes.Contains(attrName)) 
                    {
                        object attrValueDefault = null;
                        if (dictDefaultPointAttributes.ContainsKey(attrName)) {
                            attrValueDefault = dictDefaultPointAttributes[attrName];
                        }
                        if (!object.Equals(attrValueDefault, kvp.Value)) 
                        {
                            object attrValue = kvp.Value;
                            if (sb.Length > 0) 
                            {
                                sb.Append(" ");
                            }
                            // Values are not quoted here; MergeAutoCreateString re-parses this
                            // string and quotes values when it rebuilds.
                            sb.AppendFormat(ksPTItemProperty, attrName, attrValue.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AFTrace.TraceError(ex.Message);
            }
            // On an exception the text built so far is still returned, after the same
            // trailing-separator trim. Example: "pointtype=Int32; zero=5;" becomes
            // "pointtype=Int32; zero=5".
            string strResult = sb.ToString();
            if (!String.IsNullOrEmpty(strResult) && 
                strResult.EndsWith(kSeparator, StringComparison.Ordinal)) 
            {
                // Remove the ending semicolon because it's an artifact.
                strResult = strResult.Substring(0, strResult.Length - 1);
            }
            return strResult;
        }


        /// <summary>
        /// BugWorkItem 384: FirTree should arrive with a null reference.
        /// </summary>
        /// <param name="piServer"></param>
        /// <returns></returns>
        private PIServer CheckPIServer(PIServer piServer)
        {
            // The server chain is: the given server first, then PIPointHelper's pick for the data
            // reference, then the default server from PIServers if that call throws.
            if (piServer != null) 
            {
                return piServer;
            }

            try 
            {
                piServer = PIPointHelper.GetPIServer(this.dataReference, this.dataReference.PIServer);
            } 
            catch 
            {
                piServer = (new PIServers()).DefaultPIServer; // Last resort.
            }
            return piServer;
        }

        private void InitializeAutoCreate() 
        {
            // The list cannot be filled without a server, so a null result stops initialization
            // after the error box.
            piserver = this.CheckPIServer(this.piserver);

            if (piserver == null)
            {
                // BugWorkItem 384: This should never happen. We've got total control of what gets added to the combo box.
                // In fact, we should have stopped the user at the previous dialog if the server connection failed.
                MessageBox.Show(Properties.Resources.ERR_DefaultServerIsInvalid, 
                    Properties.Resources.TITLE_Error, 
                    MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, 
                    (RightToLeft == RightToLeft.Yes ? MessageBoxOptions.RtlReading|MessageBoxOptions.RightAlign : 0));
                return;
            }

            // BugWorkItem 465: Now that the server connection is handled by SettingsForm,
            // we can potentially trigger this check, which would set the server combobox.
            if (PIPointHelper.CheckIsServerNameSubstituted(piserver.Name, true))
            {
                piserver = new PIServers().DefaultPIServer;
            }

            PIPointClasses pipointclasses = piserver.PointClasses;

            // First get the point class.
            pointClass = pipointclasses["base"];

            // Load the Point Classes and select the default item.
            foreach (PIPointClass pipointclass in pipointclasses) 
            {
                comboPointClass.Items.Add(pipointclass.Name);
            }
            // Setting Text on the drop-down-list combo selects the matching item and raises
            // SelectedIndexChanged, which goes into RebuildList.
            comboPointClass.Text = pointClass.Name;

            // Load the Point Types and select the default item.
            for (int ptt = 0; ptt < PIBaseDR.PITypes.Length; ptt++) 
            {
                comboPointType.Items.Add(PIBaseDR.PITypes[ptt].Item1);
            }
            // A fallback selection by index into the combo, which is sorted, so the index counts
            // positions in the sorted type names. The parsed point type overrides it just below.
            comboPointType.SelectedIndex = 4;

            try 
            {
                // Check for the point class name and point attributes.
                bool primary;
                System.Collections.Generic.IDictionary<string, string> attributes;
                // Parses the incoming string against this server's name. A parse failure skips the
                // class, type and list loading, and the exception is only traced.
                PIBaseDR.ParseAutoCreate(this.dataReference, strAutoCreate, this.piserver.Name, out primary, out attributes);

                // GetPointClass and GetPointType take the dictionary by ref and are called before
                // LoadAttributes. The remaining entries become the bold, modified rows.
                string strPointClassName = PIBaseDR.GetPointClass(ref attributes);
                if (strPointClassName != null && strPointClassName.Length > 0) 
                {
                    // We've got a point class.
                    comboPointClass.Text = strPointClassName;
                    // An unknown class name can leave pointClass null, and LoadAttributes then
                    // just clears the list.
                    pointClass = pipointclasses[strPointClassName];
                }

                PIPointType iPIType = PIBaseDR.GetPointType(ref attributes);
                SetPointType(iPIType);

                // Load the point attributes.
                LoadAttributes(this.pointClass, attributes);
            }
            catch (Exception ex) 
            {
                AFTrace.TraceError(ex.Message); 	// Probably failed to parse the auto-create string.
            }
        }
        #endregion

        private void SetPointType(PIPointType pointType) 
        {
            comboPointType.Text = PIBaseDR.GetPointTypeString(pointType);
        }


        /// <summary>
        /// Checked case-insensitively. A null or empty name also counts as system-assigned, so
        /// blank keys never become rows or output pairs.
        /// </summary>
        internal static bool IsSystemAssignedAttribute(string attrName)
        {
            if (String.IsNullOrEmpty(attrName))
            {
                return true;
            }

            switch (attrName.ToLowerInvariant())
            {
                case "creator":
                case "creationdate":
                case "changer":
                case "changedate":
                case "pointid":
                case "ptclassid":
                case "ptclassname":
                case "ptclassrev":
                case "recno":
                case "scrptid":
                case "srcptid":
                case "tag":
                case "pointtype":
                    {
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// Needed to distinguish between conditional attributes
        /// ACE-4515: We need to be able to filter out attributes that are not
        /// relevant to this server version.
        /// </summary>
        /// <param name="attrName"></param>
        /// <returns></returns>
        private bool IsAttributeRelevantToPIServerVersion(string attrName)
        {
            if (String.IsNullOrEmpty(attrName))
            {
                return false;
            }

            if (this.piserver == null || String.IsNullOrEmpty(this.piserver.ServerVersion))
            {
                return true;
            }

            switch (attrName.ToLowerInvariant())
            {
                case "ptaccess":
                case "ptgroup":
                case "ptowner":
                case "dataaccess":
                case "datagroup":
                case "dataowner":
                    {
                        // These attributes were changed to data{x} and pt{x} in PI2000 3.4.380.
                        return (!PIBaseDR.IsVersionGE(this.piserver.ServerVersion, 3, 4, 380));
                    }
                case "datasecurity": // Only in 3.4.380.
                case "ptsecurity":	// Only in 3.4.380.
                    {
                        // The two security attributes are kept only when IsVersionLT reports false
                        // for 3.4.380.
                        return (!PIBaseDR.IsVersionLT(this.piserver.ServerVersion, 3, 4, 380));
                    }
            }
            // All other attributes are acceptable for this server picked.
            return true;
        }

        /// <summary>
        /// BugWorkItem 390: A new sequencing parameter for this function isn't realistic. Just call the other
        /// LoadAttributes function in that case.  Load the attributes into the list view. 
        /// </summary>
        /// <param name="inPointClass"></param>
        /// <param name="attributesDictionary"></param>
        protected void LoadAttributes(PIPointClass inPointClass, System.Collections.Generic.IDictionary<string, string> attributesDictionary)
        {
            initializing = true;

            listView1.BeginUpdate();
            try
            {
                // Clear out the List
                listView1.Items.Clear();
                
                if (inPointClass == null)
                {
                    return;
                }

                // -------- BugWorkItem 328 -------- new
                if (boldFont == null)
                {
                    boldFont = new Font(listView1.Font, FontStyle.Bold);
                }


                System.Collections.Generic.IDictionary<string, object> dictDefaultAttributes = inPointClass.GetAttributes();
                foreach (System.Collections.Generic.KeyValuePair<string, object> kvp in dictDefaultAttributes)
                {
                    string key = kvp.Key;

                    // BugWorkItem 384: These have been made insensitive.
                    if (IsSystemAssignedAttribute(key) || !IsAttributeRelevantToPIServerVersion(key))
                    {
                        continue;
                    }

                    // BugWorkItem 328: Check for changed attributes.
                    // It doesn't seem like the PIPointClass will automatically let us know 
                    // if the value is different from the default because the default values
                    // of the attributes are set in the backend.
                    if (attributesDictionary.ContainsKey(key))
                    {
                        // User specified a value that is different from the pointclass' 
                        // default
                        string newValue = attributesDictionary[key];
                        ListViewItem newItem = listView1.Items.Add(new ListViewItem(new string[] { key, newValue }));
                        newItem.Font = boldFont;
                    }
                    else
                    {
                        // An unmodified row shows the class default, formatted with the invariant
                        // culture so that IsDefaultValue's string comparison matches it.
                        string value = Convert.ToString(kvp.Value, System.Globalization.CultureInfo.InvariantCulture);
                        ListViewItem newItem = listView1.Items.Add(new ListViewItem(new string[] { key, value }));
                    }
                }
                // -------- BugWorkItem 328 --------
            }
            finally
            {
                listView1.EndUpdate();
                initializing = false;
            }
        }

        /// <summary>
        /// Holds the value from construction until OK or an import rebuilds it; after Cancel it
        /// still holds any import merged earlier.
        /// </summary>
        public string AutoCreateString
        {
            get { return this.strAutoCreate; }
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the shared bold font along with the designer components.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // ----------------------------------
                // BugWorkItem 328: new Bug Occurrence 3:
                if (boldFont != null)
                {
                    boldFont.Dispose();
                }
                // ----------------------------------
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Chooses the help file and topic from the SDK version flags. With the 2.6 flag false, the
        /// older user help is shown. With the 2.8.5 flag true, the AF help is shown. Otherwise the
        /// newer user-help topic is shown. Marking the event handled stops the default help
        /// handling.
        /// </summary>
        protected override void OnHelpRequested(System.Windows.Forms.HelpEventArgs hevent)
        {
            if (isAF26SDKOrGreater == false) {
                OSIsoft.AF.UI.AFHelp.ShowHelpTopic("PISystemExplorerUser.chm",
                    "91722.htm");
            }
            else if (isAF285SDKOrGreater == true) {
                OSIsoft.AF.UI.AFHelp.ShowHelpTopic("AF.chm",
                    "GUID-C92DDD32-94A9-4A3F-8619-EAA379FE0D8E.html");
            }
            else {
                OSIsoft.AF.UI.AFHelp.ShowHelpTopic("PISystemExplorerUser.chm",
                    "GUID-0B82C63D-27F3-4052-8450-C160E51F3657.html");
            }
            if (hevent != null)
            {
                hevent.Handled = true;
            }
        }

        /// <summary>
        /// Designer layout: both combos are sorted drop-down lists, and the list view is a sorted
        /// two-column details view. Sub-item click and change events feed the editing and
        /// bold-marking logic.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoCreate));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btnImportTag = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.editControlWithCompletionAid2 = new OSIsoft.AF.UI.EditControlWithCompletionAid();
            this.listView1 = new ListViewEx.ListViewEx();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.comboPointClass = new OSIsoft.AF.Asset.DataReference.MyComboBox();
            this.comboPointType = new OSIsoft.AF.Asset.DataReference.MyComboBox();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            //
            // btnImportTag
            //
            resources.ApplyResources(this.btnImportTag, "btnImportTag");
            this.btnImportTag.Name = "btnImportTag";
            this.toolTip.SetToolTip(this.btnImportTag, resources.GetString("btnImportTag.ToolTip"));
            this.btnImportTag.Click += new System.EventHandler(this.btnImportTag_Click);
            // 
            // editControlWithCompletionAid2
            // 
            resources.ApplyResources(this.editControlWithCompletionAid2, "editControlWithCompletionAid2");
            this.editControlWithCompletionAid2.Editing = false;
            this.editControlWithCompletionAid2.Name = "editControlWithCompletionAid2";
            this.editControlWithCompletionAid2.SelectedText = "";
            this.editControlWithCompletionAid2.SelectionLength = 0;
            this.editControlWithCompletionAid2.SelectionStart = 0;
            this.editControlWithCompletionAid2.TabStop = false;
            this.editControlWithCompletionAid2.UseEscapeAsCancel = true;
            this.editControlWithCompletionAid2.UseReturnAsAccept = true;
            // 
            // listView1
            // 
            resources.ApplyResources(this.listView1, "listView1");
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView1.Name = "listView1";
            this.listView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SubitemClicked += new System.EventHandler<ListViewEx.SubitemClickEventArgs>(this.listView1_SubItemClicked);
            this.listView1.SubitemChanged += new System.EventHandler<ListViewEx.SubitemClickEventArgs>(this.listView1_SubItemChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // comboPointClass
            // 
            resources.ApplyResources(this.comboPointClass, "comboPointClass");
            this.comboPointClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboPointClass.Name = "comboPointClass";
            this.comboPointClass.ReadOnly = false;
            this.comboPointClass.Sorted = true;
            this.comboPointClass.SelectedIndexChanged += new System.EventHandler(this.comboPointClass_SelectedIndexChanged);
            // 
            // comboPointType
            // 
            resources.ApplyResources(this.comboPointType, "comboPointType");
            this.comboPointType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboPointType.Name = "comboPointType";
            this.comboPointType.ReadOnly = false;
            this.comboPointType.Sorted = true;
            // 
            // AutoCreate
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnImportTag);
            this.Controls.Add(this.editControlWithCompletionAid2);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboPointClass);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.comboPointType);
            this.Controls.Add(this.label2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoCreate";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Rebuilds strAutoCreate from the form without gathering row states.
        /// </summary>
        private bool GetValuesFromForm() 
        {
            return this.GetValuesFromForm(null);
        }

        /// <summary>
        /// Writes the class (unless empty or "base"), the point type, and each bold row as a
        /// name=value pair into strAutoCreate, then drops the final ';'. Example: class base, type
        /// Int32 and one bold row zero=5 give "pointtype=Int32;zero=5". The point type is always
        /// appended, so the string is never empty when the last character is removed. When a
        /// dictionary is given, every row is recorded in it with the negated bold flag.
        /// </summary>
        private bool GetValuesFromForm(System.Collections.Generic.Dictionary<string, ValueState> attributes)
        {
            StringBuilder sb = new StringBuilder();
            if (comboPointClass.Text.Length > 0 && comboPointClass.Text != "base") 
            {
                sb.Append(String.Format(System.Globalization.CultureInfo.InvariantCulture, 
                    ksPTClass, this.comboPointClass.Text));
            }

            sb.Append(String.Format(System.Globalization.CultureInfo.InvariantCulture, 
                ksPTClassType, this.comboPointType.Text));
            foreach (ListViewItem item in listView1.Items)
            {
                string attr = item.Text;
                string val = item.SubItems[1].Text;
                // Bold is the only record of a user change, so the font set by LoadAttributes or
                // listView1_SubItemChanged decides which rows are written.
                bool modified = item.Font.Bold;

                if (modified)
                {
                    // -------- BugWorkItem 328 --------
                     sb.Append(String.Format(System.Globalization.CultureInfo.InvariantCulture, 
                         ksPTItemProperty, attr, QuoteIfNecessary(val)));
                    // -------- BugWorkItem 328 --------
                }
                if (attributes != null)
                {
                    attributes[attr] = new ValueState(val, !modified);
                }

            }
            sb.Remove(sb.Length - 1, 1); // remove last delimiter
            this.strAutoCreate = sb.ToString();
            return true;
        }

        /// <summary>
        /// Values containing a quote, '=' or ';' are wrapped in quotes, with inner quotes doubled.
        /// Example: a"b becomes "a""b" and x=1 becomes "x=1"; plain text is unchanged.
        /// </summary>
        private static string QuoteIfNecessary(string input)
        {
            if (input.IndexOfAny(new char[] { '"', '=', ';' }) >= 0)
            {
                return "\"" + input.Replace("\"", "\"\"") + "\"";
            }
            return input;
        }

        /// <summary>
        /// Clearing DialogResult keeps the modal dialog open when the form values are rejected.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            if (!GetValuesFromForm())
            {
                this.DialogResult = DialogResult.None; 
            }
        }

        /// <summary>
        /// Closing on Cancel comes from the button's DialogResult, so nothing needs to run here.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Parses both strings and copies every pair parsed from primary over those parsed from
        /// secondary. It then writes all non-null pairs as quoted-if-needed name=value; text and
        /// trims the last ';'. Example: primary "zero=5" and secondary "zero=0;span=10" give
        /// "zero=5;span=10", in dictionary order.
        /// </summary>
        private string MergeAutoCreateString(string primary, string secondary)
        {
            bool primaryAttr;
            System.Collections.Generic.IDictionary<string, string> attributesPrimary;
            PIBaseDR.ParseAutoCreate(this.dataReference, secondary, this.piserver.Name, out primaryAttr, out attributesPrimary);
            
            System.Collections.Generic.IDictionary<string, string> attributesSecondary;
            PIBaseDR.ParseAutoCreate(this.dataReference, primary, this.piserver.Name, out primaryAttr, out attributesSecondary);

            foreach (System.Collections.Generic.KeyValuePair<string, string> kvp in attributesSecondary)   // override existing attribute values with manual ones
            {
                if (kvp.Key != null) {
                    attributesPrimary[kvp.Key] = kvp.Value;
                }
            }
            StringBuilder sb = new StringBuilder();

            foreach(System.Collections.Generic.KeyValuePair<string, string> kvp in attributesPrimary)
            {
                if (kvp.Key != null && kvp.Value != null) 
                {
                    sb.Append(String.Format(System.Globalization.CultureInfo.InvariantCulture, 
                        ksPTItemProperty, kvp.Key, QuoteIfNecessary(kvp.Value)));
                }
            }
            sb.Remove(sb.Length - 1, 1); // remove last delimiter

            return sb.ToString();
        }

        /// <summary>
        /// Ignored while initializing. A parse failure is traced and leaves the list as it was.
        /// </summary>
        private void RebuildList(string autoCreate)
        {
            if (!initializing)
            {
                try
                {
                    System.Collections.Generic.IDictionary<string, string> attributesDictionaryTemp;
                    bool blnIsPrimary = false;
                    PIBaseDR.ParseAutoCreate(this.dataReference, autoCreate, this.piserver.Name, 
                        out blnIsPrimary, out attributesDictionaryTemp);
                    RebuildList(this.piserver, attributesDictionaryTemp);
                }
                catch (Exception ex)
                {
                    AFTrace.TraceError(ex.Message);	// Could fail to parse properly.
                }
            }
        }

        /// <summary>
        /// Reloads the list for the class currently named in the combo, so a class change made
        /// through the combo takes effect here. A bad class name throws, and the exception is
        /// traced.
        /// </summary>
        private void RebuildList(PIServer piServer, System.Collections.Generic.IDictionary<string, string> attributesDictionary) 
        {
            if (!initializing)
            {
                try
                {
                    this.pointClass = piServer.PointClasses[this.comboPointClass.Text];
                    this.LoadAttributes(this.pointClass, attributesDictionary);
                }
                catch (Exception ex)
                {
                    AFTrace.TraceError(ex.Message); // BugWorkItem 394 - this could fail with an exception because the user specified a bad pointclass
                }
            }
        }

        /// <summary>
        /// Rebuilds from the last stored string rather than from the rows, so edits made since the
        /// last GetValuesFromForm are not carried over to the new class.
        /// </summary>
        private void comboPointClass_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.RebuildList(this.strAutoCreate);
        }

        private void listView1_SubItemClicked(object sender, ListViewEx.SubitemClickEventArgs e)
        {
            try
            {
                // Only the value column is editable, and it uses the completion-aid editor so the
                // substitution menus apply.
                if (e.Subitem == 1)
                {
                    this.listView1.StartEditing(this.editControlWithCompletionAid2, e.Item, e.Subitem);
                }
            }
            catch (Exception ex) // ACE-4555: show user any exceptions thrown
            {
                this.ShowErrorMessageBox(ex.Message);
            }
        }

        private DialogResult ShowErrorMessageBox(string message)
        {
            return MessageBox.Show(this, message, Properties.Resources.TITLE_Error, MessageBoxButtons.OK,
                MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                (RightToLeft == RightToLeft.Yes ? MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign : 0));
        }

        /// <summary>
        /// Called after an edit is committed; the row is bold unless its value matches the class
        /// default.
        /// </summary>
        private void listView1_SubItemChanged(object sender, ListViewEx.SubitemClickEventArgs e)
        {
            // BugWorkItem 328: Show everything in bold except the ones that are the default value.
            if (boldFont == null)
            {
                boldFont = new Font(listView1.Font, FontStyle.Bold);
            }

            if (IsDefaultValue(e.Item))
            {
                e.Item.Font = listView1.Font;
            }
            else
            {
                e.Item.Font = boldFont;
            }
        }

        // BugWorkItem 328: Check for changed attributes.
        // It doesn't seem like the PIPointClass will automatically let us know 
        // if the value is different from the default because the default values
        // of the attributes are set in the backend.
        private bool IsDefaultValue(ListViewItem item)
        {
            if (this.pointClass != null)
            {
                string val = item.Text;
                string newVal = item.SubItems[1].Text;

                object defaultVal = this.pointClass.GetAttributeValue(val);
                if (defaultVal != null && string.Compare(Convert.ToString(defaultVal, System.Globalization.CultureInfo.InvariantCulture), newVal, StringComparison.Ordinal) != 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only the editor text is set and the row unbolded; the change reaches the row when the
        /// edit is committed. With no class, or not exactly one selected row, the editor is cleared
        /// instead.
        /// </summary>
        private void menuItemDefault_Click(object sender, System.EventArgs e)
        {
            // Restore the default value for the selected item
            if (this.pointClass != null && this.listView1.SelectedItems.Count == 1)
            {
                ListViewItem listViewItem = this.listView1.SelectedItems[0];
                string attrName = listViewItem.Text;
                object objDefValue = this.pointClass.GetAttributeValue(attrName);
                if (objDefValue != null) 
                {
                    // Populate the list view.
                    // BugWorkItem 328: true PI bug fix
                    this.editControlWithCompletionAid2.Text = 
                        Convert.ToString(objDefValue, System.Globalization.CultureInfo.InvariantCulture);

                    listViewItem.Font = this.listView1.Font;

                }
            }
            else
            {
                // No point class -- just clear the control
                this.editControlWithCompletionAid2.Text = String.Empty;
            }
        }

        /// <summary>
        /// The clicked entry's text is inserted as-is, so the menu labels themselves are the
        /// substitution strings.
        /// </summary>
        private void menuItem_Click(object sender, System.EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            this.editControlWithCompletionAid2.InsertText(item.Text);
        }

        private void menuSearch_Click(object sender, System.EventArgs e)
        {
            AFAttribute attribute = DoAttributeSearch(this, this.dataReference);
            if (attribute != null)
            {
                string path = String.Empty;
                AFAttribute attr = this.dataReference.Attribute;
                if (attr != null && attribute.Element == attr.Element)
                    path = ksAttributeDelimiter + attribute.GetPath(attr.Element);
                else if (attr != null)
                    path = attribute.GetPath(attr);
                else if (this.dataReference.Template != null)
                    path = attribute.GetPath(this.dataReference.Template);
                else
                    path = attribute.GetPath();

                if (!String.IsNullOrEmpty(path))
                {
                    path = "%@" + path + "%";
                    this.editControlWithCompletionAid2.Text = path;
                }
            }
        }

        /// <summary>
        /// Returns the first chosen attribute. It returns null on cancel, on an empty selection,
        /// without a data reference, or after an error, which is shown in a message box. The search
        /// dialog is disposed in every case.
        /// </summary>
        private static AFAttribute DoAttributeSearch(IWin32Window owner, AFDataReference dataReference)
        {
            AttributeSearchDialog dlg = null;
            try
            {
                dlg = new AttributeSearchDialog();
                if (dataReference != null)
                {
                    dlg.PISystem = dataReference.PISystem;
                    dlg.Database = dataReference.Database;

                    DialogResult result = dlg.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        AFAttributeList attrs = dlg.Attributes;
                        AFAttribute attr = null;
                        if (attrs != null && attrs.Count > 0)
                            attr = attrs[0];

                        return attr;
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(owner, ex.Message, Properties.Resources.TITLE_Error, MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);	// Need to show something regardless.
            }
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Single-select tag search. Each returned point is offered through its own import dialog,
        /// with all of its non-default attributes (null filter).
        /// </summary>
        private void btnImportTag_Click(object sender, System.EventArgs e)
        {
            // BugWorkItem 386: Reveal tag information.
            System.Collections.Generic.IList<PIPoint> points = this.ShowTagSearch(false);
            if (points != null) 
            {
                foreach (PIPoint point in points)
                {
                    string pointAttributes = AutoCreate.GetPointAttributes(point, null);
                    this.ShowImportedAttributes(point, pointAttributes);
                }
            }
        }

        /// <summary>
        /// Gives the import dialog the point, its attribute string and a snapshot of every current
        /// row. On OK the current rows are saved to strAutoCreate, the chosen class and type are
        /// applied, and the point's checked non-default attributes are merged over the saved
        /// string. The list is then rebuilt. Any exception is only traced.
        /// </summary>
        private void ShowImportedAttributes(PIPoint pipoint, string pointAttributes)
        {
            SelectImportedAttributes dlg = null;
            try
            {
                dlg = new SelectImportedAttributes();
                dlg.pipoint = pipoint;
                dlg.strAutoCreate = pointAttributes;
                dlg.dataReference = this.dataReference;

                System.Collections.Generic.Dictionary<string, ValueState> attributesDictionaryTemp = new System.Collections.Generic.Dictionary<string, ValueState>();
                this.GetValuesFromForm(attributesDictionaryTemp);

                dlg.SetFormAttributes(attributesDictionaryTemp);

                DialogResult result = dlg.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    this.GetValuesFromForm();
                    // Select the point class chosen in SelectImportedAttributes.
                    PIPointClass newPointClass = dlg.PointClass;
                    if (newPointClass != null) 
                    {
                        // Selecting the class raises SelectedIndexChanged, which rebuilds from the
                        // pre-merge string first; the final rebuild below then applies the merged
                        // values.
                        int index = this.comboPointClass.FindStringExact(newPointClass.Name);
                        if (index >= 0)
                        {
                            this.comboPointClass.SelectedIndex = index;
                        }
                    }
                    this.SetPointType(dlg.PointType);

                    // Only attributes ticked in the import dialog survive this second pass, and
                    // they override same-named values already on the form.
                    string pointAttributesNew = GetPointAttributes(pipoint, dlg.CheckedAttributes);

                    this.strAutoCreate = this.MergeAutoCreateString(pointAttributesNew, this.strAutoCreate);
                    // BugWorkItem 390: Signal one source to change the point class.
                    this.RebuildList(this.strAutoCreate);
                }
            }
            catch (Exception ex)
            {
                AFTrace.TraceError(ex.Message);
            }
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }
        }
		
        /// <summary>
        /// BugWorkItem 386: Show raw AutoCreate strings.
        /// ACE-5081 specifically need the return value for IList, which is null if the operation is cancelled.
        /// </summary>
        /// <param name="multiSelect"></param>
        /// <returns></returns>
        private System.Collections.Generic.IList<PIPoint> ShowTagSearch(bool multiSelect)
        {
            System.Collections.Generic.IList<PIPoint> points = null;
            try
            {
                points = DialogWrapper.ShowTagSearch(this, null, multiSelect);
            }
            catch (System.Exception ex)
            {
                this.ShowErrorMessageBox(ex.Message);
            }
            return points;
        }

        #region //Private variable...
        private OSIsoft.AF.UI.EditControlWithCompletionAid editControlWithCompletionAid2;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label label1;
        private ListViewEx.ListViewEx listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private MyComboBox comboPointType;
        private MyComboBox comboPointClass;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnImportTag;
        private System.Windows.Forms.ToolTip toolTip;
        private System.ComponentModel.IContainer components;		// Required for designer
        /// <summary>
        /// Created lazily and disposed in Dispose; rows compare against it through Font.Bold only.
        /// </summary>
        private Font boldFont;
        /// <summary>
        /// Captured after InitializeComponent; SetTheDialogFont applies the localized font only
        /// while the form still uses this font.
        /// </summary>
        private Font mOriginalFont;
        /// <summary>
        /// True only inside LoadAttributes; it blocks re-entrant rebuilds from events raised while
        /// the list is filled.
        /// </summary>
        private bool initializing;
        #endregion

        /// <summary>
        /// Used only to trim the trailing separator in GetPointAttributes.
        /// </summary>
        private const string kSeparator = ";";
        /// <summary>
        /// Class, type and item formats each end in ';', which is why every builder removes one
        /// final character.
        /// </summary>
        private const string ksPTClass = "ptclassname={0};";
        private const string ksPTClassType = "pointtype={0};";
        private const string ksPTItemProperty = "{0}={1};";
        /// <summary>
        /// Static, so the check runs once per process: -1 means not yet checked, 1 means 2.4 or
        /// later, 0 means older. The bool flags below are only meaningful once this is no longer
        /// -1.
        /// </summary>
        private static int isAF24SDKOrGreater = -1;
        private static bool isAF285SDKOrGreater = false;
        private static bool isAF26SDKOrGreater = false;
        private static bool isAF23SDKOrGreater = false;
        private static bool isAF22SDKOrGreater = false;
    }
}
