using System;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI;
using OSIsoft.AF.Notification;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Static class providing several useful static helper functions.
    /// </summary>
    public static partial class AFOperations
    {
        /// <summary>
        /// Used to return results in <see cref="AFOperations.ConvertToTemplate"/> method.
        /// </summary>
        public partial class AttributeConversionChoice
        {
            /// <summary>
            /// AttributeConversionChoice constructor which sets properties from existing data.
            /// </summary>
            /// <param name="attribute">AFAttribute that may be converted.</param>
            /// <param name="conversionChoice">Enumerator defined in <see cref="OSIsoft.AF.UI.AFOperations.ConvertToTemplateChoice"/> .</param>
            public AttributeConversionChoice(AFAttribute attribute, ConvertToTemplateChoice conversionChoice)
            {
                // Find and extract values from the AFAttribute config string.
                if (mFilterRegEx == null)
                {
                    // The regex is built once, on first use, and then shared by every later
                    // instance, because it is held in mFilterRegEx. IgnoreCase lets the point-type
                    // key match in any letter case. Singleline lets '.' in the pattern also match
                    // line breaks in the setting text.
                    mFilterRegEx = new Regex(
                        kPointTypeFilter,
                        RegexOptions.IgnoreCase | RegexOptions.Singleline);
                }

                // Make sure we have a valid AFAttribute and element before we proceed
                if (attribute != null && attribute.Element != null)
                {
                    // Nothing is stored unless both the attribute and its element are present. If
                    // either one is missing, the object keeps its default values and
                    // ConversionChoice is set to Leave.
                    AFBaseElement element = attribute.Element;
                    // Store the attribute itself
                    this.Attribute = attribute;
                    // Store the path to the attribute for display and diagnostic purposes
                    this.AttributePath = attribute.GetPath(element);
                    // Store element itself
                    this.Element = element;
                    // Store the element's template
                    this.ElementTemplate = element.Template;
                    // Store the plugin type
                    this.PlugIn = attribute.DataReferencePlugIn;
                    // Store the original config string for later display
                    if (attribute.DataReference != null)
                    {
                        // The whole data-reference setting is captured here as text. It is the
                        // only input that FindPIPointType later splits into parts.
                        this.OriginalConfigString = attribute.DataReference.ToString();
                    }

                    // With no data reference, or with empty setting text, the three part
                    // properties stay null. Their getters then report String.Empty.
                    if (!String.IsNullOrEmpty(this.OriginalConfigString))
                    {
                        // This must run after OriginalConfigString has been assigned, because it
                        // reads that value to fill the part properties.
                        FindPIPointType(this.OriginalConfigString);
                    }

                    // The caller's choice is kept only when the attribute was accepted above.
                    // Otherwise it is replaced by Leave.
                    this.ConversionChoice = conversionChoice;
                }
                else
                {
                    // Attributes with no element cannot be converted, so they are always left
                    // unchanged.
                    this.ConversionChoice = ConvertToTemplateChoice.Leave;
                }
            }

            /// <summary>
            /// The portion of the OriginalConfigString that is just before the "pointtype=" string.
            /// </summary>
            public String PathProceedingPointType
            {
                get
                {
                    // The backing field stays null when the setting text is never split. The
                    // getter maps that to an empty string, so display code never sees null.
                    if (mPathProceedingPointType == null)
                    {
                        return String.Empty;
                    }
                    else
                    {
                        return mPathProceedingPointType;
                    }
                }
                set
                {
                    mPathProceedingPointType = value;
                }
            }

            /// <summary>
            /// The portion of the OriginalConfigString that starts with "pointtype=".
            /// </summary>
            public String PointTypePortion
            {
                get
                {
                    // This is null until a point-type match is found, and is reported as an empty
                    // string until then.
                    if (mPointTypePortion == null)
                    {
                        return String.Empty;
                    }
                    else
                    {
                        return mPointTypePortion;
                    }
                }
                set
                {
                    mPointTypePortion = value;
                }
            }

            /// <summary>
            /// The string after "pointtype=*;" in the OriginalConfigString.
            /// </summary>
            public String AttributesPortion
            {
                get
                {
                    // This stays null when nothing follows the first match, and is reported as an
                    // empty string in that case.
                    if (mAttributesPortion == null)
                    {
                        return String.Empty;
                    }
                    else
                    {
                        return mAttributesPortion;
                    }
                }
                set
                {
                    mAttributesPortion = value;
                }
            }

            /// <summary>
            /// True iff OriginalConfigString contains more than one "pointtype=" string.
            /// </summary>
            public bool ContainsDuplicatePointType
            {
                get
                {
                    // This is set to true only by FindPIPointType, and only when a second match is
                    // found. Nothing in this class sets it back to false.
                    return mContainsDuplicatePointType;
                }
                set
                {
                    mContainsDuplicatePointType = value;
                }
            }

            /// <summary>
            /// Divides OriginalConfigString into convenient chunks for UI display
            /// </summary>
            /// <param name="originalString">OriginalConfigString in AFAttribute from which chunks are extracted.</param>
            private void FindPIPointType(String originalString)
            {
                // Splits the text into a part before the match, the matched part, and a part after
                // it. For example, with "a;pointtype=x;b=1" the parts are "a", "pointtype=x" and
                // "b=1", assuming the pattern matches "pointtype=x;".
                Match firstMatch = mFilterRegEx.Match(originalString);
                // With no match, the whole text counts as the path. The point-type part and the
                // attributes part stay empty.
                if (!firstMatch.Success)
                {
                    this.PathProceedingPointType = originalString;
                    return;
                }

                // Only the first two matches are examined. A third or later match does not change
                // the result.
                Match secondMatch = firstMatch.NextMatch();
                String useString = originalString;
                if (secondMatch.Success)
                {
                    // When there is a second match, everything from the second match onward is
                    // dropped. The split then works only on the text before it.
                    useString = originalString.Substring(0, secondMatch.Index);
                    this.ContainsDuplicatePointType = true;
                }

                // Get first part of string
                this.PathProceedingPointType = this.RemoveTrailingSemicolon(
                    useString.Substring(0, firstMatch.Index));

                // Get second part of string
                this.PointTypePortion = this.RemoveTrailingSemicolon(
                    useString.Substring(firstMatch.Index, firstMatch.Length));

                // Get third part of string (if any)
                int thirdPartBegin = firstMatch.Index + firstMatch.Length;
                // This bound is measured against originalString, not useString.
                if (thirdPartBegin < originalString.Length)
                {
                    // The separator after the matched part is removed, so the attributes part does
                    // not start with ';'.
                    this.AttributesPortion = this.RemoveLeadingSemicolon(
                        useString.Substring(thirdPartBegin));
                }
            }

            /// <summary>
            /// Remove the trailing semi-colon from a string, if present.
            /// </summary>
            /// <param name="str">String from which semicolon is trimmed.</param>
            /// <returns>Trimmed string.</returns>
            private String RemoveTrailingSemicolon(String str)
            {
                // Null and empty input are returned unchanged, so null stays null here.
                if (String.IsNullOrEmpty(str))
                {
                    return str;
                }

                // Whitespace is trimmed first, so a ';' followed only by spaces still counts as
                // trailing.
                String trimmed = str.Trim();

                if (String.IsNullOrEmpty(trimmed))
                {
                    return trimmed;
                }

                // Only one ';' is removed. For example, "a;;" becomes "a;".
                if (trimmed[trimmed.Length - 1] == ';')
                {
                    // When the string is a lone ";", the result is empty rather than a Substring
                    // of length zero.
                    if (trimmed.Length > 1)
                    {
                        return trimmed.Substring(0, trimmed.Length - 1);
                    }
                    else
                    {
                        return String.Empty;
                    }
                }

                return trimmed;
            }

            /// <summary>
            /// Removes a leading semi-colon from a string, if present.
            /// </summary>
            /// <param name="str">String from which semicolon is trimmed.</param>
            /// <returns>Trimmed string.</returns>
            private String RemoveLeadingSemicolon(String str)
            {
                // Null and empty input are returned unchanged, the same as in
                // RemoveTrailingSemicolon.
                if (String.IsNullOrEmpty(str))
                {
                    return str;
                }

                // Trimming first lets a ';' after leading spaces still be treated as leading.
                String trimmed = str.Trim();
                if (String.IsNullOrEmpty(trimmed))
                {
                    return trimmed;
                }

                // Only one leading ';' is removed. For example, ";;b" becomes ";b".
                if (trimmed[0] == ';')
                {
                    if (trimmed.Length > 1)
                    {
                        return trimmed.Substring(1, trimmed.Length - 1);
                    }
                    else
                    {
                        return String.Empty;
                    }
                }

                return trimmed;
            }

            /// <summary>
            /// Gets the AFAttribute in question.
            /// </summary>
            public AFAttribute Attribute
            {
                get
                {
                    return mAttribute;
                }

                private set
                {
                    mAttribute = value;
                }
            }

            /// <summary>
            /// Gets the AFPlugin whose config string is the OriginalConfigString.
            /// </summary>
            public AFPlugIn PlugIn
            {
                get
                {
                    return mPlugIn;
                }

                private set
                {
                    mPlugIn = value;
                }
            }

            /// <summary>
            /// Gets the string representing the starting point config string for the AFAttribute.
            /// </summary>
            public string OriginalConfigString
            {
                get
                {
                    return mOriginalConfigString;
                }

                private set
                {
                    mOriginalConfigString = value;
                }
            }

            /// <summary>
            /// Gets the AFBaseElement that owns the the AFAttribute.
            /// </summary>
            public AFBaseElement Element
            {
                get
                {
                    return mElement;
                }

                private set
                {
                    mElement = value;
                }
            }

            /// <summary>
            /// Gets the AFElementTemplate that owns the AFAttribute.
            /// </summary>
            public AFElementTemplate ElementTemplate
            {
                get
                {
                    return mElementTemplate;
                }

                private set
                {
                    mElementTemplate = value;
                }
            }

            /// <summary>
            /// Gets the string representing the absolute AFPath of the AFAttribute in question.
            /// </summary>
            public string AttributePath
            {
                get
                {
                    return mAttributePath;
                }

                set
                {
                    mAttributePath = value;
                }
            }

            /// <summary>
            /// Gets or sets the choice the user made regarding the AFAttribute, according to the
            /// AttributeConversionChoice enum.
            /// </summary>
            public ConvertToTemplateChoice ConversionChoice
            {
                get
                {
                    return mConversionChoice;
                }

                set
                {
                    mConversionChoice = value;
                }
            }

            /// <summary>
            /// Gets or sets the string the user supplied to the conversion method for the AFAttribute as feedback
            /// for how the conversion went.
            /// </summary>
            public string ChangeString
            {
                get
                {
                    return mChangeString;
                }

                set
                {
                    // Assigning null stores an empty string, but the property starts as null until
                    // it is first set.
                    if (value == null)
                    {
                        value = String.Empty;
                    }

                    mChangeString = value;
                }
            }

            internal string SuggestionText
            {
                get
                {
                    return this.mSuggestionText;
                }

                set
                {
                    this.mSuggestionText = value;
                }
            }
        }

        /// <summary>
        /// The signature takes a control, the system and a flag that says whether to check for
        /// missing systems.
        /// </summary>
        private delegate void ConnectDelegate(Control control, PISystem system, bool testForMissingSystems);

        /// <summary>
        /// The choices available for an AFAttribute when converting to a template.
        /// </summary>
        public enum ConvertToTemplateChoice
        {
            /// <summary>
            /// No choice has been made.
            /// </summary>
            Unknown = 0,
            /// <summary>
            /// Change the AFAttribute.
            /// </summary>
            Change = 1,
            /// <summary>
            /// Remove the AFAttribute.
            /// </summary>
            Remove = 2,
            /// <summary>
            /// Leave the AFAttribute as it is.
            /// </summary>
            Leave = 3
        }

        /// <summary>
        /// The numeric values are fixed explicitly, so code that stores or compares them as
        /// integers keeps working if the members are reordered.
        /// </summary>
        private enum DeleteType
        {
            Default = 0,
            Cancel = 1,
            DeleteAllReferences = 2,
            DeleteReference = 3,
            PermanentlyDelete = 4
        }

        #region Device Abilities

        /// <summary>
        /// Device capabilities that can indicate high DPI displays.
        /// </summary>
        public enum DeviceCap
        {
            /// <summary>
            /// Window Handle's display resolution (vertical lines).
            /// </summary>
            VERTRES = 10,
            /// <summary>
            /// Primary display's resolution (vertical lines).
            /// </summary>
            DESKTOPVERTRES = 117
        }
        #endregion

        /// <summary>
        /// Represents the method that handles an update of the options.
        /// </summary>
        /// <param name="e">The event data.</param>
        public delegate void OptionsUpdatedHandler(EventArgs e);
    }

    /// <summary>
    /// An object used to display UI for an AFPlugInDialog.
    /// </summary>
    public class AFPlugInEditor
    {
        /// <summary>
        /// This is the property name read by reflection in UsesAControl(object). Any plug-in
        /// instance type that exposes an editor type must use this exact name.
        /// </summary>
        private const string kEditorTypePropertyName = "EditorType";

        #region AFAttribute
        /// <summary>
        /// Shows the PlugIn dialog.
        /// </summary>
        /// <example>
        /// This example demonstrates how ShowDialog can be used to edit configuration parameters.
        /// <code source="..\Examples\ExamplesDataReference.cs" region="ValidateAndShowDialog" lang="CS" />
        /// <code source="..\Examples\ExamplesDataReference.vb" region="ValidateAndShowDialog" lang="VB" />
        /// </example>
        /// <param name="attribute">The AFAttribute to display the configuration dialog for.</param>
        /// <param name="readOnly">if set to <c>true</c> then disables editing and displays in read-only mode.</param>
        /// <returns>The <c>DialogResult</c> after the PlugIn dialog is displayed.</returns>
        public DialogResult AttributeDataReferenceShowDialog(AFAttribute attribute, bool readOnly)
        {
            // A null attribute is a caller error and throws. A missing data reference is a normal
            // case and just returns Cancel.
            if (attribute == null)
                throw new ArgumentNullException("attribute");

            AFDataReference dataRef = attribute.DataReference;
            if (dataRef == null)
                return DialogResult.Cancel;

            // A read-only request from the caller is never overridden. Security can only make
            // editing stricter, never looser.
            if (!readOnly)
                readOnly = AFHelper.IsSecurityReadOnly(attribute);

            return ShowDialog(dataRef, readOnly);
        }

        /// <summary>
        /// Shows the PlugIn properties.
        /// </summary>
        /// <param name="attribute">The AFAttribute to display the configuration properties for.</param>
        /// <param name="readOnly">if set to <c>true</c> then in read-only mode, otherwise read-write.</param>
        /// <param name="grid">PropertyGrid to use for display the PlugIn properties.</param>
        public void AttributeDataReferenceShowProperties(AFAttribute attribute, bool readOnly, PropertyGrid grid)
        {
            if (attribute == null)
                throw new ArgumentNullException("attribute");

            AFDataReference dataRef = attribute.DataReference;
            if (dataRef == null)
                return;

            // The security check can only raise the read-only flag, never clear it.
            if (!readOnly)
                readOnly = AFHelper.IsSecurityReadOnly(attribute);

            // Passing a null grid is allowed. The method then does nothing further.
            if (grid != null)
                grid.SelectedObject = dataRef;
        }
        #endregion

        #region AFAttributeTemplate
        /// <summary>
        /// Shows the PlugIn dialog.
        /// </summary>
        /// <param name="template">The AFAttributeTemplate to display the configuration dialog for.</param>
        /// <param name="readOnly">if set to <c>true</c> then disables editing and displays in read-only mode.</param>
        /// <returns>The <c>DialogResult</c> after the PlugIn dialog is displayed.</returns>
        public DialogResult AttributeTemplateDataReferenceShowDialog(AFAttributeTemplate template, bool readOnly)
        {
            if (template == null)
                throw new ArgumentNullException("template");

            AFDataReference dataRef = template.DataReference;
            if (dataRef == null)
                return DialogResult.Cancel;

            // Security is checked on the template itself, because a template has no owning
            // element.
            if (!readOnly)
                readOnly = AFHelper.IsSecurityReadOnly(template);

            return ShowDialog(dataRef, readOnly);
        }

        /// <summary>
        /// Shows the PlugIn properties.
        /// </summary>
        /// <param name="template">The AFAttributeTemplate to display the configuration properties for.</param>
        /// <param name="readOnly">if set to <c>true</c> then in read-only mode, otherwise read-write.</param>
        /// <param name="grid">PropertyGrid to use for display the PlugIn properties.</param>
        public void AttributeTemplateDataReferenceShowProperties(AFAttributeTemplate template, bool readOnly, PropertyGrid grid)
        {
            if (template == null)
                throw new ArgumentNullException("template");

            AFDataReference dataRef = template.DataReference;
            if (dataRef == null)
                return;

            if (!readOnly)
                readOnly = AFHelper.IsSecurityReadOnly(template);

            if (grid != null)
                grid.SelectedObject = dataRef;
        }
        #endregion

        #region AFDataReference

        /// <summary>
        /// Shows the PlugIn dialog.
        /// </summary>
        /// <param name="dataReference">The AFDataReference to display the configuration dialog for.</param>
        /// <param name="readOnly">if set to <c>true</c> then disables editing and displays in read-only mode.</param>
        /// <returns>The <c>DialogResult</c> after the PlugIn dialog is displayed.</returns>
        public DialogResult DataReferenceShowDialog(AFDataReference dataReference, bool readOnly)
        {
            if (dataReference == null)
                throw new ArgumentNullException("dataReference");

            // The check runs against the data reference itself, because no owning attribute is
            // passed in.
            if (!readOnly)
                readOnly = AFHelper.IsSecurityReadOnly(dataReference);

            return ShowDialog(dataReference, readOnly);
        }

        /// <summary>
        /// Shows the PlugIn properties.
        /// </summary>
        /// <param name="dataReference">The AFDataReference to display the configuration properties for.</param>
        /// <param name="readOnly">if set to <c>true</c> then in read-only mode, otherwise read-write.</param>
        /// <param name="grid">PropertyGrid to use for display the PlugIn properties.</param>
        public void DataReferenceShowProperties(AFDataReference dataReference, bool readOnly, PropertyGrid grid)
        {
            if (dataReference == null)
                throw new ArgumentNullException("dataReference");

            if (!readOnly)
                readOnly = AFHelper.IsSecurityReadOnly(dataReference);

            if (grid != null)
                grid.SelectedObject = dataReference;
        }
        #endregion

        #region AFAnalysisRule

        /// <summary>
        /// Shows the PlugIn dialog.
        /// </summary>
        /// <param name="analysisRule">The AFAnalysisRule to display the configuration dialog for.</param>
        /// <param name="readOnly">if set to <c>true</c> then disables editing and displays in read-only mode.</param>
        /// <returns>The <c>DialogResult</c> after the PlugIn dialog is displayed.</returns>
        public DialogResult AnalysisRuleShowDialog(AFAnalysisRule analysisRule, bool readOnly)
        {
            if (analysisRule == null)
                throw new ArgumentNullException("analysisRule");

            if (!readOnly)
            {
                // The rule's analysis is preferred for the security check. When the rule has no
                // analysis, its analysis template is checked instead.
                AFObject obj = null;
                if (analysisRule.Analysis != null)
                    obj = analysisRule.Analysis;
                else
                    obj = analysisRule.AnalysisTemplate;

                readOnly = AFHelper.IsSecurityReadOnly(obj);
            }

            return ShowDialog(analysisRule, readOnly);
        }

        /// <summary>
        /// Shows the PlugIn properties.
        /// </summary>
        /// <param name="analysisRule">The AFAnalysisRule to display the configuration properties for.</param>
        /// <param name="readOnly">if set to <c>true</c> then in read-only mode, otherwise read-write.</param>
        /// <param name="grid">PropertyGrid to use for display the PlugIn properties.</param>
        public void AnalysisRuleShowProperties(AFAnalysisRule analysisRule, bool readOnly, PropertyGrid grid)
        {
            if (analysisRule == null)
                throw new ArgumentNullException("analysisRule");

            // Only the rule's analysis is checked here, and the analysis template is never
            // considered.
            if (!readOnly)
                readOnly = AFHelper.IsSecurityReadOnly(analysisRule.Analysis);

            if (grid != null)
                grid.SelectedObject = analysisRule;
        }

        #endregion

        #region AFTimeRule

        /// <summary>
        /// Shows the PlugIn dialog.
        /// </summary>
        /// <param name="timeRule">The AFTimeRule to display the configuration dialog for.</param>
        /// <param name="readOnly">if set to <c>true</c> then disables editing and displays in read-only mode.</param>
        /// <returns>The <c>DialogResult</c> after the PlugIn dialog is displayed.</returns>
        public DialogResult TimeRuleShowDialog(AFTimeRule timeRule, bool readOnly)
        {
            if (timeRule == null)
                throw new ArgumentNullException("timeRule");

            if (!readOnly)
            {
                // The security object is chosen the same way as in the dialog method, so the
                // dialog and the grid agree on read-only.
                AFObject obj = null;
                if (timeRule.Analysis != null)
                    obj = timeRule.Analysis;
                else
                    obj = timeRule.AnalysisTemplate;

                readOnly = AFHelper.IsSecurityReadOnly(obj);
            }

            return ShowDialog(timeRule, readOnly);
        }

        /// <summary>
        /// Shows the PlugIn properties.
        /// </summary>
        /// <param name="timeRule">The AFTimeRule to display the configuration properties for.</param>
        /// <param name="readOnly">if set to <c>true</c> then in read-only mode, otherwise read-write.</param>
        /// <param name="grid">PropertyGrid to use for display the PlugIn properties.</param>
        public void TimeRuleShowProperties(AFTimeRule timeRule, bool readOnly, PropertyGrid grid)
        {
            if (timeRule == null)
                throw new ArgumentNullException("timeRule");

            if (!readOnly)
            {
                AFObject obj = null;
                if (timeRule.Analysis != null)
                    obj = timeRule.Analysis;
                else
                    obj = timeRule.AnalysisTemplate;

                readOnly = AFHelper.IsSecurityReadOnly(obj);
            }

            if (grid != null)
                grid.SelectedObject = timeRule;
        }

        #endregion

        #region ValueEditor

        /// <summary>
        /// Shows the PlugIn dialog for allowing a user to edit a value in the Problems table.
        /// </summary>
        /// <param name="attribute">The AFDataReference to display the configuration dialog for.</param>
        /// <param name="readOnly">if set to <c>true</c> then disables editing and displays in read-only mode.</param>
        /// <param name="value">The current value that was editing.</param>
        /// <param name="context">The AFAttribute that is being edited.</param>
        /// <param name="newValue">If the user pressed OK then newValue is changed to be the new value that the user chose. If the user pressed Cancel then newValue is set to value.</param>
        /// <returns>
        /// The <c>DialogResult</c> after the PlugIn dialog is displayed.
        /// </returns>
        public DialogResult AttributeDataReferenceEditValue(AFAttribute attribute, bool readOnly, object context, object value, out object newValue)
        {
            // newValue is assigned before the argument check, because an out parameter must be set
            // on every path. Callers then get back the original value on any early return.
            newValue = value;

            if (attribute == null)
                throw new ArgumentNullException("attribute");

            AFDataReference dr = attribute.DataReference;
            if (dr == null)
                return DialogResult.Cancel;

            if (!readOnly)
                readOnly = AFHelper.IsSecurityReadOnly(attribute);

            // The context is passed through unchanged to the value form created by the plug-in.
            return ShowDialog(dr, readOnly, context, value, out newValue);
        }

        /// <summary>
        /// Shows the PlugIn dialog for allowing a user to edit a value in the Problems table.
        /// </summary>
        /// <param name="template">The AFAttributeTemplate to display the configuration dialog for.</param>
        /// <param name="readOnly">if set to <c>true</c> then disables editing and displays in read-only mode.</param>
        /// <param name="value">The current value that was editing.</param>
        /// <param name="newValue">If the user pressed OK then newValue is changed to be the new value that the user chose. If the user pressed Cancel then newValue is set to value.</param>
        /// <returns>The <c>DialogResult</c> after the PlugIn dialog is displayed.</returns>
        public DialogResult AttributeTemplateDataReferenceEditValue(AFAttributeTemplate template, bool readOnly, object value, out object newValue)
        {
            // The out value defaults to the incoming value, so returning Cancel leaves the
            // caller's value as it was.
            newValue = value;

            if (template == null)
                throw new ArgumentNullException("template");

            AFDataReference dr = template.DataReference;
            if (dr == null)
                return DialogResult.Cancel;

            if (!readOnly)
                readOnly = AFHelper.IsSecurityReadOnly(template);

            // Templates have no attribute to serve as a context, so null is passed.
            return ShowDialog(dr, readOnly, null, value, out newValue);
        }
        #endregion

        #region AFPlugIn

        /// <summary>
        /// Shows the PlugIn Options dialog.
        /// </summary>
        /// <param name="plugin">The AFPlugIn to display the configuration dialog for.</param>
        /// <returns>The <c>DialogResult</c> after the PlugIn dialog is displayed.</returns>
        public DialogResult PlugInShowDialog(AFPlugIn plugin)
        {
            if (plugin == null)
                throw new ArgumentNullException("plugin");

            // Only users with admin rights on the plug-in's system may edit plug-in options.
            // Everyone else sees the dialog read-only.
            bool readOnly = !plugin.PISystem.Security.HasAdmin;

            AFPlugInTypeEditorAttribute occurance = null;
            Type type = plugin.GetPlugInType();
            if (type != null)
            {
                // Inherited attributes are ignored. Only an editor declared directly on the
                // plug-in type is used.
                object[] attributes = type.GetCustomAttributes(typeof(AFPlugInTypeEditorAttribute), false);
                if (attributes != null && attributes.Length > 0)
                    occurance = attributes[0] as AFPlugInTypeEditorAttribute;
            }

            // When no editor is declared, the user gets an info message and the method returns
            // Cancel.
            if (occurance == null)
            {
                string caption = AFMenu.GetMenuText(AFMenu.MenuCommand.Settings, true);
                DrawingHelper.ShowInfoMessage(null, caption, caption, Resources.MSG_NoPlugInTypeEditor);
            }
            else
            {
                // The editor type is looked up by name in the plug-in type's own assembly, so the
                // editor must live in that same assembly.
                Type editorType = type.Assembly.GetType(occurance.EditorTypeName);
                return ShowDialog(plugin, editorType, plugin, readOnly);
            }

            return DialogResult.Cancel;
        }

        #endregion

        #region Private Helpers

        #region AFDataReference

        /// <summary>
        /// These typed overloads map each kind of plug-in instance onto the common ShowDialog,
        /// passing that instance's EditorType.
        /// </summary>
        private DialogResult ShowDialog(AFDataReference plugInInstance, bool readOnly)
        {
            if (plugInInstance == null)
                return DialogResult.Cancel;

            return ShowDialog(plugInInstance.PlugIn, plugInInstance.EditorType, plugInInstance, readOnly);
        }

        private DialogResult ShowDialog(AFDataReference plugInInstance, bool readOnly, object context, object value, out object newValue)
        {
            if (plugInInstance == null)
            {
                newValue = value;
                return DialogResult.Cancel;
            }

            // The value editor uses ValueEditorType, not EditorType, so it can open a different
            // form than the configuration dialog.
            return ShowDialog(plugInInstance.PlugIn, plugInInstance.ValueEditorType, plugInInstance, readOnly, context, value, out newValue);
        }
        #endregion

        #region AFTimeRule

        private DialogResult ShowDialog(AFTimeRule plugInInstance, bool readOnly)
        {
            if (plugInInstance == null)
                return DialogResult.Cancel;

            return ShowDialog(plugInInstance.PlugIn, plugInInstance.EditorType, plugInInstance, readOnly);
        }
        #endregion

        #region AFAnalysisRule

        private DialogResult ShowDialog(AFAnalysisRule plugInInstance, bool readOnly)
        {
            if (plugInInstance == null)
                return DialogResult.Cancel;

            return ShowDialog(plugInInstance.PlugIn, plugInInstance.EditorType, plugInInstance, readOnly);
        }
        #endregion

        #region AFDeliveryChannel

        private DialogResult ShowDialog(AFDeliveryChannel plugInInstance, bool readOnly)
        {
            if (plugInInstance == null)
                return DialogResult.Cancel;

            return ShowDialog(plugInInstance.PlugIn, plugInInstance.EditorType, plugInInstance, readOnly);
        }
        #endregion

        #region AFPlugIn

        private DialogResult ShowDialog(AFPlugIn plugIn, Type type, object obj, bool readOnly)
        {
            // Holding Shift, or having no editor type, skips the plug-in's own form. The generic
            // AFPlugInEditorForm is shown instead.
            if (type != null && (Control.ModifierKeys & Keys.Shift) != Keys.Shift)
            {
                // We will now display the PlugIn, if it throws an exception we will not allow them to continue.

                Form form = null;
                try
                {
                    try
                    {
                        // A form created through reflection wraps its constructor failures in
                        // TargetInvocationException. The inner exception is rethrown so the real
                        // cause is reported.
                        form = plugIn.CreateFormInstance(type, obj, readOnly);
                    }
                    catch (TargetInvocationException te)
                    {
                        // The rethrown inner exception is not caught by the catch below, because
                        // exceptions thrown from a catch block leave the whole try statement.
                        if (te.InnerException != null)
                            throw te.InnerException;

                        throw;
                    }
                    catch (System.Exception ex)
                    {
                        // The message chain is flattened into one text, one line per inner
                        // exception, each starting with ">>".
                        string msg = ex.Message;
                        while (ex.InnerException != null)
                        {
                            msg += "\n>> " + ex.InnerException.Message;
                            ex = ex.InnerException;
                        }

                        string errMsgFmt = Resources.ERR_FailedToLoadPlugIn;
                        // Any failure to create the form is reported as InvalidProgramException,
                        // with the type name and the message chain as format arguments.
                        throw new InvalidProgramException(String.Format(CultureInfo.CurrentCulture, errMsgFmt, type.FullName, msg));
                    }

                    if (form != null)
                    {
                        form.StartPosition = FormStartPosition.CenterParent;
                        // The dialog result is returned from inside the try, so the finally block
                        // still disposes the form.
                        return form.ShowDialog();
                    }
                }
                finally
                {
                    if (form != null)
                        form.Dispose();
                }
                // When the plug-in returns no form, the result is Cancel.
                return DialogResult.Cancel;
            }

            // [Shift] was held down, forces dialog (instead of Property Grid)
            using (AFPlugInEditorForm dialog = new AFPlugInEditorForm(obj, readOnly))
            {
                dialog.StartPosition = FormStartPosition.CenterParent;
                return dialog.ShowDialog();
            }
        }
        #endregion

        #region AFAnalysisRule ValueEditor

        private DialogResult ShowDialog(AFPlugIn plugIn, Type type, object obj, bool readOnly, object context, object value, out object newValue)
        {
            newValue = value;
            if (type != null)
            {
                Form form = null;
                try
                {
                    try
                    {
                        // Creation failures are handled the same way as in the
                        // configuration-dialog overload.
                        form = plugIn.CreateValueFormInstance(type, obj, readOnly, context, value);
                    }
                    catch (TargetInvocationException te)
                    {
                        if (te.InnerException != null)
                            throw te.InnerException;

                        throw;
                    }
                    catch (System.Exception ex)
                    {
                        string msg = ex.Message;
                        while (ex.InnerException != null)
                        {
                            msg += "\n>> " + ex.InnerException.Message;
                            ex = ex.InnerException;
                        }

                        string errMsgFmt = Resources.ERR_FailedToLoadPlugIn;
                        throw new InvalidProgramException(String.Format(CultureInfo.CurrentCulture, errMsgFmt, type.FullName, msg));
                    }

                    if (form != null)
                    {
                        form.StartPosition = FormStartPosition.CenterParent;

                        DialogResult result = form.ShowDialog();
                        // In read-only mode an OK result is turned into Cancel, so no new value
                        // can come back.
                        if (result == DialogResult.OK && readOnly)
                            result = DialogResult.Cancel;

                        if (result == DialogResult.OK)
                        {
                            // The new value is read by reflection from a public "Value" property
                            // on the editor type. If the type has no such property, the result is
                            // Cancel and newValue stays as the original value.
                            PropertyInfo valueProperty = type.GetProperty("Value");
                            if (valueProperty != null)
                            {
                                newValue = valueProperty.GetValue(form, null);
                                return result;
                            }
                        }
                    }
                }
                finally
                {
                    if (form != null)
                        form.Dispose();
                }
                // Every path that does not read a value returns Cancel, with newValue still equal
                // to value.
                return DialogResult.Cancel;
            }
            return DialogResult.Cancel;
        }
        #endregion

        #endregion

        #region Static Helpers

        /// <summary>
        /// Returns <c>true</c> if the <c>Type</c> is an AFPlugInControl otherwise <c>false</c>
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns><c>true</c> if the <c>Type</c> is an AFPlugInControl otherwise <c>false</c></returns>
        public static bool UsesAControl(Type type)
        {
            if (type == null)
                return false;

            return AFPlugIn.UsesAControl(type);
        }

        /// <summary>
        /// Returns <c>true</c> if the PlugIn was opened using a control otherwise <c>false</c>
        /// </summary>
        /// <param name="plugInInstance">see inherited documention</param>
        /// <returns>
        /// <c>true</c> if the <c>Type</c> is an AFPlugInControl otherwise <c>false</c>
        /// </returns>
        public static bool UsesAControl(object plugInInstance)
        {
            if (plugInInstance == null)
                return false;

            // Reflection lets any plug-in instance type be tested, as long as it exposes the
            // EditorType property.
            PropertyInfo prop = plugInInstance.GetType().GetProperty(kEditorTypePropertyName);
            if (prop == null)
                return false;

            // If the property value is not a Type, the 'as' cast gives null, and the result is
            // false.
            return UsesAControl(prop.GetValue(plugInInstance, null) as Type);
        }

        /// <summary>
        /// Gets a reference to the AFAnalysisRulePlugInControl if available
        /// </summary>
        /// <param name="plugInInstance">The AFAnalysisRule being edited.</param>
        /// <param name="readOnly">if set to <c>true</c> then disables editing and displays in read-only mode.</param>
        /// <returns>
        /// The <c>AFAnalysisRulePlugInControl</c> if available, otherwise <c>null</c>
        /// </returns>
        public static Control GetRuleControl(AFAnalysisRule plugInInstance, bool readOnly)
        {
            if (plugInInstance == null)
                return null;

            // The editor type is read before the plug-in null check, but it is only used after
            // both checks have passed.
            Type type = plugInInstance.EditorType;
            AFPlugIn plugIn = plugInInstance.PlugIn;
            if (plugIn == null)
                return null;

            // A control is created only when the editor type is a plug-in control. Otherwise the
            // caller gets null and should fall back to a dialog.
            if (!UsesAControl(type))
                return null;

            return plugIn.CreateControlInstance(type, plugInInstance, readOnly);
        }

        /// <summary>
        /// Gets a reference to the AFTimeRulePlugInControl if available
        /// </summary>
        /// <param name="plugInInstance">The AFTimeRule being edited.</param>
        /// <param name="readOnly">if set to <c>true</c> then disables editing and displays in read-only mode.</param>
        /// <returns>
        /// The <c>AFTimeRulePlugInControl</c> if available, otherwise <c>null</c>
        /// </returns>
        public static Control GetRuleControl(AFTimeRule plugInInstance, bool readOnly)
        {
            if (plugInInstance == null)
                return null;

            Type type = plugInInstance.EditorType;
            AFPlugIn plugIn = plugInInstance.PlugIn;
            if (plugIn == null)
                return null;

            if (!UsesAControl(type))
                return null;

            return plugIn.CreateControlInstance(type, plugInInstance, readOnly);
        }

        #endregion
    }

    /// <summary>
    /// Specifies the type editor to use for a code file.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AFPlugInTypeEditorAttribute : Attribute
    {
        private string typeName;

        /// <summary>
        /// Initializes a new instance of the <see cref="AFPlugInTypeEditorAttribute"/> class with the specified
        /// type name of the type editor to use.
        /// </summary>
        /// <param name="typeName">The name of the type editor.</param>
        public AFPlugInTypeEditorAttribute(string typeName)
        {
            // The name is stored as given, without checking it. PlugInShowDialog resolves it later
            // in the plug-in type's assembly.
            this.typeName = typeName;
        }

        /// <summary>
        /// Gets the name of the editor type.
        /// </summary>
        public string EditorTypeName
        {
            get { return this.typeName; }
        }
    }
}
